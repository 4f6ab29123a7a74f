using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Overlay for scene transitions: a CanvasGroup alpha carries the fade, and the Image shows either
/// a concept art sprite or a flat colour.
/// </summary>
[RequireComponent(typeof(Image))]
public class LoadingScreen : MonoBehaviour
{
    /// <summary>
    /// First enabled instance wins; later ones leave the static reference untouched.
    /// </summary>
    public static LoadingScreen Instance;

    /// <summary>
    /// Fully covered alpha; AlphaOff stays at its default 0, so fades run between 0 and 1.
    /// </summary>
    private float AlphaOn { get; set; } = 1f;
    private float CurrentAlpha { get; set; }
    private float AlphaOff { get; set; }

    [SerializeField] [Header("Debug Fade")] private bool testFadeToBlack;

    [Header("Loading Screen Texts")]
    [SerializeField] private GameObject loadingScreenMainTitleContent;
    [SerializeField] private GameObject loadingScreenLevelTitleContent;
    [SerializeField] private CanvasGroup loadingScreenTitleCanvasGroup;
    [SerializeField] private TextMeshProUGUI titleTextMesh;
    [SerializeField] private CanvasGroup levelDescriptionCanvasGroup;
    [SerializeField] private TextMeshProUGUI levelDescriptionTextMesh;

    /// <summary>
    /// Description keys are built as "Areas/" + level + this suffix + a two digit index, e.g.
    /// "Areas/ForestDesc01".
    /// </summary>
    [SerializeField] [Space(8)] private string suffixLevelDesc = "Desc";
    [Tooltip("How many description we can support for the loading screen txt.")]
    [SerializeField] private int nbOfLevelDescription = 3;

    /// <summary>
    /// The main menu uses its own, larger count of descriptions.
    /// </summary>
    [SerializeField]
    private int nbOfMainMenuLevelDescription = 13;
    
    [SerializeField] private CanvasGroup myCanvasGroup;
    [SerializeField] private AudioManager AudioManager;

    [SerializeField] private Image imageLoadingScreen;
    [SerializeField] private ConceptArtsSO conceptArtsSO;

    public float fadeSpeed = 1f;
    
    [SerializeField]
    [Tooltip("The first time the script is loaded.")]
    private float delayStartFadeFromStart = 1;
    [System.Serializable]
    public class ConceptArts
    {
        public string name;
        public List<Sprite> concepts;
        public List<LevelManager.AllLevels> myLevels = new List<LevelManager.AllLevels>();
    }

    private float customFadeSpeed = 1f;

    #region Engine Functions

    void OnEnable()
    {
        if (Instance == null)
            Instance = this;
    }

    /// <summary>
    /// Startup sequence: wait for splash and intro cutscene, cover the screen in black, wait for UI
    /// panels and world map, then fade into the game.
    /// </summary>
    IEnumerator Start()
    {
        #region Wait for level manager and AlphaOnAlphaOn
        // Wait for the level manager to done loading the level and AlphaOnAlphaOn
        while (!LevelManager.Instance.IsSplashScreenDone)
        {
            yield return null;
        }
        #endregion
        
        #region Wait for cutscene intro
        // Wait for the level to be loaded and AlphaOnAlphaOn
        while (!LevelManager.Instance.IsCutscenePlayed)
        {
            yield return null;
        }
        #endregion
        
        #region Lock moving player
        // Lock movement of player
        if (PlayerMovement.Instance != null)
        {
            // Movement stays locked until FadeToGame finishes and releases it.
            PlayerMovement.Instance.IsLoadingScreen = true;
        }
        #endregion
        
        #region Loading screen progress bar at 100% / FadeToGame
        
        // Blocks clicks on the UI underneath while the screen is covered.
        SetRaycastTarget(true);
        imageLoadingScreen.color = Color.black;
        // Set canvas group alpha to 1
        SetImageAlphaColor(AlphaOn);
        if (DebugPrintManager.Instance.enableLoadingScreenDebug)
        {
            Utils.DebugCustomDisplay(
                debugCode: Utils.DebugCode.UI,
                msg: $"BEFORE - FADETOGAME - Time.time: {Time.time.ToString()}");
        }

        #endregion
        
        #region Wait for INSTANCES
        
        // Wait for the client / player instantiation to be completed
        if (UIMainWindow.instance != null)
        {
            while (!UIMainWindow.instance.ArePanelsCreated)
            {
                yield return null;
            }
        }

        // Wait for the world map to be reloaded to not see the reloading of the panel list
        if (WorldMapManager.Instance != null)
        {
            while (!WorldMapManager.Instance.IsWorldMapReloaded)
            {
                yield return null;
            }
        }

        // Measured in scaled time, so a zero timeScale would stall it, unlike the fade loop which
        // uses unscaled time.
        yield return new WaitForSeconds(delayStartFadeFromStart);
        
        #endregion

        #region Logs
        
        if (DebugPrintManager.Instance.enableLoadingScreenDebug)
        {
            Utils.DebugCustomDisplay(
                debugCode: Utils.DebugCode.UI,
                msg: $"IN - WAITING FOR INSTANCES - Time.time: {Time.time.ToString()}");
        }
        #endregion

        #region Fade Start Game
        // Call the function to fade out
        yield return StartCoroutine(FadeToGame());
        #endregion

        #region Fade audio
        // Set only after the first fade out, so automatic focus-based audio fading is off during
        // startup.
        AudioManager.instance.EnableAutoFocusAudioFade = true;
        #endregion
        
        // Title and description are shown again once the first fade completes, ready for the next
        // loading screen.
        SetAlphaCanvasForTextAndDescription(true);
    }

