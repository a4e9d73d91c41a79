/*
 * Main menu that turns UI actions into scene loads by name and, on start, ensures exactly one
 * PhotographyHandler exists by instantiating the prefab only when none is found.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour
{
    public GameObject photographyHandlerPrefab;
    /// <summary>
    /// These strings must match scene names in the build settings, or LoadScene fails at runtime.
    /// </summary>
    private const string GAME_SCENE_NAME = "GameScreen";
    private const string SCORE_SCENE_NAME = "HighScoreScreen";
    private const string CREDITS_SCENE_NAME = "Credits";
    private const string HELP_SCENE_NAME = "Help Scene";

    public void Start() {
        // Check if an instance of PhotographyHandler exists already, and if not, create one.
        // code adapted from: https://answers.unity.com/questions/930082/how-do-i-know-if-a-prefab-has-already-been-instant-1.html
        PhotographyHandler isPhotographyHandlerAlreadyInScene = FindObjectOfType<PhotographyHandler>();
        // The handler keeps itself across scene loads, so returning to the menu finds the existing
        // one instead of creating a duplicate.
        if (isPhotographyHandlerAlreadyInScene == null) {
            Instantiate(this.photographyHandlerPrefab);
        }
    }

    
    public void GoToGame()
    {
        SceneManager.LoadScene(MainMenuController.GAME_SCENE_NAME);
    }

    public void GoToHighScores()
    {
        SceneManager.LoadScene(MainMenuController.SCORE_SCENE_NAME);
    }

    public void GoToCredits()
    {
        SceneManager.LoadScene(MainMenuController.CREDITS_SCENE_NAME);
    }

    public void GoToHelp()
    {
        SceneManager.LoadScene(MainMenuController.HELP_SCENE_NAME);
    }

    public void ExitGame()
    {
        // Has no effect when running inside the editor.
        Application.Quit();
    }
}
