using I2.Loc;
using PixelCrushers.DialogueSystem;
using Newtonsoft.Json;
using ProtoBuf;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Owns three settings copies: Current is applied and saved, Modified is edited by the menu,
/// GameDefault is the reset target. Edits only reach Current through SaveSettings.
/// </summary>
public class SettingsManager : MonoBehaviour
{// Singleton pattern for the game manager on the main menu scene
    public static SettingsManager Instance;

    public enum SettingCategory
    {
        None,
        Graphics,
        Audio,
        Game,
        Keys,
        Language
    }

    #region Prototypes
    public static SettingCategory currentSettingCategory = SettingCategory.Graphics;

    public delegate void OnSettingsChanged(); 
    public delegate void OnSettingsCancelled(); 
    public delegate void OnSettingsApplied();
    /// <summary>
    /// Useful getter to implement when there is refresh needed on something related to the settings menu
    /// </summary>
    public static event OnSettingsChanged SettingsChanged;
    public static event OnSettingsApplied SettingsApplied;
    public static event OnSettingsCancelled SettingsHaveBeenCancelled;

    [System.Serializable]
    [ProtoContract]
    public class GlobalSettings
    {
        /// <summary>
        /// Protobuf tags must stay stable because saved files are read by tag number. Reusing or
        /// renumbering a tag misreads old settings files.
        /// </summary>
        [ProtoMember(1)]
        public string currentLanguage;
        [ProtoMember(4)]
        public int shadowDistance;          // the value in meters
        [ProtoMember(5)]
        public int antiAliasing;
        [ProtoMember(6)]
        public bool vSyncCount;
        [ProtoMember(7)]
        public bool ambiantOcclusion;
        [ProtoMember(8)]
        public string renderingDetails;
        [ProtoMember(9)]
        public int renderingDetailsInMeter; // in meters
        [ProtoMember(10)]
        public string currentDisplayModeString;
        [ProtoMember(11)]
        public string currentShadowQualityString;
        [ProtoMember(12)]
        public DifficultyLevelManager.DifficultyLevel difficultyLevel;
        [ProtoMember(13)]
        public bool invertCamHorizontal;
        [ProtoMember(14)]
        public bool invertCamVertical;
        [ProtoMember(15)]
        public bool disableMap;
        [ProtoMember(16)]
        public List<ShortCuts> shortcutKeys;
        [ProtoMember(17)]
        public bool disableTooltips;
        [ProtoMember(18)]
        public bool disableUIHealth;
        [ProtoMember(30)]
        public float masterVolume;
        [ProtoMember(31)]
        public float uIVolume;
        [ProtoMember(32)]
        public float ambianceVolume;
        [ProtoMember(33)]
        public float musicVolume;
        [ProtoMember(34)]
        public string resolution;
        [ProtoMember(35)]
        public int currentSelectedDisplay;
        /// <summary>
        /// These three fields have no ProtoMember, so they are not saved. They are rebuilt from the
        /// string fields and the screen after loading.
        /// </summary>
        public Resolution currentResolution;
        public FullScreenMode currentDisplayMode;
        public ShadowQuality currentShadowQuality;
    }

    /// <summary>
    /// A single shortcut key binding stored in the global settings
    /// </summary>
    [System.Serializable]
    [ProtoContract]
    public class ShortCuts
    {
        [ProtoMember(1)]
        public string variableName;
        [ProtoMember(2)]
        public int currentKeyCodeValue;
        [ProtoMember(3)]
        public int defaultKeyCodeValue;
        [ProtoMember(4)]
        public int inProgressKeyCodeValue;
        [ProtoMember(5)]
        public string keyChar;
        /// <summary>
        /// The UI reference is left out of serialization, so every deep copy drops it and it has to
        /// be copied back by UpdateAllKeysScriptRef.
        /// </summary>
        [System.NonSerialized]
        public UISettingsKeySet uISettingsKeySet;
    }

    #endregion

	public bool SettingsHaveBeenChanged { get; set; }
    #region Audio settings
    [SerializeField][Header("Audio Settings")]
    private float defaultMasterVolume = 1; // 0 to 1 range
    [SerializeField]
    private float defaultUIVolume = 1;  // 0 to 1 range
    [SerializeField]
    private float defaultAmbianceVolume = 1;    // 0 to 1 range
    [SerializeField]
    private float defaultMusicVolume = 1;   // 0 to 1 range
    #endregion

