using UnityEngine;
using UnityEngine.SceneManagement;

// adapted code from main menu controller.
public class CreditsScreen : MonoBehaviour
{
    public const string MAIN_MENU_NAME = "Main Menu";

    public void ReturnMainMenu() {
        SceneManager.LoadScene(CreditsScreen.MAIN_MENU_NAME);
    }
}
