/*
 * Stores the language choice "DE" or "EN" in PlayerPrefs under CurrentLanguage and shows the
 * matching flag sprite. Start replaces a missing or unknown value using the system language, with
 * German as the default for anything other than English. switchLanguage toggles between the two
 * values.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageManager : MonoBehaviour
{
    public Sprite germanFlag;
    public Sprite englishFlag;

    protected Image languageImage;

    void Start()
    {       
        this.languageImage = GetComponent<Image>();

        // Any stored value other than DE or EN, including no value, is replaced.
        if((PlayerPrefs.GetString("CurrentLanguage") != "DE")
            && (PlayerPrefs.GetString("CurrentLanguage") != "EN"))
        {
            if (Application.systemLanguage == SystemLanguage.German)
            {
                PlayerPrefs.SetString("CurrentLanguage", "DE");
            }
            else if (Application.systemLanguage == SystemLanguage.English)
            {
                PlayerPrefs.SetString("CurrentLanguage", "EN");
            }
            else
            {
                PlayerPrefs.SetString("CurrentLanguage", "DE");
            }
        }


        // The setting is saved even when there is no Image component; only the sprite update is
        // skipped.
        if (this.languageImage != null)
        {
            if (PlayerPrefs.GetString("CurrentLanguage") == "DE")
            {
                this.languageImage.sprite = this.germanFlag;
            } else if(PlayerPrefs.GetString("CurrentLanguage") == "EN")
            {
                this.languageImage.sprite = this.englishFlag;
            } else
            {
                this.languageImage.sprite = this.germanFlag;
            }           
        }   
    }
    
    /// <summary>
    /// Relies on Start having stored DE or EN. Any other value leaves both the setting and the
    /// sprite unchanged.
    /// </summary>
    public void switchLanguage()
    {
        if (PlayerPrefs.GetString("CurrentLanguage") == "DE")
        {
            PlayerPrefs.SetString("CurrentLanguage", "EN");
            this.languageImage.sprite = this.englishFlag;
        } else if (PlayerPrefs.GetString("CurrentLanguage") == "EN")
        {
            PlayerPrefs.SetString("CurrentLanguage", "DE");
            this.languageImage.sprite = this.germanFlag;
        }
    }

}
