/*
 * Drives the level selection map by turning a level name from the UI into the LEVEL enum, keeping
 * both forms, and highlighting one of ten level images after resetting all of them to normal
 * sprites. goToSelectedLevel later passes the stored name to LevelManager, so each selectable
 * string must be both a LEVEL member name and a loadable level. The character choice is held as
 * two opposite flags, which decide which of the two portraits shows its highlighted sprite.
 * backToStartScreen loads the menu scene by name.
 */
using System;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Use this class to handle the level selection map logic
/// </summary>
public class LevelSelectionMapMenu : MonoBehaviour
{
	/// <summary>
	/// Portrait whose sprite switches between the next two sprites whenever changeCharacter runs.
	/// </summary>
	public Image hotzeCharacterImage;

	public Sprite hotzeNormalSprite;

	public Sprite hotzeHighlightedSprite;

	public Image fipsCharacterImage;

	public Sprite fipsNormalSprite;

	public Sprite fipsHighlightedSprite;

	/// <summary>
	/// Each levelN group is an Image with its normal and highlighted sprites;
	/// resetLevelSelectionGUI sets every Image to normal, then updateLevelSelectionGUI highlights
	/// one.
	/// </summary>
	public Image level1Image;

	public Sprite level1NormalSprite;

	public Sprite level1HighlightedSprite;

	public Image level2Image;

	public Sprite level2NormalSprite;

	public Sprite level2HighlightedSprite;

	public Image level3Image;

	public Sprite level3NormalSprite;

	public Sprite level3HighlightedSprite;

	public Image level4Image;

	public Sprite level4NormalSprite;

	public Sprite level4HighlightedSprite;

	public Image level5Image;

	public Sprite level5NormalSprite;

	public Sprite level5HighlightedSprite;

	public Image level6Image;

	public Sprite level6NormalSprite;

	public Sprite level6HighlightedSprite;

	public Image level7Image;

	public Sprite level7NormalSprite;

	public Sprite level7HighlightedSprite;

	public Image level8Image;

	public Sprite level8NormalSprite;

	public Sprite level8HighlightedSprite;

	public Image level9Image;

	public Sprite level9NormalSprite;

	public Sprite level9HighlightedSprite;

	public Image level10Image;

	public Sprite level10NormalSprite;

	public Sprite level10HighlightedSprite;

	/// <summary>
	/// Member names are the strings setSelectedLevel accepts, e.g. "LEVEL_3" parses to LEVEL_3, and
	/// that same string is the level name loaded later.
	/// </summary>
	public enum LEVEL{
		LEVEL_1,
		LEVEL_2,
		LEVEL_3,
		LEVEL_4,
		LEVEL_5,
		LEVEL_6,
		LEVEL_7,
		LEVEL_8,
		LEVEL_9,
		LEVEL_10,
	}
	
	/// <summary>
	/// changeCharacter keeps these opposite; both start false, so no portrait is highlighted before
	/// its first call.
	/// </summary>
	private bool hotzeSelected = false;
	private bool fummelfipsSelected = false;

	/// <summary>
	/// Holds LEVEL_1, the enum's zero value, until setSelectedLevel runs.
	/// </summary>
	private LEVEL selectedLevel;

	/// <summary>
	/// Stays null until a setSelectedLevel call parses successfully; goToSelectedLevel checks this.
	/// </summary>
	private string selectedLevelName;



	private GameManager gameManager;

	SaveLoadManager saveLoadManager;


	public void Awake()
	{

	}

	public void OnEnable()
	{
	}

	/// <summary>
	/// Goes to the selected level
	/// </summary>
	public void goToSelectedLevel()
	{
		// Before any setSelectedLevel call there is no level to go to.
		if (selectedLevelName == null)
		{
			return;
		}
		// The string that was parsed into the enum is passed on unchanged, so it must also name a
		// level LevelManager can load.
		LevelManager.Instance.GotoLevel(selectedLevelName);
	}

