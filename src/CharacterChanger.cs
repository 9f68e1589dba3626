/*
 * Runs a character-select screen for four inspector-configured characters, each placed on a
 * numbered page. In Awake they are gathered into one list, and the character saved in PlayerPrefs
 * "CurrentCharacter" is checked, handed to GameManager and shown on the map. selectCharacter
 * handles later changes: it plays a switch effect, falls back to "Hotze" for unavailable
 * characters, saves the ID and redraws the buttons. Restricted characters unlock when their
 * product key in PlayerPrefs holds 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using System;

public class CharacterChanger : MonoBehaviour
{
	public GameObject levelSelectionMapCharacter;
	public GameObject SwitchAnimation;
	public GameObject SwitchSfx;
	public Canvas canvas;
	public Button pageBackwardsButton;
	public Button pageForwardButton;

	public SelectionCharacter hotze;
	public SelectionCharacter fips;
	public SelectionCharacter nakedHotze;
	public SelectionCharacter nakedFips;

	private List<SelectionCharacter> selectionCharacters = new List<SelectionCharacter>();
	private List<int> availablePages;
	private int currentPage;

	private string currentCharacterID = String.Empty;

	private SpriteRenderer mapCharacterRenderer;
	private Animator mapCharacterAnimator;

	public static CharacterChanger Instance { get; set; }

	/// <summary>
	/// Inspector data for one selectable character; characterID is matched against the four IDs the
	/// class compares, and productID names the PlayerPrefs key that unlocks it.
	/// </summary>
	[Serializable]
	public class SelectionCharacter
	{
		public bool isRestricted;
		public string productID;
		public int page;
		public string characterID;
		public Button button;
		public Image buttonCharacterImage;
		public Sprite buttonNormalSprite;
		public Sprite buttonHighlightedSprite;
		public Sprite buttonLockedSprite;
		public Sprite mapSprite;
		public RuntimeAnimatorController mapController;
		public Character characterPrefab;
		public Character characterCarPrefab;
		public bool isAvailable = true;
	}

	void Awake ()
	{
		Instance = this;

		mapCharacterAnimator = levelSelectionMapCharacter.GetComponent<Animator>();
		mapCharacterRenderer = levelSelectionMapCharacter.GetComponent<SpriteRenderer>();

		// Must run before getAvailablePages and every lookup, since all of them read the list this
		// fills.
		this.bundleCharacters();
		availablePages = this.getAvailablePages();

		// Any saved value other than the four known IDs, including no saved value, is reset to
		// "Hotze" so the calls below get a known ID.
		if(PlayerPrefs.GetString("CurrentCharacter") != "Hotze" && PlayerPrefs.GetString("CurrentCharacter") != "Fips" && PlayerPrefs.GetString("CurrentCharacter") != "NakedHotze" && PlayerPrefs.GetString("CurrentCharacter") != "NakedFips")
		{
			PlayerPrefs.SetString("CurrentCharacter","Hotze");
		}

		// The saved ID equals the argument here, so no switch animation or sound plays at startup.
		this.selectCharacter(PlayerPrefs.GetString("CurrentCharacter"));
		// If no entry has this ID, getCharacterPage gives -1, which selectPage ignores unless some
		// entry uses page -1.
		this.selectPage(this.getCharacterPage(PlayerPrefs.GetString("CurrentCharacter")));

		updateCharacterSelectionGUI ();
	}

	public void selectCharacter(string characterID)
	{
		// IDs outside the four known ones change nothing and are not saved, but the GUI below is
		// still refreshed.
		if(characterID == "Fips" || characterID == "Hotze" || characterID == "NakedHotze" || characterID == "NakedFips")
		{
			// The comparison uses the requested ID, before the availability fallback below may
			// replace it.
			if(PlayerPrefs.GetString("CurrentCharacter") != characterID)
			{
				playCharacterSwitchAnimation();
				PlaySwitchSfx();
			}

			if(!this.getSelectionCharacter(characterID).isAvailable)
			{
				characterID = "Hotze";
			}

			// The ID saved below is the one after fallback, so an unavailable choice is stored as
			// "Hotze".
			this.changeCharacter(characterID);

			PlayerPrefs.SetString("CurrentCharacter", characterID);
		}

		updateCharacterSelectionGUI ();
	}

	/// <summary>
	/// Maps an ID to its prefab and car prefab on GameManager; any unknown ID gets Hotze's pair.
	/// </summary>
	public void changeCharacter (string character)
	{
		if (character == "Hotze")
		{
			GameManager.Instance.setCharacterPrefab(hotze.characterPrefab, hotze.characterCarPrefab);
		}
		else if (character == "Fips")
		{
			GameManager.Instance.setCharacterPrefab(fips.characterPrefab, fips.characterCarPrefab);
		}
		else if (character == "NakedHotze")
		{
			GameManager.Instance.setCharacterPrefab(nakedHotze.characterPrefab, nakedHotze.characterCarPrefab);
		}
		else if (character == "NakedFips")
		{
			GameManager.Instance.setCharacterPrefab(nakedFips.characterPrefab, nakedFips.characterCarPrefab);
		}
		else
		{
			GameManager.Instance.setCharacterPrefab(hotze.characterPrefab, hotze.characterCarPrefab);
		}
	}

	/// <summary>
	/// Reads the saved ID rather than a parameter, so PlayerPrefs must be written first; with no
	/// matching entry it shows Hotze's button and map visuals.
	/// </summary>
	private void updateCharacterSelectionGUI()
	{
		SelectionCharacter selectionCharacter = this.getSelectionCharacter(PlayerPrefs.GetString("CurrentCharacter"));

		if(selectionCharacter != null)
		{
			highlightCharacterButton (selectionCharacter.characterID);

			mapCharacterRenderer.sprite = selectionCharacter.mapSprite;
			mapCharacterAnimator.runtimeAnimatorController = selectionCharacter.mapController;
		}
		else
		{
			highlightCharacterButton ("Hotze");

			mapCharacterRenderer.sprite = hotze.mapSprite;
			mapCharacterAnimator.runtimeAnimatorController = hotze.mapController;
		}
	}

	/// <summary>
	/// The matched button gets its highlighted sprite with interactable untouched; other restricted
	/// buttons are unlocked or locked by purchase, and unrestricted ones get the normal sprite.
	/// </summary>
	private void highlightCharacterButton (string characterID)
	{
		foreach(SelectionCharacter selectionCharacter in selectionCharacters)
		{
			if(selectionCharacter.characterID == characterID)
			{
				selectionCharacter.buttonCharacterImage.sprite = selectionCharacter.buttonHighlightedSprite;
			}
			else if(selectionCharacter.isRestricted)
			{
				if(this.hasRightsForRestrictedCharacter (selectionCharacter.productID))
				{
					selectionCharacter.buttonCharacterImage.sprite = selectionCharacter.buttonNormalSprite;
					selectionCharacter.button.interactable = true;
				}
				else
				{
					selectionCharacter.buttonCharacterImage.sprite = selectionCharacter.buttonLockedSprite;
					selectionCharacter.button.interactable = false;
				}
			}
			else
			{
				selectionCharacter.buttonCharacterImage.sprite = selectionCharacter.buttonNormalSprite;
			}
		}
	}

	public void pageForward()
	{
		this.selectPage(this.currentPage + 1);
	}

	public void pageBackwards()
	{
		this.selectPage(this.currentPage - 1);
	}

	/// <summary>
	/// Pages not in availablePages are ignored, yet the arrows are still refreshed. Example: with
	/// pages [1, 2] on page 2, pageForward asks for 3, nothing changes and forward stays disabled.
	/// </summary>
	private void selectPage(int page)
	{
		if(this.availablePages.Contains(page))
		{
			foreach(SelectionCharacter selectionCharacter in selectionCharacters)
			{
				if(selectionCharacter.page == page)
				{
					selectionCharacter.buttonCharacterImage.gameObject.SetActive(true);
				}
				else
				{
					selectionCharacter.buttonCharacterImage.gameObject.SetActive(false);
				}
			}
			this.currentPage = page;
		}

		this.updatePageButtons();
	}

	/// <summary>
	/// Each arrow is enabled only if the adjacent number is itself a page, so page numbers must be
	/// consecutive; with pages [1, 3], page 3 cannot be reached from 1.
	/// </summary>
	private void updatePageButtons()
	{
		if(this.currentPage == 1)
		{
			this.pageBackwardsButton.interactable = false;
		}

		if(this.availablePages.Contains(this.currentPage + 1))
		{
			this.pageForwardButton.interactable = true;
		}
		else
		{
			this.pageForwardButton.interactable = false;
		}

		if(this.availablePages.Contains(this.currentPage - 1))
		{
			this.pageBackwardsButton.interactable = true;
		}
		else
		{
			this.pageBackwardsButton.interactable = false;
		}
	}

	private void playCharacterSwitchAnimation()
	{
		// With worldPositionStays false, the local position set below is relative to the canvas,
		// 25 units above the map character's local position.
		GameObject animation = Instantiate(SwitchAnimation);
		animation.transform.SetParent(this.canvas.transform, false);
		animation.transform.localPosition = new Vector3(this.levelSelectionMapCharacter.transform.localPosition.x, this.levelSelectionMapCharacter.transform.localPosition.y + 25, this.levelSelectionMapCharacter.transform.localPosition.z);
		animation.transform.localRotation = this.levelSelectionMapCharacter.transform.localRotation;
	}

	protected virtual void PlaySwitchSfx()
	{
		// we play a sound
		if (SwitchSfx != null)
		{
			Vector3 translatedPosition = new Vector3(this.levelSelectionMapCharacter.transform.localPosition.x, this.levelSelectionMapCharacter.transform.localPosition.y + 25, this.levelSelectionMapCharacter.transform.localPosition.z);
			Quaternion translatedRotation = this.levelSelectionMapCharacter.transform.localRotation;
			// The clip's length is passed as the lifetime, so SwitchSfx needs an AudioSource with
			// a clip assigned.
			SoundManager.Instance.InstantiateAudioSource(SwitchSfx, SwitchSfx.GetComponent<AudioSource>().clip.length, translatedPosition, translatedRotation);
		}
	}

	#region helperfunctions

	/// <summary>
	/// Fixed order hotze, fips, nakedHotze, nakedFips; a second call would add duplicates.
	/// </summary>
	protected void bundleCharacters()
	{
		this.selectionCharacters.Add(this.hotze);
		this.selectionCharacters.Add(this.fips);
		this.selectionCharacters.Add(this.nakedHotze);
		this.selectionCharacters.Add(this.nakedFips);
	}
	
	/// <summary>
	/// Distinct page numbers in first-seen order; for example pages 1, 1, 2, 2 give [1, 2].
	/// </summary>
	protected List<int> getAvailablePages()
	{
		List<int> pages = new List<int>();
		
		foreach(SelectionCharacter selectionCharacter in this.selectionCharacters)
		{
			if(!pages.Contains(selectionCharacter.page))
			{
				pages.Add(selectionCharacter.page);
			}
		}
		
		return pages;
	}

	/// <summary>
	/// Returns -1 when no entry matches; if several match, the last in the list wins.
	/// </summary>
	protected int getCharacterPage(string characterID)
	{
		int page = -1;
		
		foreach(SelectionCharacter selectionCharacter in this.selectionCharacters)
		{
			if(selectionCharacter.characterID == characterID)
			{
				page = selectionCharacter.page;
			}
		}
		
		return page;
	}

	/// <summary>
	/// Returns null when no entry matches; if several share an ID, the last one wins.
	/// </summary>
	protected SelectionCharacter getSelectionCharacter(string characterID)
	{
		SelectionCharacter returnselectionCharacter = null;

		foreach(SelectionCharacter selectionCharacter in this.selectionCharacters)
		{
			if(selectionCharacter.characterID == characterID)
			{
				returnselectionCharacter = selectionCharacter;
			}
		}

		return returnselectionCharacter;
	}

	protected bool hasRightsForRestrictedCharacter (string productID)
	{
		// PlayerPrefs.GetInt yields 0 for a missing key, so only a stored value of exactly 1
		// unlocks.
		if(PlayerPrefs.GetInt(productID) == 1)
		{
			//User has rights for character
			return true;
		}

		return false;
	}

	#endregion

	/// <summary>
	/// Applies the same lock rules as highlightCharacterButton but sets no highlighted sprite, so
	/// the current character's button shows its normal or locked sprite until the selection GUI is
	/// redrawn.
	/// </summary>
	public void updateCharacterButtons()
	{
		foreach(SelectionCharacter selectionCharacter in selectionCharacters)
		{
			if(selectionCharacter.isRestricted)
			{
				if(this.hasRightsForRestrictedCharacter (selectionCharacter.productID))
				{
					selectionCharacter.buttonCharacterImage.sprite = selectionCharacter.buttonNormalSprite;
					selectionCharacter.button.interactable = true;
				}
				else
				{
					selectionCharacter.buttonCharacterImage.sprite = selectionCharacter.buttonLockedSprite;
					selectionCharacter.button.interactable = false;
				}
			}
			else
			{
				selectionCharacter.buttonCharacterImage.sprite = selectionCharacter.buttonNormalSprite;
			}
		}
	}
}
