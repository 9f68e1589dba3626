/*
 * Shows the English sprite on the Image when the CurrentLanguage preference is "EN", and the
 * German one for "DE" or any other value.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteLanguageChanger : MonoBehaviour
{
    public Sprite germanSprite;
    public Sprite englishSprite;

    protected Image _image;

    void Awake()
    {
        _image = GetComponent<Image>();
        Sprite sprite;
        if (PlayerPrefs.GetString("CurrentLanguage") == "DE")
        {
            sprite = germanSprite;
        }
        else if (PlayerPrefs.GetString("CurrentLanguage") == "EN")
        {
            sprite = englishSprite;
        }
        else
        {
            sprite = germanSprite;
        }

        _image.sprite = sprite;
    }

    /// <summary>
    /// On first activation this runs right after Awake; on later activations it picks up a language
    /// changed while the object was disabled.
    /// </summary>
    private void OnEnable()
    {
        Sprite sprite;
        if (PlayerPrefs.GetString("CurrentLanguage") == "DE")
        {
            sprite = germanSprite;
        }
        else if (PlayerPrefs.GetString("CurrentLanguage") == "EN")
        {
            sprite = englishSprite;
        }
        else
        {
            sprite = germanSprite;
        }

        _image.sprite = sprite;
    }
}