    private void SetAlphaCanvasForTextAndDescription(bool isVisible)
    {
        loadingScreenTitleCanvasGroup.alpha = isVisible ? 1 : 0;
        levelDescriptionCanvasGroup.alpha = isVisible ? 1 : 0;
    }

    /// <summary>
    /// Fills the title and one random description for the given level; the main menu shows its own
    /// title content instead of a localized area name.
    /// </summary>
    public void SetTitleAndDescription(LevelManager.AllLevels myLevel)
    {
        List<string> currentLevelDescriptions = new List<string>();

        int maxIteration = myLevel == LevelManager.AllLevels.MainMenu ? nbOfMainMenuLevelDescription : nbOfLevelDescription;
        
        // Indices start at 1, so the first key tried ends in "01".
        for (int i = 1; i <= maxIteration; i++)
        {
            string descriptionKeyTranslated = LocalizationManager.GetTranslation($"Areas/{myLevel.ToString()}{suffixLevelDesc}{ReturnStringFromInt(i)}");
            // Descriptions must be numbered without gaps; the first missing key ends the list.
            if (string.IsNullOrEmpty(descriptionKeyTranslated))
            {
                break;
            }
            currentLevelDescriptions.Add(descriptionKeyTranslated);
        }

        loadingScreenMainTitleContent.SetActive(myLevel == LevelManager.AllLevels.MainMenu);
        loadingScreenLevelTitleContent.SetActive(myLevel != LevelManager.AllLevels.MainMenu);

        if (myLevel != LevelManager.AllLevels.MainMenu)
        {
            titleTextMesh.text = LocalizationManager.GetTranslation($"Areas/{myLevel.ToString()}");
        }

        // The list is never null here, so this always runs, even when no description was found.
        if(currentLevelDescriptions != null)
        {
            levelDescriptionTextMesh.text = currentLevelDescriptions.ReturnRandomString();
        }
    }

    /// <summary>
    /// Pads to two digits: 3 gives "03", 12 gives "12".
    /// </summary>
    string ReturnStringFromInt(int val)
    {
        if (val < 10)
        {
            return $"0{val.ToString()}";
        }

        return val.ToString();
    }

    private void SetRaycastTarget(bool isAlphaOn)
    {
        myCanvasGroup.blocksRaycasts = isAlphaOn;
        myCanvasGroup.interactable = isAlphaOn;
    }

    #endregion

    #region Coroutines
    
    /// <summary>
    /// Fade to black and then ask to loading a specific scene while doing so
    /// </summary>
    /// <param name="mainLevelToload"></param>
    /// <param name="isLevelLoad"></param>
    /// <param name="shouldFadeOutAudio"></param>
    /// <returns></returns>
    public IEnumerator FadeToBlack(LevelManager.AllLevels mainLevelToload = LevelManager.AllLevels.None, bool isLevelLoad = false, bool shouldFadeOutAudio = true)
    {
        // Lock movement of player
        if (PlayerMovement.Instance != null)
        {
            PlayerMovement.Instance.IsLoadingScreen = true;
        }

        if (shouldFadeOutAudio)
        {
            FadeAudio(false);
        }

        // Starts from transparent so the fade begins from the game view.
        SetImageAlphaColor(0f);

        SetAlphaCanvasForTextAndDescription(isLevelLoad);
        
        // Call the function to fade in black
        yield return StartCoroutine(Fade(true, null, mainLevelToload));
    }
    
