/*
 * Keeps references to a start menu controller and a list of save buttons, and caches the game
 * manager instance when the component awakes.
 */
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using UnityEngine.UI;

public class SaveSelectionMenu : MonoBehaviour {

	public StartMenuController menuController;
	private GameManager gameManager;

	// different Save Buttons
	public List<Button> savegameButtons;

	private void Awake()
	{
		gameManager = GameManager.Instance;
	}

	private void OnEnable()
	{
	}

	public void onSelectionSubmit(int buttonIndex){		
	}

}
