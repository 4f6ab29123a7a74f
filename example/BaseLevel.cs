// The host's part: BaseLevel, the persistent scene that stays loaded from the start to the end, built in
// code as the scene holds it (engine scene files are not part of the project): every manager and UI
// object the jobs reach, with its serialized fields and data set as the inspector sets them. One method
// per group of objects, each naming the reader(s) of what it builds; add a group method for a new group.
// See GameHost.cs.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using PixelCrushers.DialogueSystem;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using UnityEngine.Video;

public static partial class GameHost
{
    static void BuildBaseLevel(Scene scene)
    {
        BuildStartManagers();
        BuildCutscenes();
        BuildLoadingScreen();
        var party = BuildParty();
        BuildMusic(party);
        BuildEndGame();
        var gameCanvas = BuildLevelManager(party);
        BuildLevelStreamingManagers();
        BuildGameDataManagers();
        BuildWorldMap();
        BuildSaveManagers();
        BuildMessages();
        BuildPopups();
        BuildOptionsPanel(gameCanvas);
        BuildSingletonLoader();
        BuildHudAssets(party);
        BuildMainWindow(gameCanvas);
        BuildPartyPortraits(gameCanvas);
        BuildDialogueManager(party);
        BuildSkillsPanel();
        BuildJournalPanel();
        BuildCharacterSelector();
        BuildHintManager();
        BuildSteamworks();
        BuildUiBasics();
        BuildTutorialMenu(gameCanvas.GetComponentInChildren<UIMainWindow>(true).tutorials);
        BuildCameraSliders(gameCanvas.parent);
        BuildDeathAndResurrection();
        BuildCompanionBarks(party);
    }

    // Their Awake/OnEnable are the start's work: save folder and headers, settings file or defaults.
    static void BuildStartManagers()
    {
        // [LoadingScreen.Start] enableLoadingScreenDebug turns on the loading screen's own log lines.
        Add<DebugPrintManager>("DebugPrintManager").enableLoadingScreenDebug = true;
        BuildTutorials();
        // [SaveGameManager: a save's header takes the game's version; a load compares the saved one]
        Set(Add<SaveGameManager>("SaveGameManager"), "gameVersionSO", Resources.Load<VersionSO>("GameVersion"));
        Add<SettingsManager>("SettingsManager");
        // [PlayerMovement.IsTeamDoingSomething, each frame; LevelManager.InjectNightmareLevel]
        Add<NightmareManager>("NightmareManager");
        // [LoadingScreen.Fade at the end of a fade to the game]
        Add<AreaManager>("AreaManager");
        // [LoadingScreen.Start at its end; AudioManager.OnEnable/Start use the mixers]
        var audio = Add<AudioManager>("AudioManager");
        audio.audioMixerMaster = new AudioMixer { name = "Master" };
        audio.musicMixerMaster = new AudioMixer { name = "Music" };
        audio.nightmareMixerMaster = new AudioMixer { name = "Nightmare" };
        // [LevelManager.DisplaySplashScreen; AcousticsAceFilesUpdater.SetAceFiles reads its data and,
        // on a level load, its AcousticsManager]
        var acoustics = Add<AcousticsAceFilesUpdater>("AcousticsAceFilesUpdater");
        Set(acoustics, "AcousticsSO", Resources.Load<AcousticsSO>("Acoustics"));
        Set(acoustics, "acousticsManager", acoustics.gameObject.AddComponent<Microsoft.Acoustics.AcousticsManager>());
    }

    // [LevelManager.WaitForSplashScreen] the intro: a video player with its time label, skip prompt
    // and subtitle, its black overlay and its camera.
    static void BuildCutscenes()
    {
        var cutscenes = Add<Cutscenes>("Cutscenes");
        var cinematics = Ui("Cinematics", cutscenes.transform).AddComponent<Cinematics>();
        Set(cinematics, "videoPlayer", cinematics.gameObject.AddComponent<VideoPlayer>());
        Set(cinematics, "textMeshProUGUIVideoTime", Ui("VideoTime", cinematics.transform).AddComponent<TextMeshProUGUI>());
        var skip = Ui("Skip", cinematics.transform);
        skip.SetActive(false);
        Set(cinematics, "skipImage", skip);
        Set(cinematics, "skipImageProgress", skip.AddComponent<Image>());
        // The intro video is missing art: a blank clip as long as the intro (the last bound of
        // CinematicVideoController.videoClipSegments), with one blank subtitle label.
        Set(cinematics, "clipIntro", new VideoClip { name = "Intro", length = 68 });
        var subtitle = Ui("Subtitle", cinematics.transform);
        subtitle.SetActive(false);
        cinematics.cinematicProperties.Add(new Cinematics.CinematicProperty { cinIds = new string[0], displayTextLabel = subtitle });
        // [Cinematics.Update during the outro] the outro's blank clip (the last bound of
        // videoClipSegmentsOutro) and its subtitle label.
        Set(cinematics, "clipOutro", new VideoClip { name = "Outro", length = 68 });
        cinematics.cinematicPropertiesOutro.Add(new Cinematics.CinematicProperty { cinIds = new string[0], displayTextLabel = subtitle });
        Set(cutscenes, "cinematics", cinematics);
        Set(cutscenes, "uIFade", Fade("CinematicFade", cutscenes.transform));
        var cinematicCamera = Add<Camera>("CinematicCamera", cutscenes.transform);
        Set(cutscenes, "cinematicCamera", cinematicCamera);
        // The seen-flag file it checks is the intro's (PathsList.ReturnCinematicsFile).
        Set(cutscenes, "cutsceneType", Cutscenes.CutsceneType.Intro);
    }

    // [MusicManager: LevelManager fades the music and swaps the listeners on each load; Cutscenes shows
    // the outro only with it] the music and combat music sources, its own listener and the party's.
    static void BuildMusic(GameObject party)
    {
        var music = Add<MusicManager>("MusicManager");
        Set(music, "myMusicAudioSource", Add<AudioSource>("Music", music.transform));
        Set(music, "myCombatMusicAudioSource", Add<AudioSource>("CombatMusic", music.transform));
        music.gameObject.AddComponent<AudioListener>();
        Set(music, "myPlayerAudioListener", party.GetComponentInChildren<Camera>(true).gameObject.AddComponent<AudioListener>());
    }