	public void setSelectedLevel(string selectedLevel)
	{
		// Enum.Parse here is case-sensitive and throws on an unknown name such as "Level_1",
		// before either field is assigned, so the earlier selection and highlight remain.
		LEVEL level = (LEVEL)Enum.Parse(typeof(LEVEL), selectedLevel);

		this.selectedLevel = level; 
		this.selectedLevelName = selectedLevel;

		// Runs after both fields are set because it reads selectedLevel.
		updateLevelSelectionGUI();
	}




	public void selectCharacterFummelfips()
	{
	}

	public void selectCharacterHotze()
	{
	}

	/// <summary>
	/// Swaps the selected character
	/// </summary>
	public void changeCharacter(CharacterEnums.Character character)
	{
		// Any value other than Hotze counts as choosing Fummelfips.
		if (character == CharacterEnums.Character.Hotze)
		{
			hotzeSelected = true;
			fummelfipsSelected = false;
		}
		else
		{
			fummelfipsSelected = true;
			hotzeSelected = false;
		}
		// With Hotze, hotzeCharacterImage gets its highlighted sprite and fipsCharacterImage its
		// normal one; otherwise the reverse.
		updateCharacterSelectionGUI();
	}

	private void updateCharacterSelectionGUI()
	{

		if (hotzeSelected)
		{
			fipsCharacterImage.sprite = fipsNormalSprite;
			hotzeCharacterImage.sprite = hotzeHighlightedSprite;
		} else
		{
			hotzeCharacterImage.sprite = hotzeNormalSprite;
			fipsCharacterImage.sprite = fipsHighlightedSprite;
		}
	}

	private void updateLevelSelectionGUI()
	{
		// Resetting first leaves exactly one level lit, e.g. moving from LEVEL_2 to LEVEL_5
		// returns level2Image to normal before level5Image is highlighted.
		resetLevelSelectionGUI();
			switch (selectedLevel)
			{
			case LEVEL.LEVEL_1:
				level1Image.sprite = level1HighlightedSprite;
				break;
			case LEVEL.LEVEL_2:
				level2Image.sprite = level2HighlightedSprite;
				break;
			case LEVEL.LEVEL_3:
				level3Image.sprite = level3HighlightedSprite;
				break;
			case LEVEL.LEVEL_4:
				level4Image.sprite = level4HighlightedSprite;
				break;
			case LEVEL.LEVEL_5:
				level5Image.sprite = level5HighlightedSprite;
				break;
			case LEVEL.LEVEL_6:
				level6Image.sprite = level6HighlightedSprite;
				break;
			case LEVEL.LEVEL_7:
				level7Image.sprite = level7HighlightedSprite;
				break;
			case LEVEL.LEVEL_8:
				level8Image.sprite = level8HighlightedSprite;
				break;
			case LEVEL.LEVEL_9:
				level9Image.sprite = level9HighlightedSprite;
				break;
			case LEVEL.LEVEL_10:
				level10Image.sprite = level10HighlightedSprite;
				break;

			// A numeric string such as "12" parses to an undefined LEVEL value and ends up here,
			// highlighting level 1.
			default:
				level1Image.sprite = level1HighlightedSprite;
				break;
			}
	}

	private void resetLevelSelectionGUI()
	{
		level1Image.sprite = level1NormalSprite;
		level2Image.sprite = level2NormalSprite;
		level3Image.sprite = level3NormalSprite;
		level4Image.sprite = level4NormalSprite;
		level5Image.sprite = level5NormalSprite;
		level6Image.sprite = level6NormalSprite;
		level7Image.sprite = level7NormalSprite;
		level8Image.sprite = level8NormalSprite;
		level9Image.sprite = level9NormalSprite;
		level10Image.sprite = level10NormalSprite;
	}

	public void backToStartScreen()
	{
		// Goes through the same LevelManager call as level selection, using the scene name
		// "MenuScreen".
		LevelManager.Instance.GotoLevel("MenuScreen");
	}
}