    #region Screen resolutions
    [Space(12)]
    [Header("Display")]
    [SerializeField]
    [Header("Gloab System Configuration for Game Settings")]
    [Space(12)]
    /// <summary>
    /// Creation of two lists: one for the name of the window and the other for the Unity equivalent mode
    /// </summary>
    public List<string> displaysPlayer = new() { "Fullscreen", "Windowed" };
    [SerializeField]
    public List<FullScreenMode> displays = new() { FullScreenMode.FullScreenWindow, FullScreenMode.Windowed };
    #endregion

    #region Rendering settings
    [SerializeField]
    [Header("Rendering")]
    /// <summary>
    /// Creation of two lists: one for the name of the rendering distance and the other for the actual distance (camera distance from world)
    /// </summary>
    public List<string> renderingDetailPlayer = new() { "Low", "Medium", "High", "VeryHigh", "Ultra" };
    [SerializeField]
    public List<int> renderingDetailInMeters = new() { 50, 100, 200, 350, 500 };
    [Tooltip("This is the clip plane value for far rendering distances")]
    [SerializeField]
    private float farRenderingNightmareEffectLayer = 600;
    /// <summary>
    /// One entry per Unity layer, since Camera.layerCullDistances expects 32 values. A zero entry
    /// means the camera's far plane is used for that layer.
    /// </summary>
    private float[] renderingPlaneDistances = new float[32];
    #endregion

    #region Shadows settings
    /// <summary>
    /// Creation of two lists: one for the name of the shadow distance and the other for the actual distance to ground shadow distance from player
    /// </summary>
    [SerializeField]
    [Header("Shadows")]
    public List<string> shadowDistance = new() { "Low", "Medium", "High", "VeryHigh", "Ultra" };
    [SerializeField]
    public List<int> shadowDistanceMeters = new() { 5, 10, 20, 40, 60 };
    #endregion

    #region Vsync settings
    [Tooltip("If vSync is disabled, target framerate is assigned")]
    public bool isVSyncDisabled;
    public int targetFrameRate = 60;
    public int targetFrameRateVSyncDisabled = 240;
    public bool forceVsyncUpdateInEditor = false;
    #endregion

    #region MenuSettings
    public static GlobalSettings CurrentPlayerGlobalSettings { get; set; } = new GlobalSettings();
    [SerializeField]
    public static GlobalSettings ModifiedPlayerGlobalSettings { get; set; } = new GlobalSettings();
    /// <summary>
    /// Stays null until Awake either loads it from the settings file or builds it on first run.
    /// SetEnumSettings and reverts dereference it.
    /// </summary>
    public static GlobalSettings GameDefaultPlayerGlobalSettings { get; set; } = null;
    #endregion

    /// <summary>
    /// Function allowing devs to change language manually in the settings manager
    /// </summary>
    /// <param name="language"></param>
    /// <returns></returns>
    string ReturnSelectedLanguage(string language)
    {
        // Unknown names fall back to "en" instead of failing.
        switch (language)
        {
            case "English":
                return "en";
            case "French":
                return "fr";
            case "Spanish":
                return "es";
            case "German":
                return "de";
            case "Italian":
                return "it";
            case "Japanese":
                return "jp";
            case "Portuguese (Brazil)":
                return "br";
            case "Portuguese":
                return "pt";
            case "Chinese":
                return "ch";
            case "Russian":
                return "ru";
            case "Arabic":
                return "ar";
            case "Latin":
                return "la";
            default:
                return "en";
        }
    }

    /// <summary>
    /// Helper function to convert Resolution to string
    /// </summary>
    /// <param name="resolution"></param>
    /// <returns></returns>
    string SerializeResolution(Resolution resolution)
    {
        return string.Format("{0}x{1}", resolution.width, resolution.height);
    }

    /// <summary>
    /// Helper function to convert string to Resolution
    /// </summary>
    /// <param name="resolutionString"></param>
    /// <returns></returns>
    Resolution DeserializeResolution(string resolutionString)
    {
        // The format must match SerializeResolution, as in "1920x1080". Any other shape, or a null
        // string, throws rather than returning a default.
        string[] parts = resolutionString.Split('x');
        if (parts.Length == 2 && int.TryParse(parts[0], out int width) && int.TryParse(parts[1], out int height))
        {
            return new Resolution { width = width, height = height };
        }
        throw new System.ArgumentException("Invalid resolution string format");
    }