    /// <summary>
    /// Same as FadeToBlack but over a plain colour with no concept art, since no level maps to
    /// None, and no text.
    /// </summary>
    public IEnumerator FadeToCustomColor(Color customColor, bool shouldFadeAudio = false, float? customSpeed = null)
    {
        // Lock movement of player
        if (PlayerMovement.Instance != null)
        {
            PlayerMovement.Instance.IsLoadingScreen = true;
        }
        // To no hear a sound effect gratingly change between 2 frame 
        if (shouldFadeAudio)
        {
            FadeAudio(false);
        }
        
        // None finds no concept art, so this only sets the colour and clears the sprite.
        SetConceptArt(LevelManager.AllLevels.None, customColor);

        imageLoadingScreen.color = customColor;
        SetImageAlphaColor(0f);

        SetAlphaCanvasForTextAndDescription(false);
        
        // Call the function to fade in black
        yield return StartCoroutine(Fade(true, customSpeed, LevelManager.AllLevels.None, customColor));
    }
    
    public IEnumerator FadeToGameCustomColor(Color customColor, bool shouldFadeAudio = false, float? customSpeed = null)
    {
        SetConceptArt(LevelManager.AllLevels.None, customColor);
        
        // Have alpha to one to not see the concept art from previous level that we will load
        // in a second
        imageLoadingScreen.color = customColor;
        // Starts fully covered so the switch to the new colour is not visible.
        SetImageAlphaColor(AlphaOn);
        
        // Call the function to fade out
        yield return StartCoroutine(Fade(false, customSpeed, LevelManager.AllLevels.None, customColor));
        
        // Unlock movement of player
        if (PlayerMovement.Instance != null)
        {
            PlayerMovement.Instance.IsLoadingScreen = false;
        }
        // To no hear a sound effect gratingly change between 2 frame
        if (shouldFadeAudio)
        {
            FadeAudio(true);
        }
        yield return null;
    }

    /// <summary>
    /// Fade to the game
    /// </summary>
    /// <param name="mainLevelToload"></param>
    /// <param name="shouldFadeInAudio"></param>
    /// <returns></returns>
    public IEnumerator FadeToGame(LevelManager.AllLevels mainLevelToload = LevelManager.AllLevels.None, bool shouldFadeInAudio = true)
    {
        // Have alpha to one to not see the concept art from previous level that we will load
        // in a second
        SetImageAlphaColor(AlphaOn);
        
        // Wait for the client / player instantiation to be completed
        if (UIMainWindow.instance != null)
        {
            while (!UIMainWindow.instance.ArePanelsCreated)
            {
                yield return null;
            }
        }
        
        // Call the function to fade out
        yield return StartCoroutine(Fade(false, null, mainLevelToload));

        // Unlock movement of player
        if (PlayerMovement.Instance != null)
        {
            PlayerMovement.Instance.IsLoadingScreen = false;
        }
        // To no hear a sound effect gratingly change between 2 frame
        if (shouldFadeInAudio)
        {
            FadeAudio(true);
        }
        // Get out when the game finished loading, and we want to see the game again
        yield return null;
    }

    public void FadeAudio(bool isFadeIn)
    {
        // Does nothing when no AudioManager is assigned.
        if (isFadeIn && AudioManager)
        {
            AudioManager.FadeInAudio(false, "MasterVolume");
        }
        else if(AudioManager)
        {
            AudioManager.FadeOutAudio("MasterVolume");
        }
    }