    // The end of the game [PlayerEndGame.StartEndGame, which the console's GameEndCutscene calls]: the
    // new game plus save, the CompleteGame achievement [SteamworksAchievements] and the outro.
    static void BuildEndGame()
    {
        Add<PlayerEndGame>("PlayerEndGame");
        Set(Add<SteamworksAchievements>("SteamworksAchievements"), "steamworksSO", Resources.Load<SteamworksSO>("Steamworks"));
    }

    // [LoadingScreen.Start, FadeToBlack/FadeToGame; LevelManager.UpdateLevel sets the level's title and
    // description] the black cover over the game.
    static void BuildLoadingScreen()
    {
        var loading = Ui("LoadingScreen", null).AddComponent<LoadingScreen>();
        Set(loading, "myCanvasGroup", loading.GetComponent<CanvasGroup>());
        Set(loading, "imageLoadingScreen", loading.GetComponent<Image>());
        var title = Ui("Title", loading.transform);
        Set(loading, "loadingScreenTitleCanvasGroup", title.GetComponent<CanvasGroup>());
        Set(loading, "loadingScreenMainTitleContent", Ui("MainTitle", title.transform));
        var levelTitle = Ui("LevelTitle", title.transform);
        Set(loading, "loadingScreenLevelTitleContent", levelTitle);
        Set(loading, "titleTextMesh", levelTitle.AddComponent<TextMeshProUGUI>());
        var description = Ui("Description", loading.transform);
        Set(loading, "levelDescriptionCanvasGroup", description.GetComponent<CanvasGroup>());
        Set(loading, "levelDescriptionTextMesh", description.AddComponent<TextMeshProUGUI>());
        Set(loading, "conceptArtsSO", Resources.Load<ConceptArtsSO>("ConceptArts"));
    }

    // The party: PlayerMovement's object, a root of BaseLevel [LevelManager.UnloadLevelsInGame moves it
    // to BaseLevel before an unload], with its camera look [PlayerMovement.Update; SimpleSmoothMouseLook
    // reads projectilePushCollider when the party is placed, CameraShaker and WorldMapDisplay when it looks].
    // It waits inactive until a level load turns it on [PlayerActivation.Activation: character], so the
    // menu's camera is the main one there.
    static GameObject BuildParty()
    {
        var player = new GameObject("Player") { tag = Tag(TagsList.TagsLists.Player) };
        player.SetActive(false);
        var movement = player.AddComponent<PlayerMovement>();
        // [PlayerLocation, JournalTrigger, DisplayTutorial, ColliderEvent and the other trigger volumes: what
        // enters them is the party's collider, tagged Player]
        player.AddComponent<CapsuleCollider>();
        var holder = new GameObject("CameraHolder");
        holder.transform.SetParent(player.transform, false);
        // [PlayerMovement, PlayerFall] the main camera's CameraSetup
        var look = new GameObject("PlayerCamera", typeof(Camera), typeof(CameraSetup)) { tag = Tag(TagsList.TagsLists.MainCamera) };
        AddPostProcessVolume(look);
        look.transform.SetParent(holder.transform, false);
        var mouseLook = look.AddComponent<SimpleSmoothMouseLook>();
        Set(movement, "simpleSmoothMouseLook", mouseLook);
        Set(mouseLook, "CameraShaker", holder.AddComponent<EZCameraShake.CameraShaker>());
        var push = Add<ProjectilePushCollider>("ProjectilePushCollider", look.transform);
        Set(mouseLook, "projectilePushCollider", push);
        return player;
    }

    // [LevelManager.OnEnable/UpdateLevel] the level loader, with the splash screen [DisplaySplashScreen],
    // its loading bar and the canvases it shows; PlayerActivation (required beside it) turns the party
    // and the game canvas on and off. Returns the game canvas.
    static Transform BuildLevelManager(GameObject party)
    {
        var levelManager = Add<LevelManager>("LevelManager");
        Set(levelManager, "canvasSplashScreen", Ui("CanvasSplashScreen", null));
        Set(levelManager, "splashScreenFadeSequence", Fade("SplashScreenFade", null));
        Set(levelManager, "levelStreamingSO", LevelStreaming);
        var bar = Fade("LoadingBar", null);
        Set(levelManager, "loadingBarUIFade", bar);
        Set(levelManager, "loadingBarSlider", Ui("Slider", bar.transform).AddComponent<Slider>());
        var mainCanvas = BuildMainCanvas();
        Set(levelManager, "mainCanvas", mainCanvas);

        var activation = levelManager.GetComponent<PlayerActivation>();
        Set(activation, "character", party);
        var gameCanvas = Ui("GameCanvas", mainCanvas.transform);
        Set(activation, "gameCanvas", gameCanvas);
        Set(activation, "deathCanvas", Ui("DeathCanvas", mainCanvas.transform));
        Set(activation, "gridMap", Ui("GridMap", mainCanvas.transform));
        Set(activation, "characterInventoryRenderGroup", new GameObject("CharacterInventoryRenderGroup"));
        Set(activation, "OptionsMenuBackgroundImage", Fade("OptionsMenuBackground", mainCanvas.transform).gameObject.AddComponent<Image>());
        var windows = Ui("CanvasWindowsMain", mainCanvas.transform);
        var windowsMain = windows.AddComponent<UICanvasWindowsMain>();
        windowsMain.uICharacter3DActivation = windows.AddComponent<UICharacter3DActivation>();
        Set(activation, "uICanvasWindowsMain", windowsMain);
        return gameCanvas.transform;
    }

    // The game's main canvas [LevelManager.mainCanvas, shown on a reload], with UICanvasManager
    // [PlayerActivation.ResetUIComponents on every load: the sign popup, the level-up panel and the fire
    // camp rest button; InventoryManager.RefreshUIPlayerInventoryOnReload: its Canvas].
    static GameObject BuildMainCanvas()
    {
        var mainCanvas = Ui("MainCanvas", null);
        // [UICanvasManager.OnEnable: Canvas, which the portraits (UICharacterInGame.Start) and tooltips read]
        mainCanvas.AddComponent<Canvas>();
        var canvasManager = mainCanvas.AddComponent<UICanvasManager>();
        var sign = Ui("SignPopupMessage", mainCanvas.transform);
        Set(canvasManager, "signPopupMessage", sign);
        Set(canvasManager, "signPopupMessageText", sign.AddComponent<TextMeshProUGUI>());
        Set(canvasManager, "levelUpMessage", Fade("LevelUpMessage", mainCanvas.transform).gameObject.AddComponent<UICharacterLevelUp>().gameObject);
        Set(canvasManager, "myFireCampRestCanvas", Ui("FireCampRest", mainCanvas.transform).GetComponent<CanvasGroup>());
        return mainCanvas;
    }

