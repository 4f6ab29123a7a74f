// The host's part: BaseLevel, the persistent scene that stays loaded from the start to the end, built in
// code as the scene holds it (engine scene files are not part of the project): every manager and UI
// object the jobs reach, with its serialized fields and data set as the inspector sets them. One method
// per group of objects, each naming the reader(s) of what it builds; add a group method for a new group.
// See GameHost.cs.
using System.Collections.Generic;
using System.Linq;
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
        BuildWorldManagers();
        BuildNewAreaBanner(gameCanvas);
        BuildBindingStoneWindow(gameCanvas);
        BuildTravelMenu(gameCanvas);
        BuildWorldMapUi();
        BuildCombatManagers();
        BuildPartyShield(party);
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
        BuildDebug();
        BuildAudioPool();
        BuildQuestLog();
        BuildItems();
        BuildCrafting(gameCanvas);
        BuildArrows();
        BuildInventoryPanel();
        BuildCharacterStats();
        BuildCharacterVitals();
        BuildSpellBook();
        BuildBankPanel();
        BuildHideoutNetwork();
        BuildCharactersPanel();
        BuildPanelTutorials();
        BuildDeathAndResurrection();
        BuildCompanionBarks(party);
        BuildPartyTorch(party);
        BuildOptionButtons(gameCanvas.GetComponentInChildren<UIMainWindow>(true));
        BuildAnimationManager();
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
        BuildNightmareRules(Add<NightmareManager>("NightmareManager"));
        BuildNightmareTexts();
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
        // The intro and outro videos are missing art: blank clips as long as the videos (the last bound of
        // CinematicVideoController.videoClipSegments and videoClipSegmentsOutro). [Cinematics.Update shows each
        // subtitle label at its start time, the first bounds of the video's segments] two labels a video, each
        // translated when shown [Localize].
        Set(cinematics, "clipIntro", new VideoClip { name = "Intro", length = 68 });
        Set(cinematics, "clipOutro", new VideoClip { name = "Outro", length = 68 });
        foreach (var (subtitles, video) in new[] { (cinematics.cinematicProperties, "Intro"), (cinematics.cinematicPropertiesOutro, "Outro") })
        {
            foreach (var (line, startTime) in new[] { ("01", 0f), ("02", 9.6f) })
            {
                var subtitle = Ui(video + "Subtitle" + line, cinematics.transform);
                subtitle.SetActive(false);
                subtitle.AddComponent<TextMeshProUGUI>().text = "Cinematics/" + video + line;
                subtitle.AddComponent<I2.Loc.Localize>();
                subtitles.Add(new Cinematics.CinematicProperty { cinIds = new string[0], displayTextLabel = subtitle, startTime = startTime });
            }
        }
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
        var player = new GameObject("Player") { tag = Tag(TagsList.TagsLists.Player), layer = LayerMask.NameToLayer("Player") };
        player.SetActive(false);
        var movement = player.AddComponent<PlayerMovement>();
        // [PlayerLocation, JournalTrigger, PlayerCraftingLocation, DisplayTutorial, ColliderEvent, PressurePlate
        // and the other trigger volumes: what enters them is the party's collider, tagged Player;
        // CreatureAttack.CreatureAttackPhysical: a creature's ray at its height meets it on the Player layer]
        var body = player.AddComponent<CapsuleCollider>();
        body.center = new Vector3(0, 1.5f, 0);
        body.height = 3;
        // [the engine's trigger contacts: the party's colliders belong to its body, moved by PlayerMovement]
        player.AddComponent<Rigidbody>().isKinematic = true;
        // [CombatManager.OnTriggerEnter: a creature's or a trap's projectile or spell reaching the party's collider hurts it;
        // SaveGameManager.Update: F5 is refused in combat]
        player.AddComponent<CombatManager>();
        // [SimpleSmoothMouseLook: the look's end sets the holder, the camera's parent, back to the party's place]
        var holder = Child("CameraHolder", player.transform);
        // [PlayerMovement, PlayerFall] the main camera's CameraSetup
        var look = new GameObject("PlayerCamera", typeof(Camera), typeof(CameraSetup)) { tag = Tag(TagsList.TagsLists.MainCamera) };
        AddPostProcessVolume(look);
        look.transform.SetParent(holder.transform, false);
        // [Throw: a click drops an item on the floor within reach of the eye] the eye above the floor
        look.transform.localPosition = new Vector3(0, 1.5f, 0);
        var mouseLook = look.AddComponent<SimpleSmoothMouseLook>();
        Set(movement, "simpleSmoothMouseLook", mouseLook);
        Set(mouseLook, "CameraShaker", holder.AddComponent<EZCameraShake.CameraShaker>());
        var push = Add<ProjectilePushCollider>("ProjectilePushCollider", look.transform);
        Set(mouseLook, "projectilePushCollider", push);
        // [FireCampPlayerRest.StartSequence] the camera's volumetric lighting
        look.AddComponent<Aura2API.AuraCamera>();
        BuildPartyNavigation(player, movement);
        return player;
    }

    // [LevelManager.OnEnable/UpdateLevel] the level loader, with the splash screen [DisplaySplashScreen],
    // its loading bar and the canvases it shows; PlayerActivation (required beside it) turns the party
    // and the game canvas on and off. The game canvas is also its mainCanvas, woken on a reload before the
    // save is read [LevelManager.cs:880], so that what the load writes into under it (the crafting slots,
    // SaveGameManager.cs:1220) is awake at the first load after the start. Returns the game canvas.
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

        var activation = levelManager.GetComponent<PlayerActivation>();
        Set(activation, "character", party);
        var gameCanvas = Ui("GameCanvas", mainCanvas.transform);
        Set(levelManager, "mainCanvas", gameCanvas);
        Set(activation, "gameCanvas", gameCanvas);
        Set(activation, "deathCanvas", Ui("DeathCanvas", mainCanvas.transform));
        Set(activation, "gridMap", Ui("GridMap", mainCanvas.transform));
        Set(activation, "characterInventoryRenderGroup", new GameObject("CharacterInventoryRenderGroup"));
        var background = Fade("OptionsMenuBackground", mainCanvas.transform).gameObject.AddComponent<Image>();
        background.enabled = false; // off until the options show it, as each load leaves it [PlayerActivation.cs:102]
        Set(activation, "OptionsMenuBackgroundImage", background);
        var windows = Ui("CanvasWindowsMain", mainCanvas.transform);
        var windowsMain = windows.AddComponent<UICanvasWindowsMain>();
        windows.AddComponent<GraphicRaycaster>(); // the window's own canvas takes the pointer [UICanvasWindowsMain.DisableCanvas turns it off]
        windowsMain.uICharacter3DActivation = windows.AddComponent<UICharacter3DActivation>();
        Set(activation, "uICanvasWindowsMain", windowsMain);
        return gameCanvas.transform;
    }

    // The game's main canvas, with UICanvasManager
    // [PlayerActivation.ResetUIComponents on every load: the sign popup, the level-up panel and the fire
    // camp rest button; InventoryManager.RefreshUIPlayerInventoryOnReload: its Canvas].
    static GameObject BuildMainCanvas()
    {
        var mainCanvas = Ui("MainCanvas", null);
        // [UICanvasManager.OnEnable: Canvas, which the portraits (UICharacterInGame.Start) and tooltips read, and
        // CanvasScaler, whose reference resolution the map's note tooltip reads]
        RootCanvas(mainCanvas);
        // [EventSystem: the pointer's enter and exit (UIToolTip), UIUtils.IsCursorOverUserInterface] its graphics take the pointer
        mainCanvas.AddComponent<GraphicRaycaster>();
        var canvasManager = mainCanvas.AddComponent<UICanvasManager>();
        var sign = Ui("SignPopupMessage", mainCanvas.transform);
        sign.SetActive(false); // until a sign shows it [UICanvasManager.cs:111]
        Set(canvasManager, "signPopupMessage", sign);
        Set(canvasManager, "signPopupMessageText", sign.AddComponent<TextMeshProUGUI>());
        Set(canvasManager, "levelUpMessage", Fade("LevelUpMessage", mainCanvas.transform).gameObject.AddComponent<UICharacterLevelUp>().gameObject);
        var restCanvas = Ui("FireCampRest", mainCanvas.transform).GetComponent<CanvasGroup>();
        restCanvas.alpha = 0; // hidden and taking no pointer until a camp shows it, as ShowFireCampRestButton(false) leaves it
        restCanvas.interactable = restCanvas.blocksRaycasts = false;
        Set(canvasManager, "myFireCampRestCanvas", restCanvas);
        // [AddNewNPC.QuestCompleted → Sign.CloseNPCUIMenu] the recruit's description panel; [a click on the recruit's
        // sign, Sign.OnMouseClick → NPCInformation.SetNPCText] its abilities, name, descriptions and picture
        var npcInformation = Ui("NPCInformation", mainCanvas.transform);
        npcInformation.SetActive(false);
        Set(canvasManager, "npcInformationGO", npcInformation);
        var description = npcInformation.AddComponent<NPCInformation>();
        Set(canvasManager, "npcInformation", description);
        foreach (var field in new[] { "strTxt", "dextTxt", "constTxt", "wisdTxt", "lucTxt", "npcNameTxt", "npcShortDescTxt", "npcLongDescTxt" })
            Set(description, field, Add<TextMeshProUGUI>(field, npcInformation.transform));
        Set(description, "npcImage", Add<Image>("Picture", npcInformation.transform));
        // [UIShowFireCampButton → ShowFireCampRestButton shows it by the selected camp: UIFireCampButtons rests there]
        var restButton = Drawn(Add<Button>("FireCampRestButton", restCanvas.transform), -700, -400); // in the screen's bottom left part
        Set(restButton.gameObject.AddComponent<UIFireCampButtons>(), "isButtonRest", true);
        // [UICanvasManager.SetItemUIInfoOnScreen: an item taken on the cursor, DragHandler, LootGrab, UICharacterInGame]
        // the on-screen name of the item on the cursor [UINameInfoItem: its text, its count kept up, shown by its canvas
        // group while the item is held]
        var nameInfo = Ui("NameInfoItem", mainCanvas.transform).AddComponent<UINameInfoItem>();
        var nameText = nameInfo.gameObject.AddComponent<TextMeshProUGUI>();
        nameText.raycastTarget = false; // a caption over the view takes no pointer
        Set(nameInfo, "nameInfoItemText", nameText);
        Set(nameInfo, "canvasGroup", nameInfo.GetComponent<CanvasGroup>()).GetComponent<CanvasGroup>().alpha = 0;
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
    // per item class; [PlayerManager.CreateCharacter] InventoryManager takes the starting gear; [SerializationManager:
    // a saved live creature that no object holds, DebugMethods.InstantiateCreature] a creature's prefab by its type's name.
    static void BuildGameDataManagers()
    {
        var assets = Add<AssetsManager>("AssetsManager");
        assets.myTextAssets.Add(new AssetsManager.TextAssets { category = nameof(Traits), textAsset = Resources.Load<TextAsset>("Traits") });
        assets.myCreaturesAssets.AddRange(Resources.LoadAll<CreaturesSO>("Creatures").Select(c => CreaturePrefab(c.myItem.creatureType.ToString())));
        // [DebugMethods.InstantiateDummyCreature; RemoveDummyCreature finds it by its name] the debug panel's dummy creature
        assets.dummyCreature = CreaturePrefab("Spider");
        assets.dummyCreature.name = "CreatureDummy";
        BuildMeshItems(assets);
        Add<TraitsManager>("TraitsManager");
        Add<ClassesManager>("ClassesManager").myClassesSO.AddRange(Resources.LoadAll<ClassesSO>("Classes"));
        Add<SkillsManager>("SkillsManager").mySkillsSO.AddRange(Resources.LoadAll<SkillsSO>("Skills"));
        Add<SpellsManager>("SpellsManager").mySpellsSO.AddRange(Resources.LoadAll<SpellsSO>("Spells"));
        var resources = Add<ResourceManager>("ResourceManager");
        JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("ItemDatabase").text, resources);
        // [UICraftingItemConfirmation.Start] the crafts in progress
        resources.gameObject.AddComponent<ResourceInProgress>();
        Add<InventoryManager>("InventoryManager");
    }

    // The world map: [PlayerPositionManager.PlayerHasMoved] WorldMapManager marks the tiles the party
    // visits; [TileManager.Awake, TileHeightManager] the floor tiles of every level, and of the nightmare levels
    // (walked in nightmare mode, TileManager.availableFloorTiles); [TileMapManager,
    // reached on every load through UIMapNotesManager.WaitForSave] the map's tilemaps under their grid;
    // [WorldMapDisplay: SimpleSmoothMouseLook reads whether the map is open] the map panel.
    static void BuildWorldMap()
    {
        var display = Ui("WorldMapDisplay", null).AddComponent<WorldMapDisplay>();
        display.buttonUp = Add<Button>("Up", display.transform);
        display.buttonDown = Add<Button>("Down", display.transform);
        Set(Add<WorldMapManager>("WorldMapManager"), "tileManagerSO", FloorTiles);
        var tiles = Set(Add<TileManager>("TileManager"), "myTileManagerSO", FloorTiles);
        Set(tiles, "myListOfTileManagerNightmareSO", new List<TileManagerSO> { NightmareTiles });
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
        Add<HarvestingManager>("HarvestingManager");
        Add<NPCLocationManager>("NPCLocationManager");
        Add<LockedItemManager>("LockedItemManager");
        Add<BuildingManager>("BuildingManager");
        // [FireCampManager.ReturnIfSpaceForFireCamp: a camp kit is refused before what stands on the default layer]
        Set(Set(Add<FireCampManager>("FireCampManager"), "fireCamp", FireCampPrefab()), "forbiddenLayerPlacement", (LayerMask)LayerMask.GetMask("Default"));
        Add<DigManager>("DigManager");
        Add<TorchWallManager>("TorchWallManager");
        // [AudioLevelAmbianceManager.OnApplicationFocus mutes and unmutes it] the source of the ambiance's one-off clips
        var ambiance = Add<AudioLevelAmbianceManager>("AudioLevelAmbianceManager");
        Set(ambiance, "audioRandomAudioSource", Add<AudioSource>("RandomClips", ambiance.transform));
        Add<JournalManager>("JournalManager");
        Add<TooltipManager>("TooltipManager");
        Add<FracturedManager>("FracturedManager");
        Add<MovingItemManager>("MovingItemManager");
        Add<WhisperManager>("WhisperManager");
        Add<ActionMonitoringManager>("ActionMonitoringManager");
        Add<CharacterLightManager>("CharacterLightManager");
        Add<LootManager>("LootManager");
        BuildQuests();
    }

    // [UIMessageManager.SpawnMessage: the save's confirmation, refusals...] the on-screen notices, from
    // the message prefab its UIMessageContainer pools, on the container's canvas: shown one below the other
    // from the screen's top left corner, the newest last [SetAsLastSibling]; without a GraphicRaycaster they take no pointer.
    static void BuildMessages()
    {
        var messages = Ui("Messages", null);
        RootCanvas(messages);
        messages.AddComponent<VerticalLayoutGroup>();
        var container = messages.AddComponent<UIMessageContainer>();
        container.message = MessagePrefab();
        Set(container, "myAudioSource", messages.AddComponent<AudioSource>());
        messages.AddComponent<UIMessageManager>();
    }

    // The confirmation popups, each a tagged holder that stays active (the buttons that open them find
    // it by tag) around a hidden popup [UIPopupSetPosition shows it where it was opened from], on the holder's
    // canvas over the game's, its No and Yes on the right of that place: delete a save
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
        RootCanvas(holder);
        holder.AddComponent<GraphicRaycaster>();
        var popup = Ui("Popup", holder.transform);
        popup.AddComponent<UIPopupSetPosition>();
        popup.SetActive(false);
        Drawn(CloseButton("No", popup), 520, 0);
        return holder;
    }

    static T ConfirmButton<T>(GameObject popup) where T : Component
    {
        var yes = Drawn(Add<Button>("Yes", popup.transform.GetChild(0)), 400, 0);
        return yes.gameObject.AddComponent<T>();
    }

    // The in-game options panel, closed until the player opens it [UIMainWindow's option button and
    // Escape show it; UIPauseGame pauses the game while it is open], with the buttons the jobs use: Save
    // and Load open the save list [UIButtonSaveGameController SaveGame / LoadGame → UISaveGamePanel],
    // whose new-save popup saves under the name typed into its field, left of its Yes [UIButtonSaveNewFile, enabled
    // by its name field]; Main Menu asks to return [UIButtonReturnMainMenu]; they stand in a column on the screen's left.
    static void BuildOptionsPanel(Transform gameCanvas)
    {
        var options = Ui("Options", gameCanvas);
        options.SetActive(false);
        options.AddComponent<UIPauseGame>();
        var newSave = Popup(TagsList.TagsLists.NewSaveGamePopupMsg);
        var saveNew = ConfirmButton<UIButtonSaveNewFile>(newSave);
        var name = Drawn(Ui("Name", saveNew.transform.parent).AddComponent<TMP_InputField>(), 200, 0); // left of Yes, clear of the opener under the popup's place
        name.onValueChanged.AddListener(_ => saveNew.OnValueChanged());
        Set(saveNew, "inputField", name);
        Set(saveNew, "closeUIOnSave", newSave.GetComponentInChildren<UICloseMenu>(true));
        var saveList = BuildSaveGamePanel("SaveGames", options.transform, newSave);
        newSave.transform.SetParent(options.transform, false); // after the list, so drawn over it
        saveList.SetActive(false);
        float y = 420;
        foreach (var mode in new[] { UIButtonSaveGameController.StartGame.SaveGame, UIButtonSaveGameController.StartGame.LoadGame })
        {
            var button = Drawn(Add<Button>(mode.ToString(), options.transform), -850, y -= 120).gameObject.AddComponent<UIButtonSaveGameController>();
            button.startGameMode = mode;
            Set(button, "linkedMenu", saveList);
        }
        Drawn(Add<Button>("MainMenu", options.transform), -850, y - 120).gameObject.AddComponent<UIButtonReturnMainMenu>();
    }

    // [SingletonLoader.OnEnable] instantiates both prefabs when their singletons are missing.
    static void BuildSingletonLoader()
    {
        var singletonLoader = Add<SingletonLoader>("SingletonLoader");
        Set(singletonLoader, "playerManager", PlayerManagerPrefab());
        Set(singletonLoader, "gameManager", GameManagerPrefab());
    }

    // The managers a step and a climb read: [PlayerMovement.ValidatePath/SetMove, NavigationSet, Hole]
    // NavigationManager; [PlayerMovement.Move/SetStreamingLevelStatus, StreamingVolume,
    // NavigationGameplay.StreamLevel] StreamingManager.
    static void BuildWorldManagers()
    {
        Add<NavigationManager>("NavigationManager");
        Add<StreamingManager>("StreamingManager");
        // [TeleportStreaming, DungeonEntrance, RiftTransition, BankHideout.TeleportPlayer: the fade, the move
        // and the levels shown]
        Add<TeleportManager>("TeleportManager");
        // [UICharacterInGameUpdate.HandButtonPressed: a rope used from a hand] the rope's fade down a hole
        BlankArt(Add<RopeManager>("RopeManager"));
    }

    // [PlayerMovement.ReturnIsPlayerCanFallFromLedge, ValidatePath] the layers its rays look for floors,
    // navigation objects and shut doors in; its water collider and bubbles, listener filter and light.
    static void BuildPartyNavigation(GameObject player, PlayerMovement movement)
    {
        movement.groundLayerMask = 1 << GroundLayer;
        Set(movement, "navigationLayerMask", (LayerMask)(1 << NavigationLayer));
        Set(movement, "doorLayerMask", (LayerMask)(1 << DoorLayer));
        // [WaterDetection.OnTriggerEnter/Exit: only this collider counts as the party in the water;
        // WaterAudio: the listener's underwater filter], a trigger on the Water layer, 0.5 to 1.5 under the party's feet
        var waterTrigger = Add<BoxCollider>("WaterTrigger", player.transform);
        waterTrigger.tag = Tag(TagsList.TagsLists.PlayerWaterTrigger);
        waterTrigger.isTrigger = true;
        waterTrigger.gameObject.layer = WaterLayer;
        waterTrigger.center = Vector3.down;
        // [WaterAudio.PlayerBreathing, PlayerMovement: a wall hit under water] the party's bubbles
        var waterVfx = Add<WaterVfx>("WaterVfx", player.transform);
        Set(waterVfx, "waterBubbleVfx", Add<ParticleSystem>("Bubbles", waterVfx.transform).gameObject);
        Set(movement, "waterVfx", waterVfx);
        player.GetComponentInChildren<Camera>(true).gameObject.AddComponent<AudioListenerController>();
        // [CharacterLight: DarkArea dims and restores the party's light]
        var light = Add<Light>("CharacterLight", player.transform);
        Set(light.gameObject.AddComponent<CharacterLight>(), "characterLight", light);
    }

    // [AreaLocation.WaitForLevelReady → NewAreaDiscovered.ShowAreaMessage] the new-area banner, hidden
    // until an area is entered: its text, fade, sound and tutorial placement.
    static void BuildNewAreaBanner(Transform gameCanvas)
    {
        var banner = Ui("NewAreaDiscovered", gameCanvas);
        banner.SetActive(false);
        var newArea = banner.AddComponent<NewAreaDiscovered>();
        Set(newArea, "rectTransformNewArea", banner.GetComponent<RectTransform>());
        Set(newArea, "audioSource", banner.AddComponent<AudioSource>());
        Set(newArea, "uISetPosition", banner.AddComponent<UISetPosition>());
        Fade("Fade", banner.transform);
        Ui("AreaName", banner.transform).AddComponent<TextMeshProUGUI>().raycastTarget = false; // a caption over the view takes no pointer
    }

    // [BindingStone.BindingStoneActivatedOpenMenu → UIBindingStoneWindow] the travel window, its panel
    // hidden until a stone is clicked: the list of discovered stones [UIBindingStoneInWorld, one entry
    // cloned a stone: UIBindingStoneAssign.SetDefaultBindingStoneOnClick on its click], the exit button
    // [its UICloseMenu, which UIBindingStoneWindow.Exit (UIBindingStoneWindow.cs:88) clicks]
    // and the teleport button [UIBindingStoneValidation.StartBindingStoneTravel on its click].
    static void BuildBindingStoneWindow(Transform gameCanvas)
    {
        var window = Ui("BindingStoneWindow", gameCanvas).AddComponent<UIBindingStoneWindow>();
        var panel = Ui("Panel", window.transform);
        panel.SetActive(false);
        Set(window, "bindingStonePanel", panel);
        Set(window, "exitButton", Drawn(CloseButton("Exit", panel).GetComponent<Button>(), 300, 300)); // in the panel's top right corner
        var teleport = Drawn(Add<Button>("Teleport", panel.transform), 0, -300); // below the list
        teleport.onClick.AddListener(teleport.gameObject.AddComponent<UIBindingStoneValidation>().StartBindingStoneTravel);
        Set(window, "teleportButton", teleport);
        var entry = PlayerLoop.CreatePrefab("BindingStoneEntry");
        var assign = Drawn(entry.AddComponent<Button>(), 0, 0).gameObject.AddComponent<UIBindingStoneAssign>();
        PlayerLoop.AddPersistentListener(entry.GetComponent<Button>().onClick, assign, nameof(UIBindingStoneAssign.SetDefaultBindingStoneOnClick));
        Set(assign, "bindingStoneLevelName", Add<TextMeshProUGUI>("LevelName", entry.transform));
        Set(assign, "bindingStoneLocationText", Ui("CurrentLocation", entry.transform));
        var list = Ui("List", panel.transform);
        Place(list, 0, 200); // its entries one below the other
        list.AddComponent<VerticalLayoutGroup>();
        Set(list.AddComponent<UIBindingStoneInWorld>(), "bindingStonePrefab", entry);
    }

    // [TravelMenuActivation.EnableTravelMenuEvent → UITravelMenu] the travel menu, hidden until a travel
    // point opens it: the list of available destinations [UITravelButtonList, one button cloned a
    // destination: UITravelButtonInstance.SetDefaultDestinationOnClick on its click, its OnDeselect clearing the
    // choice] and the travel button [UITravelButtonValidation.StartTravel on its click], off until
    // UITravelMenu.WaitForValidation turns it on.
    static void BuildTravelMenu(Transform gameCanvas)
    {
        var menu = Ui("TravelMenu", gameCanvas).AddComponent<UITravelMenu>();
        var panel = Fade("Panel", menu.transform);
        panel.gameObject.SetActive(false);
        Set(menu, "travelMenuUIFade", panel);
        var entry = PlayerLoop.CreatePrefab("TravelDestination");
        var destination = Drawn(entry.AddComponent<Button>(), 0, 0).gameObject.AddComponent<UITravelButtonInstance>();
        Set(destination, "text", Add<TextMeshProUGUI>("Name", entry.transform));
        PlayerLoop.AddPersistentListener(entry.GetComponent<Button>().onClick, destination, nameof(UITravelButtonInstance.SetDefaultDestinationOnClick));
        var list = Ui("List", panel.transform);
        Place(list, 0, 200); // its destinations one below the other
        list.AddComponent<VerticalLayoutGroup>();
        var buttons = list.AddComponent<UITravelButtonList>();
        Set(buttons, "buttonListTemplate", entry);
        Set(menu, "uITravelButtonList", buttons);
        var travel = Drawn(Add<Button>("Travel", panel.transform), 0, -300); // below the list
        travel.interactable = false; // UITravelMenu turns it on once a destination is chosen
        travel.onClick.AddListener(travel.gameObject.AddComponent<UITravelButtonValidation>().StartTravel);
        Set(menu, "travelButton", travel);
    }

    // The world map's UI and its blank art (src/Resources/Map: the cells' "W"+open sides, the party's
    // arrows, the note icon): [MapGenerator, on the map panel, and TileMapManager.Start] AssetsManager's
    // map sprites and tiles, each tile showing its sprite; [WorldMapDisplay.SetMapDisplay] the map menu shown with it, the level
    // buttons' labels; [TileMapManager.SetCurrentTileMapLevel] each layer's renderer; [TileMapManager.Update,
    // over the open map] its orthographic camera, the player's
    // arrow tilemap, the layer materials, the zoom [TileMapScale] and the note tooltip [UIMapNoteToolTip,
    // cloned onto the canvas: UINoteToolTipUpdate fits and shows it]; [UIMapNotesManager, which clones its popups under
    // itself, on a canvas taking the pointer] the create-note popup (its text, a legend toggle whose icon is tagged
    // NoteLegend, confirm and cancel) and the remove-note popup.
    static void BuildWorldMapUi()
    {
        var assets = Object.FindAnyObjectByType<AssetsManager>();
        assets.myMapSpritesAssets.AddRange(Resources.LoadAll<Sprite>("Map"));
        foreach (var tile in Resources.LoadAll<Tile>("Map"))
        {
            tile.sprite = Resources.Load<Sprite>("Map/" + tile.name);
            assets.myTilesAssets.Add(tile);
        }
        var display = Object.FindAnyObjectByType<WorldMapDisplay>();
        display.gameObject.AddComponent<MapGenerator>();
        var menu = Ui("MapMenu", display.transform);
        menu.SetActive(false);
        display.UIMapMenus = new[] { menu };
        Add<TextMeshProUGUI>("Label", display.buttonUp.transform);
        Add<TextMeshProUGUI>("Label", display.buttonDown.transform);

        var tileMaps = Object.FindAnyObjectByType<TileMapManager>();
        var grid = tileMaps.GetComponentInChildren<Grid>();
        Set(tileMaps, "GridTransform", grid.transform);
        // [TransformPan, on the map's menu, shown with it] a drag with the right button pans the map's grid
        Set(menu.AddComponent<TransformPan>(), "panTransform", grid.transform);
        foreach (var layer in new[] { "environmentTileMap", "gameplayTileMap", "extraWallsTileMap", "notesTileMap" })
        {
            Get<GameObject>(tileMaps, layer).AddComponent<TilemapRenderer>();
        }
        var arrow = new GameObject("Map_PlayerArrow", typeof(Tilemap));
        arrow.transform.SetParent(grid.transform, false);
        Set(tileMaps, "playerArrowTileMap", arrow.GetComponent<Tilemap>());
        var camera = Add<Camera>("MapCamera", tileMaps.transform);
        camera.orthographic = true;
        camera.transform.position = new Vector3(0, 0, -10);
        Set(tileMaps, "CameraOrtho", camera);
        for (int i = 0; i < 3; i++) tileMaps.tileMapMaterials.Add(new Material(Shader.Find("Standard")));
        Set(Add<TileMapScale>("Zoom", tileMaps.transform), "scaleTransform", grid.transform);
        var toolTip = PlayerLoop.CreatePrefab("NoteToolTip");
        toolTip.AddComponent<RectTransform>();
        toolTip.AddComponent<CanvasGroup>();
        toolTip.AddComponent<ContentSizeFitter>();
        toolTip.AddComponent<UINoteToolTipUpdate>();
        Add<TextMeshProUGUI>("Text", toolTip.transform);
        Set(Add<UIMapNoteToolTip>("NoteToolTip", tileMaps.transform), "toolTip", toolTip);

        var notes = Object.FindAnyObjectByType<UIMapNotesManager>();
        RootCanvas(notes.gameObject);
        notes.gameObject.AddComponent<GraphicRaycaster>(); // the popups cloned under it take the pointer
        var createNote = PlayerLoop.CreatePrefab("PopupCreateNote");
        createNote.AddComponent<RectTransform>();
        var create = createNote.AddComponent<UIPopupCreateNote>();
        create.inputFieldDesc = Drawn(Ui("Text", createNote.transform).AddComponent<TMP_InputField>(), 0, 110); // above the legend and Confirm and Cancel
        create.inputFieldLegendIndex = Add<TMP_InputField>("LegendIndex", createNote.transform);
        create.toggleGroup = Add<ToggleGroup>("Legend", createNote.transform);
        var legend = Add<Toggle>("NoteSkull", create.toggleGroup.transform);
        legend.group = create.toggleGroup;
        legend.isOn = true;
        var icon = Add<Image>("Icon", legend.transform);
        icon.tag = Tag(TagsList.TagsLists.NoteLegend);
        icon.sprite = Resources.Load<Sprite>("Map/NoteSkull");
        notes.popupCreateNote = createNote;
        notes.popupConfirmation = PlayerLoop.CreatePrefab("PopupRemoveNote");
        notes.popupConfirmation.AddComponent<RectTransform>();
        var remove = notes.popupConfirmation.AddComponent<UIPopup>();
        foreach (var popup in new[] { create, remove })
        {
            popup.buttonConfirmation = Drawn(Ui("Confirm", popup.transform).AddComponent<Button>(), -60, -100); // side by side below the text
            popup.buttonCancel = Drawn(Ui("Cancel", popup.transform).AddComponent<Button>(), 60, -100);
        }
    }

    // Combat: [CreatureAbility.Start → CreatureFormulas.UpdateCreatureStats] the per-size creature
    // properties; [AStar.BuildPath] AStarManager's weighted tiles; [PlayerSlashes.PlayAudio] WaterManager's
    // hazard; the spells' prefabs and rune sprites (BuildSpellAssets).
    static void BuildCombatManagers()
    {
        Add<WaterManager>("WaterManager");
        JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("CreatureFormulas").text, Add<CreatureFormulas>("CreatureFormulas"));
        Add<AStarManager>("AStarManager");
        BuildSpellAssets(Object.FindAnyObjectByType<AssetsManager>());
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
        var effects = Child("CameraEffects", party.transform);
        var profile = ScriptableObject.CreateInstance<PostProcessProfile>();
        profile.settings.Add(ScriptableObject.CreateInstance<Vignette>());
        effects.AddComponent<PostProcessVolume>().sharedProfile = profile;
        var distortion = Child("DistortionPlane", effects.transform);
        distortion.SetActive(false);
        Set(effects.AddComponent<CameraEffects>(), "distortionPlane", distortion);
        // [CameraEffects.TriggerStunEffect: the stun's depth of field starts from the level's current volume, none here]
        Add<PostProcessManager>("PostProcessManager");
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
    // which the scene holds hidden until a level or a reload turns it on [PlayerActivation.Activation,
    // LevelManager.UpdateLevel's mainCanvas]: LoadingScreen waits for an awake window's panels
    // (ArePanelsCreated), which a level's serialization lets it build.
    // In it, the canvas PlayerActivation hides on each load (UICanvasWindowsMain, with its
    // UICharacter3DActivation), one plain panel a key, each with its canvas and quick button (a tab with its
    // tooltip); the options of BuildOptionsPanel with their close button first [UIMainWindow.SwitchOptionPanel
    // closes them through it], their settings page (BuildSettingsPage), save list and tutorials; the options
    // background and its fade [UIMainWindow.cs:713].
    static void BuildMainWindow(Transform gameCanvas)
    {
        gameCanvas.gameObject.SetActive(false);
        var window = Ui("MainWindow", gameCanvas).AddComponent<UIMainWindow>();
        var windowsMain = gameCanvas.parent.GetComponentInChildren<UICanvasWindowsMain>(true);
        windowsMain.transform.SetParent(window.transform, false);
        window.windowPanel = windowsMain.gameObject;
        window.windowPanelCanvas = windowsMain.GetComponent<Canvas>();
        var tabs = Ui("Tabs", windowsMain.transform);
        Place(tabs, 0, 400); // a row along the window's top
        var tooltip = TooltipPrefab();
        foreach (var key in new[] { "inventory", "skills", "spells", "journal", "crafting", "questLog" })
        {
            var panel = Ui(char.ToUpper(key[0]) + key.Substring(1), windowsMain.transform);
            panel.SetActive(false);
            Set(window, key, panel);
            Set(window, key + "Canvas", panel.AddComponent<Canvas>());
            panel.AddComponent<GraphicRaycaster>(); // its own canvas takes the pointer
            var tab = Ui(panel.name, tabs.transform);
            Place(tab, -250 + 100 * tabs.transform.childCount, 0);
            tab.AddComponent<Image>();
            HudTooltip(tab, tooltip);
            Set(window, key + "QuickButton", tab.AddComponent<Toggle>());
            // [UIPanelButtonSwitch: a click on its Toggle opens its panel as the key does]
            Set(tab.AddComponent<UIPanelButtonSwitch>(), "panelType", System.Enum.Parse<UIPanelType.PanelType>(panel.name));
        }
        window.characterDetail = Ui("CharacterDetail", windowsMain.transform);
        window.characterDetail.SetActive(false);
        // [UICraftingTabManager.Awake] the no-recipe messages of the crafting list
        var craftingList = Ui("CraftingList", window.crafting.transform).AddComponent<UICraftingTabManager>();
        foreach (var field in new[] { "noRecipeFoundGO", "noRepairItemsGO", "noRecipeForThisTierGO" })
        {
            var message = Ui(field, craftingList.transform);
            message.AddComponent<TextMeshProUGUI>().raycastTarget = false; // a caption over the list takes no pointer
            Set(craftingList, field, message);
        }

        window.bank = Ui("Bank", gameCanvas);
        window.characters = Ui("Characters", gameCanvas);
        var options = gameCanvas.GetComponentInChildren<UIPauseGame>(true).gameObject;
        window.option = options;
        options.AddComponent<BringUIToFront>(); // drawn last among GameCanvas's children once shown [UISettingsCloseMenu.Update, UICloseMenu.Update]
        var close = CloseButton("Close", options);
        close.closeOnTeamDead = false; // the options shown on a whole-team death stay [PlayerAllDeath]
        close.transform.SetAsFirstSibling();
        window.saveGames = options.GetComponentInChildren<UISaveGamePanel>(true).gameObject;
        window.settings = BuildSettingsPage(options.transform);
        window.tutorials = Ui("Tutorials", options.transform);
        foreach (var panel in new[] { window.bank, window.characters, window.settings, window.tutorials }) panel.SetActive(false);
        window.optionBackgroundImage = Get<Image>(Object.FindAnyObjectByType<PlayerActivation>(), "OptionsMenuBackgroundImage");
        var buttons = new[] { "bank", "characters", "option" };
        for (var i = 0; i < buttons.Length; i++)
        {
            var quick = Ui(buttons[i] + "QuickButton", gameCanvas);
            Place(quick, 510 + 100 * i, 470); // along the screen's top right
            quick.AddComponent<Image>();
            Set(window, buttons[i] + "QuickButton", quick.AddComponent<Button>());
            // [UIPanelButtonSwitch: a click on its Button toggles the bank or characters panel, or the options]
            Set(quick.AddComponent<UIPanelButtonSwitch>(), "panelType", System.Enum.Parse<UIPanelType.PanelType>(buttons[i], true));
        }
    }

    // The main window's skills panel (K), which its canvas's UICanvasCallBack fills as the inspector wires it:
    // [UICreateSkills: a title, then a category title a skill category (UIToggleSkillCategory: its name, the class's
    // cost and the button that folds its list) with its list (UISetCategorySkill, named after its category: an entry a
    // skill of the class, UIAssignSkillTemplate), regrouped on a selection or profession change; UISkillsPanelActivator
    // builds them once the warm-up turns the panel on, UIResetSkills clears them on a load (PlayerActivation)], the
    // points left [UIRemainingSkillPoints], the Validate and Cancel buttons [UISkillValidation.ValidateSkills /
    // CancelSkills, as the inspector wires them; its button interactable while points are pending], the traits
    // (BuildSkillTraits) and the toggle of the panel's helper tooltips [TooltipHelper: the category titles' UIToolTip].
    static void BuildSkillsPanel()
    {
        var panel = MainWindowPanel("Skills");
        var shown = CanvasCallBack(panel);
        var list = Ui("SkillList", panel);
        Place(list, -200, 0); // on the panel's left, its title, then each category's title above its entries, then the traits
        ((RectTransform)list.transform).sizeDelta = new Vector2(300, 1000);
        list.AddComponent<VerticalLayoutGroup>();
        var skills = list.AddComponent<UICreateSkills>();
        Set(skills, "RectTransform", list.GetComponent<RectTransform>());
        shown.CanvasIsEnabled.AddListener(skills.EnableCanvas);
        shown.CanvasIsDisabled.AddListener(skills.DisableCanvas);
        // [UIMainWindow.SetMainCanvasVisibility: closing the window calls its canvas's UICanvasCallBack] closing the window
        // reaches the lists as the panel's own hiding does
        var closed = CanvasCallBack(panel.parent);
        closed.CanvasIsDisabled.AddListener(skills.DisableCanvas);
        var title = PlayerLoop.CreatePrefab("SkillTitle");
        title.AddComponent<RectTransform>();
        Localized("Title", title.transform).text = "Skills";
        Set(skills, "skillTitle", title);
        Set(skills, "spacer", PlayerLoop.CreatePrefab("Spacer"));
        Set(skills, "skillCategoryTitle", SkillCategory(SkillTooltipPrefab()));
        var traits = BuildSkillTraits(list, shown);
        closed.CanvasIsDisabled.AddListener(traits.DisableCanvas);
        var reset = list.AddComponent<UIResetSkills>();
        Set(reset, "uICreateSkills", skills);
        Set(reset, "uICreateTraits", traits);
        var activator = list.AddComponent<UISkillsPanelActivator>();
        Set(activator, "uICreateSkills", skills);
        Set(activator, "uICreateTraits", traits);

        var points = Ui("SkillPoints", panel).AddComponent<UIRemainingSkillPoints>();
        Place(points.gameObject, 300, -350);
        Set(points, "skillPointsText", Add<TextMeshProUGUI>("Value", points.transform));
        var validation = Ui("Validate", panel).AddComponent<UISkillValidation>();
        var validate = Drawn(validation.gameObject.AddComponent<Button>(), 150, -450); // below the points, Cancel beside it
        Set(validation, "myButton", validate);
        validate.onClick.AddListener(validation.ValidateSkills);
        Drawn(Ui("Cancel", panel).AddComponent<Button>(), 300, -450).onClick.AddListener(validation.CancelSkills);
        var helper = Drawn(Ui("TooltipHelper", panel).AddComponent<Toggle>(), 450, -450);
        helper.isOn = true;
        Set(helper.gameObject.AddComponent<TooltipHelper>(), "myPanel", UIPanelType.PanelType.Skills);
    }

    /// <summary>The panel's UICanvasCallBack, which UIMainWindow calls when its canvas shows or hides (one a panel:
    /// the builders of its contents share it).</summary>
    static UICanvasCallBack CanvasCallBack(Transform panel)
    {
        return panel.TryGetComponent(out UICanvasCallBack callBack) ? callBack : panel.gameObject.AddComponent<UICanvasCallBack>();
    }

    // A skill category's title [UIToggleSkillCategory: its name (the object's, a term), the cost's label and value, the
    // button and image that fold its list, their blank sprites; UIToolTip: the panel's helper tooltip on the category's
    // cost] and the list it clones beside itself [UISetCategorySkill: its first entry in place, the entry prefab cloned
    // for the others].
    static GameObject SkillCategory(GameObject skillTooltip)
    {
        var title = BookCategory<UIToggleSkillCategory, UISetCategorySkill>("SkillCategory", "skillTemplate", SkillEntry(null, skillTooltip));
        title.AddComponent<RectTransform>();
        var toggle = title.GetComponent<UIToggleSkillCategory>();
        var cost = Localized("Cost", title.transform);
        cost.text = "SkillCost";
        Set(toggle, "costText", cost);
        Set(toggle, "costValue", Add<TextMeshProUGUI>("CostValue", title.transform));
        var help = HudTooltip(title, TooltipPrefab());
        Set(help, "isSkillTitle", true);
        Set(help, "isTooltipHelper", true);
        Set(help, "myPanel", UIPanelType.PanelType.Skills);
        var list = Get<GameObject>(toggle, "toggleCategory");
        list.AddComponent<RectTransform>();
        FittedColumn(list);
        Set(list.GetComponent<UISetCategorySkill>(), "availableSkill", SkillEntry(list.transform, skillTooltip));
        return title;
    }

    // A skill's entry [UIAssignSkillTemplate: its name (a term) and its slot, named after the skill] and the slot
    // [UISetCurrentSkill: the upgrade button, the level texts in their holders, the image, the locked icon, the upgrade
    // marker, the arrow, its CanvasGroup; UIToolTip: hovering shows the skill's tooltip]: the entry prefab (no parent) or
    // the list's first entry.
    static GameObject SkillEntry(Transform parent, GameObject tooltip)
    {
        var entry = parent == null ? PlayerLoop.CreatePrefab("SkillEntry") : Child("SkillEntry", parent);
        entry.AddComponent<RectTransform>();
        var template = entry.AddComponent<UIAssignSkillTemplate>();
        Set(template, "skillTitle", Localized("Title", entry.transform));
        var slot = Ui("Skill", entry.transform).AddComponent<UISetCurrentSkill>();
        Set(template, "skill", slot.gameObject);
        Set(slot, "UpgradeButton", Drawn(Ui("Upgrade", slot.transform).AddComponent<Button>(), 100, 0)); // right of the skill's image
        Set(slot, "skillLevel", Ui("Level", Ui("LevelHolder", slot.transform).transform).AddComponent<TextMeshProUGUI>());
        Set(slot, "skillLevelMax", Ui("LevelMax", Ui("LevelMaxHolder", slot.transform).transform).AddComponent<TextMeshProUGUI>());
        Set(slot, "skillImage", Ui("Image", slot.transform).AddComponent<Image>());
        foreach (var field in new[] { "lockedIcon", "updateSkill", "arrow" }) Set(slot, field, Ui(field, slot.transform));
        Set(HudTooltip(slot.gameObject, tooltip), "isSkillItem", true);
        return entry;
    }

    // [UIToolTip on a skill's slot clones it named after the skill and writes the skill's name in its first text;
    // UIToolTipSkillSet: the description with its bonuses, the skill's image, the max level and each unlock condition]
    // the skill tooltip.
    static GameObject SkillTooltipPrefab()
    {
        var prefab = PlayerLoop.CreatePrefab("SkillTooltip");
        prefab.AddComponent<RectTransform>();
        var set = prefab.AddComponent<UIToolTipSkillSet>();
        Set(set, "titleText", Add<TextMeshProUGUI>("Title", prefab.transform));
        Set(set, "contentText", Add<TextMeshProUGUI>("Description", prefab.transform));
        Set(set, "imageSkill", Add<Image>("Image", prefab.transform));
        var max = Ui("MaxLevel", prefab.transform);
        Set(set, "maxLevels", max);
        var label = Localized("Label", max.transform);
        label.text = "MaxLevel";
        Set(set, "maxLevelsText", label);
        Set(set, "maxLevelsValue", Add<TextMeshProUGUI>("Value", max.transform));
        var requirement = Ui("Requirement", prefab.transform);
        Set(set, "requirement", requirement);
        var condition = Add<TextMeshProUGUI>("Condition", requirement.transform);
        condition.text = Get<string>(set, "defaultStringReplacement");
        Set(set, "prequerisiteText", condition);
        return prefab;
    }

    // The traits at the bottom of the skills panel, on the same list [UICreateTraits, its canvas's callback as the
    // inspector wires it: clones the traits' title (UITraitTitle: the no-trait message while the character has none)
    // and their category's button (UIToggleTraitCategory: its label, blank sprites; its Start clones beside it the list
    // it folds, UISetCategoryTrait: a row a trait under the traits or the afflictions, shown when the selected
    // character has it)].
    static UICreateTraits BuildSkillTraits(GameObject list, UICanvasCallBack shown)
    {
        var traits = list.AddComponent<UICreateTraits>();
        shown.CanvasIsEnabled.AddListener(traits.EnableCanvas);
        shown.CanvasIsDisabled.AddListener(traits.DisableCanvas);
        var title = PlayerLoop.CreatePrefab("TraitsTitle");
        title.AddComponent<RectTransform>();
        var noTrait = Localized("NoTrait", title.transform);
        noTrait.text = "Traits/NoTrait";
        Set(title.AddComponent<UITraitTitle>(), "traitMessageNoTrait", noTrait.gameObject);
        var category = PlayerLoop.CreatePrefab("TraitsCategory");
        category.AddComponent<RectTransform>();
        Localized("Title", category.transform).text = "Traits";
        var toggle = category.AddComponent<UIToggleTraitCategory>();
        Set(toggle, "expandableButton", category.AddComponent<Button>());
        Set(toggle, "buttonImage", category.AddComponent<Image>());
        BlankArt(toggle);
        var traitList = PlayerLoop.CreatePrefab("TraitsList");
        traitList.AddComponent<RectTransform>();
        var rows = traitList.AddComponent<UISetCategoryTrait>();
        Set(rows, "positiveTraits", Ui("Traits", traitList.transform).transform);
        Set(rows, "negativeTraits", Ui("Afflictions", traitList.transform).transform);
        var row = PlayerLoop.CreatePrefab("Trait");
        row.AddComponent<RectTransform>();
        Add<TextMeshProUGUI>("Name", row.transform);
        Set(rows, "traitTemplate", row);
        Set(toggle, "toggleCategory", traitList);
        Set(traits, "traitsTitle", title);
        Set(traits, "traitsCategoryTitle", category);
        return traits;
    }

    // [UICharacterInGamePosition.SceneIsLoaded: on a level load, one slot a team member and an empty slot
    // for each free one, cloned from the portrait prefab (CharacterInGamePrefab); UICharacterOnClick →
    // UICharacterInGameUpdate.HandButtonPressed] the party portraits on the game canvas; [PlayerUseWeapon.Start]
    // the root tagged PlayersSlashes that each portrait's slashes join; [UICharacterDmgFeedback: the
    // screen-edge damage and hazard effects] its images.
    static void BuildPartyPortraits(Transform gameCanvas)
    {
        var portraits = Ui("PartyPortraits", gameCanvas).AddComponent<UICharacterInGamePosition>();
        Place(portraits.gameObject, 660, -210); // the 2x2 slots (UICharacterInGamePosition.characterPositions) in the screen's bottom right corner
        // [UICharacterWeaponUpdate finds the portraits by their tag]
        portraits.tag = Tag(TagsList.TagsLists.CharactersTeamGroup);
        Set(portraits, "characterInGamePrefab", CharacterInGamePrefab());
        Ui("PlayersSlashes", gameCanvas).tag = Tag(TagsList.TagsLists.PlayersSlashes);
        var feedback = Ui("DmgFeedback", gameCanvas).AddComponent<UICharacterDmgFeedback>();
        foreach (var effect in new[] { "iceEffect", "poisonEffect", "fireEffect", "lightEffect", "bloodEffect", "poisonHazardEffect", "underwaterHazardEffect", "lavaHazardEffect", "snowHazardEffect" })
        {
            var image = Add<Image>(effect, feedback.transform);
            image.raycastTarget = false; // an effect over the view takes no pointer
            image.gameObject.SetActive(false);
            Set(feedback, effect, image);
        }
    }

    // [UIToolTip: hovering shows the tooltip prefab on the main canvas with the translation of the object's
    // name] a tooltip that is no item's.
    static UIToolTip HudTooltip(GameObject target, GameObject prefab)
    {
        var tooltip = target.AddComponent<UIToolTip>();
        Set(tooltip, "toolTip", prefab);
        return Set(tooltip, "isResourceItem", false);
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
    // the usable object under the mouse, NPCSelector reads it] the party's selector, used with a left click;
    // [UIQuestDialogueClose: a level load or an F9 reload ends the conversation open] on the dialogue UI.
    static void BuildDialogueManager(GameObject party)
    {
        var manager = new GameObject("Dialogue Manager");
        var controller = manager.AddComponent<DialogueSystemController>();
        controller.initialDatabase = Resources.Load<DialogueDatabase>("DialogueDatabase");
        var dialogueUI = Ui("Dialogue UI", manager.transform).AddComponent<StandardDialogueUI>();
        RootCanvas(dialogueUI.gameObject);
        dialogueUI.gameObject.AddComponent<GraphicRaycaster>(); // its answers take the pointer
        var subtitle = Ui("Subtitle Panel", dialogueUI.transform).AddComponent<StandardUISubtitlePanelOverride>();
        subtitle.subtitleText = Add<TextMeshProUGUI>("Subtitle Text", subtitle.transform);
        subtitle.portraitName = Add<TextMeshProUGUI>("Portrait Name", subtitle.transform);
        subtitle.portraitImage = Add<Image>("Portrait Image", subtitle.transform);
        dialogueUI.subtitlePanel = subtitle;
        foreach (var graphic in subtitle.GetComponentsInChildren<Graphic>()) graphic.raycastTarget = false; // the lines shown take no pointer
        dialogueUI.responseButtons = new StandardUIResponseButton[4];
        for (int i = 0; i < dialogueUI.responseButtons.Length; i++)
        {
            var response = Drawn(Ui("Response Button " + (i + 1), dialogueUI.transform).AddComponent<StandardUIResponseButton>(), 0, -200 - 110 * i); // below the subtitle
            response.label = Add<TextMeshProUGUI>("Label", response.transform);
            response.gameObject.AddComponent<Button>().onClick.AddListener(response.OnClick);
            response.gameObject.SetActive(false);
            dialogueUI.responseButtons[i] = response;
        }
        controller.dialogueUI = dialogueUI;
        dialogueUI.gameObject.AddComponent<UIQuestDialogueClose>();
        manager.AddComponent<QuestAlertManager>();
        party.AddComponent<Selector>().useKey = KeyCode.Mouse0;
    }

    // [UICharacterInGameUpdate.OnEnable finds it under the party; a parrying item's hand turns it on for
    // the item's use delay: PlayerUseShield.TriggerShield] the party's shield and its collider.
    static void BuildPartyShield(GameObject party)
    {
        var shield = Add<BoxCollider>("Shield", party.transform);
        Set(shield.gameObject.AddComponent<PlayerUseShield>(), "shieldCollider", shield);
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
        Place(chapters.gameObject, -300, 300); // the chapters one below the other on the panel's left, each above its entries
        chapters.gameObject.AddComponent<VerticalLayoutGroup>();
        // The list's heading, its first child: chapter n, cloned into the list, takes sibling index n [JournalAddChapter],
        // so the chapters follow it in their order whichever was found first.
        Localized("Heading", chapters.transform).text = "Journal";
        var callBack = CanvasCallBack(panel.transform);
        callBack.CanvasIsEnabled.AddListener(chapters.OnCanvasEnabled);
        callBack.CanvasIsDisabled.AddListener(chapters.OnCanvasDisabled);
        // [UIMainWindow.SetMainCanvasVisibility: J or Escape closing the window calls the window's callback]
        CanvasCallBack(panel.transform.parent).CanvasIsDisabled.AddListener(chapters.OnCanvasDisabled);
        var chapter = Ui("ChapterTemplate", panel.transform);
        chapter.SetActive(false);
        var index = chapter.AddComponent<JournalChapterIndex>();
        Set(index, "chapterTitle", Ui("Title", chapter.transform).AddComponent<TextMeshProUGUI>());
        var entries = Ui("Entries", chapter.transform).AddComponent<JournalAddEntry>();
        FittedColumn(chapter);
        FittedColumn(entries.gameObject);
        Set(index, "journalAddEntry", entries);
        var entry = Ui("EntryTemplate", panel.transform);
        entry.SetActive(false);
        Set(entry.AddComponent<JournalEntrySelection>(), "eventTitle", entry.AddComponent<TextMeshProUGUI>());
        Set(entries, "entryButton", entry);
        Set(chapters, "chapterPrefab", chapter);
        // [JournalEntrySelection.OnPointerClick → JournalEntryDescription: the clicked entry's title and text] the entry's
        // page; [JournalEmptyPanel] the message shown in place of the chapters while the journal holds no entry
        var page = Ui("EntryPage", panel.transform).AddComponent<JournalEntryDescription>();
        Place(page.gameObject, 300, 0); // on the panel's right, the title above the text
        page.gameObject.AddComponent<VerticalLayoutGroup>();
        Set(page, "entryTitle", Add<TextMeshProUGUI>("Title", page.transform));
        Set(page, "entryDescription", Add<TextMeshProUGUI>("Description", page.transform));
        callBack.CanvasIsEnabled.AddListener(page.OnCanvasEnable);
        callBack.CanvasIsDisabled.AddListener(page.OnCanvasDisable);
        var empty = panel.AddComponent<JournalEmptyPanel>();
        Set(empty, "journalPanelToHide", chapters.gameObject);
        var message = Localized("NoEntry", panel.transform);
        message.text = "Journal/NoEntry";
        message.gameObject.SetActive(false);
        Set(empty, "defaultTextMsg", message);
        callBack.CanvasIsEnabled.AddListener(empty.OnCanvasEnabled);
        callBack.CanvasIsDisabled.AddListener(empty.OnCanvasDisabled);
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
            // above and below the picture
            var arrow = Drawn(Ui(direction.ToString(), prefab.transform).AddComponent<Button>(), 0, direction == UIButtonDirection.ButtonDirection.Back ? 100 : -100);
            arrow.gameObject.AddComponent<UIButtonDirection>().currentButtonDirection = direction;
        }
        var selector = Ui("CharacterSelector", window.transform);
        Place(selector, -860, 0); // at the screen's left edge
        selector.AddComponent<UICharacterIconCreation>().characterPrefab = prefab;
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
    // the key names put into its text [KeyBindingsOverride]; the tutorials the game shows.
    static void BuildTutorials()
    {
        var tutorials = Add<TutorialManager>("TutorialManager");
        var window = RootCanvas(Ui("TutorialWindow", tutorials.transform));
        window.sortingOrder = 1; // drawn over the game's canvas and the panels open on it
        window.gameObject.AddComponent<GraphicRaycaster>(); // its button takes the pointer
        window.enabled = false;
        Set(tutorials, "tutorialWindowTemplate", window);
        var title = Add<TextMeshProUGUI>("Title", window.transform);
        var description = Ui("Description", window.transform).AddComponent<TextMeshProUGUI>();
        Set(tutorials, "titleTutorial", title);
        Set(tutorials, "descTutorial", description);
        var keys = description.gameObject.AddComponent<KeyBindingsOverride>();
        keys.forceOverrideUpdate = true;
        Set(keys, "textDesc", description);
        Add<TextMeshProUGUI>("Text", Drawn(Add<Button>("Button", window.transform), -330, 470).transform); // right of the text
        var frame = Ui("Frame", window.transform).AddComponent<TutorialFrame>();
        // [no tutorial names an anchor to move it to] the text in its frame where the window lays it out, in the screen's
        // top left part, left of the main window's tabs, clear of what the open panels show
        foreach (var part in new Component[] { title, description, frame }) Place(part.gameObject, -450, 470);
        Set(frame, "frameImage", frame.gameObject.AddComponent<Image>());
        Set(frame, "frame", frame.GetComponent<RectTransform>());
        Set(frame, "content", description.GetComponent<RectTransform>());
        foreach (var field in new[] { "arrowLeft", "arrowRight", "arrowUp" }) Set(frame, field, Ui(field, frame.transform));
        foreach (var field in new[] { "tutorialWindowAnchorCenter", "tutorialWindowAnchorLeft", "tutorialWindowAnchorRight" })
        {
            Set(tutorials, field, Ui(field, window.transform).GetComponent<RectTransform>());
        }
        // [the game triggers the others: UICharacterInGamePosition, UICharacterWeaponUpdate, PlayerUseWeapon, UISpellRuneBehavior,
        // TriggerLootGrabTutorial; WorldMap: a level's tutorial volume, dropped once the map has been opened (TutorialManager.
        // AddTutorialSilentlyIfAlreadyKnown); PlayerDeath: the portrait's DisplayTutorial, CharacterInGamePrefab]
        TutorialSections(null, TutorialManager.TutorialSection.PlayerMvt, TutorialManager.TutorialSection.PlayerMenus,
            TutorialManager.TutorialSection.CharacterMovePosition, TutorialManager.TutorialSection.QuickArrowButton,
            TutorialManager.TutorialSection.HarvestingResources, TutorialManager.TutorialSection.MemorizeSpellButton,
            TutorialManager.TutorialSection.SplitItems, TutorialManager.TutorialSection.WorldMap, TutorialManager.TutorialSection.PlayerDeath);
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
        var colours = Add<UIColorTemplate>("UIColorTemplate");
        // [UICharacterStats: the weight in the colour of the member's load, one a level of PlayerFormulas.ReturnCurrentPlayerLoad]
        colours.colorRangeWarning = new[] { Color.white, Color.yellow, Color.red };
        // [UICharacterWeaponUpdate: a hand's damage in the colour of the weapon's durability, one a step of
        // PlayerFormulas.ItemDurability.warningPercent]
        colours.colorRangeDurabilityWarning = new[] { Color.red, Color.yellow, Color.white };
        // [UIToolTipItemSet.ReturnValueComparison: an item card's difference with the item equipped, in the colour of a
        // better value or of a worse one; UICharacterStats, UICharacterWeaponUpdate: a value a buff raises]
        colours.colorTextIncreaseStat = Color.green;
        colours.colorTextDecreaseStat = Color.red;
    }

    // [SettingsManager.ApplyQualitySettings] the main camera's
    // post-processing volume, whose ambient occlusion the graphics settings turn on and off.
    static void AddPostProcessVolume(GameObject camera)
    {
        var profile = ScriptableObject.CreateInstance<PostProcessProfile>();
        profile.settings.Add(ScriptableObject.CreateInstance<AmbientOcclusion>());
        camera.AddComponent<PostProcessVolume>().sharedProfile = profile;
    }

    // [UITutorialMenu: an entry a tutorial seen, cloned from the entry prefab when the list opens] the
    // options' tutorials list (BuildMainWindow, and the menu's, BuildMenuOptionButtons), its entries in rows of five,
    // all the game's tutorials on the screen: in an entry's cell, its title on its button, and below it its description,
    // hidden until the button shows it and hides it again [UITutorialEntry: its first Button].
    static void BuildTutorialMenu(GameObject list)
    {
        var menu = list.AddComponent<UITutorialMenu>();
        Place(list, -700, 350); // its rows from the screen's top left part, right of the options' buttons
        Rows(list, 5, new Vector2(300, 200));
        var prefab = PlayerLoop.CreatePrefab("TutorialEntry");
        prefab.AddComponent<RectTransform>();
        prefab.AddComponent<VerticalLayoutGroup>();
        var entry = prefab.AddComponent<UITutorialEntry>();
        var expand = Drawn(Ui("Expand", entry.transform).AddComponent<Button>(), 0, 0);
        ((RectTransform)expand.transform).sizeDelta = new Vector2(300, 50);
        var title = Add<TextMeshProUGUI>("Title", expand.transform);
        title.rectTransform.sizeDelta = new Vector2(300, 50); // over its button only
        Set(entry, "titleTextMesh", title);
        var description = Add<TextMeshProUGUI>("Description", entry.transform);
        description.rectTransform.sizeDelta = new Vector2(300, 150); // the rest of the cell
        description.gameObject.SetActive(false);
        Set(entry, "descTextMesh", description);
        Set(description.gameObject.AddComponent<KeyBindingsOverride>(), "textDesc", description); // the key names put into it, as in the window's
        // [UITutorialEntry.SetText writes the terms] each label's translation
        foreach (var label in entry.GetComponentsInChildren<TextMeshProUGUI>(true)) label.gameObject.AddComponent<I2.Loc.Localize>();
        Set(menu, "tutorialEntry", entry.gameObject);
        Set(menu, "content", list.transform);
    }

    // [FOVSlider, CameraSliderPosition: they bind to the party's camera on each level load they hear, so
    // they stay enabled] the camera's field of view slider and its height and distance offsets, with their
    // value labels.
    static void BuildCameraSliders(Transform mainCanvas)
    {
        var sliders = Ui("CameraSliders", mainCanvas);
        Place(sliders, -860, 440); // in the screen's top left corner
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

    // The quest manager with its data, as the inspector sets it: [QuestManager.ReturnNPCQuestSO] the quests
    // each NPC offers, [QuestAlertManager, GiveRewardItem] each quest's rewards (XP and items);
    // [QuestManager.OnEnable] the audio source of its alert sounds (blank clips); [RefreshItemsRequirement-
    // OnInventoryChange, on each item the player picks up] the quest tracker's incrementer; the Lua
    // functions the conversations call [QuestLuaController: AreAllQuestEntriesSuccess...].
    static void BuildQuests()
    {
        var holder = new GameObject("QuestManager");
        holder.SetActive(false);
        holder.AddComponent<AudioSource>();
        var quests = holder.AddComponent<QuestManager>();
        quests.allQuestsSO = Resources.Load<QuestManagerSO>("Quests/QuestManager");
        quests.myNPCQuestsSOManager = Resources.Load<MyNPCQuestsManagerSO>("Quests/NPCQuestsManager");
        quests.incrementOnDestroyQuestManager = holder.AddComponent<IncrementOnDestroyQuestManager>();
        holder.AddComponent<QuestLuaController>();
        BlankArt(quests);
        holder.SetActive(true);
    }

    // The debug canvas: [DebugMethods.Start] wires each of its buttons (each an Image with a label, the list buttons
    // cloning them), [OpenPanel] its panel, which holds them all but the one that opens it, scrolled at the screen's
    // right edge, clear of the creator's rows, swatches and colour picker; [PlayerMoved] the position label; hotkeys K, T.
    // [ShowSpritePanel] the sprite panel, hidden until its button shows it, holding the race picker of the debug tools
    // [GenerateRandomCharacterPic, UpdateMainMenuNPC: GetComponentInChildren<UICharacterSelectRace>; isOnUIDebugTool:
    // shown, it takes the creator's bodies by their tags]. [ConsoleCommandUI.Update] the quote key shows the console:
    // the input field (its onValueChanged and onEndEdit wired to OnValueChanged and OnEndEdit, as the inspector wires
    // them), the suggestion list and its label template, the parameters helper and the info text. Awake lists the
    // commands. [UIDebugActivation] 0, H (the main canvas), F11 (this canvas), F12 (the free camera, off).
    static void BuildDebug()
    {
        var canvas = Ui("DebugCanvas", null);
        canvas.SetActive(false);
        RootCanvas(canvas).sortingOrder = 1; // drawn over the game's and the menu's canvases
        canvas.AddComponent<GraphicRaycaster>(); // its buttons and the console's field take the pointer
        var debug = canvas.AddComponent<DebugMethods>();
        var view = Ui("DebugScrollView", canvas.transform); // [the scene's scroll view] the wheel over the panel moves it
        Place(view, 810, 70); // at the screen's right edge, from its top corner down to above Start Game
        ((RectTransform)view.transform).sizeDelta = new Vector2(300, 940);
        var panel = Ui("DebugPanel", view.transform);
        panel.SetActive(false);
        Rows(panel, 3, new Vector2(100, 30)); // its buttons in rows of three from the view's top
        ScrollView(view, panel, 30); // a row a wheel step, its lists running past the view [DisplayCreatures: 78 entries]
        debug.panelsToSwitch = new[] { panel };
        foreach (var field in typeof(DebugMethods).GetFields())
        {
            if (field.FieldType != typeof(Button)) continue;
            bool open = field.Name == nameof(DebugMethods.openPanel);
            var button = Ui(field.Name, (open ? canvas : panel).transform);
            button.AddComponent<Image>();
            if (open) Place(button, 880, -480); // in the bottom right corner
            var caption = Ui("Label", button.transform).AddComponent<TextMeshProUGUI>();
            caption.rectTransform.sizeDelta = new Vector2(100, 30); // over its button only
            caption.text = field.Name; // what it runs, by the field it is wired through
            field.SetValue(debug, button.AddComponent<Button>());
        }
        debug.spritePanel = Ui("SpritePanel", panel.transform);
        debug.spritePanel.SetActive(false);
        var race = Ui("Race", debug.spritePanel.transform).AddComponent<UICharacterSelectRace>();
        race.isOnUIDebugTool = true;
        race.text = Ui("Value", race.transform).AddComponent<TextMeshProUGUI>();
        race.text.raycastTarget = false; // a label, not over the panel's buttons
        debug.message = Ui("Message", panel.transform);
        debug.spellScrollContent = panel; // [ShowAllSpells] the scroll content, its entries after their button as the other lists'
        debug.playerPosition = Ui("PlayerPosition", panel.transform).AddComponent<TextMeshProUGUI>();
        // [DebugSaveCharacterCusto.SaveCurrentCharacterInfo, the saveCusto button] the panel's own
        // customization [UICharacterCustomization.Instance: the body type; isOnDebugPanelTools].
        Ui("Customization", panel.transform).AddComponent<UICharacterCustomization>().isOnDebugPanelTools = true;

        var console = canvas.AddComponent<ConsoleCommandUI>();
        var consolePanel = Ui("Console", canvas.transform);
        consolePanel.SetActive(false);
        Set(console, "console", consolePanel);
        var input = Drawn(Ui("Input", consolePanel.transform).AddComponent<InputField>(), 0, -450); // along the bottom
        input.textComponent = Ui("Text", input.transform).AddComponent<Text>();
        input.onValueChanged.AddListener(_ => console.OnValueChanged());
        input.onEndEdit.AddListener(_ => console.OnEndEdit());
        Set(console, "inputField", input);
        Set(console, "contentList", Ui("Commands", consolePanel.transform));
        var label = Ui("CommandLabel", consolePanel.transform);
        label.SetActive(false);
        Set(console, "textMesh", label.AddComponent<TextMeshProUGUI>());
        Set(console, "textHelper", Ui("Helper", consolePanel.transform).AddComponent<Text>());
        console.textAutocomplete = Ui("Autocomplete", consolePanel.transform).AddComponent<Text>();
        console.textMeshInfoList = Ui("Info", consolePanel.transform).AddComponent<TextMeshProUGUI>();

        var activation = Add<UIDebugActivation>("UIDebugActivation");
        Set(activation, "UIDebugToDisable", canvas);
        var freeCamera = new GameObject("FreeCamera", typeof(Camera));
        freeCamera.SetActive(false);
        Set(activation, "CameraToEnable", freeCamera);
        canvas.SetActive(true);
    }

    // [UIAudioManager.PlayClipAtPoint: an item released from the mouse or dropped into a socket falls
    // with a sound] the pool of audio sources, cloned from its prefab, and the pitch settings (none: the
    // default pitch).
    static void BuildAudioPool()
    {
        var pool = Add<PoolManager>("PoolManager");
        pool.audioSourceInstance = PlayerLoop.CreatePrefab("AudioSource");
        pool.audioSourceInstance.AddComponent<AudioSource>();
        pool.audioSourceGroup = pool.transform;
        Add<AudioPitchModifier>("AudioPitchModifier");
        BuildCreatureProjectiles(pool);
    }

    // [CreatureAttackRangeEvents.AttackRangeEvent: PoolManager.ReturnAvailableCreatureProjectiles] the pool of the creatures'
    // projectiles, a few waiting inactive in the scene (one is placed and turned before it flies) and their prefab for more:
    // each carries the creature's projectile or spell [LaunchMissile instantiates it inside], flies ahead at its speed
    // [Mover, on each enable: its body's velocity] and goes back to the pool after its lifetime [DestroyByTime]; a contact
    // leaves it to the time [DestroyByContact, autoDestroy off: the level's volumes it starts in would take it back at once].
    static void BuildCreatureProjectiles(PoolManager pool)
    {
        pool.creatureProjectileGroup = Child("CreatureProjectiles", pool.transform).transform;
        pool.creatureProjectileInstance = CreatureProjectile(PlayerLoop.CreatePrefab("CreatureProjectile"));
        for (int i = 0; i < 3; i++)
        {
            var projectile = Child("CreatureProjectile", pool.creatureProjectileGroup);
            projectile.SetActive(false);
            pool.poolsOfCreatureProjectiles.Add(CreatureProjectile(projectile));
        }
        // [ProjectileHole.InstantiateProjectile: a trap's shot clones into its container the missile, its projectile's model
        // among AssetsManager's mesh items (CreatureProjectiles)] the trap's wooden arrow: its ProjectileOwner
        // [ProjectileHole.SetMissileAttributes: the trap's damage] on the Projectiles-tagged trigger that reaches the party
        // [CombatManager.OnTriggerEnter].
        var arrow = PlayerLoop.CreatePrefab("WoodenArrow");
        arrow.tag = Tag(TagsList.TagsLists.Projectiles);
        arrow.AddComponent<BoxCollider>().isTrigger = true;
        arrow.AddComponent<ProjectileOwner>();
        Object.FindAnyObjectByType<AssetsManager>().myMeshItemsAssets.Add(new AssetsManager.gameObjectsAssets { category = "CreatureProjectiles", gameObjects = { arrow } });
    }

    static GameObject CreatureProjectile(GameObject projectile)
    {
        projectile.AddComponent<Rigidbody>();
        var mover = projectile.AddComponent<Mover>();
        mover.speed = 10;
        Set(mover, "shouldTriggerOnEnable", true);
        Set(projectile.AddComponent<DestroyByContact>(), "recycleProjectile", true);
        var lifetime = projectile.AddComponent<DestroyByTime>();
        Set(lifetime, "recycleProjectile", true);
        Set(lifetime, "shouldTriggerOnEnable", true);
        lifetime.lifetime = 2;
        return projectile;
    }

    // [GenerateThumbnails.TakeItemsScreenshot] the items placed in levels, by category (a blank torch
    // with its renderer: the meshes are missing art).
    static void BuildMeshItems(AssetsManager assets)
    {
        var torch = PlayerLoop.CreatePrefab("Torch");
        torch.AddComponent<MeshRenderer>();
        assets.myMeshItemsAssets.Add(new AssetsManager.gameObjectsAssets { category = "Lights", gameObjects = { torch } });
    }

    // [UIMainWindow: L shows the quest log panel and calls its canvas's UICanvasCallBack] the quest log
    // window in the main window's quest log panel, opened and closed by the callback as the inspector
    // wires it [StandardUIQuestLogWindowOverride: the active quests, or the completed ones, a row each cloned
    // from its template]; a click on a row [its button: the window shows the quest's heading, description and
    // entries, each entry's details where it has them; QuestSetCurrent: QuestManager.CurrentSelectedQuest, the row's name]
    // shows that quest's rewards [its onPointerClick wired to QuestDisplayReward.UpdateRewardListOnUIQuestUpdate:
    // its canvas group, hidden until then, and a row a reward item (QuestReward: its name, icon and count) cloned beside
    // its template; no XP shown, as its tooltip says]; the Active and Completed tabs, each button showing its
    // panel and its quests [UIQuestSetPanelType: the panel shown sets QuestManager.CurrentOpenedQuestPanel, then
    // QuestDisplayReward.QuestPanelChanged hides the rewards of a quest chosen under the other tab].
    static void BuildQuestLog()
    {
        var panel = MainWindowPanel("QuestLog").gameObject;
        var window = panel.AddComponent<StandardUIQuestLogWindowOverride>();
        var callback = CanvasCallBack(panel.transform);
        callback.CanvasIsEnabled.AddListener(window.Open);
        callback.CanvasIsDisabled.AddListener(window.Close);

        var rewards = Ui("Rewards", panel.transform).AddComponent<QuestDisplayReward>();
        Place(rewards.gameObject, 300, -250); // below the details, beside the rows
        var shown = rewards.GetComponent<CanvasGroup>();
        shown.alpha = 0;
        Set(rewards, "myCanvasGroup", shown);
        var reward = Ui("Reward", rewards.transform);
        reward.SetActive(false);
        var row = reward.AddComponent<QuestReward>();
        Set(row, "textReward", Add<TextMeshProUGUI>("Name", reward.transform));
        Set(row, "rewardImage", Add<Image>("Icon", reward.transform));
        Set(row, "textItemNbReward", Add<TextMeshProUGUI>("Count", reward.transform));
        Set(rewards, "rewardTemplate", reward);

        window.questContainer = Ui("Quests", panel.transform).transform;
        window.questContainer.gameObject.AddComponent<VerticalLayoutGroup>(); // the rows one below the other
        window.questTemplate = PlayerLoop.CreatePrefab("Quest");
        window.questTemplate.AddComponent<RectTransform>();
        window.questTemplate.AddComponent<Button>();
        Add<TextMeshProUGUI>("Heading", window.questTemplate.transform);
        var details = Ui("Details", panel.transform).transform;
        Place(details.gameObject, 300, 100); // beside the rows, above the rewards
        details.gameObject.AddComponent<VerticalLayoutGroup>(); // the heading above the description above the entries
        window.questHeadingText = Add<TextMeshProUGUI>("Heading", details);
        window.questDescriptionText = Add<TextMeshProUGUI>("Description", details);
        window.questEntriesText = Add<TextMeshProUGUI>("Entries", details);
        var select = window.questTemplate.AddComponent<QuestSetCurrent>();
        select.isDisplayQuest = true;
        select.onPointerClick = new UnityEngine.Events.UnityEvent<bool>();
        PlayerLoop.AddPersistentListener(select.onPointerClick, rewards, nameof(QuestDisplayReward.UpdateRewardListOnUIQuestUpdate));

        var tabs = new[] { QuestManager.QuestPanels.ActiveQuestsPanel, QuestManager.QuestPanels.CompletedQuestsPanel }.Select(type =>
        {
            var tab = Ui(type.ToString(), panel.transform).AddComponent<UIQuestSetPanelType>();
            tab.myQuestPanel = type;
            tab.OnTransformEnabled = new UnityEngine.Events.UnityEvent();
            tab.OnTransformEnabled.AddListener(rewards.QuestPanelChanged);
            return tab.gameObject;
        }).ToArray();
        tabs[1].SetActive(false);
        foreach (var (tab, other, show, x) in new[] { (tabs[0], tabs[1], (UnityEngine.Events.UnityAction)window.ClickShowActiveQuests, -50), (tabs[1], tabs[0], window.ClickShowCompletedQuests, 50) })
        {
            var button = Drawn(Ui(tab.name + "Tab", panel.transform).AddComponent<Button>(), x, 300); // side by side above the rows
            button.onClick.AddListener(() => { other.SetActive(false); tab.SetActive(true); });
            button.onClick.AddListener(show);
        }
    }

    // The building menu [UICraftingBuilding: BuildingClass.OnMouseDown opens it at the building's next
    // tier; a row per material (UICraftingBuildingUpdate, coloured by UICraftingVisualReference); its
    // Craft button upgrades the building (UICraftingItemConfirmation from the menu); at the top tier the
    // camp's rest and remove buttons (UIFireCampButtons); its crafting button opens the station's recipes
    // (UIButtonOpenCraftStation, UIPanelButtonSwitch); its Exit leaves it (BuildingClass.ExitFromBuildingMenu, then
    // UICraftingBuilding.Exit's UICloseMenu); UICraftingItemConfirmation.StartItem reads its GUID
    // at a station, UIFireCampButtons and NightmareManager its selected camp]; WaterManager
    // [FireCampManager.SpawnFireCamp, FireCampPlayerRest: the party at the camp].
    static void BuildCraftingBuilding(Transform gameCanvas)
    {
        // [UICraftingSlotUpdate, UICraftingEnchanting, UICraftingCategory: faded values and text colours]
        Add<UIFadedValuesTemplate>("UIFadedValuesTemplate");
        var menu = Ui("CraftingBuilding", gameCanvas).AddComponent<UICraftingBuilding>();
        var panel = Ui("CraftingUpgradePanel", menu.transform);
        panel.SetActive(false);
        Set(menu, "craftingUpgradePanel", panel);
        Set(menu, "titleText", Ui("Title", panel.transform).AddComponent<TextMeshProUGUI>());
        Set(menu, "currentLevel", Ui("Level", panel.transform).AddComponent<TextMeshProUGUI>());
        var recipe = Ui("Recipe", panel.transform);
        Set(menu, "craftingPanelOnReached", recipe);
        for (int i = 0; i < 2; i++)
        {
            var row = Ui("Row" + i, recipe.transform);
            var material = Ui("Material", row.transform).AddComponent<UICraftingBuildingUpdate>();
            material.gameObject.AddComponent<Image>();
            material.textGroup = Ui("Texts", material.transform);
            material.textAvailable = Ui("Available", material.textGroup.transform).AddComponent<TextMeshProUGUI>();
            material.textRequired = Ui("Required", material.textGroup.transform).AddComponent<TextMeshProUGUI>();
        }
        var result = Ui("Result", recipe.transform);
        Set(menu, "result", result);
        menu.craftButton = Drawn(Ui("Craft", recipe.transform).AddComponent<Button>(), 350, 0); // right of the material rows
        var confirm = menu.craftButton.gameObject.AddComponent<UICraftingItemConfirmation>();
        Set(confirm, "isCraftingFromBuildingUIMenu", true);
        var progress = Ui("Progress", recipe.transform);
        Place(progress, 350, -100); // below the Craft button
        Set(confirm, "progressBar", progress.AddComponent<Image>());
        Set(confirm, "craftResult", result);
        Set(confirm, "bCraftInstance", menu.craftButton);
        var maxReached = Ui("MaxReached", panel.transform);
        Set(menu, "maxReachedMessage", maxReached);
        Set(menu, "maxTierReachedMessage", maxReached.AddComponent<TextMeshProUGUI>());
        var campButtons = Ui("FireCampButtons", panel.transform);
        Set(menu, "fireCampButtonsOnMaxTier", campButtons);
        // the camp's buttons above the Craft button's place, the crafting button below the progress bar
        Set(Drawn(Add<Button>("Rest", campButtons.transform), 350, 250).gameObject.AddComponent<UIFireCampButtons>(), "isButtonRest", true);
        var remove = Drawn(Add<Button>("Remove", panel.transform), 350, 150).gameObject.AddComponent<UIFireCampButtons>();
        Set(remove, "isButtonDestroy", true);
        Set(menu, "fireCampDestroyButton", remove.gameObject);
        menu.craftMenuButton = Drawn(Ui("CraftMenu", panel.transform).AddComponent<Button>(), 350, -200);
        menu.craftMenuButton.gameObject.AddComponent<UIButtonOpenCraftStation>();
        Set(menu.craftMenuButton.gameObject.AddComponent<UIPanelButtonSwitch>(), "panelType", UIPanelButtonSwitch.PanelType.Crafting);
        menu.exitButton = Drawn(CloseButton("Exit", panel).GetComponent<Button>(), 450, 350); // in the top right corner, above the camp's buttons
        var colours = menu.gameObject.AddComponent<UICraftingVisualReference>();
        colours.enoughIngredientColor = new Color32(255, 255, 255, 255);
        colours.notEnoughIngredientColor = new Color32(255, 0, 0, 255);
    }

    // [NightmareManager.ReturnPlayerNightmareDestination, ReturnNightmareLevelToLoad: a rest at a camp with
    // enough bone shards in hand leads to the nightmare its rules pick] a rule a difficulty; [its
    // StartNightmareSequence plays the intro] the cinematic's object and its blank timeline.
    static void BuildNightmareRules(NightmareManager nightmare)
    {
        // One rule a difficulty, from the easiest: past the last rule's level the hardest nightmare loads.
        var difficulty = NightmareManager.NightmareDifficultyLevel.Easy;
        foreach (int minLevel in new[] { 1, 5, 10, 15, 20, 25 })
        {
            nightmare.nightmareLevelRules.Add(new NightmareManager.NightmareRules { nbOfItems = (int)difficulty + 1, rawType = ResourcesEnum.RawType.BoneShard, minLevelReq = minLevel, nightmareDifficultyLevel = difficulty++ });
        }
        var cinematic = Child("NightmareCinematic", nightmare.transform);
        cinematic.SetActive(false);
        Set(nightmare, "nightmareCinematicSequence", cinematic);
        Set(nightmare, "timelineAsset", new UnityEngine.Timeline.TimelineAsset { fixedDuration = 2 });
    }

    // [FireCampPlayerRest: the rest that enters a nightmare and the return from it, NightmareManager's progress:
    // NightmareTexts.SetTextNightmareIntro shows a line of the entrance, progress, success or failure (Nightmare/ + its
    // prefix and a number up to its count: one line each) and fades its canvas group in through its UIFade, FadeCanvas
    // out] the nightmare's lines over the black screen, hidden until then.
    static void BuildNightmareTexts()
    {
        var fade = Fade("NightmareTexts", null);
        fade.GetComponent<CanvasGroup>().alpha = 0;
        var texts = fade.gameObject.AddComponent<NightmareTexts>();
        Set(texts, "TextMesh", Ui("Text", fade.transform).AddComponent<TextMeshProUGUI>());
        Set(texts, "uIFade", fade);
        foreach (var count in new[] { "nbOfEntranceLines", "nbOfProgressLines", "nbOfSuccessLines", "nbOfFailureLines" })
        {
            Set(texts, count, 1);
        }
    }

    // The crafting family: the enum tables, the building menu and the camps' rest, the crafting panel,
    // the world sounds.
    static void BuildCrafting(Transform gameCanvas)
    {
        // [UICraftingEnchanting.RefreshSkillPoints: EnumToString's bonus names] the enum string tables
        Add<EnumStringManager>("EnumStringManager");
        // [InventoryManager.ConsumeItem: a recipe read from a hand; Recipes (a recipe book); ResourceInProgress: a salvage
        // that teaches its recipe] the recipes learnt, with the "new recipe" message and the recipe list refreshed
        Add<RecipesManager>("RecipesManager");
        BuildCraftingBuilding(gameCanvas);
        BuildCraftingPanel(MainWindowPanel("Crafting"));
    }

    // The crafting panel in the main window's [UIMainWindow: C, a station's crafting button]: [UICraftingManager] the crafting modes; [UICraftingRecipeTabs, UICraftingCategory] the
    // station tabs (UIButtonOpenCraftStation picks its station's), the repair tab [UIRepairCrafting with
    // its Repair category], the enchanting tab [UIEnchantCrafting, UICraftingEnchanting: its item and rune
    // slots, skill feedback and no-enchanter messages] and the manual tab [UIManualCrafting];
    // [UICraftingTierTabs, UICraftingTierCategory] the tier tabs (UIButtonOpenCraftStation opens the
    // station's tiers); [UICraftingTabManager] the recipe list's entry prefab and scroll bar; the slot row
    // [UICraftingSlots: the recipe's ingredients, one CanvasGroup and an icon a slot; UICraftingManualSlots:
    // the items dropped for a manual, enchanting or repair craft, tagged IngredientSlot placeholders found
    // in Awake; UICraftingSlotUpdate: the counts]; the result [UICraftingSlots: its icon, background and
    // count; UICraftingResultSlot and its UICraftingResultSlotInstance: a manual craft's results]; the
    // Craft button [UICraftingItemCreation enables it, UICraftingItemConfirmation.StartItem crafts,
    // UICraftingButtonSwitchText labels it and sets the manual state] and the clear button.
    static void BuildCraftingPanel(Transform crafting)
    {
        // The panel stays active, hidden by its canvas: the recipe list is built under it before the
        // window's warm-up (UICraftingTabManager.cs:430 finds active children only) and a save reads its
        // manual slots (SaveGameManager.cs:775).
        crafting.gameObject.SetActive(true);
        var manager = Ui("CraftingPanel", crafting).AddComponent<UICraftingManager>();
        var root = manager.transform;

        var slotRow = new GameObject("Slots", typeof(RectTransform));
        slotRow.transform.SetParent(root, false);
        Place(slotRow, -300, 300); // the slots side by side above the panel's middle
        slotRow.AddComponent<HorizontalLayoutGroup>();
        var slots = slotRow.AddComponent<UICraftingSlots>();
        slotRow.AddComponent<UICraftingManualSlots>();
        var slotGroups = new List<CanvasGroup>();
        for (int i = 0; i < 6; i++)
        {
            var slot = Ui("Slot" + i, slotRow.transform);
            slot.AddComponent<Image>();
            slotGroups.Add(slot.GetComponent<CanvasGroup>());
            var ingredient = Add<Image>("Ingredient", slot.transform).gameObject.AddComponent<UICraftingSlotUpdate>();
            ingredient.textGroup = new GameObject("Texts");
            ingredient.textGroup.transform.SetParent(ingredient.transform, false);
            ingredient.textAvailable = Add<TextMeshProUGUI>("Available", ingredient.textGroup.transform);
            ingredient.textRequired = Add<TextMeshProUGUI>("Required", ingredient.textGroup.transform);
            ingredient.craftingLocation = Add<Image>("CraftingLocation", ingredient.transform);
            Set(ingredient, "locationImage", Add<Image>("Location", ingredient.transform));
            var vfx = Add<ParticleSystem>("Vfx", ingredient.transform).gameObject;
            vfx.SetActive(false);
            Set(ingredient, "vfxSlotEffect", vfx);
            new GameObject("Placeholder") { tag = Tag(TagsList.TagsLists.IngredientSlot) }.transform.SetParent(slot.transform, false);
            Child("LockClosed", slot.transform);
        }

        var result = new GameObject("Result", typeof(RectTransform));
        result.transform.SetParent(root, false);
        var spriteResult = Add<Image>("Result", result.transform);
        Set(slots, "spriteResult", spriteResult);
        Set(slots, "itemBackgroundImage", Add<Image>("Background", result.transform));
        Set(slots, "defaultResultSprite", Add<Image>("Default", result.transform));
        Set(slots, "textResult", Add<TextMeshProUGUI>("Count", result.transform));
        var resultSlots = Add<UICraftingResultSlot>("ResultSlots", root);
        var resultSlot = Add<UICraftingResultSlotInstance>("ResultSlot", resultSlots.transform);
        foreach (var field in new[] { "itemBackgroundImage", "defaultResultSprite" }) Set(resultSlot, field, Add<Image>(field, resultSlot.transform));
        resultSlot.progressBar = Add<Image>("Progress", resultSlot.transform);
        resultSlot.spriteResult = Add<Image>("Result", resultSlot.transform);
        Set(resultSlot, "text", Add<TextMeshProUGUI>("Count", resultSlot.transform));
        Set(resultSlot, "defaultQuestionMarkSprite", new Sprite { name = "QuestionMark" });
        Set(resultSlots, "resultSlot", resultSlot.gameObject);
        Set(resultSlots, "parentForSlots", resultSlots.transform);
        // [UICraftingLocationDisplayInfo] beside the result, the station and tier the recipe shown needs and the help text of
        // the crafting mode
        var location = Add<UICraftingLocationDisplayInfo>("Location", root);
        foreach (var field in new[] { "currentSpriteForStation", "defaultNoTierIcon" }) Set(location, field, Add<Image>(field, location.transform));
        foreach (var field in new[] { "tierText", "ingredientDescriptionText" }) Set(location, field, Add<TextMeshProUGUI>(field, location.transform));

        var craft = Drawn(Ui("Craft", root).AddComponent<Button>(), 400, -100); // right of the inventory's cells, Clear beside it
        Add<TextMeshProUGUI>("Label", craft.transform);
        var clear = Drawn(Ui("Clear", root).AddComponent<Button>(), 550, -100);
        // [the Clear button, as the inspector wires it: the slots' items go back to the inventory (UICraftingManager →
        // UICraftingSlots.ResetMaterials) and the result shown goes (UICraftingResultSlot.ClearIcons, forced)]
        PlayerLoop.AddPersistentListener(clear.onClick, manager, nameof(UICraftingManager.UpdateCraftingManualModeEvent));
        PlayerLoop.AddPersistentListener(clear.onClick, resultSlots, nameof(UICraftingResultSlot.ClearIcons), true);
        var creation = root.gameObject.AddComponent<UICraftingItemCreation>();
        Set(creation, "myCraftingButton", craft);
        Set(creation, "myClearButton", clear);
        var confirm = craft.gameObject.AddComponent<UICraftingItemConfirmation>();
        Set(confirm, "progressBar", Ui("Progress", root).AddComponent<Image>());
        Set(confirm, "craftResult", spriteResult.gameObject);
        Set(confirm, "bCraftInstance", craft);
        Set(confirm, "bResetInstance", clear);
        Set(root.gameObject.AddComponent<UICraftingButtonSwitchText>(), "buttonCraft", craft);

        var tabs = Ui("RecipeTabs", root).AddComponent<UICraftingRecipeTabs>();
        Place(tabs.gameObject, -350, 200); // the tabs side by side below the slots, right of the recipe list
        tabs.gameObject.AddComponent<HorizontalLayoutGroup>();
        foreach (var (field, station) in new[] { ("none", ResourcesEnum.CraftingToolRequirement.None), ("fireCamp", ResourcesEnum.CraftingToolRequirement.CampFire),
                     ("blacksmith", ResourcesEnum.CraftingToolRequirement.Blacksmith), ("tailoring", ResourcesEnum.CraftingToolRequirement.Tailoring),
                     ("jeweller", ResourcesEnum.CraftingToolRequirement.Jeweller), ("woodworking", ResourcesEnum.CraftingToolRequirement.Woodworking),
                     ("alchemist", ResourcesEnum.CraftingToolRequirement.Alchemist), ("enchanting", ResourcesEnum.CraftingToolRequirement.Enchanting),
                     ("reset", ResourcesEnum.CraftingToolRequirement.Any), ("repair", ResourcesEnum.CraftingToolRequirement.Repair), ("customCrafting", ResourcesEnum.CraftingToolRequirement.None) })
        {
            var toggle = Ui(field, tabs.transform).AddComponent<Toggle>();
            toggle.graphic = Add<Image>("Checkmark", toggle.transform);
            Set(tabs, field, toggle);
            if (field == "customCrafting")
            {
                Set(toggle.gameObject.AddComponent<UIManualCrafting>(), "uICraftingResultSlot", resultSlots);
                continue;
            }
            var category = toggle.gameObject.AddComponent<UICraftingCategory>();
            category.craftingToolRequirement = station;
            Set(category, "isRepair", station == ResourcesEnum.CraftingToolRequirement.Repair);
            if (station != ResourcesEnum.CraftingToolRequirement.Repair && station != ResourcesEnum.CraftingToolRequirement.Enchanting)
            {
                // [EventTrigger, on the recipe list's tabs as the inspector wires it: their click sets the recipe mode,
                // UICraftingManager.TriggerCraftingManualRecipeChangeEvent; UICraftingRecipeTabs.SetDefaultToggle sends it too]
                var click = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
                PlayerLoop.AddPersistentListener(click.callback, manager, nameof(UICraftingManager.TriggerCraftingManualRecipeChangeEvent));
                toggle.gameObject.AddComponent<EventTrigger>().triggers.Add(click);
            }
            if (station == ResourcesEnum.CraftingToolRequirement.Repair) Set(toggle.gameObject.AddComponent<UIRepairCrafting>(), "uICraftingResultSlot", resultSlots);
            if (station != ResourcesEnum.CraftingToolRequirement.Enchanting) continue;
            Set(toggle.gameObject.AddComponent<UIEnchantCrafting>(), "uICraftingResultSlot", resultSlots);
            var enchanting = toggle.gameObject.AddComponent<UICraftingEnchanting>();
            Set(enchanting, "itemEnchantSlot", slotGroups[0]);
            Set(enchanting, "runesEnchantSlot", slotGroups.GetRange(1, slotGroups.Count - 1));
            foreach (var message in new[] { "noClassEnchantmentMessage", "noEnchanterCanvasInventory", "noEnchanterCanvasCraftingSlots" })
            {
                Set(enchanting, message, Ui(message, toggle.transform).GetComponent<CanvasGroup>());
            }
            var skill = Ui("Skill", toggle.transform);
            skill.SetActive(false);
            var texts = Child("Texts", skill.transform);
            Get<List<UICraftingEnchanting.enchantingSkillRequirements>>(enchanting, "enchantingSkillGroupRequirement").Add(new UICraftingEnchanting.enchantingSkillRequirements
            {
                myGameObject = skill, isSkillIcon = true, myImage = skill.AddComponent<Image>(), textGroup = texts,
                currentTextSkillPoint = Add<TextMeshProUGUI>("Current", texts.transform), maxTextSkillPoint = Add<TextMeshProUGUI>("Max", texts.transform),
            });
        }

        var tiers = Ui("TierTabs", root).AddComponent<UICraftingTierTabs>();
        Place(tiers.gameObject, -350, 100); // the tier tabs side by side below the station tabs
        tiers.gameObject.AddComponent<HorizontalLayoutGroup>();
        foreach (var (field, tier) in new[] { ("toggleNone", ResourcesEnum.CraftingTier.None), ("toggleI", ResourcesEnum.CraftingTier.I), ("toggleII", ResourcesEnum.CraftingTier.II),
                     ("toggleIII", ResourcesEnum.CraftingTier.III), ("toggleIV", ResourcesEnum.CraftingTier.IV), ("toggleV", ResourcesEnum.CraftingTier.V), ("toggleAll", ResourcesEnum.CraftingTier.All) })
        {
            var toggle = Ui(field, tiers.transform).AddComponent<Toggle>();
            toggle.graphic = Add<Image>("Checkmark", toggle.transform);
            Set(tiers, field, toggle);
            toggle.gameObject.AddComponent<UICraftingTierCategory>().resourceTier = tier;
        }

        var list = crafting.GetComponentInChildren<UICraftingTabManager>(true);
        Place(list.gameObject, -500, 300); // the recipe list down the panel's left from its top, clear of its slots and result
        list.gameObject.AddComponent<VerticalLayoutGroup>(); // its entries one below the other
        Set(list, "myScrollbar", Ui("Scrollbar", crafting).AddComponent<Scrollbar>());
        var entry = PlayerLoop.CreatePrefab("RecipeEntry");
        entry.AddComponent<RectTransform>();
        entry.AddComponent<Button>();
        entry.AddComponent<Outline>();
        entry.AddComponent<UICraftingButtonUpdateIngredients>();
        entry.AddComponent<UISetItemClass>();
        var info = entry.AddComponent<UICraftingAssignInfo>();
        var description = Add<TextMeshProUGUI>("Description", entry.transform);
        description.gameObject.AddComponent<UIDisableTMPOutsideOfRect>().goToDisable = description.gameObject;
        Set(info, "description", description);
        Set(info, "icon", Add<Image>("Icon", entry.transform));
        Set(info, "iconGroupTransform", new GameObject("IconGroup").transform);
        Get<Transform>(info, "iconGroupTransform").SetParent(entry.transform, false);
        var locked = Add<Image>("Locked", entry.transform);
        Set(info, "lockedRecipe", locked.gameObject);
        Set(info, "lockedRecipeTooltip", locked.gameObject.AddComponent<UIToolTip>());
        Set(list, "craftingInstanceGO", entry);
        BuildCraftingTooltip(entry, crafting);
        BuildCraftingOverlay(root);

        // [UICraftingPlayersInventory, with the UIDisableNPCItem it requires: while the crafting panel is
        // open, the selected character's items in slots cloned from its slot prefab, each a Slot of the
        // Crafting section under a tagged InventoryIconParent, holding an icon cloned from its icon prefab
        // (CraftingIconPrefab, its throw the world item of BuildItems); the damaged items' copies become the
        // repair tab's entries (UICraftingTabManager.AddRepairItems)]
        var inventory = Ui("CraftingInventory", root).AddComponent<UICraftingPlayersInventory>();
        Place(inventory.gameObject, -300, -100); // the cells in rows of six below the panel's middle
        Rows(inventory.gameObject, 6);
        inventory.inventorySection = InventoryManager.InventorySection.Crafting;
        Set(inventory, "uICraftingTabManager", list);
        Set(inventory, "iconSlotInstance", CraftingIconPrefab(Object.FindAnyObjectByType<AssetsManager>().itemProjectileContainer));
        var cell = PlayerLoop.CreatePrefab("CraftingSlot");
        // [DragHandler.SetCurrentSlotIndex: an icon's slot is the sibling index of its tagged slot]
        cell.tag = Tag(TagsList.TagsLists.InventorySlotIcon);
        cell.AddComponent<RectTransform>();
        var frame = new GameObject("Frame", typeof(RectTransform));
        frame.transform.SetParent(cell.transform, false);
        var icons = new GameObject("Icons", typeof(RectTransform)) { tag = Tag(TagsList.TagsLists.InventoryIconParent) };
        icons.transform.SetParent(frame.transform, false);
        // [UIDisableNPCItem.SetDragHandlderActivation: a slot's click sound, on while it holds an item]
        icons.AddComponent<Button>();
        icons.AddComponent<Image>(); // an empty cell takes the pointer: an item on the cursor is put down there
        icons.AddComponent<UIButtonPlayAudio>();
        icons.AddComponent<Slot>();
        Set(inventory, "slotInstance", cell);
        // [UIMainWindow.UpdatePanel: the panel's canvas callback when C or a station shows it] the
        // inventory redraws its items and repair entries [UICraftingPlayersInventory.EnableCraftingInventory].
        CanvasCallBack(crafting).CanvasIsEnabled.AddListener(inventory.EnableCraftingInventory);
    }

    // [UIToolTipCrafting: hovering a recipe entry, named after its item, shows TooltipManager's crafting tooltip at the
    // entry's corner] the tooltip, hidden until then: [UICraftingItemResource] a row a material of the recipe, what the
    // station holds of it and what the recipe needs [StationManager] with its check mark [UICraftingMaterialInstance]; and
    // [UICraftingItemQuantity] a row for the recipe's item carried in the backpack and one in the bank, under its heading
    // [UICraftingMaterialQuantityInstance]; each row's label translated [I2 Localize].
    static void BuildCraftingTooltip(GameObject entry, Transform parent)
    {
        entry.AddComponent<UIToolTipCrafting>();
        Add<StationManager>("StationManager");
        var tooltip = Ui("CraftingTooltip", parent);
        tooltip.SetActive(false);
        tooltip.GetComponent<CanvasGroup>().blocksRaycasts = false; // a tooltip takes no pointer: the entry stays hovered
        Set(Object.FindAnyObjectByType<TooltipManager>(), "craftingTooltip", tooltip);
        var row = TooltipRow<UICraftingMaterialInstance>("CraftingMaterial");
        row.description = Localized("Description", row.transform);
        row.spriteImage = Add<Image>("Icon", row.transform);
        row.currentRequiredText = Add<TextMeshProUGUI>("Current", row.transform);
        row.maxRequiredText = Add<TextMeshProUGUI>("Needed", row.transform);
        row.checkMarkStatus = Add<Image>("CheckMark", row.transform);
        BlankArt(row);
        Set(Ui("Materials", tooltip.transform).AddComponent<UICraftingItemResource>(), "craftingMaterialInstance", row.gameObject);
        var place = TooltipRow<UICraftingMaterialQuantityInstance>("CraftingQuantity");
        place.descriptionLocation = Localized("Location", place.transform);
        place.spriteImage = Add<Image>("Icon", place.transform);
        place.ingredientQuantity = Add<TextMeshProUGUI>("Quantity", place.transform);
        var quantities = Ui("Quantities", tooltip.transform).AddComponent<UICraftingItemQuantity>();
        Set(quantities, "craftingMaterialInstance", place.gameObject);
        Set(quantities, "subMenuText", Add<TextMeshProUGUI>("Heading", quantities.transform).gameObject);
        Set(quantities, "spriteImages", new[] { new Sprite { name = "Inventory" }, new Sprite { name = "Bank" } });
    }

    // A row prefab of the crafting tooltip, holding its component.
    static T TooltipRow<T>(string name) where T : Component
    {
        var row = PlayerLoop.CreatePrefab(name);
        row.AddComponent<RectTransform>();
        return row.AddComponent<T>();
    }

    // [UITutorialOverlay: the crafting panel's "?" toggle; TutorialManager.ResetUITutorialOverlayOnLoad turns it off on a
    // load] the toggle with its check mark, and the help overlay it shows and hides [UITutorialCraftingOverlay: its canvas
    // group, hidden and not interactable at first, faded by its UIFade; the labels of the panel's regions, the tiers' one hidden
    // in a manual mode].
    static void BuildCraftingOverlay(Transform root)
    {
        var fade = Fade("HelpOverlay", root);
        var group = fade.GetComponent<CanvasGroup>();
        group.alpha = 0;
        group.interactable = group.blocksRaycasts = false;
        var overlay = fade.gameObject.AddComponent<UITutorialCraftingOverlay>();
        Set(overlay, "tutorialCanvasGroup", group);
        Set(overlay, "uIFade", fade);
        foreach (var region in new[] { "stationFilterPanel", "tierFilterPanel", "craftingReqPanel", "resultPanel", "inventoryPanel" }) Set(overlay, region, Ui(region, fade.transform));
        var toggle = Drawn(Ui("Help", root).AddComponent<Toggle>(), 700, 300); // in the panel's top right corner
        toggle.graphic = Add<Image>("Checkmark", toggle.transform);
        var help = toggle.gameObject.AddComponent<UITutorialOverlay>();
        Set(help, "uITutorialCraftingOverlay", overlay);
        Object.FindAnyObjectByType<TutorialManager>().myUITutorialOverlay.Add(help);
    }

    // The items in the world and on the cursor: the world item [AssetsManager.itemProjectileContainer,
    // InventoryManager.playerDropLootPrefab] and the icon picked up from the ground [UIUtils.CreateIconFromLoot:
    // Resources "InventorySlotIconFromGround"]; the throw offsets [ThrowManager: Throw, ProjectileThrow] and the
    // hazard under the party a flight reads [WaterManager: ProjectileThrow.ProjectileBehaviour, BuildCombatManagers]; the managers of the
    // effects of items (below).
    static void BuildItems()
    {
        var worldItem = WorldItemPrefab();
        Object.FindAnyObjectByType<AssetsManager>().itemProjectileContainer = worldItem;
        Set(Object.FindAnyObjectByType<InventoryManager>(), "playerDropLootPrefab", worldItem);
        PlayerLoop.RegisterPrefab("InventorySlotIconFromGround", ItemIconPrefab(worldItem));
        Add<ThrowManager>("ThrowManager");
        // [ExchangeItems.StartFlash: an altar's exchange flashes the screen white, through the loading screen;
        // Resurrection: the altar's revival and a second chance, behind a flash]
        Add<ResurrectionManager>("ResurrectionManager");
        Add<FadeManager>("FadeManager");
        // [DigManager.DigHole → Dig.SpawnHole: the hole left by digging (its tile on the world map,
        // TileVisibilityDigHole), one for a secret found and one for none; the blank sounds of the digging]
        var dig = Object.FindAnyObjectByType<DigManager>();
        foreach (var holes in new[] { "dirtHolesSuccess", "dirtHolesFailure" }) Get<List<GameObject>>(dig, holes).Add(DugHolePrefab());
        BlankArt(dig);
    }

    // The inventory panel's contents [UIPlayerInventory: draws the selected character's items into its tagged
    // slots, icons from iconSlotInstance]: the backpack, the pockets and the quest items (their section set on their slots) and the
    // equipment (shouldSetInventorySection off: each slot has its own section, and InventoryManager.Start lists
    // them by UISetSlotIndex as characterEquipmentItemSlots, the hands at 2 and 7, ReturnIndexSlotForHands).
    static void BuildInventoryPanel()
    {
        var inventory = Object.FindAnyObjectByType<UIMainWindow>(FindObjectsInactive.Include).inventory.transform;
        var icon = Resources.Load<GameObject>("InventorySlotIconFromGround");
        // [DragHandler.OnPointerClick: an icon in a hand slot is refused while that hand is busy]
        Add<UICharacterBusyHandManager>("UICharacterBusyHandManager");
        // The equipment above the character's stats, the backpack and the pockets below them, the quest items beside them
        Place(ItemSlots("BackPack", inventory, icon, true, Enumerable.Repeat(InventoryManager.InventorySection.BackPack, 12).ToArray()).gameObject, 0, -150);
        Place(ItemSlots("Pockets", inventory, icon, true, Enumerable.Repeat(InventoryManager.InventorySection.Pockets, 4).ToArray()).gameObject, 0, -350);
        // [UIPlayerInventoryQuest] the character player's quest items, a slot each of PlayerAttributes.maxQuestSlots, one
        // more cloned from its cell prefab when they are all taken
        var quests = ItemSlots("Quests", inventory, icon, true, Enumerable.Repeat(InventoryManager.InventorySection.Quests, 8).ToArray()).gameObject.AddComponent<UIPlayerInventoryQuest>();
        Place(quests.gameObject, 650, -150);
        var questCell = PlayerLoop.CreatePrefab("QuestSlot");
        questCell.AddComponent<RectTransform>();
        CellSlot(questCell).inventorySection = InventoryManager.InventorySection.Quests;
        Set(quests, "inventorySlot", questCell);
        Set(quests, "inventoryParent", quests.transform);
        Place(ItemSlots("Equipment", inventory, icon, false, InventoryManager.InventorySection.Helmet, InventoryManager.InventorySection.Necklace,
            InventoryManager.InventorySection.LeftHand, InventoryManager.InventorySection.Chest, InventoryManager.InventorySection.Bracers,
            InventoryManager.InventorySection.Gloves, InventoryManager.InventorySection.Ring, InventoryManager.InventorySection.RightHand,
            InventoryManager.InventorySection.Trousers, InventoryManager.InventorySection.Boots).gameObject, 0, 250);
    }

    // A grid of item slots, one a section given: each cell tagged InventorySlotIcon (its sibling index is the slot's
    // index, Slot.AddItemToInventory) holds the slot tagged InventoryIconParent that takes the icon [Slot: a click
    // drops the item on the cursor there; its Button's click sound, UIButtonPlayAudio].
    static UIPlayerInventory ItemSlots(string name, Transform parent, GameObject icon, bool oneSection, params InventoryManager.InventorySection[] sections)
    {
        var grid = Ui(name, parent);
        grid.SetActive(false);
        var panel = grid.AddComponent<UIPlayerInventory>();
        panel.shouldSetInventorySection = oneSection;
        panel.inventorySection = oneSection ? sections[0] : InventoryManager.InventorySection.None;
        Set(panel, "iconSlotInstance", icon);
        for (int i = 0; i < sections.Length; i++)
        {
            var cell = Ui("Cell" + i, grid.transform);
            Place(cell, -250 + 100 * (i % 6), -100 * (i / 6)); // rows of six
            var itemSlot = CellSlot(cell);
            var slot = itemSlot.gameObject;
            itemSlot.inventorySection = itemSlot.inventorySectionPickedUp = sections[i];
            if (!oneSection) slot.AddComponent<UISetSlotIndex>().SlotIndex = i;
            if (sections[i] == InventoryManager.InventorySection.LeftHand || sections[i] == InventoryManager.InventorySection.RightHand) HandSlot(slot);
            if (i == 0) Set(panel, "inventoryParentTag", slot);
        }
        grid.SetActive(true);
        return panel;
    }

    // A cell of an item grid, tagged InventorySlotIcon, and the slot in it tagged InventoryIconParent [Slot; its Button's
    // click sound, UIButtonPlayAudio]. Returns the slot.
    static Slot CellSlot(GameObject cell)
    {
        cell.tag = Tag(TagsList.TagsLists.InventorySlotIcon);
        var slot = Ui("Slot", cell.transform);
        slot.tag = Tag(TagsList.TagsLists.InventoryIconParent);
        slot.AddComponent<Image>(); // what the pointer meets on an empty slot
        slot.AddComponent<Button>();
        slot.AddComponent<UIButtonPlayAudio>();
        return slot.AddComponent<Slot>();
    }

    // [UICharacterWeaponUpdate, UICharacterSetHandBusy] an equipment hand slot keeps the portrait's hand in step with it (the item placed on
    // the portrait's hand moves into the slot, CharacterAddItem; an icon put in the slot shows on the hand,
    // OnTransformChildrenChanged) and shows the weapon's damage, with its blank sprites, two-hand marker and tooltip
    // holder, and while the hand cools down its busy image.
    static void HandSlot(GameObject slot)
    {
        var weapon = slot.AddComponent<UICharacterWeaponUpdate>();
        // The weapon's image and damage, drawn over the slot, take no pointer: hovering the slot hovers its icon
        var image = Add<Image>("WeaponStat", slot.transform.parent);
        var damage = Add<TextMeshProUGUI>("Damage", slot.transform.parent);
        image.raycastTarget = damage.raycastTarget = false;
        Set(weapon, "itemImage", image);
        Set(weapon, "weaponDmgText", damage);
        Set(weapon, "iconWeaponParent", Ui("DmgRange", slot.transform.parent));
        var twoHands = Ui("TwoHands", slot.transform.parent);
        twoHands.SetActive(false);
        Set(weapon, "disableTwoHandSlot", twoHands);
        Set(weapon, "disabledTwoHandSlotSprite", twoHands.AddComponent<Image>());
        BlankArt(weapon);
        // [UICharacterSetHandBusy: told by the portraits' busy panels which hand cools down, it keeps UICharacterBusyHandManager
        // up to date and shows its image on the slot of the selected member's busy hand]
        var busy = slot.AddComponent<UICharacterSetHandBusy>();
        Set(busy, "myHand", slot.GetComponent<Slot>().inventorySection == InventoryManager.InventorySection.RightHand ? UICharacterInGameUpdate.PlayerUsingHands.RightHand : UICharacterInGameUpdate.PlayerUsingHands.LeftHand);
        var busyImage = Add<Image>("Busy", slot.transform.parent);
        busyImage.enabled = false;
        Set(busy, "imageFeedback", busyImage);
    }

    // The bank panel's contents [UIBankInventory: once a hideout is found, one slot a bank slot (BankManager.MaxBankSlots)
    // cloned from its slot prefab, the bank's items drawn in them, usable only in a level with a discovered hideout
    // (its canvas group faded as UIFadedValuesTemplate says, the slots' buttons); before, the text of an empty list].
    static void BuildBankPanel()
    {
        var grid = Ui("BankSlots", Object.FindAnyObjectByType<UIMainWindow>(FindObjectsInactive.Include).bank.transform);
        grid.SetActive(false);
        Place(grid, -500, 300); // the slots in rows of six from the panel's top left, the hideout list on its right
        Rows(grid, 6);
        var bank = grid.AddComponent<UIBankInventory>();
        bank.inventorySection = InventoryManager.InventorySection.Bank;
        Set(bank, "inventoryParentTag", Tag(TagsList.TagsLists.InventoryIconParent));
        Set(bank, "canvasGroup", grid.GetComponent<CanvasGroup>());
        var empty = Ui("NoHideoutFound", grid.transform.parent);
        empty.AddComponent<TextMeshProUGUI>();
        Set(bank, "defaultTextEmptyList", empty);
        Set(bank, "iconSlotInstance", Resources.Load<GameObject>("InventorySlotIconFromGround"));
        var cell = PlayerLoop.CreatePrefab("BankSlot");
        cell.AddComponent<RectTransform>();
        CellSlot(cell).inventorySection = InventoryManager.InventorySection.Bank;
        Set(bank, "slotInstance", cell);
        grid.SetActive(true);
    }

    // The hideout network's list in the bank panel [UIHideoutInstantiate: once shown, with HideoutManager's dictionary
    // complete, a group a network (UIHideoutNetwork) cloned from its prefab: its header (UIHideoutNetworkReferences: Areas/
    // + the network, marked complete once each of its hideouts is unlocked in the network) and a line a hideout below it
    // (UIHideoutLocationReferences: Areas/ + its name, marked found or not found, kept in step as hideouts are
    // discovered); HideoutManager.ResetHideoutListOnLoad empties it on a load].
    static void BuildHideoutNetwork()
    {
        var list = Ui("HideoutList", MainWindowPanel("Bank")).AddComponent<UIHideoutInstantiate>();
        Place(list.gameObject, 400, 300); // the groups one below the other, a group's header above its lines
        list.gameObject.AddComponent<VerticalLayoutGroup>();
        var location = HideoutLine<UIHideoutLocationReferences>("HideoutLocation");
        // [UIHideoutLocationReferences.OnEnable looks its id up] an empty string, as Unity serializes it
        location.hideoutGUID = string.Empty;
        var header = HideoutLine<UIHideoutNetworkReferences>("HideoutNetwork");
        Set(header, "hideoutLocationInstance", location.gameObject);
        var group = PlayerLoop.CreatePrefab("HideoutNetworkGroup");
        group.AddComponent<RectTransform>();
        FittedColumn(group);
        Set(group.AddComponent<UIHideoutNetwork>(), "hideoutNetworkInstance", header.gameObject);
        Set(list, "hideoutNetworkGroupInstance", group);
        Set(Object.FindAnyObjectByType<HideoutManager>(), "uIHideoutInstantiate", list);
    }

    // A line of the hideout list: its name and its found and not-found marks.
    static T HideoutLine<T>(string name) where T : Component
    {
        var line = PlayerLoop.CreatePrefab(name);
        line.AddComponent<RectTransform>();
        Add<TextMeshProUGUI>("Name", line.transform);
        var marks = line.AddComponent<T>();
        Set(marks, "spriteFoundGO", Child("Found", line.transform));
        Set(marks, "spriteNotFoundGO", Child("NotFound", line.transform));
        return marks;
    }

    // The Characters panel (N) [UICharactersInWorld: an entry a companion found and left at a camp or a village, or
    // dead, cloned from its entry prefab (UICharacterInWorldAssignPlayer: the name, class, level, place, camp and
    // portrait; a click selects the companion, UIEnableOutlineOnButton outlines it), rebuilt on each group change; the
    // message in its place while none is listed; the selector (UICharacterIconCreation) found under the main canvas]; on
    // the crafting panel [UICraftingNPCRemote, on its canvas's callback as the inspector wires it: with a companion
    // outside the team selected, the recipe list is locked, the Craft and Clear buttons hidden and a notice shown].
    static void BuildCharactersPanel()
    {
        var characters = MainWindowPanel("Characters");
        var list = Ui("CharacterList", characters).AddComponent<UICharactersInWorld>();
        list.gameObject.AddComponent<VerticalLayoutGroup>(); // the entries one below the other
        var none = Localized("NoCharacter", characters);
        none.text = "NoCharacterInWorld";
        Set(list, "defaultText", none.gameObject);
        var entry = PlayerLoop.CreatePrefab("CharacterInWorld");
        entry.AddComponent<RectTransform>();
        var character = entry.AddComponent<UICharacterInWorldAssignPlayer>();
        foreach (var field in new[] { "characterName", "characterProfession", "characterLocation", "CharacterCampLocation", "characterLevel" })
            Set(character, field, Add<TextMeshProUGUI>(field, entry.transform));
        Set(character, "characterImage", entry.AddComponent<Image>());
        Set(character, "uIEnableOutlineOnButton", entry.AddComponent<UIEnableOutlineOnButton>());
        Set(list, "characterPrefab", entry);

        var crafting = MainWindowPanel("Crafting");
        var remote = crafting.gameObject.AddComponent<UICraftingNPCRemote>();
        var notice = Localized("RemoteCharacter", crafting);
        notice.text = "CraftingRemoteCharacter";
        var noticeGroup = notice.gameObject.AddComponent<CanvasGroup>();
        noticeGroup.alpha = 0;
        noticeGroup.blocksRaycasts = false;
        var creation = crafting.GetComponentInChildren<UICraftingItemCreation>(true);
        Set(remote, "canvasGroupsToDisable", new List<CanvasGroup> { crafting.GetComponentInChildren<UICraftingTabManager>(true).GetComponent<CanvasGroup>() });
        Set(remote, "canvasGroupsToHide", new List<CanvasGroup> { Get<Button>(creation, "myCraftingButton").GetComponent<CanvasGroup>(), Get<Button>(creation, "myClearButton").GetComponent<CanvasGroup>() });
        Set(remote, "canvasGroupsToEnable", new List<CanvasGroup> { noticeGroup });
        var shown = CanvasCallBack(crafting);
        PlayerLoop.AddPersistentListener(shown.CanvasIsEnabled, remote, nameof(UICraftingNPCRemote.SetCanvasAvailabilityForRemoteNPC), true);
        PlayerLoop.AddPersistentListener(shown.CanvasIsDisabled, remote, nameof(UICraftingNPCRemote.SetCanvasAvailabilityForRemoteNPC), false);
    }

    // Each panel's tutorial, shown the first time it opens [UIShowTutorialOnEnable: a panel of the window shows its own
    // from its canvas's callback and closes it when hidden, as the inspector wires them; the Bank and Characters panels
    // when shown and hidden; the crafting one once a recipe is known]; the spells panel's [UIShowTutorialSpellRune, on its
    // canvas's callback: once the selected character has found runes, its SpellRuneFound shows the spells' and the
    // runes' tutorial]; the window's help "?" [UIShowTutorialOnEvent: a left click shows the tutorial of the window's
    // tabs, a right click closes it]; the sections they name, in TutorialManager's list.
    static void BuildPanelTutorials()
    {
        var window = Object.FindAnyObjectByType<UIMainWindow>(FindObjectsInactive.Include);
        foreach (var (panel, section) in new[] { (window.skills, TutorialManager.TutorialSection.Skills), (window.questLog, TutorialManager.TutorialSection.QuestLog),
                     (window.journal, TutorialManager.TutorialSection.Journal) })
        {
            PanelTutorial(panel, CanvasCallBack(panel.transform).CanvasIsEnabled, section);
        }
        Set(PanelTutorial(window.crafting, CanvasCallBack(window.crafting.transform).CanvasIsEnabled, TutorialManager.TutorialSection.CraftingRecipeList,
            TutorialManager.TutorialSection.CraftingResult, TutorialManager.TutorialSection.CraftingInventory), "isTutorialForRecipe", true);
        PanelTutorial(window.bank, null, TutorialManager.TutorialSection.Bank);
        PanelTutorial(window.characters, null, TutorialManager.TutorialSection.NPCCharacters);
        var runes = window.spells.AddComponent<UIShowTutorialSpellRune>();
        PanelTutorial(window.spells, runes.SpellRuneFound, TutorialManager.TutorialSection.Spells, TutorialManager.TutorialSection.AccessingRunes);
        var shown = CanvasCallBack(window.spells.transform);
        PlayerLoop.AddPersistentListener(shown.CanvasIsEnabled, runes, nameof(UIShowTutorialSpellRune.EnableTutorial));
        PlayerLoop.AddPersistentListener(shown.CanvasIsDisabled, runes, nameof(UIShowTutorialSpellRune.DisableTutorial));

        var help = Ui("Help", window.windowPanel.transform);
        Place(help, 450, 400); // after the tabs
        help.AddComponent<Image>();
        var onEvent = help.AddComponent<UIShowTutorialOnEvent>();
        TutorialSections(onEvent.tutorialToDisplay, TutorialManager.TutorialSection.PlayerCategoryMenus);
        PlayerLoop.AddPersistentListener(onEvent.OnLeftClick, onEvent, nameof(UIShowTutorialOnEvent.ShowTutorialEvent));
        PlayerLoop.AddPersistentListener(onEvent.OnRightClick, onEvent, nameof(UIShowTutorialOnEvent.CloseTutorialEvent));
    }

    // [UIShowTutorialOnEnable] a panel's tutorial: shown when the panel is, or on the event given (linked to its canvas,
    // whose callback then closes it when the panel hides).
    static UIShowTutorialOnEnable PanelTutorial(GameObject panel, UnityEngine.Events.UnityEvent showOn, params TutorialManager.TutorialSection[] sections)
    {
        var tutorial = panel.AddComponent<UIShowTutorialOnEnable>();
        TutorialSections(tutorial.tutorialToDisplay, sections);
        Set(tutorial, "isLinkedToCanvas", showOn != null);
        if (showOn != null)
        {
            PlayerLoop.AddPersistentListener(showOn, tutorial, nameof(UIShowTutorialOnEnable.ShowTutorial));
            PlayerLoop.AddPersistentListener(CanvasCallBack(panel.transform).CanvasIsDisabled, tutorial, nameof(UIShowTutorialOnEnable.CloseTutorial));
        }
        return tutorial;
    }

    // The sections a tutorial trigger shows (none given: the game's scripts show them), each also in TutorialManager's list
    // of tutorials.
    static void TutorialSections(List<TutorialManager.TutorialSection> trigger, params TutorialManager.TutorialSection[] sections)
    {
        trigger?.AddRange(sections);
        var known = Get<List<TutorialManager.Tutorials>>(Object.FindAnyObjectByType<TutorialManager>(), "myCurrentTutorials");
        foreach (var section in sections) known.Add(new TutorialManager.Tutorials { name = section.ToString(), tutorialSection = section });
    }

    // [PlayerAllDeath: when the whole team is dead, the death screen (PlayerActivation's death canvas hides it again on
    // each load), the death voices, then the options]. The altar's revival and a second chance [ResurrectionManager,
    // FadeManager], the corpse's drop [ThrowManager, WaterManager: BuildItems] and its name [EnumStringManager:
    // BuildCrafting] are built with the items and the crafting.
    static void BuildDeathAndResurrection()
    {
        Set(Add<PlayerAllDeath>("PlayerAllDeath"), "DeathUIScreen", Get<GameObject>(Object.FindAnyObjectByType<PlayerActivation>(), "deathCanvas"));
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
        setup.barkUI.barkText.raycastTarget = false; // a caption over the view takes no pointer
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

    // [TorchPlayer: each change of the inventory lists the torches in the portraits' hands (UICharacterInGameUpdate,
    // under the team group); while one burns, its durability drops each second and the party's light (CharacterLight's)
    // takes the full or the half range; WaterBreathingLevel asks it whether a member holds a lit torch] the party's
    // torch, its model hidden until a torch burns.
    static void BuildPartyTorch(GameObject party)
    {
        var torch = party.AddComponent<TorchPlayer>();
        var model = Child("Torch", party.transform);
        model.SetActive(false);
        Set(torch, "torch", model);
        Set(torch, "myLight", party.GetComponentInChildren<CharacterLight>(true).GetComponent<Light>());
    }

    // A bow's shot [UICharacterInGameUpdate.ThrowItem: the portrait shoots its projectile prefab, the world item
    // (BuildItems), which shows the arrow's mesh, LootRandomInstantiate.SpawnItem: AssetsManager's mesh items by class
    // and name] the arrow's blank mesh: its ProjectileOwner [AssignOwner waits for it] on the Projectiles-tagged trigger
    // that reaches the creature [CreatureHP.SetProjectileDamages], which is the model's click and landing too
    // [TriggerCallParent, as LootRandomInstantiate.SpawnItem reads it on the model]; the Stone's, thrown from the hand the
    // same way. A bomb's [AssignOwner, Throw.BombSetupDelay: BombBehavior.EnableBehavior gives its owner the item's spell; on its
    // first contact it leaves its explosion and is gone] and a magic arrow's [ArrowBehavior: its spell, its effect while
    // it flies, its explosion where it lands, then a wooden arrow lying there, WoodenArrow's mesh], with blank effects.
    static void BuildArrows()
    {
        var assets = Object.FindAnyObjectByType<AssetsManager>();
        foreach (var (name, category) in new[] { ("Arrow", nameof(Projectile)), ("WoodenArrow", nameof(Projectile)), ("Stone", nameof(ThrowingWeapon)) })
        {
            ItemModel(assets, name, category);
        }
        var bomb = ItemModel(assets, "FireBomb", nameof(ThrowingWeapon)).AddComponent<BombBehavior>();
        Set(bomb, "owner", bomb.GetComponent<ProjectileOwner>());
        Set(bomb, "triggerCallParent", bomb.GetComponent<TriggerCallParent>());
        Set(bomb, "explosionVfx", PlayerLoop.CreatePrefab("FireBombExplosion"));
        Set(bomb, "explosionVfxMultiItems", PlayerLoop.CreatePrefab("FireBombsExplosion"));
        var arrow = ItemModel(assets, "FireArrow", nameof(Projectile)).AddComponent<ArrowBehavior>();
        Set(arrow, "owner", arrow.GetComponent<ProjectileOwner>());
        Set(arrow, "explosionVfx", PlayerLoop.CreatePrefab("FireArrowExplosion"));
        Set(arrow, "vfxEffect", PlayerLoop.CreatePrefab("FireArrowEffect"));
        var portrait = Get<GameObject>(Object.FindAnyObjectByType<UICharacterInGamePosition>(FindObjectsInactive.Include), "characterInGamePrefab");
        Set(portrait.GetComponentInChildren<UICharacterInGameUpdate>(true), "projectile", assets.itemProjectileContainer);
        // [PickUpItem.OnTriggerExit: the item's model leaving the pedestal] every other item of the database its blank model,
        // in its class's category, as these have (the meshes are missing art).
        foreach (var row in Object.FindAnyObjectByType<ResourceManager>().myItemsDatabase)
            foreach (var data in row.myScriptableObjects)
            {
                var item = (ResourcesItem)data.GetType().GetField("myItem").GetValue(data);
                if (assets.ReturnSelectedGameObject(item.itemName, row.itemCategory, assets.myMeshItemsAssets) == null) ItemModel(assets, item.itemName, row.itemCategory);
            }
    }

    static GameObject ItemModel(AssetsManager assets, string name, string category)
    {
        var model = PlayerLoop.CreatePrefab(name);
        model.tag = Tag(TagsList.TagsLists.Projectiles);
        model.AddComponent<BoxCollider>().isTrigger = true;
        model.AddComponent<ProjectileOwner>();
        // [LootRandomInstantiate.SpawnItem: an item the game lays down (IsPushableOnSpawn) can be taken at once; a click on
        // the mesh picks the item up, TriggerCallParent.OnMouseDown]
        model.AddComponent<TriggerCallParent>();
        assets.myMeshItemsAssets.Add(new AssetsManager.gameObjectsAssets { category = category, gameObjects = { model } });
        return model;
    }

    // [UIOptionButtonsManager.OnEnable: in game, Tutorials, Settings and Save hide while the whole team is dead, Load shows
    // once a save exists] the options' buttons: Load, Save and Main Menu (BuildOptionsPanel), and Tutorials and Settings,
    // each opening its panel of the options [UIButtonOpenWindow].
    static void BuildOptionButtons(UIMainWindow window)
    {
        var options = window.option.transform;
        var buttons = options.gameObject.AddComponent<UIOptionButtonsManager>();
        float y = 60;
        foreach (var (field, panel) in new[] { ("buttonTutorial", window.tutorials), ("buttonSettings", window.settings) })
        {
            var button = Drawn(Add<Button>(panel.name + "Button", options), -850, y -= 120).gameObject.AddComponent<UIButtonOpenWindow>(); // below Main Menu
            Set(button, "customWindow", panel);
            Set(buttons, field, button.gameObject);
        }
        foreach (var (field, mode) in new[] { ("buttonLoad", UIButtonSaveGameController.StartGame.LoadGame), ("buttonSave", UIButtonSaveGameController.StartGame.SaveGame) })
        {
            Set(buttons, field, options.GetComponentsInChildren<UIButtonSaveGameController>(true).First(b => b.startGameMode == mode).gameObject);
        }
        Set(buttons, "buttonMainMenu", options.GetComponentInChildren<UIButtonReturnMainMenu>(true).gameObject);
        Drawn(options.GetComponentInChildren<UICloseMenu>(true), 880, 480); // the options' close, in the top right corner
    }

    // [PlayerNPCFireCampAnimation: a member seated at a camp (the menu's, BuildMenuEnvironment) plays one of its camp
    // animations, one a member; its OnEnable deals them out] the NPCs' animation table.
    static void BuildAnimationManager()
    {
        var holder = new GameObject("AnimationManager");
        holder.SetActive(false);
        var animations = holder.AddComponent<AnimationManager>();
        foreach (var type in new[] { AnimationManager.AnimationType.SitIdle, AnimationManager.AnimationType.SitTalk, AnimationManager.AnimationType.SitDrink, AnimationManager.AnimationType.SitEat })
        {
            animations.animationTypes.Add(new AnimationManager.CustomFireCampAnimations { animationType = type });
        }
        holder.SetActive(true);
    }

    // [UICharacterStats: the selected character's attributes, armour class, dodge, resistances and load, drawn while
    // the inventory panel shows, as its canvas's UICanvasCallBack tells it (wired as the inspector wires it)] the
    // character's stats beside the inventory.
    static void BuildCharacterStats()
    {
        var inventory = MainWindowPanel("Inventory");
        var stats = Ui("CharacterStats", inventory).AddComponent<UICharacterStats>();
        foreach (var field in new[] { "strStat", "dextStat", "constStat", "WisdStat", "luckStat", "armorClassStat", "dodgeStat", "fireResistance", "iceResistance", "poisonResistance", "lightResistance" })
            Set(stats, field, Add<TextMeshProUGUI>(field, stats.transform));
        var weight = Ui("Weight", stats.transform);
        Set(stats, "weightTextGroup", weight);
        foreach (var field in new[] { "weightCurrentText", "weightMaxText" }) Set(stats, field, Add<TextMeshProUGUI>(field, weight.transform));
        var shown = CanvasCallBack(inventory);
        PlayerLoop.AddPersistentListener(shown.CanvasIsEnabled, stats, nameof(UICharacterStats.UpdateUIVisibilityState), true);
        PlayerLoop.AddPersistentListener(shown.CanvasIsDisabled, stats, nameof(UICharacterStats.UpdateUIVisibilityState), false);
    }

    // [UICharacterVitals: the selected character's name, class and level, and HP, MP and XP bars with their values,
    // refreshed on a selection, the vitals, XP, stats, inventory and a reload, and when the inventory panel shows, as
    // its canvas's UICanvasCallBack tells it (wired as the inspector wires it)] the vitals beside the stats.
    static void BuildCharacterVitals()
    {
        var inventory = MainWindowPanel("Inventory");
        var vitals = Ui("CharacterVitals", inventory).AddComponent<UICharacterVitals>();
        foreach (var field in new[] { "characterName", "characterProfession", "characterLevel", "textHP", "textMP", "textXP" })
            Set(vitals, field, Add<TextMeshProUGUI>(field, vitals.transform));
        foreach (var field in new[] { "sliderHP", "sliderMP", "sliderXP" }) Set(vitals, field, Ui(field, vitals.transform).AddComponent<Slider>());
        PlayerLoop.AddPersistentListener(CanvasCallBack(inventory).CanvasIsEnabled, vitals, nameof(UICharacterVitals.UpdateUIVisibilityState));
    }

    // The main window's spells panel (P): its canvas's UICanvasCallBack, wired as the inspector wires it, fills its
    // books when it shows [PlayerActivation empties them on a reload]: the spell book [UICreateSpells: its title
    // (UISpellTitle: the no-spell and not-a-caster messages), a title a school of magic (UIToggleSpellCategory) with
    // its list (UISetCategorySpell: an entry a learnt spell, UIAssignSpellTemplate: its name, image and lock), spacers]
    // and the rune book [UICreateRunes: its title (UIRuneTitle: the no-rune message), a title a rune type
    // (UIToggleRuneCategory) with its list (UISetCategoryRune: an entry a found rune, UIAssignRuneTemplate)].
    static void BuildSpellBook()
    {
        var panel = MainWindowPanel("Spells");
        var shown = CanvasCallBack(panel);
        var spacer = PlayerLoop.CreatePrefab("Spacer");
        var spells = Ui("SpellBook", panel).AddComponent<UICreateSpells>();
        shown.CanvasIsEnabled.AddListener(spells.EnableCanvas);
        shown.CanvasIsDisabled.AddListener(spells.DisableCanvas);
        var spellTitle = PlayerLoop.CreatePrefab("SpellTitle").AddComponent<UISpellTitle>();
        foreach (var field in new[] { "spellMessageNotFound", "spellCasterMessageNotAvailable" }) Set(spellTitle, field, Add<TextMeshProUGUI>(field, spellTitle.transform).gameObject);
        var spell = PlayerLoop.CreatePrefab("Spell").AddComponent<UIAssignSpellTemplate>();
        Set(spell, "spellTitle", Localized("Title", spell.transform));
        var spellImage = Add<Image>("Image", spell.transform);
        Set(spell, "spellImage", spellImage);
        Set(HudTooltip(spellImage.gameObject, SpellTooltipPrefab()), "isSpellItem", true);
        Set(spell, "lockedSpellPanel", Ui("Locked", spell.transform));
        Set(spells, "spellTitle", spellTitle.gameObject);
        Set(spells, "spellCategoryTitle", BookCategory<UIToggleSpellCategory, UISetCategorySpell>("SpellCategory", "spellTemplate", spell.gameObject));
        Set(spells, "spacer", spacer);

        var runes = Ui("RuneBook", panel).AddComponent<UICreateRunes>();
        Place(runes.gameObject, 400, 0); // beside the spell book
        shown.CanvasIsEnabled.AddListener(runes.EnableCanvas);
        shown.CanvasIsDisabled.AddListener(runes.DisableCanvas);
        var runeTitle = PlayerLoop.CreatePrefab("RuneTitle").AddComponent<UIRuneTitle>();
        Set(runeTitle, "runeMessageNotFound", Add<TextMeshProUGUI>("runeMessageNotFound", runeTitle.transform).gameObject);
        var rune = PlayerLoop.CreatePrefab("Rune").AddComponent<UIAssignRuneTemplate>();
        Set(rune, "runeTitle", Localized("Title", rune.transform));
        Set(rune, "runeImage", Add<Image>("Image", rune.transform));
        Set(runes, "runeTitle", runeTitle.gameObject);
        Set(runes, "runeCategoryTitle", BookCategory<UIToggleRuneCategory, UISetCategoryRune>("RuneCategory", "runeTemplate", rune.gameObject));
        Set(runes, "spacer", spacer);
    }

    // [UIToolTip on a spell's image (named after the spell by UIAssignSpellTemplate) clones it named after the spell and
    // writes the spell's name in its first text; UITooltipSpells: the description, the image, a line a stat from the
    // stat template (its effect, duration, mana cost and cooldown), the skills it requires and the level to inscribe it,
    // and the runes that cast it, an image tagged UIRuneImage a rune, cloned from the rune prefab] the spell tooltip.
    static GameObject SpellTooltipPrefab()
    {
        var prefab = PlayerLoop.CreatePrefab("SpellTooltip");
        prefab.AddComponent<RectTransform>();
        var set = prefab.AddComponent<UITooltipSpells>();
        Set(set, "titleText", Add<TextMeshProUGUI>("Title", prefab.transform));
        Set(set, "contentText", Add<TextMeshProUGUI>("Description", prefab.transform));
        Set(set, "imageSkill", Add<Image>("Image", prefab.transform));
        var stats = Ui("Stats", prefab.transform).transform;
        var requirements = Ui("Requirements", prefab.transform).transform;
        foreach (var (group, field) in new[] { (stats, "spellStatsText"), (requirements, "prequerisiteText"), (requirements, "prequerisiteInscribeText") })
        {
            var line = Add<TextMeshProUGUI>(field, group);
            line.text = "UNSET UNSET_LEVEL UNSET_LEVELREQ";
            Set(set, field, line);
        }
        Set(set, "runeGroup", Ui("Runes", prefab.transform).transform);
        var rune = PlayerLoop.CreatePrefab("TooltipRune");
        rune.AddComponent<RectTransform>();
        Add<Image>("Image", rune.transform).gameObject.tag = Tag(TagsList.TagsLists.UIRuneImage);
        Set(set, "runePrefab", rune);
        return prefab;
    }

    // A label that the script writes a term into [UIAssignSpellTemplate, UIAssignRuneTemplate, UIToggleSpellCategory,
    // UIToggleRuneCategory], translated [Localize].
    static TextMeshProUGUI Localized(string name, Transform parent)
    {
        var label = Add<TextMeshProUGUI>(name, parent);
        label.gameObject.AddComponent<I2.Loc.Localize>();
        return label;
    }

    // A book's category title [UIToggleSpellCategory or UIToggleRuneCategory: its text, its button and image that open
    // or close it, their blank sprites] and the list it clones beside itself [UISetCategorySpell or UISetCategoryRune:
    // an entry cloned from the entry prefab a spell or rune of the category].
    static GameObject BookCategory<TToggle, TList>(string name, string entryField, GameObject entry) where TToggle : Component where TList : Component
    {
        var title = PlayerLoop.CreatePrefab(name);
        var toggle = title.AddComponent<TToggle>();
        Set(toggle, "title", Localized("Title", title.transform));
        Set(toggle, "expandableButton", title.AddComponent<Button>());
        Set(toggle, "buttonImage", title.AddComponent<Image>());
        BlankArt(toggle);
        var list = PlayerLoop.CreatePrefab(name + "List");
        Set(list.AddComponent<TList>(), entryField, entry);
        Set(toggle, "toggleCategory", list);
        return title;
    }
}
