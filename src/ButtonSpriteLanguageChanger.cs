/*
 * Picks a button's highlighted, pressed and disabled sprites once in Awake, by the language saved
 * in PlayerPrefs under "CurrentLanguage". It also sets the highlighted sprite as the button's
 * resting image, so a language change made later shows only after this object wakes again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSpriteLanguageChanger : MonoBehaviour 
{
    public Sprite germanHighlightedSprite;
    public Sprite germanPressedSprite;
    public Sprite germanDisabledSprite;
    public Sprite englishHighlightedSprite;
    public Sprite englishPressedSprite;
    public Sprite englishDisabledSprite;

    protected Button _button;
    protected Image _image;

	// Use this for initialization
	void Awake () 
    {
        // Both components are read from this GameObject, so Button and Image must sit on it
        // alongside this script.
        _button = GetComponent<Button>();
        _image = GetComponent<Image>();

        SpriteState ss = new SpriteState();
        Sprite image;

        // Only "EN" selects English; "DE" and any other stored value, or none at all, get the
        // German sprites.
        if(PlayerPrefs.GetString("CurrentLanguage") == "DE")
        {
            ss.highlightedSprite = germanHighlightedSprite;
            ss.pressedSprite = germanPressedSprite;
            ss.disabledSprite = germanDisabledSprite;

            image = germanHighlightedSprite;
        }
        else if(PlayerPrefs.GetString("CurrentLanguage") == "EN")
        {
            ss.highlightedSprite = englishHighlightedSprite;
            ss.pressedSprite = englishPressedSprite;
            ss.disabledSprite = englishDisabledSprite;

            image = englishHighlightedSprite;
        }
        else
        {
            ss.highlightedSprite = germanHighlightedSprite;
            ss.pressedSprite = germanPressedSprite;
            ss.disabledSprite = germanDisabledSprite;

            image = germanHighlightedSprite;
        }

        _button.spriteState = ss;
        _image.sprite = image;
	}
}