    // What a level load reads each time: [LevelManager.FadeIn] BindingStoneManager and PauseGame;
    // [LevelManager.UpdateLevel] LightmapManager and LightManager; [PlayerActivation] NPCBarksSetup;
    // [SceneContainer, NavigationBase] ScenesManager.
    static void BuildLevelStreamingManagers()
    {
        Add<BindingStoneManager>("BindingStoneManager").bindingStonesSO = Resources.Load<BindingStonesSO>("BindingStones");
        Add<PauseGame>("PauseGame");
        Add<LightmapManager>("LightmapManager").lightmapDataManagerSO = Resources.Load<LightmapDataManagerSO>("LightmapDataManager");
        var lights = Add<LightManager>("LightManager");
        Set(lights, "myDirectionalLight", Add<Light>("DirectionalLight", lights.transform));
        Add<NPCBarksSetup>("NPCBarksSetup");
        Add<ScenesManager>("ScenesManager");
    }

    // The game's catalogues, each built in its Awake from the shipped data: [TraitsManager] the traits
    // AssetsManager holds (category "Traits"); [ClassesManager, SkillsManager, SpellsManager] the classes
    // the creator offers [UICharacterPointsManager, UICharacterSelectProfession] and the skills and spells
    // a new character gets [PlayerManager.CreateCharacter]; [ResourceManager.Start] one item database row
    // per item class; [PlayerManager.CreateCharacter] InventoryManager takes the starting gear.
    static void BuildGameDataManagers()
    {
        var assets = Add<AssetsManager>("AssetsManager");
        assets.myTextAssets.Add(new AssetsManager.TextAssets { category = nameof(Traits), textAsset = Resources.Load<TextAsset>("Traits") });
        assets.itemProjectileContainer = ItemProjectilePrefab();
        Add<TraitsManager>("TraitsManager");
        Add<ClassesManager>("ClassesManager").myClassesSO.AddRange(Resources.LoadAll<ClassesSO>("Classes"));
        Add<SkillsManager>("SkillsManager").mySkillsSO.AddRange(Resources.LoadAll<SkillsSO>("Skills"));
        Add<SpellsManager>("SpellsManager").mySpellsSO.AddRange(Resources.LoadAll<SpellsSO>("Spells"));
        JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("ItemDatabase").text, Add<ResourceManager>("ResourceManager"));
        Add<InventoryManager>("InventoryManager");
        // [SaveGameManager.Update: F5 is refused in combat]
        Add<CombatManager>("CombatManager");
    }

    // The world map: [PlayerPositionManager.PlayerHasMoved] WorldMapManager marks the tiles the party
    // visits; [TileManager.Awake, TileHeightManager] the floor tiles of every level; [TileMapManager,
    // reached on every load through UIMapNotesManager.WaitForSave] the map's tilemaps under their grid;
    // [WorldMapDisplay: SimpleSmoothMouseLook reads whether the map is open] the map panel.
    static void BuildWorldMap()
    {
        var display = Ui("WorldMapDisplay", null).AddComponent<WorldMapDisplay>();
        display.buttonUp = Add<Button>("Up", display.transform);
        display.buttonDown = Add<Button>("Down", display.transform);
        Set(Add<WorldMapManager>("WorldMapManager"), "tileManagerSO", FloorTiles);
        Set(Add<TileManager>("TileManager"), "myTileManagerSO", FloorTiles);
        Add<TileHeightManager>("TileHeightManager");
        var tileMaps = Add<TileMapManager>("TileMapManager");
        var grid = Add<Grid>("Grid", tileMaps.transform);
        foreach (var field in new[] { "environmentTileMap", "gameplayTileMap", "extraWallsTileMap", "notesTileMap" })
        {
            var tilemap = new GameObject("Map_" + field, typeof(Tilemap));
            tilemap.transform.SetParent(grid.transform, false);
            Set(tileMaps, field, tilemap);
        }
    }

    // The managers whose state a save holds [SaveGameManager.SaveGame/LoadSaveData write and read each
    // one's records without a check; ClearGame resets them]; the others (world map, party, items,
    // spells, areas, lights, audio, binding stones) are built with their own groups.
    static void BuildSaveManagers()
    {
        Add<SerializationManager>("SerializationManager");
        // [SerializationManager.ScanSerializedAssets] the creatures' respawn delay
        JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("DifficultyLevels").text, Add<DifficultyLevelManager>("DifficultyLevelManager"));
        Add<GamePlayController>("GamePlayController");
        Add<UIMapNotesManager>("UIMapNotesManager");
        Add<BankManager>("BankManager");
        var hideouts = Add<HideoutManager>("HideoutManager");
        hideouts.hideoutsSO = Resources.Load<HideoutsSO>("Hideouts");
        var hideoutList = Ui("HideoutList", hideouts.transform);
        hideoutList.SetActive(false);
        Set(hideouts, "uIHideoutInstantiate", hideoutList.AddComponent<UIHideoutInstantiate>());
        Add<UICraftingManualSlots>("UICraftingManualSlots");
        Add<HarvestingManager>("HarvestingManager");
        Add<NPCLocationManager>("NPCLocationManager");
        Add<LockedItemManager>("LockedItemManager");
        Add<BuildingManager>("BuildingManager");
        Add<FireCampManager>("FireCampManager");
        Add<DigManager>("DigManager");
        Add<TorchWallManager>("TorchWallManager");
        Add<AudioLevelAmbianceManager>("AudioLevelAmbianceManager");
        Add<JournalManager>("JournalManager");
        Add<TooltipManager>("TooltipManager");
        Add<FracturedManager>("FracturedManager");
        Add<MovingItemManager>("MovingItemManager");
        Add<WhisperManager>("WhisperManager");
        Add<ActionMonitoringManager>("ActionMonitoringManager");
        Add<CharacterLightManager>("CharacterLightManager");
        Add<LootManager>("LootManager");
        // [QuestManager.PlayAudio: the alert sounds, e.g. a new journal entry's]
        Add<QuestManager>("QuestManager").gameObject.AddComponent<AudioSource>();
    }

    // [UIMessageManager.SpawnMessage: the save's confirmation, refusals...] the on-screen notices, from
    // the message prefab its UIMessageContainer pools.
    static void BuildMessages()
    {
        var messages = Ui("Messages", null);
        var container = messages.AddComponent<UIMessageContainer>();
        container.message = MessagePrefab();
        Set(container, "myAudioSource", messages.AddComponent<AudioSource>());
        messages.AddComponent<UIMessageManager>();
    }

    // The confirmation popups, each a tagged holder that stays active (the buttons that open them find
    // it by tag) around a hidden popup [UIPopupSetPosition shows it]: delete a save
    // [UIConfirmPopupDeleteSaveGame → UIButtonDeleteSaveFile], overwrite one [UISaveGameInstance →
    // UIButtonOverwriteSaveFile], return to the menu [UIButtonReturnMainMenu]; and the quit
    // popup [QuitGame.WantsToQuit shows BaseLevel's in game].
    static void BuildPopups()
    {
        var delete = Popup(TagsList.TagsLists.DeletePopupMsg);
        Set(ConfirmButton<UIButtonDeleteSaveFile>(delete), "closeUIOnSave", delete.GetComponentInChildren<UICloseMenu>(true));
        var overwrite = Popup(TagsList.TagsLists.OverwritePopupMsg);
        Set(ConfirmButton<UIButtonOverwriteSaveFile>(overwrite), "closeUIOnSave", overwrite.GetComponentInChildren<UICloseMenu>(true));
        var returnToMenu = Popup(TagsList.TagsLists.ConfirmReturnMainMenuMessage);
        ConfirmButton<UIButtonReturnMainMenu>(returnToMenu).isConfirmQuittingMainMenu = true;

        Add<QuitGame>("QuitGame");
        BuildQuitPopup();
    }

    static GameObject Popup(TagsList.TagsLists tag)
    {
        var holder = Ui(tag.ToString(), null);
        holder.tag = Tag(tag);
        var popup = Ui("Popup", holder.transform);
        popup.AddComponent<UIPopupSetPosition>();
        popup.SetActive(false);
        CloseButton("No", popup);
        return holder;
    }

    static T ConfirmButton<T>(GameObject popup) where T : Component
    {
        var yes = Add<Button>("Yes", popup.transform.GetChild(0));
        return yes.gameObject.AddComponent<T>();
    }

    // The in-game options panel, closed until the player opens it [UIMainWindow's option button and
    // Escape show it; UIPauseGame pauses the game while it is open], with the buttons the jobs use: Save
    // and Load open the save list [UIButtonSaveGameController SaveGame / LoadGame → UISaveGamePanel],
    // whose new-save popup saves under the name typed [UIButtonSaveNewFile, enabled by its name field];
    // Main Menu asks to return [UIButtonReturnMainMenu].
    static void BuildOptionsPanel(Transform gameCanvas)
    {
        var options = Ui("Options", gameCanvas);
        options.SetActive(false);
        options.AddComponent<UIPauseGame>();
        var newSave = Popup(TagsList.TagsLists.NewSaveGamePopupMsg);
        newSave.transform.SetParent(options.transform, false);
        var saveNew = ConfirmButton<UIButtonSaveNewFile>(newSave);
        var name = Ui("Name", saveNew.transform.parent).AddComponent<TMP_InputField>();
        name.onValueChanged.AddListener(_ => saveNew.OnValueChanged());
        Set(saveNew, "inputField", name);
        Set(saveNew, "closeUIOnSave", newSave.GetComponentInChildren<UICloseMenu>(true));
        var saveList = BuildSaveGamePanel("SaveGames", options.transform, newSave);
        saveList.SetActive(false);
        foreach (var mode in new[] { UIButtonSaveGameController.StartGame.SaveGame, UIButtonSaveGameController.StartGame.LoadGame })
        {
            var button = Add<Button>(mode.ToString(), options.transform).gameObject.AddComponent<UIButtonSaveGameController>();
            button.startGameMode = mode;
            Set(button, "linkedMenu", saveList);
        }
        Add<Button>("MainMenu", options.transform).gameObject.AddComponent<UIButtonReturnMainMenu>();
    }

    // [SingletonLoader.OnEnable] instantiates both prefabs when their singletons are missing.
    static void BuildSingletonLoader()
    {
        var singletonLoader = Add<SingletonLoader>("SingletonLoader");
        Set(singletonLoader, "playerManager", PlayerManagerPrefab());
        Set(singletonLoader, "gameManager", GameManagerPrefab());
    }

    // ---- the shared in-game HUD (the main window, the party portraits, the dialogue UI, their art) ----

    // [UIMainWindow.Update: each panel key and Escape play UIAudioManager.PlayButtonPressed] the UI sound
    // player: its pooled, default and trait sources [UIAudioManager.OnEnable, MyUIAudioSource], and a blank
    // clip for each of its sounds (lists are indexed without a check: throwItems, UIAudioManager.cs:248).
    // [UIMainWindow.SwitchOptionPanel, UpdateExternalPanel] the scene's EventSystem, whose selection the
    // window clears. [ResourceManager.GetSprite/SetSprite] AssetsManager's placeholder icon. The UI templates
    // the item icons, slots and tooltips read [UIIconSizeTemplate, UIColorItemIconTemplate (UISetImageBackground,
    // PlayerSlashes), UICraftingTextTemplate (UIToolTip.cs:558)]. On the party: [PlayerAudio: footsteps by
    // ground (PlayerAudio.cs:390), falls, hits, deaths] its sources and blank clips; [CameraEffects, on each
    // level load through PlayerActivation] the camera's effects with their own volume's vignette.
    static void BuildHudAssets(GameObject party)
    {
        Add<EventSystem>("EventSystem");
        var uiAudio = Add<UIAudioManager>("UIAudioManager");
        Set(uiAudio, "myAudioSources", new List<AudioSource> { Add<AudioSource>("UISource", uiAudio.transform) });
        Set(uiAudio, "defaultAudioSource", uiAudio.gameObject.AddComponent<AudioSource>());
        Set(uiAudio, "traitSFX", Add<AudioSource>("TraitSFX", uiAudio.transform));
        BlankArt(uiAudio);
        BlankArt(Object.FindAnyObjectByType<AssetsManager>());
        Add<UIIconSizeTemplate>("UIIconSizeTemplate");
        BlankArt(Add<UIColorItemIconTemplate>("UIColorItemIconTemplate"));
        Add<UICraftingTextTemplate>("UICraftingTextTemplate");

        var playerAudio = party.GetComponent<PlayerAudio>();
        foreach (var source in new[] { "myPlayerAudioSource01", "myPlayerAudioSource02", "myPlayerAudioSource03", "myPlayerFootStepsAudioSource01",
                     "myPlayerFootStepsAudioSource02", "myPlayerFootStepsAudioSource03", "myPlayerSlashAudioSource", "myPlayerDeathAudioSource", "myPlayerNightmareAudioSource" })
        {
            Set(playerAudio, source, Add<AudioSource>(source, party.transform));
        }
        BlankArt(playerAudio);
        var effects = new GameObject("CameraEffects");
        effects.transform.SetParent(party.transform, false);
        var profile = ScriptableObject.CreateInstance<PostProcessProfile>();
        profile.settings.Add(ScriptableObject.CreateInstance<Vignette>());
        effects.AddComponent<PostProcessVolume>().sharedProfile = profile;
        effects.AddComponent<CameraEffects>();
    }

    /// <summary>A panel of the main window, by the name UIMainWindow matches (UpdatePanel, UpdateExternalPanel):
    /// Inventory, CharacterDetail, Skills, Spells, Crafting, QuestLog, Journal (in the window), Bank, Characters
    /// (on the game canvas). Builders fill them; the window is found awake or not (it wakes in the first level).</summary>
    public static Transform MainWindowPanel(string name)
    {
        var window = Object.FindAnyObjectByType<UIMainWindow>(FindObjectsInactive.Include);
        foreach (var panel in new[] { window.inventory, window.characterDetail, window.skills, window.spells, window.crafting, window.questLog, window.journal, window.bank, window.characters })
        {
            if (panel.name == name) return panel.transform;
        }
        return null;
    }

    // [UIMainWindow: Awake reads every quick button's Image and panel canvas; Start warms up the panels and
    // needs a UICraftingTabManager under it; Update's keys I/K/P/C/L/J switch the panels in the window,
    // N/B toggle the characters and bank panels, O and Escape the options] the window on the game canvas,
    // which the scene holds hidden until a level turns it on [PlayerActivation.Activation]: LoadingScreen
    // waits for an awake window's panels (ArePanelsCreated), which a level's serialization lets it build.
    // In it, the canvas PlayerActivation hides on each load (UICanvasWindowsMain, with its
    // UICharacter3DActivation), one plain panel a key, each with its canvas and quick button (a tab with its
    // tooltip); the options of BuildOptionsPanel with their close button first [UIMainWindow.SwitchOptionPanel
    // closes them through it], their settings, save list and tutorials; the options background and its fade
    // [UIMainWindow.cs:713].
    static void BuildMainWindow(Transform gameCanvas)
    {
        gameCanvas.gameObject.SetActive(false);
        var window = Ui("MainWindow", gameCanvas).AddComponent<UIMainWindow>();
        var windowsMain = gameCanvas.parent.GetComponentInChildren<UICanvasWindowsMain>(true);
        windowsMain.transform.SetParent(window.transform, false);
        window.windowPanel = windowsMain.gameObject;
        window.windowPanelCanvas = windowsMain.GetComponent<Canvas>();
        var tabs = Ui("Tabs", windowsMain.transform);
        var tooltip = TooltipPrefab();
        foreach (var key in new[] { "inventory", "skills", "spells", "journal", "crafting", "questLog" })
        {
            var panel = Ui(char.ToUpper(key[0]) + key.Substring(1), windowsMain.transform);
            panel.SetActive(false);
            Set(window, key, panel);
            Set(window, key + "Canvas", panel.AddComponent<Canvas>());
            var tab = Ui(panel.name, tabs.transform);
            tab.AddComponent<Image>();
            HudTooltip(tab, tooltip);
            Set(window, key + "QuickButton", tab.AddComponent<Toggle>());
        }
        window.characterDetail = Ui("CharacterDetail", windowsMain.transform);
        window.characterDetail.SetActive(false);
        // [UICraftingTabManager.Awake] the no-recipe messages of the crafting list
        var craftingList = Ui("CraftingList", window.crafting.transform).AddComponent<UICraftingTabManager>();
        foreach (var field in new[] { "noRecipeFoundGO", "noRepairItemsGO", "noRecipeForThisTierGO" })
        {
            var message = Ui(field, craftingList.transform);
            message.AddComponent<TextMeshProUGUI>();
            Set(craftingList, field, message);
        }

        window.bank = Ui("Bank", gameCanvas);
        window.characters = Ui("Characters", gameCanvas);
        var options = gameCanvas.GetComponentInChildren<UIPauseGame>(true).gameObject;
        window.option = options;
        CloseButton("Close", options).transform.SetAsFirstSibling();
        window.saveGames = options.GetComponentInChildren<UISaveGamePanel>(true).gameObject;
        window.settings = Ui("Settings", options.transform);
        window.tutorials = Ui("Tutorials", options.transform);
        foreach (var panel in new[] { window.bank, window.characters, window.settings, window.tutorials }) panel.SetActive(false);
        window.optionBackgroundImage = Get<Image>(Object.FindAnyObjectByType<PlayerActivation>(), "OptionsMenuBackgroundImage");
        foreach (var button in new[] { "bank", "characters", "option" })
        {
            var quick = Ui(button + "QuickButton", gameCanvas);
            quick.AddComponent<Image>();
            Set(window, button + "QuickButton", quick.AddComponent<Button>());
        }
    }

    // The main window's skills panel (K): a slot per shipped skill [UISetCurrentSkill, named after its skill:
    // the upgrade button, the level texts in their holders, the locked icon, the upgrade marker, the arrow,
    // its CanvasGroup], the Validate and Cancel buttons [UISkillValidation.ValidateSkills / CancelSkills, as
    // the inspector wires them; its button interactable while points are pending]; [UISetCurrentSkill.
    // SetSkillLevel writes the level only with UIColorTemplate: BuildUiBasics].
    static void BuildSkillsPanel()
    {
        var panel = Object.FindAnyObjectByType<UIMainWindow>(FindObjectsInactive.Include).skills.transform;
        foreach (var skill in Resources.LoadAll<SkillsSO>("Skills"))
        {
            var slot = Ui(skill.myItem.skillName, panel).AddComponent<UISetCurrentSkill>();
            slot.MySkill = skill.myItem;
            Set(slot, "UpgradeButton", Ui("Upgrade", slot.transform).AddComponent<Button>());
            Set(slot, "skillLevel", Ui("Level", Ui("LevelHolder", slot.transform).transform).AddComponent<TextMeshProUGUI>());
            Set(slot, "skillLevelMax", Ui("LevelMax", Ui("LevelMaxHolder", slot.transform).transform).AddComponent<TextMeshProUGUI>());
            Set(slot, "skillImage", Ui("Image", slot.transform).AddComponent<Image>());
            foreach (var field in new[] { "lockedIcon", "updateSkill", "arrow" }) Set(slot, field, Ui(field, slot.transform));
        }
        var validation = Ui("Validate", panel).AddComponent<UISkillValidation>();
        var validate = validation.gameObject.AddComponent<Button>();
        Set(validation, "myButton", validate);
        validate.onClick.AddListener(validation.ValidateSkills);
        Add<Button>("Cancel", panel).onClick.AddListener(validation.CancelSkills);
    }

    // [UICharacterInGamePosition.SceneIsLoaded: on a level load, one slot a team member and an empty slot
    // for each free one, cloned from the portrait prefab (CharacterInGamePrefab); UICharacterOnClick →
    // UICharacterInGameUpdate.HandButtonPressed] the party portraits on the game canvas; [PlayerUseWeapon.Start]
    // the root tagged PlayersSlashes that each portrait's slashes join; [UICharacterDmgFeedback: the
    // screen-edge damage and hazard effects] its images.
    static void BuildPartyPortraits(Transform gameCanvas)
    {
        var portraits = Ui("PartyPortraits", gameCanvas).AddComponent<UICharacterInGamePosition>();
        Set(portraits, "characterInGamePrefab", CharacterInGamePrefab());
        Ui("PlayersSlashes", gameCanvas).tag = Tag(TagsList.TagsLists.PlayersSlashes);
        var feedback = Ui("DmgFeedback", gameCanvas).AddComponent<UICharacterDmgFeedback>();
        foreach (var effect in new[] { "iceEffect", "poisonEffect", "fireEffect", "lightEffect", "bloodEffect", "poisonHazardEffect", "underwaterHazardEffect", "lavaHazardEffect", "snowHazardEffect" })
        {
            var image = Add<Image>(effect, feedback.transform);
            image.gameObject.SetActive(false);
            Set(feedback, effect, image);
        }
    }

    // [UIToolTip: hovering shows the tooltip prefab on the main canvas with the translation of the object's
    // name] a tooltip that is no item's.
    static void HudTooltip(GameObject target, GameObject prefab)
    {
        var tooltip = target.AddComponent<UIToolTip>();
        Set(tooltip, "toolTip", prefab);
        Set(tooltip, "isResourceItem", false);
    }

    /// <summary>Gives each serialized sound and sprite field of the component that the scene leaves empty a
    /// blank placeholder (the art is missing): a named clip, one clip in a clip array or list, a named sprite.</summary>
    static void BlankArt(Component component)
    {
        for (var type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
            {
                object value = field.GetValue(component);
                if (field.FieldType == typeof(AudioClip) && value == null) field.SetValue(component, new AudioClip { name = field.Name });
                else if (field.FieldType == typeof(AudioClip[]) && (value == null || ((AudioClip[])value).Length == 0)) field.SetValue(component, new[] { new AudioClip { name = field.Name } });
                else if (value is List<AudioClip> clips && clips.Count == 0) clips.Add(new AudioClip { name = field.Name });
                else if (field.FieldType == typeof(Sprite) && value == null) field.SetValue(component, new Sprite { name = field.Name });
            }
        }
    }

    // [DialogueManager: DialogueSystemTrigger.OnUse starts a conversation] the Dialogue Manager with the
    // shipped dialogue database and its dialogue UI: the subtitle panel [StandardUISubtitlePanelOverride:
    // the line and the speaker's name] and the response buttons, each choosing its response on a click;
    // [DialogueSystemController.Announce, DialogueManager.RefreshQuestDisplays: OnConversationEnd and
    // OnQuestStateChange reach the manager's object] QuestAlertManager beside it; [Selector: the use key on
    // the usable object under the mouse, NPCSelector reads it] the party's selector, used with a left click.
    static void BuildDialogueManager(GameObject party)
    {
        var manager = new GameObject("Dialogue Manager");
        var controller = manager.AddComponent<DialogueSystemController>();
        controller.initialDatabase = Resources.Load<DialogueDatabase>("DialogueDatabase");
        var dialogueUI = Ui("Dialogue UI", manager.transform).AddComponent<StandardDialogueUI>();
        var subtitle = Ui("Subtitle Panel", dialogueUI.transform).AddComponent<StandardUISubtitlePanelOverride>();
        subtitle.subtitleText = Add<TextMeshProUGUI>("Subtitle Text", subtitle.transform);
        subtitle.portraitName = Add<TextMeshProUGUI>("Portrait Name", subtitle.transform);
        subtitle.portraitImage = Add<Image>("Portrait Image", subtitle.transform);
        dialogueUI.subtitlePanel = subtitle;
        dialogueUI.responseButtons = new StandardUIResponseButton[4];
        for (int i = 0; i < dialogueUI.responseButtons.Length; i++)
        {
            var response = Ui("Response Button " + (i + 1), dialogueUI.transform).AddComponent<StandardUIResponseButton>();
            response.label = Add<TextMeshProUGUI>("Label", response.transform);
            response.gameObject.AddComponent<Button>().onClick.AddListener(response.OnClick);
            response.gameObject.SetActive(false);
            dialogueUI.responseButtons[i] = response;
        }
        controller.dialogueUI = dialogueUI;
        manager.AddComponent<QuestAlertManager>();
        party.AddComponent<Selector>().useKey = KeyCode.Mouse0;
    }

    // The main window's journal panel (J), which the scene holds active (UIMainWindow.Start's warm-up does
    // not turn it on): its canvas's UICanvasCallBack, wired as the inspector wires it, lists the chapters
    // when it shows and clears them when it hides [JournalAddChapter], from the hidden chapter template
    // [JournalChapterIndex: its title, and the index it hands to JournalAddEntry, which clones the hidden
    // entry button (JournalEntrySelection, its title) once per entry of the chapter].
    static void BuildJournalPanel()
    {
        var panel = Object.FindAnyObjectByType<UIMainWindow>(FindObjectsInactive.Include).journal;
        panel.SetActive(true);
        var chapters = Ui("Chapters", panel.transform).AddComponent<JournalAddChapter>();
        var callBack = panel.AddComponent<UICanvasCallBack>();
        callBack.CanvasIsEnabled.AddListener(chapters.OnCanvasEnabled);
        callBack.CanvasIsDisabled.AddListener(chapters.OnCanvasDisabled);
        var chapter = Ui("ChapterTemplate", panel.transform);
        chapter.SetActive(false);
        var index = chapter.AddComponent<JournalChapterIndex>();
        Set(index, "chapterTitle", Ui("Title", chapter.transform).AddComponent<TextMeshProUGUI>());
        var entries = Ui("Entries", chapter.transform).AddComponent<JournalAddEntry>();
        Set(index, "journalAddEntry", entries);
        var entry = Ui("EntryTemplate", panel.transform);
        entry.SetActive(false);
        Set(entry.AddComponent<JournalEntrySelection>(), "eventTitle", entry.AddComponent<TextMeshProUGUI>());
        Set(entries, "entryButton", entry);
        Set(chapters, "chapterPrefab", chapter);
    }

    // [UICharacterIconCreation.Update: F1-F4 select a team member, opening the inventory when the window is
    // closed; Start clones its prefab: the selected character's picture (UICharacterPic) and the Back and
    // Forward arrows (a UIButtonDirection each)] the character selector of the main window.
    static void BuildCharacterSelector()
    {
        var window = Object.FindAnyObjectByType<UIMainWindow>(FindObjectsInactive.Include);
        var prefab = PlayerLoop.CreatePrefab("CharacterSelection");
        prefab.AddComponent<UICharacterPic>().characterPic = prefab.AddComponent<Image>();
        foreach (var direction in new[] { UIButtonDirection.ButtonDirection.Back, UIButtonDirection.ButtonDirection.Forward })
        {
            Add<Button>(direction.ToString(), prefab.transform).gameObject.AddComponent<UIButtonDirection>().currentButtonDirection = direction;
        }
        Ui("CharacterSelector", window.transform).AddComponent<UICharacterIconCreation>().characterPrefab = prefab;
    }

    // [HintManager.PlayHintBark: the hint conversation barked through its trigger, spoken by the party's
    // actor, shown on that actor's bark UI] the hints the party says.
    static void BuildHintManager()
    {
        var hints = Add<HintManager>("HintManager");
        var actor = Add<PixelCrushers.DialogueSystem.DialogueActor>("HintActor", hints.transform);
        var barkUI = actor.gameObject.AddComponent<PixelCrushers.DialogueSystem.StandardBarkUI>();
        barkUI.barkText = Ui("BarkText", actor.transform).AddComponent<TextMeshProUGUI>();
        actor.barkUISettings.barkUI = barkUI;
        Set(hints, "dialogueActor", actor);
        Set(hints, "dialogueSystemTriggerExt", actor.gameObject.AddComponent<DialogueSystemTriggerExtension>());
    }

    // [SaveGameManager.Awake reads extra.set into TutorialManager.Instance, so it is built first;
    // DisplayTutorial and the other tutorial triggers call it] the tutorial window: its title, text and
    // Next / Close button [TutorialManager.SetText, MoveTutorialSequence], its frame [TutorialFrame] and
    // the key names put into its text [KeyBindingsOverride]; the two tutorials the first steps show.
    static void BuildTutorials()
    {
        var tutorials = Add<TutorialManager>("TutorialManager");
        var window = Ui("TutorialWindow", tutorials.transform).AddComponent<Canvas>();
        window.enabled = false;
        Set(tutorials, "tutorialWindowTemplate", window);
        var title = Add<TextMeshProUGUI>("Title", window.transform);
        var description = Ui("Description", window.transform).AddComponent<TextMeshProUGUI>();
        Set(tutorials, "titleTutorial", title);
        Set(tutorials, "descTutorial", description);
        var keys = description.gameObject.AddComponent<KeyBindingsOverride>();
        keys.forceOverrideUpdate = true;
        Set(keys, "textDesc", description);
        Add<TextMeshProUGUI>("Text", Add<Button>("Button", window.transform).transform);
        var frame = Ui("Frame", window.transform).AddComponent<TutorialFrame>();
        Set(frame, "frameImage", frame.gameObject.AddComponent<Image>());
        Set(frame, "frame", frame.GetComponent<RectTransform>());
        Set(frame, "content", description.GetComponent<RectTransform>());
        foreach (var field in new[] { "arrowLeft", "arrowRight", "arrowUp" }) Set(frame, field, Ui(field, frame.transform));
        foreach (var field in new[] { "tutorialWindowAnchorCenter", "tutorialWindowAnchorLeft", "tutorialWindowAnchorRight" })
        {
            Set(tutorials, field, Ui(field, window.transform).GetComponent<RectTransform>());
        }
        foreach (var section in new[] { TutorialManager.TutorialSection.PlayerMvt, TutorialManager.TutorialSection.PlayerMenus })
        {
            Get<System.Collections.Generic.List<TutorialManager.Tutorials>>(tutorials, "myCurrentTutorials").Add(new TutorialManager.Tutorials { name = section.ToString(), tutorialSection = section });
        }
    }

    // [SteamworksManager.Awake] Steam on, as in a released build: the client starts and, each frame,
    // hands on the achievements unlocked [SteamworksAchievements waits for it before reading the stats].
    static void BuildSteamworks()
    {
        Set(Add<SteamworksManager>("SteamworksManager"), "disableSteamConnection", false);
    }

    // [UISettingsKeySet.SetDefaultColor, KeyBindingsOverride, the tutorial texts, UISetCurrentSkill.SetSkillLevel] the UI colours.
    static void BuildUiBasics()
    {
        Add<UIColorTemplate>("UIColorTemplate").colorRangeWarning = new[] { Color.white };
    }

    // [SettingsManager.ApplyQualitySettings: without it, it stops before VSync] the main camera's
    // post-processing volume, whose ambient occlusion the graphics settings turn on and off.
    static void AddPostProcessVolume(GameObject camera)
    {
        var profile = ScriptableObject.CreateInstance<PostProcessProfile>();
        profile.settings.Add(ScriptableObject.CreateInstance<AmbientOcclusion>());
        camera.AddComponent<PostProcessVolume>().sharedProfile = profile;
    }

    // [UITutorialMenu: an entry a tutorial seen, cloned from the entry prefab when the list opens] the
    // options' tutorials list (BuildMainWindow): each entry's title, and its description that its button
    // shows and hides [UITutorialEntry].
    static void BuildTutorialMenu(GameObject list)
    {
        var menu = list.AddComponent<UITutorialMenu>();
        var entry = PlayerLoop.CreatePrefab("TutorialEntry").AddComponent<UITutorialEntry>();
        Set(entry, "titleTextMesh", Add<TextMeshProUGUI>("Title", Add<Button>("Expand", entry.transform).transform));
        Set(entry, "descTextMesh", Add<TextMeshProUGUI>("Description", entry.transform));
        Set(menu, "tutorialEntry", entry.gameObject);
        Set(menu, "content", list.transform);
    }

    // [FOVSlider, CameraSliderPosition: they bind to the party's camera on each level load they hear, so
    // they stay enabled] the camera's field of view slider and its height and distance offsets, with their
    // value labels.
    static void BuildCameraSliders(Transform mainCanvas)
    {
        var sliders = Ui("CameraSliders", mainCanvas);
        var fov = sliders.AddComponent<FOVSlider>();
        Set(fov, "sliderFOV", CameraSlider("FOV", sliders.transform, 30, 120));
        Set(fov, "valueFOV", Add<TextMeshProUGUI>("FOVValue", sliders.transform));
        var position = sliders.AddComponent<CameraSliderPosition>();
        foreach (var axis in new[] { "Y", "Z" })
        {
            Set(position, "slider" + axis + "Pos", CameraSlider(axis, sliders.transform, -1, 1));
            var label = Add<TextMeshProUGUI>(axis + "Value", sliders.transform);
            label.text = "0";
            Set(position, "valueCamera" + axis, label);
        }
    }

    static Slider CameraSlider(string name, Transform parent, float min, float max)
    {
        var slider = Add<Slider>(name, parent);
        Set(slider, "m_MinValue", min);
        Set(slider, "m_MaxValue", max);
        return slider;
    }

    // [PlayerAllDeath: when the whole team is dead, the death screen (PlayerActivation's death canvas hides it again on
    // each load), the death voices, then the options]; [ResurrectionManager: the altar's revival and a second chance,
    // behind a flash; FadeManager: the flash fades the screen to a colour and back through LoadingScreen];
    // [EnumToString: the corpse item's name (PlayerDeath.SpawnDeadBody), the trigger states GamePlayController
    // compares] EnumStringManager fills the enum tables; [ProjectileThrow.ProjectileBehaviour: a dropped corpse's
    // distance (WaterManager's hazard) and its place on the ground (ThrowManager's offset)].
    static void BuildDeathAndResurrection()
    {
        Add<ThrowManager>("ThrowManager");
        Add<WaterManager>("WaterManager");
        Set(Add<PlayerAllDeath>("PlayerAllDeath"), "DeathUIScreen", Get<GameObject>(Object.FindAnyObjectByType<PlayerActivation>(), "deathCanvas"));
        Add<ResurrectionManager>("ResurrectionManager");
        Add<FadeManager>("FadeManager");
        Add<EnumStringManager>("EnumStringManager");
    }

    // [NpcManager: the NPC catalogue a new game makes its characters from (PlayerManager.ResetPlayer), which
    // AddNewNPC finds by name] the shipped NPCs; [NPCBarksSetup.SetNPCBarks, on each team change once serialization
    // is complete: a companion of the team barks its own bark conversation (a title holding its name and "barks",
    // from the dialogue database) on the companions' bark UI] one companion bark a story NPC, on the party, hidden
    // until its companion joins [NPCBark: its actor and BarkOnIdle].
    static void BuildCompanionBarks(GameObject party)
    {
        Add<NpcManager>("NpcManager").myNPCsSO.AddRange(Resources.LoadAll<NPCsSO>("NPCs"));
        var setup = Object.FindAnyObjectByType<NPCBarksSetup>();
        Set(setup, "DialogueDatabase", Resources.Load<DialogueDatabase>("DialogueDatabase"));
        setup.barkUI = Ui("CompanionBarkUI", Get<GameObject>(Object.FindAnyObjectByType<PlayerActivation>(), "gameCanvas").transform).AddComponent<StandardBarkUI>();
        setup.barkUI.barkText = Add<TextMeshProUGUI>("BarkText", setup.barkUI.transform);
        foreach (var npc in Resources.LoadAll<NPCsSO>("NPCs"))
        {
            var bark = new GameObject(npc.myItem.npcName + "Barks");
            bark.SetActive(false);
            bark.transform.SetParent(party.transform, false);
            var npcBark = bark.AddComponent<NPCBark>();
            var actor = bark.AddComponent<DialogueActor>();
            actor.actor = npc.myItem.npcName;
            Set(npcBark, "dialogueActor", actor);
            Set(npcBark, "barkOnIdle", bark.AddComponent<BarkOnIdle>());
            setup.npcBark.Add(npcBark);
        }
    }
}
