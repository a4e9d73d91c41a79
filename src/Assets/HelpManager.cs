/*
 * Drives a help screen that shows one of three panels at a time and loads the scene named "Main
 * Menu" to leave it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

// adapted code from main menu controller.
public class HelpManager : MonoBehaviour
{
    public GameObject ObjectivePanel;
    public GameObject PointsPanel;
    public GameObject HazardsPanel;

    private const string MAIN_MENU_NAME = "Main Menu";

    public void ReturnMainMenu() {
        SceneManager.LoadScene(HelpManager.MAIN_MENU_NAME);
    }

    /// <summary>
    /// Each Display method turns its own panel on and the other two off, so the button pressed last
    /// decides which panel is visible.
    /// </summary>
    public void DisplayObjective() {
        ObjectivePanel.SetActive(true);
        PointsPanel.SetActive(false);
        HazardsPanel.SetActive(false);
    }

    public void DisplayPoints() {
        ObjectivePanel.SetActive(false);
        PointsPanel.SetActive(true);
        HazardsPanel.SetActive(false);
    }

    public void DisplayHazards() {
        ObjectivePanel.SetActive(false);
        PointsPanel.SetActive(false);
        HazardsPanel.SetActive(true);
    }
}
