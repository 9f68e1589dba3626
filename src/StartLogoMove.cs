using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine.UI;

/// <summary>
/// Plays the intro logo move only outside a game; otherwise the whole layer disables itself.
/// </summary>
public class StartLogoMove : MonoBehaviour {

	/// <summary>
	/// The logo text and figures.
	/// </summary>
    public GameObject figures;
    public GameObject text;

	/// <summary>
	/// Empty GameObjects to get the end position of the logo animation
	/// </summary>
    public GameObject newFiguresPosition;
    public GameObject newTextPosition;

	/// <summary>
	/// The background which gets faded out during the animation.
	/// </summary>
    public GameObject background;

	/// <summary>
	/// the reference to the main menu controller.
	/// </summary>
    public MainMenuController mainMenuController;

	/// <summary>
	/// The image references for fading in/fading out
	/// </summary>
    private Image _figuresImage;
    private Image _textImage;
    private Image _backgroundImage;

	/// <summary>
	/// The rect transforms for moving the figures and text
	/// </summary>
    private RectTransform _figuresRect;
    private RectTransform _textRect;

	/// <summary>
	/// The old/new position vectors.
	/// </summary>
    private Vector3 _oldFiguresRectPos;
    private Vector3 _oldtextRectPos;

    private Vector3 _newFiguresRectPos;
    private Vector3 _newtextRectPos;

	/// <summary>
	/// Animation speed in seconds
	/// </summary>
    public float timeOfTravel = 2f;

	/// <summary>
	/// The velocity of the animation
	/// </summary>
    Vector3 velocity = Vector3.zero;

    void Start()
    {
        GameManager gameManager = GameManager.Instance;
        // A missing GameManager also takes the branch that disables the layer.
        if (gameManager != null && !(gameManager.IsIngame))
        {
            //they're not in game
            _figuresRect = figures.GetComponent<RectTransform>();
            _textRect = text.GetComponent<RectTransform>();

            _figuresImage = figures.GetComponent<Image>();
            _textImage = text.GetComponent<Image>();
            _backgroundImage = background.GetComponent<Image>();

            _oldFiguresRectPos = _figuresRect.localPosition;
            _oldtextRectPos = _textRect.localPosition;

            _newFiguresRectPos = newFiguresPosition.GetComponent<RectTransform>().localPosition;
            _newtextRectPos = newTextPosition.GetComponent<RectTransform>().localPosition;

            // The move starts after a 2 second splash delay.
            StartCoroutine(moveFiguresAndtext(2.0f));
        }
        else
        {
            //they are in game, so don't show the animation layer
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Responsible for the logo animation. Calculates and moves the logo during the animation with "Lerp" and fades out the background image.
    /// </summary>
    /// <param name="delay">Delay for the moving, 2 seconds for a logo animation at the start of the game (Splash screen)</param>
    private IEnumerator moveFiguresAndtext(float delay)
    {
        float currentTime = 0f;
        // The fade starts at 20 percent of the travel time: with 2 s that is 0.4 s into the move.
        float backgroundFadePercent = timeOfTravel / 100 * 20;
        float normalizedValue;
        bool backgroundFadedOut = false;

        yield return new WaitForSeconds(delay);

        // The time grows before it is used, so the last step can go above 1. Vector3.Lerp clamps t
        // to 1, so the logo ends exactly at its target.
        while (currentTime <= timeOfTravel)
        {
            // This uses scaled time, so the move stalls while the time scale is zero.
            currentTime += Time.deltaTime;
            normalizedValue = currentTime / timeOfTravel; // we normalize our time 

            _figuresRect.anchoredPosition = Vector3.Lerp(_oldFiguresRectPos, _newFiguresRectPos, normalizedValue);
            _textRect.anchoredPosition = Vector3.Lerp(_oldtextRectPos, _newtextRectPos, normalizedValue);

            // The flag makes sure the fade is started only once. The target colour copies the
            // figures' RGB with alpha 0.
            if(!backgroundFadedOut && currentTime >= backgroundFadePercent){
            	Color colour = new Color(_figuresImage.color.r, _figuresImage.color.g, _figuresImage.color.b, 0);
            	StartCoroutine(MMFade.FadeImage(_backgroundImage, 0.3f, colour));
            	backgroundFadedOut = true;
            }
            yield return null;
        }
        // With the defaults the 0.3 s fade ends by 0.7 s, well before the 2 s move ends and the
        // background is disabled.
        background.SetActive(false);
        // The first start panel is checked only once the intro has finished.
        mainMenuController.checkForFirstStart();

    }
}