    /// <summary>
    /// Fade the screen to see/quit the screen or see the game
    /// </summary>
    /// <param name="isFadeToBlack"></param>
    /// <returns></returns>
    private IEnumerator Fade(bool isFadeToBlack, float? customSpeed, LevelManager.AllLevels mainLevelToload = LevelManager.AllLevels.None,
        Color? customColor = null)
    {
        // The banner is disabled and the concept art chosen before the fade starts, so both are
        // set while the overlay is still invisible.
        if (isFadeToBlack)
        {
            // Disable ability to see the level name when going from the loading screen or going back to the MainMenu
            AreaManager.Instance.CanDisplayLevelNameBanner = false;
            
            SetConceptArt(mainLevelToload, customColor);
        }

        // A custom speed applies to this fade only; each call resets it.
        if (customSpeed != null)
        {
            customFadeSpeed = customSpeed.Value;
        }
        else
        {
            customFadeSpeed = fadeSpeed;
        }

        float targetAlpha = isFadeToBlack ? AlphaOn : AlphaOff;
        int modifier = isFadeToBlack ? 1 : -1;
        
        // Starts from the current alpha, so a fade that begins half way takes less time.
        CurrentAlpha = myCanvasGroup.alpha;

        if (isFadeToBlack)
        {
            // Input is blocked right away when covering the screen, but released only after a fade
            // out has ended.
            SetRaycastTarget(isFadeToBlack);
        }

        if (DebugPrintManager.Instance.enableLoadingScreenDebug)
        {
            Utils.DebugCustomDisplay(
                debugCode: Utils.DebugCode.UI,
                msg: $"IS FADE TO BLACK: {isFadeToBlack.ToString()} BEFORE Fade - CurrentAlpha: {CurrentAlpha.ToString()} Time.unscaledTime: {Time.unscaledTime.ToString()} mainLevelToload: {mainLevelToload.ToString()}");
        }

        while (isFadeToBlack? CurrentAlpha < targetAlpha : CurrentAlpha > targetAlpha)
        {
            // Make the alpha channel move less quickly
            CurrentAlpha += Time.unscaledDeltaTime * customFadeSpeed * modifier;
            // Apply the value as CanvasGroup.
            myCanvasGroup.alpha = CurrentAlpha;
            yield return null;
        }

        // The loop overshoots by up to one frame step, and CanvasGroup keeps the overshoot
        // clamped; only the tracked value is snapped here.
        CurrentAlpha = isFadeToBlack? AlphaOn : AlphaOff;
        SetRaycastTarget(isFadeToBlack);

        if (DebugPrintManager.Instance.enableLoadingScreenDebug)
        {
            Utils.DebugCustomDisplay(
                debugCode: Utils.DebugCode.UI,
                msg: $"IS FADE TO BLACK: {isFadeToBlack} AFTER Fade - CurrentAlpha: {CurrentAlpha} Time.unscaledTime: {Time.unscaledTime.ToString()} mainLevelToload: {mainLevelToload.ToString()}");
        }

        if (!isFadeToBlack)
        {
            // Allow us to see the level name banner when we are joining
            AreaManager.Instance.CanDisplayLevelNameBanner = true;
        }
        
        yield return null;
    }
    #endregion
    
    #region Helper
    
    private void SetImageAlphaColor(float alphaValue)
    {
        // Keeps the image colour but sets its alpha to 1, so only the CanvasGroup controls
        // visibility.
        imageLoadingScreen.color = new Color(imageLoadingScreen.color.r, imageLoadingScreen.color.g, imageLoadingScreen.color.b, 1);
        myCanvasGroup.alpha = alphaValue;
    }

    private void SetConceptArt(LevelManager.AllLevels mainLevel, Color? customColor = null)
    {
        // Concept art of the level
        Sprite currentConceptArt = ReturnConceptArtFromLoadingLevel(mainLevel);
        if (currentConceptArt != null)
        {
            imageLoadingScreen.color = Color.white;
            imageLoadingScreen.sprite = currentConceptArt;
            imageLoadingScreen.enabled = true;
        }
        else
        {
            // Set it to black since usually it is from the leave building where we wait for the not found / map 10 (Title screen to be loaded)
            imageLoadingScreen.color = customColor != null ? customColor.Value : Color.black;
            imageLoadingScreen.sprite = null;
        }
    }

    /// <summary>
    /// Returns a random sprite from the first entry listing the level; a matching entry with an
    /// empty concepts list makes Random.Range return 0 and the index fails.
    /// </summary>
    private Sprite ReturnConceptArtFromLoadingLevel(LevelManager.AllLevels mainLevel)
    {
        for (int i = 0; i < conceptArtsSO.conceptArts.Count; i++)
        {
            for (int j = 0; j < conceptArtsSO.conceptArts[i].myLevels.Count; j++)
            {
                if (conceptArtsSO.conceptArts[i].myLevels[j] == mainLevel)
                {
                    return conceptArtsSO.conceptArts[i].concepts[Random.Range(0, conceptArtsSO.conceptArts[i].concepts.Count)];
                }
            }
        }

        return null;
    }
    #endregion
}