    void OnEnable()
    {
        // Removing before adding keeps a single subscription if OnEnable runs more than once.
        UISettingsConfirm.ApplyChangesSettings -= ApplyChangesSettings;
        UISettingsConfirm.RevertToDefaultSettings -= RevertToDefaultSettings;

        UISettingsConfirm.ApplyChangesSettings += new UISettingsConfirm.OnSettingsChanged(ApplyChangesSettings);
        UISettingsConfirm.RevertToDefaultSettings += new UISettingsConfirm.OnSettingsCancelled(RevertToDefaultSettings);
    }
    void OnDisable()
    {
        UISettingsConfirm.ApplyChangesSettings -= ApplyChangesSettings;
        UISettingsConfirm.RevertToDefaultSettings -= RevertToDefaultSettings;
    }

    private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			// A duplicate destroys its object but still runs the rest of Awake in this frame, so
			// the static settings are loaded or reset again.
			Destroy(gameObject);
		}

        // Load local player prefs if there are any
        if (File.Exists(PathsList.ReturnSettingsFile()))
        {
            LoadSettings(); // load settings from game
            // Modified is a deep copy, so menu edits never touch Current until applied.
            ModifiedPlayerGlobalSettings = SerializeNewSettings(CurrentPlayerGlobalSettings);   // Copying global settings in memory to modify them instead of the core game/current settings
        }
        else    // this is an update function to assign default to ALL added settings
        {
            // First run, with no settings file: every field gets a default here, and any new
            // setting needs a line in this block.
            CurrentPlayerGlobalSettings.currentLanguage = LocalizationManager.CurrentLanguage;
            CurrentPlayerGlobalSettings.uIVolume = defaultUIVolume;
            CurrentPlayerGlobalSettings.ambianceVolume = defaultAmbianceVolume;
            CurrentPlayerGlobalSettings.masterVolume = defaultMasterVolume;
            CurrentPlayerGlobalSettings.musicVolume = defaultMusicVolume;
            CurrentPlayerGlobalSettings.shadowDistance = 20;
            CurrentPlayerGlobalSettings.antiAliasing = 2;
            CurrentPlayerGlobalSettings.vSyncCount = true;
            CurrentPlayerGlobalSettings.ambiantOcclusion = true;
            CurrentPlayerGlobalSettings.renderingDetails = "High";
            CurrentPlayerGlobalSettings.renderingDetailsInMeter = 200;
            CurrentPlayerGlobalSettings.difficultyLevel = DifficultyLevelManager.DifficultyLevel.Normal;
            CurrentPlayerGlobalSettings.disableMap = false;
            CurrentPlayerGlobalSettings.disableTooltips = false;
            CurrentPlayerGlobalSettings.disableUIHealth = true;
            CurrentPlayerGlobalSettings.invertCamHorizontal = false;
            CurrentPlayerGlobalSettings.invertCamVertical = false;
            CurrentPlayerGlobalSettings.currentResolution = Screen.currentResolution;
            CurrentPlayerGlobalSettings.resolution = SerializeResolution(Screen.currentResolution);
            CurrentPlayerGlobalSettings.currentDisplayMode = FullScreenMode.FullScreenWindow;
            CurrentPlayerGlobalSettings.currentDisplayModeString = FullScreenMode.FullScreenWindow.ToString();
            CurrentPlayerGlobalSettings.currentShadowQuality = ShadowQuality.HardOnly;
            CurrentPlayerGlobalSettings.currentShadowQualityString = ShadowQuality.HardOnly.ToString();

            // Shortcuts must exist before the deep copies below so that all three settings objects
            // share the same key order.
            GenerateShortcutKeys();

            // Set game default settings
            GameDefaultPlayerGlobalSettings = SerializeNewSettings(CurrentPlayerGlobalSettings);

            // Default and Modified are built from separate copies, so editing one never changes
            // the other.
            ModifiedPlayerGlobalSettings = SerializeNewSettings(CurrentPlayerGlobalSettings);
            SetEnumSettings();
        }

        // This only runs when vSync is disabled, yet Convert.ToInt32(true) gives 1.
        // ApplyQualitySettings later overwrites vSyncCount from the saved setting.
        if (isVSyncDisabled)
        {
            QualitySettings.vSyncCount = System.Convert.ToInt32(isVSyncDisabled);
            Application.targetFrameRate = targetFrameRate;
        }

		// Checking if settings need to be applied
		SettingsHaveChanged(false);
    }

    /// <summary>
    /// This function returns serialized settings in settings manager
    /// </summary>
    /// <param name="isDefault"></param>
    /// <returns></returns>
    public GlobalSettings ReturnSelectedGlobalSettings(bool isDefault, bool isModified = false)
    {
        if(isDefault)
            return GameDefaultPlayerGlobalSettings;
        else if(isModified)
            return ModifiedPlayerGlobalSettings;
        else
            return CurrentPlayerGlobalSettings;
    }

    /// <summary>
    /// Using InputsList to create a list of inputs in the SettingsManager
    /// </summary>
    void GenerateShortcutKeys()
    {
        // Fields are listed in reflection order. Entries in each settings copy are then matched by
        // index, not by name.
        List<string> variablesNames = typeof(InputsList).GetFields().Select(field => field.Name).ToList();         // reading fields in input list
        CurrentPlayerGlobalSettings.shortcutKeys = new List<ShortCuts>();

        foreach (string variablesName in variablesNames)
        {
            // Retrieve the value of the variable by its name through reflection
            KeyCode keyValue = (KeyCode)typeof(InputsList).GetField(variablesName).GetValue(null); // retrieving current input values from reflection/memory

            CurrentPlayerGlobalSettings.shortcutKeys.Add(new ShortCuts()
            {
                defaultKeyCodeValue = (int)keyValue,    // reading input key as int from input script
                currentKeyCodeValue = (int)keyValue,    // same as above for current setting
                inProgressKeyCodeValue = (int)keyValue, // setting in progress while the user isn't done selecting new inputs
                keyChar = keyValue.ToString(),          // set input name in settings
                variableName = variablesName            // set variable name in settings
            });
        }
    }

    /// <summary>
    /// Updating the actual inputs in game of the player based on the modified settings
    /// </summary>
    public void UpdateShortCutsKeyInGame()
    {
        // this is the reflection field of the input script list
        List<string> variablesNames = typeof(InputsList).GetFields().Select(field => field.Name).ToList(); // loading field values in list based on variables in game (inputs list)

        List<ShortCuts> shortCutKeysList = CurrentPlayerGlobalSettings.shortcutKeys;
        for (int i = 0; i < shortCutKeysList.Count; i++)
        {
            // The lookup uses the saved name. A name that no longer exists on InputsList makes
            // GetField return null, and SetValue then throws.
            typeof(InputsList).GetField(shortCutKeysList[i].variableName, BindingFlags.Public | BindingFlags.Static).SetValue(null, ((KeyCode)shortCutKeysList[i].currentKeyCodeValue));
        }
    }
    
    /// <summary>
    /// Updating the ModifiedPlayerGlobalSettings global settings with the new shortcut selected
    /// Changes that bind inputs and variables will be reset if clicking on cancel
    /// </summary>
    /// <param name="variableName"></param>
    /// <param name="keyCode"></param>
    /// <param name="charValue"></param>
    public void UpdateKeyInProgress(string variableName, KeyCode keyCode, string charValue)
    {
        // Searches Current by name and writes Modified at the same index, which assumes both lists
        // share one order.
        for (int i = 0; i < CurrentPlayerGlobalSettings.shortcutKeys.Count; i++)
        {
            if (CurrentPlayerGlobalSettings.shortcutKeys[i].variableName == variableName)
            {
                CurrentPlayerGlobalSettings.shortcutKeys[i].inProgressKeyCodeValue = (int)keyCode;                  // we write the value in global settings for current session
                ModifiedPlayerGlobalSettings.shortcutKeys[i].inProgressKeyCodeValue = (int)keyCode;                 // we write the value in the modified settings (while selecting, another value, or the same current if we don't apply any changes)

                // KeyCode 0 is KeyCode.None, so the shown label is cleared instead of using
                // charValue.
                if (keyCode == KeyCode.None)
                {
                    // no key selected: the key text is cleared
                    ModifiedPlayerGlobalSettings.shortcutKeys[i].keyChar = "";
                }
                else
                {
                    ModifiedPlayerGlobalSettings.shortcutKeys[i].keyChar = charValue;                  // value of charValue
                }

                break;
            }
        }
    }
    
    /// <summary>
    /// This function is triggered anytime the user clicks on apply or cancel button
    /// the logic is the following
    /// - if the player apply changes, we write to the in progress to the current global settings
    /// - if the player reverts to default, we write the default keys to the current global settings
    /// - otherwise, we write the current global settings to the in progress
    /// </summary>
    /// <param name="applyInProgressKeys"></param>
    public void UpdateAllKeysInSettings(bool applyInProgressKeys, bool isRevertToDefault)
    {
        // Applying takes the pending key from Modified. Cancelling copies each current key back
        // into the pending one.
        for (int i = 0; i < CurrentPlayerGlobalSettings.shortcutKeys.Count; i++)
        {
            if (applyInProgressKeys){
                CurrentPlayerGlobalSettings.shortcutKeys[i].currentKeyCodeValue = ModifiedPlayerGlobalSettings.shortcutKeys[i].inProgressKeyCodeValue;
            }
            else if (isRevertToDefault)
            {
                // Reverting also restores the label text, because the default label may differ
                // from the current one.
                CurrentPlayerGlobalSettings.shortcutKeys[i].currentKeyCodeValue = GameDefaultPlayerGlobalSettings.shortcutKeys[i].currentKeyCodeValue;
                CurrentPlayerGlobalSettings.shortcutKeys[i].inProgressKeyCodeValue = GameDefaultPlayerGlobalSettings.shortcutKeys[i].inProgressKeyCodeValue;
                CurrentPlayerGlobalSettings.shortcutKeys[i].keyChar = GameDefaultPlayerGlobalSettings.shortcutKeys[i].keyChar;
            }
            else{
                CurrentPlayerGlobalSettings.shortcutKeys[i].inProgressKeyCodeValue = CurrentPlayerGlobalSettings.shortcutKeys[i].currentKeyCodeValue;
            }
        }
    }
    
    /// <summary>
    /// This function ensures that the current UISettingsKeySet script linked to a key on the settings prefab is linked to the current shortcuts in globals settings
    /// The UISettingsKeySet reference isn't serialized, so it has to be copied between the settings objects
    /// </summary>
    /// <param name="applyChanges"></param>
    public void UpdateAllKeysScriptRef(bool applyChanges, bool isResetToDefault)
    {
        // Indexes all three lists by the Current count, so they must be the same length.
        for (int i = 0; i < CurrentPlayerGlobalSettings.shortcutKeys.Count; i++)
        {
            if (isResetToDefault)
            {
                CurrentPlayerGlobalSettings.shortcutKeys[i].uISettingsKeySet = GameDefaultPlayerGlobalSettings.shortcutKeys[i].uISettingsKeySet;
                ModifiedPlayerGlobalSettings.shortcutKeys[i].uISettingsKeySet = GameDefaultPlayerGlobalSettings.shortcutKeys[i].uISettingsKeySet;
            }
            else if (applyChanges)
            {
                CurrentPlayerGlobalSettings.shortcutKeys[i].uISettingsKeySet = ModifiedPlayerGlobalSettings.shortcutKeys[i].uISettingsKeySet;
            }
            else
            {
                ModifiedPlayerGlobalSettings.shortcutKeys[i].uISettingsKeySet = CurrentPlayerGlobalSettings.shortcutKeys[i].uISettingsKeySet;
            }
        }
    }
	
	/// <summary>
	/// This function update the games settings after a scene has been loaded, without changing the resolution
	/// </summary>
	public void RefreshQualitySettingsOnEndLoadScene()
	{
		ApplyQualitySettings(true);
	}
	
    void RevertToDefaultSettings(SettingCategory settingCategory)
    {
        // Lookups assume that category's UI panel is loaded. A missing panel makes
        // FindAnyObjectByType return null and throws. Language and None only save.
        switch (settingCategory)
        {
            case SettingCategory.Audio:
                {
                    UISettingsAudio uiSettingsAudio = FindAnyObjectByType<UISettingsAudio>();
                    uiSettingsAudio.RevertSettingsToDefault();
                    break;
                }
            case SettingCategory.Game:
            {
                UISettingsGame uiSettingsGame = FindAnyObjectByType<UISettingsGame>();
                uiSettingsGame.RevertSettingsToDefault();
                break;
            }
            case SettingCategory.Keys:
                {
                    UISettingsKeys uiSettingsKeys = FindAnyObjectByType<UISettingsKeys>();
                    uiSettingsKeys.RevertSettingsToDefault();
                    break;
                }
            case SettingCategory.Graphics:
                {
                    UISettingsAntiAliasing uiSettingsAntiAliasing = FindAnyObjectByType<UISettingsAntiAliasing>();
                    uiSettingsAntiAliasing.RevertSettingsToDefault();
                    UISettingsVSync uiSettingsVSync = FindAnyObjectByType<UISettingsVSync>();
                    uiSettingsVSync.RevertSettingsToDefault();
                    UISettingsDisplayMode uiSettingsDisplayMode = FindAnyObjectByType<UISettingsDisplayMode>();
                    uiSettingsDisplayMode.RevertSettingsToDefault();
                    UISettingsResolution uiSettingsResolution = FindAnyObjectByType<UISettingsResolution>();
                    uiSettingsResolution.RevertSettingsToDefault();
                    UISettingsShadowQuality uiSettingsShadowQuality = FindAnyObjectByType<UISettingsShadowQuality>();
                    uiSettingsShadowQuality.RevertSettingsToDefault();
                    UISettingsShadowDistance uiSettingsShadowDistance = FindAnyObjectByType<UISettingsShadowDistance>();
                    uiSettingsShadowDistance.RevertSettingsToDefault();
                    UISettingsSSAO uiSettingsSSAO = FindAnyObjectByType<UISettingsSSAO>();
                    uiSettingsSSAO.RevertSettingsToDefault();
                    UISettingsRenderingDetails uiSettingsRenderingDetails = FindAnyObjectByType<UISettingsRenderingDetails>();
                    uiSettingsRenderingDetails.RevertSettingsToDefault();
                    break;
                }
        }

        // After setting back to default settings we save the settings
        SaveSettings(false, true);
    }

    void ApplyChangesSettings(SettingCategory settingCategory)
    {
        SaveSettings(true, false);
    }
 
    /// <summary>
    /// We need to this function mainly for the currentResolution.
    /// Example of issues without this function: we are storing a resolution object inside global settings, but it's not able to store displayed text for now, so we need to store
    /// resolution into a string then convert it back to a resolution object.
    /// This function serialize global settings and return new ones
    /// </summary>
    /// <param name="currentGlobalSettings"></param>
    /// <returns></returns>
    GlobalSettings SerializeNewSettings(GlobalSettings currentGlobalSettings)
    {
        // Copies through JSON to get a fully separate object. The resolution string is written
        // into the source first, so the source object is changed as well.
        System.Type typeOfCurrentGlobalSettings = currentGlobalSettings.GetType();

        currentGlobalSettings.resolution = SerializeResolution(currentGlobalSettings.currentResolution);     // write the resolution in these settings

        GlobalSettings copiedGlobalSettings = (GlobalSettings)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(currentGlobalSettings), typeOfCurrentGlobalSettings);

        // Resolution is rebuilt from the string, so only width and height survive the copy.
        copiedGlobalSettings.currentResolution = DeserializeResolution(currentGlobalSettings.resolution); // create a new resolution from string

        return copiedGlobalSettings;
    }

    /// <summary>
    /// Loading in this function protobuf settings + refresh enum settings to avoid null or bad serialization of enumerator (such as resolutions, rendering distances etc)
    /// </summary>
    void LoadSettings()
    {
        // Load player pref local save by deserializing settings
        using (FileStream fileStream = new(PathsList.ReturnSettingsFile(), FileMode.Open, FileAccess.Read))
        {
            // Two length-prefixed messages share one file, and they must be read in the same order
            // SaveSettings writes them: current, then default.
            CurrentPlayerGlobalSettings = Serializer.DeserializeWithLengthPrefix<GlobalSettings>(fileStream, PrefixStyle.Base128, 0);
            GameDefaultPlayerGlobalSettings = Serializer.DeserializeWithLengthPrefix<GlobalSettings>(fileStream, PrefixStyle.Base128, 0);
        }

        SetEnumSettings();
        UpdateShortCutsKeyInGame();

        // Applied one real-time second later, independent of timeScale, so localization setup has
        // time to finish first.
        StartCoroutine(WaitForLanguageAssigned());
    }

    /// <summary>
    /// Force refresh language on object to display text in quality manager menu
    /// </summary>
    System.Collections.IEnumerator WaitForLanguageAssigned(){
        yield return new WaitForSecondsRealtime(1);
        LocalizationManager.CurrentLanguage = CurrentPlayerGlobalSettings.currentLanguage;
        // The dialogue system gets the language code, such as "fr", not the language name.
        RefreshCurrentLanguage(LocalizationManager.CurrentLanguageCode);
    }

    /// <summary>
    /// Saving language using dialogue system manager (from PixelCrushers)
    /// </summary>
    /// <param name="language"></param>
    public void RefreshCurrentLanguage(string language)
    {
        DialogueManager.SetLanguage(language);
    }

    /// <summary>
    /// Refreshing enumerator values from current settings
    /// </summary>
    void SetEnumSettings()
    {
        // Enums are rebuilt from their saved strings. An unparsable string leaves the current
        // value unchanged.
        if (System.Enum.TryParse<ShadowQuality>(CurrentPlayerGlobalSettings.currentShadowQualityString, out ShadowQuality resultShadowMode))
        {
            CurrentPlayerGlobalSettings.currentShadowQuality = resultShadowMode;
            GameDefaultPlayerGlobalSettings.currentShadowQuality = ShadowQuality.HardOnly;
        }
        if (System.Enum.TryParse<FullScreenMode>(CurrentPlayerGlobalSettings.currentDisplayModeString, out FullScreenMode result))
        {
            CurrentPlayerGlobalSettings.currentDisplayMode = result;
            GameDefaultPlayerGlobalSettings.currentDisplayMode = FullScreenMode.FullScreenWindow;
        }
        // The saved resolution is ignored, and all copies take the present screen resolution
        // instead.
        CurrentPlayerGlobalSettings.currentResolution = Screen.currentResolution;
        CurrentPlayerGlobalSettings.resolution = SerializeResolution(Screen.currentResolution);

        GameDefaultPlayerGlobalSettings.currentResolution = Screen.currentResolution;
        GameDefaultPlayerGlobalSettings.resolution = SerializeResolution(Screen.currentResolution);
    }

    /// <summary>
    /// If the player apply changes, we keep track of them, otherwise, the player cancel the changes (cancel button), it will write the current values
    /// in the modified global settings
    /// </summary>
    public void SaveSettings(bool isSavingModifiedSettings, bool isRevertToDefault)
    {
        // Copies Modified into Current when applying. On revert, both are replaced from
        // GameDefault just below.
        if (isSavingModifiedSettings)
            CurrentPlayerGlobalSettings = SerializeNewSettings(ModifiedPlayerGlobalSettings); // deep copying settings

        // Reverting settings back to default using default settings
        if (isRevertToDefault)
        {
            // We save difficulty level anyway
            DifficultyLevelManager.DifficultyLevel saveDifficultyLevel = CurrentPlayerGlobalSettings.difficultyLevel;

            // We revert the chosen category back to default: its panel has put its defaults in the current settings,
            // the keys, the language and the difficulty are taken here, and the modified settings follow
            if (currentSettingCategory == SettingCategory.Keys)
                CurrentPlayerGlobalSettings.shortcutKeys = SerializeNewSettings(GameDefaultPlayerGlobalSettings).shortcutKeys;
            else if (currentSettingCategory == SettingCategory.Language)
                CurrentPlayerGlobalSettings.currentLanguage = GameDefaultPlayerGlobalSettings.currentLanguage;
            else if (currentSettingCategory == SettingCategory.Game)
                CurrentPlayerGlobalSettings.difficultyLevel = GameDefaultPlayerGlobalSettings.difficultyLevel;
            ModifiedPlayerGlobalSettings = SerializeNewSettings(CurrentPlayerGlobalSettings);  // deep copying settings
            
            // Checking if the player is in the main menu scene or not
            if (UIMainMenu.Instance == null)
            {
                // If the player isn't in the main menu scene, we save the difficulty level again
                ModifiedPlayerGlobalSettings.difficultyLevel = saveDifficultyLevel;
                CurrentPlayerGlobalSettings.difficultyLevel = saveDifficultyLevel;
            }
        }

		// We need to serialize the struct variables
		UpdateAllKeysInSettings(isSavingModifiedSettings, isRevertToDefault && currentSettingCategory == SettingCategory.Keys);

        // We need to copy the shortcut key script references into the current settings
        UpdateAllKeysScriptRef(true, isRevertToDefault);
		
        // local machine save
        using (FileStream fileStream = new(PathsList.ReturnSettingsFile(), FileMode.OpenOrCreate, FileAccess.Write))
        {
            Serializer.SerializeWithLengthPrefix(fileStream, CurrentPlayerGlobalSettings, PrefixStyle.Base128, 0);
            Serializer.SerializeWithLengthPrefix(fileStream, GameDefaultPlayerGlobalSettings, PrefixStyle.Base128, 0);     // keep default serialized game settings
            fileStream.Flush();
        }

        // After writing the serialized settings to the protobuf, we need to update the shortcuts keys in game by converting int to int keycode back
        UpdateShortCutsKeyInGame();

        ApplyQualitySettings();     // Apply settings here, after the modified and current settings are serialized and saved
	}

    public void CancelSettings()
    {
        // Throws away menu edits by copying Current back into Modified. Nothing is written to
        // disk. A key captured but not applied is dropped from Current first.
        UpdateAllKeysInSettings(false, false);
        ModifiedPlayerGlobalSettings = SerializeNewSettings(CurrentPlayerGlobalSettings);   // deep copying settings

		// Restore the key script references in the modified settings
		UpdateAllKeysScriptRef(false, false);

        SettingsHaveBeenCancelled?.Invoke();
		SettingsChanged?.Invoke();
    }
	
	private void ApplyQualitySettings(bool isLoadingLevel = false)
    {
        // Applies all settings to the game
        if(isLoadingLevel == false)
            Screen.SetResolution(CurrentPlayerGlobalSettings.currentResolution.width, CurrentPlayerGlobalSettings.currentResolution.height, CurrentPlayerGlobalSettings.currentDisplayMode);
        QualitySettings.shadowDistance = CurrentPlayerGlobalSettings.shadowDistance;
        QualitySettings.shadows = CurrentPlayerGlobalSettings.currentShadowQuality;
        QualitySettings.antiAliasing = CurrentPlayerGlobalSettings.antiAliasing;

        // Main camera
        GameObject cameraCamObject = GameObject.FindGameObjectWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.MainCamera));
        Camera mainCamera = null;

        if (cameraCamObject != null)
        {
            mainCamera = cameraCamObject.GetComponent<Camera>();
        }

        if (mainCamera != null){

            // Hybrid rendering detail rendering update
            UpdateClipPlanes(mainCamera);

            PostProcessVolume postProcessVolume = mainCamera.GetComponentInChildren<PostProcessVolume>(true);
            if (postProcessVolume){
                // Ambient occlusion is toggled from the game settings
                if (postProcessVolume.profile.TryGetSettings(out AmbientOcclusion ambientOcclusion))
                    ambientOcclusion.enabled.value = CurrentPlayerGlobalSettings.ambiantOcclusion;

                Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.HighWarning, $"We need to change that section as now we have multiple post process volumes in the maps!");
            }
        }

        // Vsync
        QualitySettings.vSyncCount = CurrentPlayerGlobalSettings.vSyncCount? 1 : 0;

        // Invoke action
        SettingsApplied?.Invoke();
    }

    /// <summary>
    /// This function sets the per layer culling distances of the camera from the rendering details distance.
    /// The farRenderingNightmareEffectLayer is the distance used for the nightmare effects layer, which needs a larger value than the other layers.
    /// </summary>
    /// <param name="cam"></param>
    private void UpdateClipPlanes(Camera cam)
    {
        for (int i = 0; i < renderingPlaneDistances.Length; i++)
            renderingPlaneDistances[i] = CurrentPlayerGlobalSettings.renderingDetailsInMeter;

        // Layer 31: nightmare effects
        renderingPlaneDistances[31] = farRenderingNightmareEffectLayer;

        cam.layerCullDistances = renderingPlaneDistances;
    }

    /// <summary>
    /// This function marks the settings as changed by the player (if requested) and raises the SettingsChanged event
    /// so that the UI display of the settings can be refreshed
    /// </summary>
    /// <param name="shouldSetSettingsHaveBeenChangedDirty"></param>
    public void SettingsHaveChanged(bool shouldSetSettingsHaveBeenChangedDirty = true)
    {
		// Awake passes false, so the UI refreshes without the settings being marked as changed by
		// the player.
		if(shouldSetSettingsHaveBeenChangedDirty)
            SettingsHaveBeenChanged = true;
        SettingsChanged?.Invoke();
    }
}
