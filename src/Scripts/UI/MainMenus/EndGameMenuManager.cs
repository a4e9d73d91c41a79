/*
 * Serves the end-screen buttons, which reload the game or main menu scene by fixed name, and on
 * Start instantiates the photography prefab only when no active PhotographyHandler is found.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndGameMenuManager : MonoBehaviour
{
    public GameObject photographyManagerPrefab;

    private const string MAIN_MENU_NAME = "Main Menu";
    private const string GAME_SCENE_NAME = "GameScreen";

    // Start is called before the first frame update
    public void Start()
    {
        if(FindObjectOfType<PhotographyHandler>() == null)
        {
            Instantiate(photographyManagerPrefab);
        }
    }

    public void RestartGame()
    {
        SceneManager.LoadScene(GAME_SCENE_NAME);
    }

    public void GoToMainMenu()
    {
        SceneManager.LoadScene(MAIN_MENU_NAME);
    }
}
