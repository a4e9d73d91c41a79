using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PhotographyHandler : MonoBehaviour
{
    // Inspector setting variables.
    public int gameScreenSceneNum;
    public int endGameScreenSceneNum;
    public int highScoreScreenSceneNum;
    public RenderTexture probeRenderTexture;
    public TextureFormat photoTextureFormat;
    public GameObject photoPreviewPrefab;
    private GameObject photoViewerHolder;
    public string photoViewerObjectName;
    public RawImage photoViewerImage;
    public string photoViewerImageObjectName;
    public Text photoScoreText;
    public string photoScoreTextObjectName;
    public float photoViewDuration;

    // Photo file size information.
    public int photoFileHeight = 256;
    public int photoFileWidth = 256;
    public int imageQuality = 50;

    // Score scaling information.
    public int maxScoreFromHeight = 50;
    public float scoreLossFromHeightError = 4f;

    // Session Tracking
    private int totalScoreToShow;
    private int numberPhotosTaken;
    private float averageScoreToShow;
    private Dictionary<Texture2D, int> photoPreviews;

    // Constants for high score load.
    private const string NUMBER_PHOTOS_TAG = "NumberPhotosText";
    public const string PHOTO_ID_MAX_PLAYER_PREF = "MaximumPhotoID";
    public const string SCORE_PLAYER_PREF_PREFIX = "HighScore";
    public const int HIGH_SCORES_TRACKED = 8;
    public const float MAX_TIME_SPEND_WAITING = 2.0f;

    // Store the latest high scores.
    public int[] highScores;
    private int numImagesLoaded;


    // Setup between scenes.
    void Start() {
        DontDestroyOnLoad(gameObject);
        this.photoPreviews = new Dictionary<Texture2D, int>();
        // This is mainly for the first scene, because it loads before the listener is ready.
        OnSceneLoaded(SceneManager.GetActiveScene(), LoadSceneMode.Single);
        SceneManager.sceneLoaded += OnSceneLoaded;

        // Refresh our high score everytime the latest program is launched.
        highScores = new int[HIGH_SCORES_TRACKED];
        for (int i = 0; i < HIGH_SCORES_TRACKED; i++) {
            highScores[i] = PlayerPrefs.GetInt(SCORE_PLAYER_PREF_PREFIX + i);
        }
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.R))
        {
            Debug.Log("Deleting all player high scores.");
            highScores = new int[HIGH_SCORES_TRACKED];
        }
    }

    /**
     * Takes a photo from the probe.
     * Returns the score to the probe controller for use in the score handling there.
     **/
    public int TakePhoto(GameObject probe, GameObject site)
    {
        // Take the new photo.
        Texture2D latestPhoto = new Texture2D(this.photoFileWidth, this.photoFileHeight);
        RenderTexture.active = this.probeRenderTexture;
        latestPhoto.ReadPixels(new Rect(0, 0, this.probeRenderTexture.width, this.probeRenderTexture.height), 0, 0);
        byte[] latestPhotoBytes = latestPhoto.EncodeToJPG(this.imageQuality);

        int latestScore = 0;
        if (site != null) {
            float distToPanel = Mathf.Abs(probe.transform.position.y - site.transform.position.y);
            latestScore = Mathf.Max(this.maxScoreFromHeight - 
                    Mathf.FloorToInt(this.scoreLossFromHeightError * distToPanel), 0);
        }

        // Clone the latest photo from its encoded bytes.
        Texture2D latestPhotoClone = new Texture2D(this.photoFileWidth, this.photoFileHeight);
        latestPhotoClone.LoadImage(latestPhotoBytes);
        this.photoViewerImage.texture = latestPhotoClone;
        this.photoScoreText.text = latestScore.ToString();

        // Show photo screen for fixed duration
        this.photoViewerHolder.SetActive(true);
        StopCoroutine("HidePhotoViewer");
        StartCoroutine("HidePhotoViewer");

        // Check if last photo is higher than current high scores.
        int newHighScoreIndex = -1;
        for (int i = 0; i < HIGH_SCORES_TRACKED; i++) {
            if (latestScore > this.highScores[i]) {
                newHighScoreIndex = i;

                // Shift all scores below it.
                int previousScore = latestScore;
                for (int j = i; j < HIGH_SCORES_TRACKED; j++) {
                    int nextScore = highScores[j];
                    highScores[j] = previousScore;
                    previousScore = nextScore;
                }

                // Stop checking after we've added it once.
                break;
            }
        }

        if (newHighScoreIndex > -1) {
            // Saving photo portion adapted from:
            // https://gamedev.stackexchange.com/questions/168373/how-to-save-a-2d-image-in-application-persistentdatapath-and-retrieve-it
            // Move the photos below it down a place with their scores.
            for (int j = HIGH_SCORES_TRACKED - 1; j > newHighScoreIndex; j--) {
                string photoAbove = Application.persistentDataPath + "/HighScorePhoto" + (j - 1).ToString() + ".png";
                if (System.IO.File.Exists(photoAbove)) System.IO.File.Move(photoAbove, Application.persistentDataPath + "/HighScorePhoto" + j.ToString() + ".png", true);
            }
            string jpgToSave = Application.persistentDataPath + "/HighScorePhoto" + newHighScoreIndex.ToString() + ".png";
            Debug.Log("Taking a photograph and storing it at: " + jpgToSave);
            System.IO.File.WriteAllBytes(jpgToSave, latestPhotoBytes);
        }

        photoPreviews.Add(latestPhotoClone, latestScore);

        return latestScore;
    }

    public void TryEndGameSession(int totalScore, int photosTaken) {
        this.totalScoreToShow = totalScore;
        this.numberPhotosTaken = photosTaken;
        this.averageScoreToShow = (photosTaken != 0) 
                ? (float)totalScore / photosTaken
                : 0;

        SceneManager.LoadScene(this.endGameScreenSceneNum);
    }

    // Adapted code from: https://answers.unity.com/questions/1200454/using-findwithtag-in-onsceneloaded.html
    // This is needed because the actual load scene within the game screen works before scene loaded, so we need to load it all afterwards.
    void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
        if (scene.buildIndex == this.gameScreenSceneNum) {
            Debug.Log("PhotographyHandler initializing for game screen: " + scene.buildIndex);
            this.photoPreviews = new Dictionary<Texture2D, int>();
            this.photoViewerHolder = GameObject.Find(photoViewerObjectName);
            this.photoViewerImage = GameObject.Find(photoViewerImageObjectName).GetComponent<RawImage>();
            this.photoScoreText = GameObject.Find(photoScoreTextObjectName).GetComponent<Text>();
            this.totalScoreToShow = 0;
            this.averageScoreToShow = 0f;
            this.photoViewerHolder.SetActive(false);
        }
        else if (scene.buildIndex == this.endGameScreenSceneNum) {
            Debug.Log("PhotographyHandler initializing for end game screen: " + scene.buildIndex);
            this.ShowImagesWithScores();
        }
        else if (scene.buildIndex == this.highScoreScreenSceneNum) {
            Debug.Log("PhotographyHandler initializing for high scores screen: " + scene.buildIndex);
            this.photoPreviews = new Dictionary<Texture2D, int>();
            StartCoroutine("LoadHighScores");
        }
        else {
            Debug.Log("Photography handler loading into unknown scene: " + scene.buildIndex);
        }
    }


    IEnumerator LoadHighScores() {
        Debug.Log("Beginning to load high scores from disk.");
        this.numImagesLoaded = 0;
        for (int i = 0; i < HIGH_SCORES_TRACKED; i++) {
            // Location where we stored the file: Application.persistentDataPath + "/HighScorePhotoNum.png";
            string jpgToLoad = "file:///" + Application.persistentDataPath + "/HighScorePhoto" + i.ToString() + ".png";
            IEnumerator loadHighScore = LoadHighScoreWithImage(jpgToLoad, i);
            StartCoroutine(loadHighScore);
        }

        float startTime = Time.unscaledTime;
        while (this.numImagesLoaded < HIGH_SCORES_TRACKED && 
                Time.unscaledTime - startTime < MAX_TIME_SPEND_WAITING) {
            Debug.Log("Waiting for loaded high scores for " + (Time.unscaledTime - startTime) + " seconds.");
            yield return null;
        }

        if (this.numImagesLoaded == HIGH_SCORES_TRACKED) {
            Debug.Log("Finishing loading high scores.");
        } else {
            Debug.Log("High score load timeout.");
        }

        this.ShowImagesWithScores();
    }


    IEnumerator LoadHighScoreWithImage(string url, int index) {
        // Read photo, adapted from code at for loading pics: 
        // https://docs.unity3d.com/ScriptReference/WWW.LoadImageIntoTexture.html

        // First, if file does not exist, abort.
        // adapted from https://stackoverflow.com/questions/28303266/c-sharp-how-to-determine-if-a-file-exists-using-its-url
        string filePath = url.StartsWith("file:///") ? url.Substring("file:///".Length) : url;
        if (!System.IO.File.Exists(filePath)) {
            Debug.Log("Couldn't find file at index " + index);
            this.numImagesLoaded++;
            yield break;
        }
        using (WWW www = new WWW(url)) {
            yield return www;

            Texture2D photoTextureRGB = new Texture2D(this.photoFileWidth, this.photoFileHeight, TextureFormat.ARGB32, false);
            www.LoadImageIntoTexture(photoTextureRGB);

            // The handler's own scores are current; PlayerPrefs are written only on quit.
            int retrievedScore = this.highScores[index];

            // also record image in our little struct for later retrieval.
            this.photoPreviews.Add(photoTextureRGB, retrievedScore);
            this.numImagesLoaded++;
        }
    }

    void ShowImagesWithScores() {
        GameObject photoScoreParent = GameObject.FindGameObjectWithTag("PhotoResultViewer");

        GameObject totalScore = GameObject.FindGameObjectWithTag("TotalScoreText");
        if (totalScore) totalScore.GetComponent<Text>().text = this.totalScoreToShow.ToString();
        
        GameObject numberPhotos = GameObject.FindGameObjectWithTag(NUMBER_PHOTOS_TAG);
        if (numberPhotos) {
            numberPhotos.GetComponent<Text>().text = this.numberPhotosTaken.ToString();
        }

        GameObject averageScore = GameObject.FindGameObjectWithTag("AverageScoreText");
        if (averageScore) averageScore.GetComponent<Text>().text = this.averageScoreToShow.ToString("0.0");

        foreach (KeyValuePair<Texture2D, int> entry in photoPreviews) {
            Texture2D photoTexture = entry.Key;
            int score = entry.Value;
            GameObject photoResultPreview = Instantiate(photoPreviewPrefab);
            photoResultPreview.transform.SetParent(photoScoreParent.transform);
            photoResultPreview.GetComponent<PhotoResult>().InitializePhotoResult(photoTexture, score);
        }
    }


    // Code adapted from Player Health script in the Unity 2D Top Down Shooter Series, episode 16
    IEnumerator HidePhotoViewer()
    {
        yield return new WaitForSeconds(this.photoViewDuration);
        this.photoViewerHolder.SetActive(false);
    }


    void OnDestroy() {
        for (int i = 0; i < HIGH_SCORES_TRACKED; i++) {
            PlayerPrefs.SetInt(SCORE_PLAYER_PREF_PREFIX + i, highScores[i]);
        }
    }
}
