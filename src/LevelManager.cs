/*
 * Manages scene streaming for the game. On enable it waits for the engine splash screen,
 * additively loads the main menu, waits for a key press, and then plays or skips the intro
 * cutscene before unlocking the menu. Later travel goes through UpdateLevel, which fades to a
 * loading screen, unloads scenes, loads every entry of AllLevelsList in order while driving the
 * loading bar, then restores lighting, acoustics and the player before waiting for input and
 * unpausing. The public entry points differ mainly in how they fill two parallel lists,
 * AllLevelsList and ListOfEnabledLevels. Scenes are looked up by AllLevels member name, so each
 * enum name must equal a scene name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using ProtoBuf;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// RequireComponent makes Unity add a PlayerActivation next to this component, so the GetComponent
/// call in OnEnable always has one to find. UpdateLevel relies on it to cancel crafting, reset UI
/// and toggle the player.
/// </summary>
[RequireComponent(typeof(PlayerActivation))]
public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Activated by EnableMainMenuButtons once the splash and intro are over; left untouched when
    /// unassigned.
    /// </summary>
    [Tooltip("The dialogue manager we enable during the loading screen.")]
    [SerializeField]
    private GameObject dialogueManager;

    [SerializeField]
    private GameObject hintManager;

    /// <summary>
    /// Switched on by DisplaySplashScreen only after the main menu scene has finished loading.
    /// </summary>
    [Tooltip("All the hideouts and other gameplay in the base level.")]
    [SerializeField]
    private GameObject baseLevelInitializationGroup;

    /// <summary>
    /// Source of the streaming references and spawn point tables read by ReturnAllLevelsVisibility,
    /// ReturnSpawnPointProperty and ReturnDungeonSpawnPointProperty.
    /// </summary>
    [SerializeField]
    private LevelStreamingSO levelStreamingSO;

    [SerializeField]
    private UIFade loadingBarUIFade;

    /// <summary>
    /// UpdateLevel sets it to 0.5 before loading starts, UpdateLoadingScreen raises it level by
    /// level, and it ends at 100 once everything is loaded.
    /// </summary>
    [SerializeField]
    private Slider loadingBarSlider;
    
    /// <summary>
    /// Cleared at the start of UpdateLevel and set again only after the final fade back to the
    /// game; IsGameReady requires it together with IsLevelReadyForInteraction.
    /// </summary>
    public bool IsLevelReady;

    public bool IsLevelReadyForInteraction;

    /// <summary>
    /// True from the moment UpdateLevel has faded to black until its fade back to the game
    /// completes.
    /// </summary>
    public bool IsLoadingScreenReady;

    [Tooltip("The delay before we can interact with the buttons in the main menu.")]
    [SerializeField]
    private float delayBeforeEnableResumeButton = 1f;

    [Header("Other Canvas")]
    [SerializeField]
    private GameObject mainCanvas;

    [SerializeField]
    private GameObject canvasSplashScreen;

    [SerializeField]
    private UIFade splashScreenFadeSequence;

    [SerializeField]
    private UIFadePulse uIFadePulse;

    [Tooltip("Delay before we can actually click on any button to continue to the game.")]
    [SerializeField]
    private float delayBeforeEnableClickToContinue = 0.5f;

    [SerializeField]
    [Tooltip("Delay before we display the press any key to continue.")]
    private float delayBeforeEnablePulse = 1f;

    [Tooltip("How long we wait before we fade out after we click on any buttons.")]
    [SerializeField]
    private float delayAfterDisablePulse = 0.25f;

    [SerializeField]
    private float fadeToMainMenu = 1f;

    [Header("LoadingScreen Timing")]
    [SerializeField]
    private float delayBetweenFadeInOutScreen = 1f;

    [Tooltip("The delay after the player clicks on the button to enter the level (the wait is to prevent the game from freezing while you are in-game)")]
    [SerializeField]
    private float delayAfterGameIsUnpausedFromLoadingScreen = 0.25f;

    [Header("Application Out of Focus Input Delay for Loading")]
    [SerializeField]
    private float delayContinueOutOfFocus = 0.25f;
    
    /// <summary>
    /// Set at the end of DisplaySplashScreen; WaitForSplashScreen polls it every frame before it
    /// decides whether to play the intro.
    /// </summary>
    public bool IsSplashScreenDone;

    public bool IsCutscenePlayed;

    /// <summary>
    /// Written only through SetMainMenuLevelButtonNotAvailable.
    /// </summary>
    public bool IsMainMenuAvailable;

    [SerializeField]
    [Tooltip("The text telling that the acoustics data is generated")]
    private GameObject acousticMessage;

    private PlayerActivation PlayerActivation { get; set; }

    public delegate void StartLoadLevel();

    /// <summary>
    /// Raised in UpdateLevel after the fade to black and before any scene is unloaded. The two main
    /// menu setup coroutines also raise it after their fade to black, and they load no scene at
    /// all.
    /// </summary>
    public static event StartLoadLevel LevelIsReadyToLoad;

    public delegate void OnLevelLoaded();

    /// <summary>
    /// Raised once per UpdateLevel, after every level has loaded and lighting and quality settings
    /// are refreshed, and before the loading bar fades out.
    /// </summary>
    public static event OnLevelLoaded LevelIsLoaded;

    public delegate void OnLevelsWillBeUnloaded(List<string> allLevelsToBeUnloaded);

    /// <summary>
    /// Receives scene names before their unload starts. In the unload-all path the list holds every
    /// open scene, BaseLevel included, even though BaseLevel itself is kept.
    /// </summary>
    public static event OnLevelsWillBeUnloaded LevelsWillBeUnloaded;

    /// <summary>
    /// Each member name doubles as a scene name. The class loads, unloads and finds scenes through
    /// ToString(), matches nightmare levels by the substring "nightmare", and parses names into
    /// AreaLocation.AreaLocationName, so renaming a member affects all three. protobuf-net stores
    /// the ProtoEnum Value of a member, not its position. ThumbnailsGenerator and None carry no
    /// ProtoEnum attribute, and None serves as the "nothing to unload" value in UnloadLevelsInGame.
    /// </summary>
    [ProtoContract(EnumPassthru = true)]
    public enum AllLevels
    {
        [ProtoEnum(Name = "BaseLevel", Value = 0)] BaseLevel = 0,
        [ProtoEnum(Name = "MainMenu", Value = 1)] MainMenu = 1,
        [ProtoEnum(Name = "PrisonCells", Value = 2)] PrisonCells = 2,
        
        [ProtoEnum(Name = "AnimationZoo", Value = 5)] AnimationZoo = 5,
        [ProtoEnum(Name = "DravivanAllGameplay", Value = 6)] DravivanAllGameplay = 6,
        
        [ProtoEnum(Name = "DravivanCreatures", Value = 20)] DravivanCreatures = 20,
        [ProtoEnum(Name = "GuardWards", Value = 21)] GuardWards = 21,
        [ProtoEnum(Name = "PrisonCave", Value = 22)] PrisonCave = 22,
        [ProtoEnum(Name = "CastleCourtyard", Value = 23)] CastleCourtyard = 23,
        [ProtoEnum(Name = "CastleForest", Value = 24)] CastleForest = 24,
        [ProtoEnum(Name = "CastleForestRuins", Value = 25)] CastleForestRuins = 25,
        [ProtoEnum(Name = "CastleVillage", Value = 26)] CastleVillage = 26,
        [ProtoEnum(Name = "SwampRockyMountains", Value = 27)] SwampRockyMountains = 27,
        [ProtoEnum(Name = "VillageRockyMountains", Value = 28)] VillageRockyMountains = 28,
        [ProtoEnum(Name = "ForestRockyMountains", Value = 29)] ForestRockyMountains = 29,
        [ProtoEnum(Name = "DungeonRift01", Value = 30)] DungeonRift01 = 30,
        [ProtoEnum(Name = "DungeonRift02", Value = 31)] DungeonRift02 = 31,
        [ProtoEnum(Name = "DungeonRift03", Value = 32)] DungeonRift03 = 32,
        [ProtoEnum(Name = "Mines01", Value = 33)] Mines01 = 33,
        [ProtoEnum(Name = "Mines02", Value = 34)] Mines02 = 34,
        [ProtoEnum(Name = "Mines03", Value = 35)] Mines03 = 35,
        [ProtoEnum(Name = "BurntLand01", Value = 36)] BurntLand01 = 36,
        [ProtoEnum(Name = "BurntLand02", Value = 37)] BurntLand02 = 37,
        [ProtoEnum(Name = "BurntLand03", Value = 38)] BurntLand03 = 38,
        [ProtoEnum(Name = "Swamp01", Value = 69)] Swamp01 = 69,
        [ProtoEnum(Name = "Swamp02", Value = 70)] Swamp02 = 70,
        [ProtoEnum(Name = "Swamp03", Value = 71)] Swamp03 = 71,
        [ProtoEnum(Name = "Beach01", Value = 72)] Beach01 = 72,
        [ProtoEnum(Name = "Beach02", Value = 73)] Beach02 = 73,
        [ProtoEnum(Name = "Beach03", Value = 74)] Beach03 = 74,
        [ProtoEnum(Name = "Beach04", Value = 75)] Beach04 = 75,
        [ProtoEnum(Name = "Beach05", Value = 76)] Beach05 = 76,
        [ProtoEnum(Name = "Beach06", Value = 77)] Beach06 = 77,
        [ProtoEnum(Name = "BeachBackground", Value = 78)] BeachBackground = 78,
        [ProtoEnum(Name = "BeachUndergroundCaves", Value = 80)] BeachUndergroundCaves = 80,
        [ProtoEnum(Name = "Cemetery01", Value = 81)] Cemetery01 = 81,
        [ProtoEnum(Name = "Cemetery02", Value = 82)] Cemetery02 = 82,
        [ProtoEnum(Name = "Cemetery03", Value = 83)] Cemetery03 = 83,
        [ProtoEnum(Name = "CemeteryCrypt01", Value = 84)] CemeteryCrypt01 = 84,
        [ProtoEnum(Name = "CemeteryCrypt02", Value = 85)] CemeteryCrypt02 = 85,
        [ProtoEnum(Name = "CemeteryCrypt03", Value = 86)] CemeteryCrypt03 = 86,
        [ProtoEnum(Name = "Crypt01", Value = 87)] Crypt01 = 87,
        [ProtoEnum(Name = "Catacombs01", Value = 88)] Catacombs01 = 88,
        [ProtoEnum(Name = "Swamp04", Value = 89)] Swamp04 = 89,
        [ProtoEnum(Name = "CemeteryRockyMountains", Value = 90)] CemeteryRockyMountains = 90,
        [ProtoEnum(Name = "BeachRockyMountains", Value = 91)] BeachRockyMountains = 91,
        [ProtoEnum(Name = "Nightmare_Easy", Value = 92)] Nightmare_Easy = 92,
        [ProtoEnum(Name = "Nightmare_Normal", Value = 93)] Nightmare_Normal = 93,
        [ProtoEnum(Name = "Nightmare_Hard", Value = 94)] Nightmare_Hard = 94,
        [ProtoEnum(Name = "Nightmare_VeryHard", Value = 95)] Nightmare_VeryHard = 95,
        [ProtoEnum(Name = "Nightmare_Insane", Value = 96)] Nightmare_Insane = 96,
        [ProtoEnum(Name = "Nightmare_Nightmare", Value = 97)] Nightmare_Nightmare = 97,
        [ProtoEnum(Name = "Beach07", Value = 98)] Beach07 = 98,
        [ProtoEnum(Name = "SwampRefuge", Value = 99)] SwampRefuge = 99,

        // Dungeons
        [ProtoEnum(Name = "Dungeon01", Value = 201)] Dungeon01 = 201,
        [ProtoEnum(Name = "Dungeon02", Value = 202)] Dungeon02 = 202,
        [ProtoEnum(Name = "Dungeon03", Value = 203)] Dungeon03 = 203,
        [ProtoEnum(Name = "Dungeon04", Value = 204)] Dungeon04 = 204,
        [ProtoEnum(Name = "Dungeon05", Value = 205)] Dungeon05 = 205,
        [ProtoEnum(Name = "Library01", Value = 301)] Library01 = 301,
        [ProtoEnum(Name = "LibraryDungeon01", Value = 302)] LibraryDungeon01 = 302,
        [ProtoEnum(Name = "LibraryDungeon02", Value = 303)] LibraryDungeon02 = 303,
        [ProtoEnum(Name = "LibraryDungeon03", Value = 304)] LibraryDungeon03 = 304,
        [ProtoEnum(Name = "LibraryDungeon04", Value = 305)] LibraryDungeon04 = 305,
        // Sewers
        [ProtoEnum(Name = "Sewers01", Value = 351)] Sewers01 = 351,
        [ProtoEnum(Name = "SewersDungeon01", Value = 352)] SewersDungeon01 = 352,
        [ProtoEnum(Name = "SewersDungeon02", Value = 353)] SewersDungeon02 = 353,
        [ProtoEnum(Name = "SewersDungeon03", Value = 354)] SewersDungeon03 = 354,
        [ProtoEnum(Name = "SnowMountain01", Value = 400)] SnowMountain01 = 400,
        [ProtoEnum(Name = "SnowMountain02", Value = 401)] SnowMountain02 = 401,
        [ProtoEnum(Name = "SnowMountain03", Value = 402)] SnowMountain03 = 402,
        [ProtoEnum(Name = "SnowRuz01", Value = 403)] SnowRuz01 = 403,
        [ProtoEnum(Name = "SnowRuz02", Value = 404)] SnowRuz02 = 404,
        [ProtoEnum(Name = "SnowRuz03", Value = 405)] SnowRuz03 = 405,
        [ProtoEnum(Name = "SnowRuzBackground", Value = 406)] SnowRuzBackground = 406,
        [ProtoEnum(Name = "CemeteryUnderground01", Value = 450)] CemeteryUnderground01 = 450,
        [ProtoEnum(Name = "CemeteryUnderground02", Value = 451)] CemeteryUnderground02 = 451,
        
        [ProtoEnum(Name = "DungeonRiftBossFight", Value = 500)] DungeonRiftBossFight = 900,

        //MINES
        [ProtoEnum(Name = "MinesDungeon01", Value = 600)] MinesDungeon01 = 600,
        
        //Mage Sanctum
        [ProtoEnum(Name = "CastleForestMageSanctum", Value = 601)] CastleForestMageSanctum = 601,
        
        ThumbnailsGenerator = 602,
        
        None = 603
    }

    /// <summary>
    /// Enum.GetValues returns members sorted by numeric value, so the list runs upward from
    /// BaseLevel (0) and includes ThumbnailsGenerator and None.
    /// </summary>
    public static List<AllLevels> ReturnAllAllLevelsEnum()
    {
        return Enum.GetValues(typeof(AllLevels)).Cast<AllLevels>().ToList();
    }

    public AllLevels loadCustomLevel = AllLevels.MainMenu;

    /// <summary>
    /// The scene OnEnable passes to LoadCustomLevel. It is private and not serialized, and nothing
    /// here reassigns it, so it stays MainMenu.
    /// </summary>
    private AllLevels loadDefaultLevel = AllLevels.MainMenu;

    public static LevelManager Instance { get; set; }

    /// <summary>
    /// Levels for the next UpdateLevel, in load order. Index 0 is the destination whose title,
    /// spawn point, lightmap and acoustics are used. ListOfEnabledLevels stays parallel to it:
    /// entry i says whether level i's tagged roots are activated.
    /// </summary>
    private List<AllLevels> AllLevelsList { get; set; } = new List<AllLevels>();

    private List<bool> ListOfEnabledLevels { get; set; } = new List<bool>();

    /// <summary>
    /// Each UnloadAsync coroutine adds one to it. UnloadLevelsInGame resets it to 0 and waits until
    /// it reaches the number of unloads it started.
    /// </summary>
    private int UnloadedAsyncedLevels { get; set; }

    /// <summary>
    /// Progress of the scene currently loading, from 0 to 1. It is forced to 1 when a load ends or
    /// when the scene was already open.
    /// </summary>
    private float AsyncOperationProgress { get; set; }

    /// <summary>
    /// UpdateLevel stalls while this is true. It is set there for character creation and is not
    /// cleared anywhere in this class.
    /// </summary>
    public bool ShouldTakePicture { get; set; }

    /// <summary>
    /// NbOfLevelsToLoadAsync, TotalProgress and CurrentProgress feed UpdateLoadingScreen. The bar
    /// shows the summed shares of finished levels plus the current share of the level still
    /// loading.
    /// </summary>
    private int NbOfLevelsToLoadAsync { get; set; }

    private float TotalProgress { get; set; }

    private float CurrentProgress { get; set; }

    /// <summary>
    /// One streaming entry. When the level being entered is in visibleLevels, those levels are
    /// loaded and shown, and hiddenLevels are loaded with their tagged roots kept inactive.
    /// </summary>
    [Serializable]
    public class LevelStreamingReference
    {
        public string mainArea;
        public List<AllLevels> visibleLevels = new List<AllLevels>();
        public List<AllLevels> hiddenLevels = new List<AllLevels>();
    }

    /// <summary>
    /// OnEnable runs every time the component is enabled, not just once. On re-enable
    /// LoadCustomLevel runs again, and if the menu scene is still open it only re-activates that
    /// scene's tagged roots.
    /// </summary>
    private void OnEnable()
    {
        // The first instance stays in Instance; a later one destroys its own GameObject.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }

        PlayerActivation = GetComponent<PlayerActivation>();

        LoadCustomLevel(loadDefaultLevel, LoadSceneMode.Additive);
    }

    /// <summary>
    /// There are two paths. If a scene with this name is already open, only its tagged roots are
    /// activated, with no splash and no music. Otherwise the audio listener is enabled, the splash
    /// coroutine starts, and the music fades in while it runs.
    /// </summary>
    private void LoadCustomLevel(AllLevels lvlName, LoadSceneMode mode)
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).name == lvlName.ToString())
            {
                EnableSceneRootPrefab(SceneManager.GetSceneAt(i).name, true);
                return;
            }
        }

        if (MusicManager.Instance)
        {
            MusicManager.Instance.SetAudioListener(true);
        }

        StartCoroutine(DisplaySplashScreen(lvlName, mode));

        if (MusicManager.Instance != null)
        {
            MusicManager.Instance.FadeInMusic(true);
        }
    }

    private void HideSplashScreen()
    {
        splashScreenFadeSequence.fadeSpeed = fadeToMainMenu;
        splashScreenFadeSequence.AutoHide = true;
        StartCoroutine(splashScreenFadeSequence.FadeMe(false, splashScreenFadeSequence.gameObject));
    }

    /// <summary>
    /// SplashScreen.isFinished is Unity's own splash flag, so the game's splash sequence starts
    /// only after the engine splash ends. The menu scene finishes loading before the continue
    /// prompt appears. Setting IsSplashScreenDone at the end releases WaitForSplashScreen, which
    /// LoadCustomLevelAsync started.
    /// </summary>
    private IEnumerator DisplaySplashScreen(AllLevels lvlName, LoadSceneMode mode)
    {
        while (!SplashScreen.isFinished)
        {
            yield return null;
        }

        splashScreenFadeSequence.AutoHide = false;
        yield return StartCoroutine(splashScreenFadeSequence.FadeMe(false, splashScreenFadeSequence.gameObject));
        yield return StartCoroutine(LoadCustomLevelAsync(lvlName.ToString(), mode));

        if (baseLevelInitializationGroup)
        {
            baseLevelInitializationGroup.SetActive(true);
        }

        // Selects acoustics data for MainMenu, the level that has just finished loading.
        AcousticsAceFilesUpdater.Instance.SetDictOfAceFiles(new List<AllLevels>(){AllLevels.MainMenu});

        if (acousticMessage)
        {
            acousticMessage.SetActive(false);
        }

        yield return StartCoroutine(WaitForContinueInput());

        yield return StartCoroutine(splashScreenFadeSequence.FadeMe(true, splashScreenFadeSequence.gameObject));
        canvasSplashScreen.SetActive(false);
        IsSplashScreenDone = true;
    }

    /// <summary>
    /// Waits for the additive load, then activates the scene's tagged roots. It starts
    /// WaitForSplashScreen without waiting on it, so it returns while that coroutine keeps polling
    /// IsSplashScreenDone.
    /// </summary>
    private IEnumerator LoadCustomLevelAsync(string sceneName, LoadSceneMode mode)
    {
        AsyncOperation asyncOperation = SceneManager.LoadSceneAsync(sceneName, mode);

        while (!asyncOperation.isDone)
        {
            yield return null;
        }

        EnableSceneRootPrefab(sceneName, true);

        StartCoroutine(WaitForSplashScreen());

        yield return null;
    }

    /// <summary>
    /// Runs alongside the rest of DisplaySplashScreen and resumes only after the player has pressed
    /// a key on the splash.
    /// </summary>
    private IEnumerator WaitForSplashScreen()
    {
        while (!IsSplashScreenDone)
        {
            yield return null;
        }

        IsCutscenePlayed = Cutscenes.Instance.IsCinematicAlreadyPlayed();

        // The intro has been seen before, so the cutscene panel is hidden and the splash fades
        // away directly.
        if (IsCutscenePlayed)
        {
            Cutscenes.Instance.SetCutsceneImagePanelVisibility(false);
            HideSplashScreen();
        }

        // First run: the screen goes black, the fade to the game starts without being awaited, and
        // the splash is hidden. The intro then plays to its end, the screen goes black again, the
        // panel is hidden, and the game fades in.
        if (!IsCutscenePlayed)
        {
            yield return StartCoroutine(Cutscenes.Instance.FadeToBlack());

            StartCoroutine(Cutscenes.Instance.FadeToInGame(false, false));

            HideSplashScreen();
            
            yield return StartCoroutine(Cutscenes.Instance.TriggerCutscene(Cutscenes.CutsceneType.Intro));

            yield return StartCoroutine(Cutscenes.Instance.FadeToBlack());

            Cutscenes.Instance.SetCutsceneImagePanelVisibility(false);
            
            StartCoroutine(Cutscenes.Instance.FadeToInGame(true, false));

            IsCutscenePlayed = true;
        }

        EnableMainMenuButtons();
    }

    /// <summary>
    /// Menu managers are switched on at once, while the menu flags follow only after
    /// delayBeforeEnableResumeButton.
    /// </summary>
    private void EnableMainMenuButtons()
    {
        if (dialogueManager)
        {
            dialogueManager.SetActive(true);
        }

        if (hintManager)
        {
            hintManager.SetActive(true);
        }

        StartCoroutine(SetMainMenuResumeButtonAvailability(true));
    }

    /// <summary>
    /// With true, it first waits delayBeforeEnableResumeButton in real time (1 s by default), which
    /// pausing does not affect. With false nothing yields before the assignment, so StartCoroutine
    /// sets the flags immediately. The second flag is passed as true in both cases.
    /// </summary>
    private IEnumerator SetMainMenuResumeButtonAvailability(bool isMainMenuReady)
    {
        if (isMainMenuReady)
        {
            yield return new WaitForSecondsRealtime(delayBeforeEnableResumeButton);
        }

        SetMainMenuLevelButtonNotAvailable(isMainMenuReady, true);
    }

    /// <summary>
    /// Assigns both flags exactly as given. IsGameReady reads IsLevelReadyForInteraction, and
    /// UpdateLevel passes false, false to lock everything while loading.
    /// </summary>
    private void SetMainMenuLevelButtonNotAvailable(bool isMainMenuReady, bool isLevelReady)
    {
        IsMainMenuAvailable = isMainMenuReady;
        IsLevelReadyForInteraction = isLevelReady;
    }

    /// <summary>
    /// Shared by the splash and the loading screen. The prompt pulse starts after
    /// delayBeforeEnablePulse, and keys start to count only after delayBeforeEnableClickToContinue
    /// more.
    /// </summary>
    private IEnumerator WaitForContinueInput()
    {
        yield return new WaitForSecondsRealtime(delayBeforeEnablePulse);

        if (uIFadePulse)
        {
            uIFadePulse.StartFadeLoop();
        }

        yield return new WaitForSecondsRealtime(delayBeforeEnableClickToContinue);

        // Every unfocused frame moves this timestamp to now, so keys count only once
        // delayContinueOutOfFocus has passed since focus returned. Example: with the default 0.25,
        // focus regained at 10.0 s means keys are ignored until 10.25 s. The same wait applies
        // once, right after the prompt is enabled.
        float currentTimeOutOfFocus = Time.unscaledTime;

        while (true)
        {
            if (!Application.isFocused)
            {
                currentTimeOutOfFocus = Time.unscaledTime;
                yield return null;
            }
            else
            {
                if (Time.unscaledTime >= currentTimeOutOfFocus + delayContinueOutOfFocus)
                {
                    // Input.anyKeyDown is true only in the frame a key or mouse button goes down,
                    // so a key held down from earlier does not count.
                    if (Input.anyKeyDown)
                    {
                        break;
                    }

                    yield return null;
                }
                else
                {
                    yield return null;
                }
            }
        }

        if (uIFadePulse)
        {
            uIFadePulse.StopFadeLoop();
        }

        // Waits for the pulse to report that its fade has finished before the final
        // delayAfterDisablePulse. UpdateLevel adds that same delay again afterwards, 0.5 s in
        // total with the default.
        if (uIFadePulse)
        {
            while (!uIFadePulse.FadePulseIsCompleted)
            {
                yield return null;
            }
        }

        yield return new WaitForSecondsRealtime(delayAfterDisablePulse);
    }

    /// <summary>
    /// The player object is moved into the BaseLevel scene first, because unloading a scene
    /// destroys the objects in it. With unloadAll, every open scene except BaseLevel is unloaded at
    /// the same time through its own UnloadAsync, and the counter loop below waits for all of them.
    /// Otherwise one named scene is unloaded and awaited here, and None means nothing is unloaded.
    /// </summary>
    private IEnumerator UnloadLevelsInGame(AllLevels lvlNameToUnload, bool unloadAll)
    {
        if (PlayerMovement.Instance != null && PlayerMovement.Instance.playerTr != null)
        {
            SceneManager.MoveGameObjectToScene(PlayerMovement.Instance.playerTr.gameObject, SceneManager.GetSceneByName(AllLevels.BaseLevel.ToString()));
        }

        int nbOfLevelsToUnload = 0;
        UnloadedAsyncedLevels = 0;

        if (unloadAll)
        {
            List<string> loadedScenesToUnload = ReturnLoadedScenesName();
            TriggerCallBackEventForUnloadingScenes(loadedScenesToUnload);

            for (int i = 0; i < loadedScenesToUnload.Count; i++)
            {
                // Prevent base level from being unloaded
                if (loadedScenesToUnload[i] != AllLevels.BaseLevel.ToString())
                {
                    nbOfLevelsToUnload++;
                    StartCoroutine(UnloadAsync(loadedScenesToUnload[i]));
                }
            }
        }
        else
        {
            if (lvlNameToUnload == AllLevels.None)
            {
                yield break;
            }

            string levelName = lvlNameToUnload.ToString();
            TriggerCallBackEventForUnloadingScenes(new List<string>() { levelName });
            // UnloadSceneAsync returns null when the scene cannot be unloaded, for example when it
            // is not open, and the wait is then skipped.
            AsyncOperation asyncOperation = SceneManager.UnloadSceneAsync(levelName);

            if (asyncOperation != null)
            {
                while (!asyncOperation.isDone)
                {
                    yield return null;
                }
            }
        }

        // nbOfLevelsToUnload stays 0 in the single-scene path, so this loop waits only in the
        // unloadAll path.
        while (UnloadedAsyncedLevels < nbOfLevelsToUnload)
        {
            yield return null;
        }

        yield return null;
    }

    public void TriggerCallBackEventForUnloadingScenes(List<string> levelsName)
    {
        LevelsWillBeUnloaded?.Invoke(levelsName);
    }

    /// <summary>
    /// The shared counter is incremented even when UnloadSceneAsync returned null, so a scene that
    /// could not be unloaded still counts as done.
    /// </summary>
    private IEnumerator UnloadAsync(string name)
    {
        AsyncOperation asyncOperation = SceneManager.UnloadSceneAsync(name);

        if (asyncOperation != null)
        {
            while (!asyncOperation.isDone)
            {
                yield return null;
            }
        }

        UnloadedAsyncedLevels++;
        yield return null;
    }

    /// <summary>
    /// The load is skipped when a scene with that name is already open, so levels shared between
    /// streaming areas stay loaded. In both cases progress becomes 1 and the tagged roots are shown
    /// or hidden according to isVisible, which means an already loaded level listed as hidden gets
    /// its roots deactivated.
    /// </summary>
    private IEnumerator LoadAsync(AllLevels levelName, LoadSceneMode mode, bool isVisible)
    {
        bool hasLevelBeenLoaded = HasLevelBeenLoaded(levelName);
        string sceneName = levelName.ToString();

        if (!hasLevelBeenLoaded)
        {
            AsyncOperation asyncOperation = SceneManager.LoadSceneAsync(sceneName, mode);

            if (asyncOperation == null)
            {
                // A failed load returns without setting progress or touching roots, and
                // UpdateLevel then continues with the next level.
                Debug.LogError($"Failed to load scene: {sceneName}");
                yield break;
            }
            if (asyncOperation != null)
            {
                while (!asyncOperation.isDone)
                {
                    AsyncOperationProgress = asyncOperation.progress;
                    UpdateLoadingScreen(false);
                    yield return null;
                }
            }
        }

        AsyncOperationProgress = 1;
        EnableSceneRootPrefab(sceneName, isVisible);
        yield return null;
    }

    private List<string> ReturnLoadedScenesName()
    {
        List<string> loadedScenes = new List<string>();

        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            loadedScenes.Add(SceneManager.GetSceneAt(i).name);
        }

        return loadedScenes;
    }

    /// <summary>
    /// Rebuilds the level lists around the save's currentLevel, then runs UpdateLevel with
    /// unload-all and isReloadingGame set. The save is therefore loaded after unloading, and the
    /// directional light is reloaded instead of per-level lights being refreshed.
    /// </summary>
    public void ReloadGame(SaveGameManager.SaveGameStats saveGameStats)
    {
        UpdateAllLevelsStates(saveGameStats);
        SaveGameManager.CurrentSaveGameName = saveGameStats.saveGameName;
        StartCoroutine(UpdateLevel(LoadSceneMode.Additive, AllLevels.None, true, false, true, false));
    }

    /// <summary>
    /// Builds the parallel lists for a destination: the streaming entry's visible levels with
    /// lvlNameToLoad moved to the front, followed by its hidden levels. Example: visible [A, B, C],
    /// hidden [D] and lvlNameToLoad B give [B, A, C, D] with flags [true, true, true, false].
    /// </summary>
    public void UpdateLevelsInGame(AllLevels lvlNameToLoad, LoadSceneMode mode, AllLevels lvlNameToUnload, bool shouldUnloadAll, bool shouldUseSpawnPointAsDefault, bool isFromCreation, Transform alternateSpawn = null)
    {
        AllLevelsList.Clear();
        ListOfEnabledLevels.Clear();
        ReturnAllLevelsVisibility(lvlNameToLoad, out List<AllLevels> visibleLevels, out List<AllLevels> hiddenLevels);
        AllLevelsList.AddRange(visibleLevels);
        AllLevelsList.Remove(lvlNameToLoad);
        AllLevelsList.Insert(0, lvlNameToLoad);
        AllLevelsList.AddRange(hiddenLevels);
        AddLevelVisibility(true, visibleLevels.Count);
        AddLevelVisibility(false, hiddenLevels.Count);

        // When no streaming entry lists MainMenu, both lists come back empty, and the single true
        // added here pairs with the MainMenu inserted at index 0. The menu flags are cleared at
        // once because the false path does not yield.
        if (lvlNameToLoad == AllLevels.MainMenu)
        {
            StartCoroutine(SetMainMenuResumeButtonAvailability(false));
            AddLevelVisibility(true, 1);

            if (MusicManager.Instance != null)
            {
                MusicManager.Instance.FadeInMusic(true);
            }
        }

        StartCoroutine(UpdateLevel(mode, lvlNameToUnload, shouldUnloadAll, shouldUseSpawnPointAsDefault, false, isFromCreation, alternateSpawn));
    }

    private void AddLevelVisibility(bool isVisible, int cnt)
    {
        for (int i = 0; i < cnt; i++)
        {
            ListOfEnabledLevels.Add(isVisible);
        }
    }

    // This returns all of the levels that needs to be loaded/unloaded and activated/disabled based on the current loaded scene in the level streaming SO
    public void ReturnAllLevelsVisibility(AllLevels loadedLevel, out List<AllLevels> visibleLevels, out List<AllLevels> hiddenLevels)
    {
        // Entries are matched only on visibleLevels, and the loop keeps going after a match, so
        // the last matching entry wins. The out lists are the asset's own List objects, not
        // copies; callers copy them with AddRange, so the asset is not changed. With no match,
        // both are new empty lists.
        visibleLevels = new List<AllLevels>();
        hiddenLevels = new List<AllLevels>();

        for (int i = 0; i < levelStreamingSO.levelStreamingReferences.Count; ++i)
        {
            if (levelStreamingSO.levelStreamingReferences[i].visibleLevels.Contains(loadedLevel))
            {
                visibleLevels = levelStreamingSO.levelStreamingReferences[i].visibleLevels;
                hiddenLevels = levelStreamingSO.levelStreamingReferences[i].hiddenLevels;
            }
        }
    }

    /// <summary>
    /// Removes the first entry whose name contains "nightmare" in any casing, together with its
    /// flag so the two lists stay aligned. Unless the destination is the main menu, it then appends
    /// NightmareManager's current choice as a hidden level. Example: [CastleForest, Nightmare_Easy]
    /// with choice Nightmare_Hard becomes [CastleForest, Nightmare_Hard], and on the way to the
    /// menu it becomes [CastleForest].
    /// </summary>
    private void InjectNightmareLevel(bool isReturnToMainMenu = false)
    {
        int foundIdx = -1;

        for (int i = 0; i < AllLevelsList.Count; ++i)
        {
            if (AllLevelsList[i].ToString().Contains("nightmare", StringComparison.OrdinalIgnoreCase))
            {
                foundIdx = i;
                break;
            }
        }

        AllLevels levelToLoad = NightmareManager.Instance.ReturnNightmareLevelToLoad();

        if (foundIdx == -1)
        {
            if (!isReturnToMainMenu)
            {
                AllLevelsList.Add(levelToLoad);
                ListOfEnabledLevels.Add(false);
            }
        }
        else
        {
            AllLevelsList.RemoveAt(foundIdx);
            ListOfEnabledLevels.RemoveAt(foundIdx);
            if (!isReturnToMainMenu)
            {
                AllLevelsList.Add(levelToLoad);
                ListOfEnabledLevels.Add(false);
            }
        }
    }

    /// <summary>
    /// Uses the given lists as they are: every level in the first list is shown and every level in
    /// the second is loaded hidden. All scenes except BaseLevel are unloaded first.
    /// </summary>
    public void UpdateLevelsInGameFromBindingStone(List<AllLevels> lvlsToLoadAndEnable, List<AllLevels> lvlsToHide)
    {
        UpdateLevelVisibilityList(lvlsToLoadAndEnable, lvlsToHide);
        StartCoroutine(UpdateLevel(LoadSceneMode.Additive, AllLevels.None, true, false, false, false));
    }

    /// <summary>
    /// Visible levels come first with true flags, and hidden ones follow with false. Nothing is
    /// reordered, so index 0 is simply the first visible level.
    /// </summary>
    private void UpdateLevelVisibilityList(List<AllLevels> lvlsToLoadAndEnable, List<AllLevels> lvlsToHide)
    {
        AllLevelsList.Clear();
        AllLevelsList.AddRange(lvlsToLoadAndEnable);

        ListOfEnabledLevels.Clear();

        for (int i = 0; i < lvlsToLoadAndEnable.Count; i++)
        {
            ListOfEnabledLevels.Add(true);
        }

        for (int i = 0; i < lvlsToHide.Count; i++)
        {
            ListOfEnabledLevels.Add(false);
        }

        AllLevelsList.AddRange(lvlsToHide);
    }

    /// <summary>
    /// Only rebuilds the lists unless shouldLaunchLevelLoad is set. Index 0 is then the streaming
    /// entry's first visible level, which is not necessarily levelToSpawnIn.
    /// </summary>
    public void UpdateAllLevelsStates(AllLevels levelToSpawnIn, bool shouldLaunchLevelLoad = false)
    {
        ReturnAllLevelsVisibility(levelToSpawnIn, out List<AllLevels> visibleLevels, out List<AllLevels> hiddenLevels);
        UpdateLevelVisibilityList(visibleLevels, hiddenLevels);

        if (shouldLaunchLevelLoad)
        {
            StartCoroutine(UpdateLevel(LoadSceneMode.Additive, AllLevels.None, true, false, false, false));
        }
    }

    private void UpdateAllLevelsStates(SaveGameManager.SaveGameStats saveGameStats)
    {
        ReturnAllLevelsVisibility(saveGameStats.currentLevel, out List<AllLevels> visibleLevels, out List<AllLevels> hiddenLevels);
        UpdateLevelVisibilityList(visibleLevels, hiddenLevels);
    }

    /// <summary>
    /// A selected binding stone overrides the player's last known position and rotation. The game
    /// is then paused, and the loading screen fades to black titled after AllLevelsList[0], so the
    /// list must not be empty here.
    /// </summary>
    private IEnumerator FadeIn(bool shouldUseSpawnPointAsDefault)
    {
        PlayerPositionManager.Instance.useStartingPointAsSpawn = shouldUseSpawnPointAsDefault;

        if (BindingStoneManager.Instance.CurrentSelectedBindingStoneProperty != null)
        {
            PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition = BindingStoneManager.Instance.CurrentSelectedBindingStoneProperty.position;
            PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownRotation = Quaternion.Euler(BindingStoneManager.Instance.CurrentSelectedBindingStoneProperty.eulerAngles);
        }

        PauseGame.Instance.PauseTheGame(true, true);

        yield return StartCoroutine(LoadingScreen.Instance.FadeToBlack(AllLevelsList[0]));
        yield return null;
    }

    /// <summary>
    /// Core load sequence. The screen is black and the game paused before anything unloads, and the
    /// player is moved out of the scenes being unloaded. The spawn is placed before levels load.
    /// Input and unpausing come only after lights and acoustics are set for AllLevelsList[0].
    /// </summary>
    private IEnumerator UpdateLevel(LoadSceneMode mode, AllLevels lvlNameToUnload, bool shouldUnloadAll, bool shouldUseSpawnPointAsDefault, bool isReloadingGame, bool isFromCreation, Transform alternateSpawn = null)
    {
        PlayerActivation.CancelCrafting();

        if (AllLevelsList.Count > 0)
        {
            LoadingScreen.Instance.SetTitleAndDescription(AllLevelsList[0]);
        }

        IsLevelReady = false;

        SetMainMenuLevelButtonNotAvailable(false, false);

        // We need to know if we are going to main menu, because we do not want to load the music.
        bool isMainMenu = false;

        // The menu counts as the destination if it appears anywhere in the list, not only at index
        // 0.
        for (int i = 0; i < AllLevelsList.Count; ++i)
        {
            if (AllLevelsList[i] == AllLevels.MainMenu)
            {
                isMainMenu = true;
            }
        }

        yield return StartCoroutine(FadeIn(shouldUseSpawnPointAsDefault));

        IsLoadingScreenReady = true;

        if (MusicManager.Instance)
        {
            MusicManager.Instance.SetAudioListener(true);
        }

        if (UIMainMenu.Instance)
        {
            UIMainMenu.Instance.SetSettingsBackgroundVisibility(false);
        }

        if (isMainMenu)
        {
            yield return StartCoroutine(Cutscenes.Instance.FadeToBlack());

            Cutscenes.Instance.SetCutsceneImagePanelVisibility(false);
            
            StartCoroutine(Cutscenes.Instance.FadeToInGame(true, true));
        }

        // This is used to generate the main menu thumbnails
        if (isFromCreation)
        {
            ShouldTakePicture = true;
        }

        // Waits here until ShouldTakePicture is false; with isFromCreation it has just been set to
        // true.
        while (ShouldTakePicture)
        {
            yield return null;
        }

        LevelIsReadyToLoad?.Invoke();
        loadingBarSlider.value = 0.5f;
        loadingBarUIFade.DestroyEndFade = false;
        loadingBarUIFade.AutoHide = false;
        yield return StartCoroutine(loadingBarUIFade.FadeMe(true, loadingBarUIFade.gameObject));
        // Lightmaps are cleared before unloading, and the destination's data is applied only after
        // all levels have loaded.
        LightmapManager.Instance.ClearLightMapsOnly();
        yield return StartCoroutine(UnloadLevelsInGame(lvlNameToUnload, shouldUnloadAll));
        PlayerActivation.ResetUIComponents();
        PlayerActivation.HideGridMap();
        PlayerActivation.ResetComponents();

        // The save is loaded after unloading and after the component resets, and before the spawn
        // step below.
        if (isReloadingGame)
        {
            mainCanvas.SetActive(true);
            SaveGameManager.Instance.LoadGame(false);
            QuestManager.Instance.ResetAllQuestFieldsForCraftingQuests();
            QuestManager.Instance.RemoveQuestItemsForPatchUpdate();
        }

        // We do not fade when we are in the MainMenu
        PlayerActivation.Activation(!isMainMenu);

        if (!isMainMenu && MusicManager.Instance)
        {
            MusicManager.Instance.SetAudioListener(false);
        }

        // When we reload the game, we reload the scene at the player's last position
        // This is to prevent overwriting the level spawn coordinates
        if (!isMainMenu && alternateSpawn == null)
        {
            // ReturnSpawnPointProperty returns null when the level has no entry in
            // levelStreamingSO, and that value is passed on unchanged.
            LevelSpawnPointProperties levelSpawnPoint = ReturnSpawnPointProperty(AllLevelsList[0]);

            PlayerPositionManager.Instance.SetPlayerPosition(levelSpawnPoint);
        }
        else if (alternateSpawn != null)
        {
            PlayerPositionManager.Instance.SetPlayerTransform(alternateSpawn);
        }

        // Only when we go to the MainMenu
        InjectNightmareLevel(isMainMenu);

        // The counters restart after InjectNightmareLevel, so the level count includes any
        // nightmare level it appended.
        NbOfLevelsToLoadAsync = AllLevelsList.Count;
        TotalProgress = 0;
        CurrentProgress = 0;
        AsyncOperationProgress = 0;

        // Levels load one after another, in list order. As each arrives, the acoustics updater is
        // pointed at that level plus BaseLevel.
        for (int i = 0; i < AllLevelsList.Count; i++)
        {
            yield return StartCoroutine(LoadAsync(AllLevelsList[i], mode, ListOfEnabledLevels[i]));

            if (AcousticsAceFilesUpdater.Instance != null)
            {
                AcousticsAceFilesUpdater.Instance.SetDictOfAceFiles(new List<AllLevels>(){AllLevelsList[i], AllLevels.BaseLevel});
            }
            
            // Runs after LoadAsync has set progress to 1, so CurrentProgress becomes this level's
            // full share before it is added to TotalProgress. This also covers levels that were
            // already open and skipped the progress loop.
            UpdateLoadingScreen(false);
            TotalProgress += CurrentProgress;
        }

        ForceAcousticsUpdate();
        LightmapManager.Instance.SetLightmapDataForLoadedLevel(AllLevelsList[0]);
        UpdateLoadingScreen(true);

        if (isReloadingGame)
        {
            LightManager.Instance.ReloadDirectionalLight();
        }
        else
        {
            SetLightInLevel();
        }

        SettingsManager.Instance.RefreshQualitySettingsOnEndLoadScene();

        LevelIsLoaded?.Invoke();
        loadingBarUIFade.DestroyEndFade = false;
        loadingBarUIFade.AutoHide = false;
        yield return StartCoroutine(loadingBarUIFade.FadeMe(false, loadingBarUIFade.gameObject));

        yield return new WaitForSecondsRealtime(delayBetweenFadeInOutScreen);

        yield return StartCoroutine(WaitForContinueInput());

        yield return new WaitForSecondsRealtime(delayAfterDisablePulse);

        PauseGame.Instance.PauseTheGame(false, false);

        // The waits before this point use real time, but WaitForSeconds counts scaled game time
        // and begins after PauseTheGame(false).
        yield return new WaitForSeconds(delayAfterGameIsUnpausedFromLoadingScreen);

        if (!isMainMenu && MusicManager.Instance != null)
        {
            yield return StartCoroutine(MusicManager.Instance.FadeOutMusic());
            MusicManager.Instance.SetAudioListener(false);
        }

        yield return StartCoroutine(LoadingScreen.Instance.FadeToGame(AllLevelsList[0], true));

        IsLevelReady = true;
        IsLoadingScreenReady = false;
        // Set in FadeIn, so it applies only to this load.
        PlayerPositionManager.Instance.useStartingPointAsSpawn = false;

        // For a new character, after the frame ends the first save file is created, named
        // "<localized PrisonCells area> (<localized Start>)".
        if (isFromCreation)
        {
            yield return new WaitForEndOfFrame();
            SaveGameManager.Instance.SaveNewFile(LocalizationManager.GetTranslation("Areas/" + AllLevels.PrisonCells.ToString()) + " (" + LocalizationManager.GetTranslation("Start") + ")");
        }

        StartCoroutine(SetMainMenuResumeButtonAvailability(true));

        yield return null;
    }

    /// <summary>
    /// Connects two enums by name. The destination's AllLevels name is parsed as an
    /// AreaLocation.AreaLocationName, and a level without a same-named area only logs a warning and
    /// gets no forced acoustics change.
    /// </summary>
    private void ForceAcousticsUpdate()
    {
        if (AcousticsAceFilesUpdater.Instance != null)
        {
            if (Enum.TryParse(AllLevelsList[0].ToString(), out AreaLocation.AreaLocationName currentLvlScene))
            {
                AcousticsAceFilesUpdater.Instance.ForceAcousticsChangeOnStreamingLevel(currentLvlScene);
            }
            else
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "LevelManager.cs - UpdateLevel() - Could not parse the level name to an enum: " + AllLevelsList[0].ToString());
            }
        }
    }

    /// <summary>
    /// Checks if the game is ready (all necessary components) for gameplay
    /// </summary>
    /// <returns>boolean</returns>
    public bool IsGameReady()
    {
        return IsLevelReady && IsLevelReadyForInteraction;
    }

    /// <summary>
    /// FindObjectsByType without an include-inactive option returns only active
    /// LightCustomSettings, so lights inside deactivated roots are not refreshed. Each light found
    /// is updated against the player's transform.
    /// </summary>
    private void SetLightInLevel()
    {
        List<LightCustomSettings> lightCustomSettings = FindObjectsByType<LightCustomSettings>(FindObjectsSortMode.None).ToList();

        for (int i = 0; i < lightCustomSettings.Count; ++i)
        {
            lightCustomSettings[i].ForceLightUpdateOnLoadLevels(PlayerPositionManager.Player.transform);
        }
    }

    /// <summary>
    /// Each level's share is truncated to an int. With four levels, a finished level adds (int)(1 ×
    /// 100 / 4) = 25. A third level at progress 0.5 shows 50 + (int)(0.5 × 100 / 4) = 62. With
    /// three levels the shares sum to 99, and the completed call sets 100.
    /// </summary>
    private void UpdateLoadingScreen(bool isCompleted)
    {
        if (!isCompleted)
        {
            CurrentProgress = (int) (AsyncOperationProgress * 100f / NbOfLevelsToLoadAsync);
            loadingBarSlider.value = TotalProgress + CurrentProgress;
        }
        else
        {
            loadingBarSlider.value = 100;
        }
    }

    /// <summary>
    /// Only root objects with the InitializeLevel tag are toggled, and other roots stay as they
    /// are. Every open scene with that name is processed; a name that is not open does nothing.
    /// </summary>
    public void EnableSceneRootPrefab(string sceneName, bool isVisible)
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).name == sceneName)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                List<GameObject> rootGameObjects = scene.GetRootGameObjects().Where(x => x.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.InitializeLevel))).ToList();

                foreach (var v in rootGameObjects)
                {
                    v.SetActive(isVisible);
                }
            }
        }
    }

    /// <summary>
    /// Locks the menu flags, then behind a black screen titled PrisonCells switches the menu to
    /// character creation and clears the current game. No scene is loaded or unloaded.
    /// </summary>
    public void CreateNewGameSetup()
    {
        SetMainMenuLevelButtonNotAvailable(false, false);
        StartCoroutine(SetMainMenuCreateNewGame());
    }

    private IEnumerator SetMainMenuCreateNewGame()
    {
        yield return StartCoroutine(LoadingScreen.Instance.FadeToBlack(AllLevels.PrisonCells, false));
        UIMainMenuEnvManager.Instance.ForceCharacterCreation();
        SaveGameManager.Instance.ClearGame(true);
        yield return new WaitForSecondsRealtime(delayBetweenFadeInOutScreen);
        LevelIsReadyToLoad?.Invoke();
        yield return StartCoroutine(LoadingScreen.Instance.FadeToGame(AllLevels.None, true));
        StartCoroutine(SetMainMenuResumeButtonAvailability(true));
        yield return null;
    }

    public void RefreshSaveGameMainMenuSetup(AllLevels myLevel)
    {
        StartCoroutine(SetMainMenuNewSaveSetup(myLevel));
    }

    /// <summary>
    /// Same fade, event and unlock sequence as SetMainMenuCreateNewGame, but it refreshes the menu
    /// environment for the given level instead of starting character creation.
    /// </summary>
    private IEnumerator SetMainMenuNewSaveSetup(AllLevels myLevel)
    {
        yield return StartCoroutine(LoadingScreen.Instance.FadeToBlack(myLevel, false));
        UIMainMenuEnvManager.Instance.RefreshCurrentEnvironmentOnNewSaveGame();
        yield return new WaitForSecondsRealtime(delayBetweenFadeInOutScreen);
        LevelIsReadyToLoad?.Invoke();
        yield return StartCoroutine(LoadingScreen.Instance.FadeToGame(AllLevels.None, true));
        StartCoroutine(SetMainMenuResumeButtonAvailability(true));
        yield return null;
    }

    /// <summary>
    /// Compares the member name with each open scene's name using ordinal, case-sensitive string
    /// equality.
    /// </summary>
    public bool HasLevelBeenLoaded(AllLevels mylevelToCheck)
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (mylevelToCheck.ToString() == SceneManager.GetSceneAt(i).name)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Position and rotation are integer vectors, so spawn coordinates are stored in whole units.
    /// </summary>
    [Serializable]
    public class LevelSpawnPointProperties
    {
        public string levelName;
        public AllLevels myLevel;
        public Vector3Int position;
        public Vector3Int rotation;
    }

    /// <summary>
    /// Returns the first entry whose myLevel matches; levelName is not consulted, and the result is
    /// null when nothing matches.
    /// </summary>
    public LevelSpawnPointProperties ReturnSpawnPointProperty(AllLevels currentLevel)
    {
        for (int i = 0; i < levelStreamingSO.levelSpawnPointProperties.Count; i++)
        {
            if (levelStreamingSO.levelSpawnPointProperties[i].myLevel == currentLevel)
            {
                return levelStreamingSO.levelSpawnPointProperties[i];
            }
        }

        return null;
    }

    [Serializable]
    public class DungeonSpawnPointProperties
    {
        public string levelName;
        public AllLevels currentDungeonEntrance;
        public AllLevels targetDungeonEntrance;
        public Vector3Int dungeonEntrancePosition;
        public Vector3Int dungeonEntranceRotation;
    }

    /// <summary>
    /// The parameters are compared crosswise: an entry matches when its targetDungeonEntrance
    /// equals currentLevel and its currentDungeonEntrance equals targetLevel. Example: currentLevel
    /// Mines01 and targetLevel MinesDungeon01 find the entry stored with current MinesDungeon01 and
    /// target Mines01. The result is null when nothing matches.
    /// </summary>
    public DungeonSpawnPointProperties ReturnDungeonSpawnPointProperty(AllLevels currentLevel, AllLevels targetLevel)
    {
        for (int i = 0; i < levelStreamingSO.dungeonSpawnPointProperties.Count; i++)
        {
            if (levelStreamingSO.dungeonSpawnPointProperties[i].targetDungeonEntrance == currentLevel && levelStreamingSO.dungeonSpawnPointProperties[i].currentDungeonEntrance == targetLevel)
            {
                return levelStreamingSO.dungeonSpawnPointProperties[i];
            }
        }

        return null;
    }
}
