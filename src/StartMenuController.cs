/*
 * Switches the start scene between six menu panels, keeping the one currently shown in activeMenu.
 * Awake hides every panel, then Start reads the stored "justStarted" flag (default true) and opens
 * either the start screen or the level selection. Every show method goes through ChangeScreen,
 * which hides all panels before showing the chosen one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;



public class StartMenuController : MonoBehaviour
{

    [Header("EventSystem")]
    public EventSystem eventSystem;

    [Header ("Start Menu")]
    public GameObject startMenu;

    [Header ("Level Selection")]
    public GameObject levelSelectionMenu;

    [Header ("Settings Menu")]
    public GameObject settingsMenu;

    [Header ("Help Menu")]
    public GameObject helpMenu;

    [Header ("Controls Menu")]
    public GameObject controlsMenu;

    [Header ("Credits Menu")]
    public GameObject creditsMenu;

    private GameObject activeMenu;
    private void Start()
    {
        if (PlayerPrefsX.GetBool("justStarted", true))
        {
            showStartScreen();
        }
        else
        {
            showLevelSelectionScreen();
        }
    }

    void Awake()
    {
        deactivateAllScreens();
    }


    public void showStartScreen()
    {
        ChangeScreen(startMenu);
    }

    public void showLevelSelectionScreen()
    {
        // Opening level selection always stores true, so Start opens level selection only after
        // setJustStarted(false) has stored false.
        PlayerPrefsX.SetBool("justStarted", true);
        ChangeScreen(levelSelectionMenu);
    }

    public void showSettingsScreen()
    {
        ChangeScreen(settingsMenu);
    }


    public void showHelpScreen()
    {
        ChangeScreen(helpMenu);
    }

    public void showControlsScreen()
    {
        ChangeScreen(controlsMenu);
    }

    public void showCreditsScreen()
    {
        ChangeScreen(creditsMenu);
    }

    private void ChangeScreen(GameObject screen)
    {
        deactivateAllScreens();
        activeMenu = screen;
        activeMenu.SetActive(true);
    }

    /// <summary>
    /// Only level selection has a previous screen; from any other panel this call does nothing.
    /// </summary>
    public void showPreviousScreen()
    {
        if (activeMenu == levelSelectionMenu)
        {
            //if we are in level selection menu, show normal start screen
            showStartScreen();
        }
    }

    public void deactivateAllScreens()
    {
        startMenu.SetActive(false);
        levelSelectionMenu.SetActive(false);
        creditsMenu.SetActive(false);
        settingsMenu.SetActive(false);
        helpMenu.SetActive(false);
        controlsMenu.SetActive(false);

        // Clearing the selection keeps input focus from staying on a button inside a panel that
        // was just hidden.
        eventSystem.SetSelectedGameObject(null);
    }


    public void setJustStarted(bool state)
    {
        PlayerPrefsX.SetBool("justStarted", state);
    }

}
