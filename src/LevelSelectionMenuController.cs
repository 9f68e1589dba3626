/*
 * Shows one of five menu panels at a time. Awake hides them all, then Start opens the level
 * selection map. Every show method goes through ChangeScreen, which hides all panels and clears
 * the EventSystem selection before it activates the target.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using MoreMountains.CorgiEngine;

public class LevelSelectionMenuController : MonoBehaviour
{

	[Header("EventSystem")]
	public EventSystem eventSystem;

	[Header("Level Selection Menu")]
	public GameObject levelSelectionMapMenu;

	[Header("Settings Menu")]
	public GameObject settingsMenu;

	[Header("Help Menu")]
	public GameObject helpMenu;

	[Header("Controls Menu")]
	public GameObject controlsMenu;

	[Header("Credits Menu")]
	public GameObject creditsMenu;

	private GameObject activeMenu;


	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start()
	{
		showLevelSelectionScreen();
	}



	private void Awake()
	{
		deactivateAllScreens();
	}

	public void showLevelSelectionScreen()
	{
		ChangeScreen(levelSelectionMapMenu);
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
		// Records the panel being shown; hiding everything first means only this one stays
		// visible.
		activeMenu = screen;
		// A null or unassigned screen field throws here, after the screens have already been hidden.
		activeMenu.SetActive(true);
	}

	public void showPreviousScreen()
	{
	}

	public void deactivateAllScreens()
	{
		levelSelectionMapMenu.SetActive(false);
		settingsMenu.SetActive(false);
		helpMenu.SetActive(false);
		controlsMenu.SetActive(false);
		creditsMenu.SetActive(false);
		// Clearing the selection removes focus from a control on a panel that was just hidden.
		eventSystem.SetSelectedGameObject(null);
	}
}
