// The host's part: the MainMenu scene, built in code as the scene holds it (engine scene files are not
// part of the project): the menu's 3D props, its panels and the character creator. One method per group
// of objects, each naming the reader(s) of what it builds. See GameHost.cs.
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class GameHost
{
    static void BuildMainMenu(Scene scene)
    {
        BuildMenuCamera();
        var menu = BuildMenuPanels();
        BuildMenuProps();
        BuildCharacterCreator(menu);
        BuildNewGamePlusProp();
        BuildNewGamePlusTrophy();
        BuildQuitPopup();
        BuildMenuOptionButtons(menu);
        BuildMenuEnvironment();
    }

    // [UIMainMenuNewGame.OnEnable] Camera.main's CameraCinematic zooms to the creator;
    // [CameraCinematic.OnEnable] throws without its centralPoint.
    static void BuildMenuCamera()
    {
        var camera = new GameObject("MenuCamera", typeof(Camera)) { tag = Tag(TagsList.TagsLists.MainCamera) };
        AddPostProcessVolume(camera);
        var cinematic = camera.AddComponent<CameraCinematic>();
        Set(cinematic, "centralPoint", new GameObject("CentralPoint").transform);
    }

    // [UIMainMenu.Update/Open*] the options panel (closed with its UICloseMenu), the save list
    // [OpenSaveGameMenu: UISaveGamePanel], the settings page, the credits and the background.
    static UIMainMenu BuildMenuPanels()
    {
        var canvas = Ui("MainMenuCanvas", null);
        var menu = canvas.AddComponent<UIMainMenu>();
        var options = Ui("Options", canvas.transform);
        CloseButton("Close", options);
        var saveGames = BuildSaveGamePanel("SaveGames", options.transform, null);
        var settings = BuildSettingsPage(options.transform);
        var credits = Ui("Credits", options.transform);
        var background = Ui("Background", canvas.transform);
        background.transform.SetAsFirstSibling(); // behind the options, which are drawn last [UISettingsCloseMenu.Update:24]
        foreach (var panel in new[] { options, saveGames, settings, credits, background }) panel.SetActive(false);
        Set(menu, "options", options);
        Set(menu, "saveGames", saveGames);
        Set(menu, "settings", settings);
        Set(menu, "credits", credits);
        Set(menu, "background", background);
        return menu;
    }

    // The settings page the player uses (SettingsManager writes settings.set only when settings are
    // applied): the graphics page, closed, with the VSync toggle; the Apply / Revert to default buttons
    // of every page; the page's close button [UISettingsCloseMenu: asks to save or discard pending
    // changes first]; the other pages (BuildSettingsMenu).
    static GameObject BuildSettingsPage(Transform parent)
    {
        var settings = Ui("Settings", parent);
        var close = Drawn(Add<Button>("Close", settings.transform), 860, 380).gameObject.AddComponent<UISettingsCloseMenu>();
        close.menuToClose = settings;
        Set(close, "isSettingsMenu", true);
        var graphics = Ui("Graphics", settings.transform);
        graphics.SetActive(false);
        var vsync = Drawn(Ui("VSync", graphics.transform).AddComponent<Toggle>(), 0, 0);
        vsync.gameObject.AddComponent<UISettingsVSync>();
        var confirm = Ui("Confirm", settings.transform).AddComponent<UISettingsConfirm>();
        Set(confirm, "applyButton", Drawn(Ui("Apply", confirm.transform).AddComponent<Button>(), 600, -450));
        Set(confirm, "cancelButton", Drawn(Ui("Cancel", confirm.transform).AddComponent<Button>(), 740, -450));
        BuildSettingsMenu(settings, graphics);
        return settings;
    }

    // The 3D props the player clicks [CustomMouseEvents.OnMouseDown → UIMainMenuSelector.MouseDownEvent],
    // set to take clicks on the menu (ignoreMouseClickOnLoad off: the menu is no loaded level); side by side before
    // the menu camera, each clicked on its collider through it.
    static void BuildMenuProps()
    {
        float x = -3;
        foreach (UIMainMenuSelector.MenuType type in new[] { UIMainMenuSelector.MenuType.Options, UIMainMenuSelector.MenuType.GameSettings,
                     UIMainMenuSelector.MenuType.ResumeGame, UIMainMenuSelector.MenuType.CreateNewGame })
        {
            var prop = new GameObject("Prop" + type);
            prop.transform.position = new Vector3(x, 0, 6);
            x += 2;
            prop.AddComponent<BoxCollider>();
            var selector = prop.AddComponent<UIMainMenuSelector>();
            selector.menuType = type;
            var mouse = prop.AddComponent<CustomMouseEvents>();
            Set(mouse, "ignoreMouseClickOnLoad", false);
            mouse.onMouseDownEvent.AddListener(selector.MouseDownEvent);
        }
    }

    // The character creator [UIMainMenuNewGame.custoScreen, shown once the camera has zoomed in]: the
    // steps UIButtonsCustomization walks through with Back / Next / Start Game (appearance; class and
    // abilities [UICharacterSelectProfession, UICharacterPointsManager]; traits [UICharacterTraitManager]),
    // the name field over every step, the portrait camera, and the Start Game gate [UICharacterEnableStartGameButton].
    static void BuildCharacterCreator(UIMainMenu menu)
    {
        var newGame = menu.gameObject.AddComponent<UIMainMenuNewGame>();
        var creator = Ui("CharacterCreator", menu.transform);
        creator.transform.SetAsFirstSibling(); // behind the options, which are drawn last [UISettingsCloseMenu.Update:24]
        creator.SetActive(false);
        Set(newGame, "custoScreen", creator);

        var appearance = Ui("Appearance", creator.transform);
        BuildAppearanceRows(appearance);
        var stats = Ui("Stats", creator.transform);
        var profession = stats.AddComponent<UICharacterSelectProfession>();
        // On the screen's left: the class row at the top, the ability rows below it (BuildPointRows), the points and
        // vitals in a column at their right.
        Set(profession, "previous", Drawn(Ui("PreviousClass", stats.transform).AddComponent<Button>(), -730, 330));
        Set(profession, "next", Drawn(Ui("NextClass", stats.transform).AddComponent<Button>(), -510, 330));
        Set(profession, "text", Drawn(Ui("ClassName", stats.transform).AddComponent<TextMeshProUGUI>(), -620, 330));
        Set(profession, "professionGroupName", Ui("ClassDesc", stats.transform));
        var name = Drawn(Ui("Name", creator.transform).AddComponent<TMP_InputField>(), -60, 440); // at the top [UICharacterValidateStartGame finds it on the last step]
        name.gameObject.tag = Tag(TagsList.TagsLists.PlayerNameCreateGame);
        var points = Ui("Points", stats.transform).AddComponent<UICharacterPointsManager>();
        float y = 430;
        foreach (var field in new[] { "textPoints", "hpText", "mpText", "weightText" })
        {
            Set(points, field, Drawn(Ui(field, points.transform).AddComponent<TextMeshProUGUI>(), -280, y -= 100));
        }
        Set(points, "resistances", new[] { Drawn(Ui("Resistance", points.transform).AddComponent<TextMeshProUGUI>(), -280, y - 100) });
        Set(points, "randomStatsButton", Drawn(Ui("RandomStats", points.transform).AddComponent<Button>(), 300, 200));
        Set(points, "uICharacterSelectProfession", profession);
        Set(points, "characterNameText", name);
        BuildPointRows(points);
        var traits = Ui("Traits", creator.transform);
        var traitManager = traits.AddComponent<UICharacterTraitManager>();
        Set(traitManager, "addTraitButton", Drawn(Ui("AddTrait", traits.transform).AddComponent<Button>(), -500, 330)); // right of the counter
        Set(traitManager, "randomTraitButton", Drawn(Ui("RandomTraits", traits.transform).AddComponent<Button>(), -380, 330));
        BuildTraitRows(traitManager, menu);

        var buttons = creator.AddComponent<UIButtonsCustomization>();
        Set(buttons, "uICharacterRotate", Object.FindAnyObjectByType<UICharacterRotate>());
        Set(buttons, "characterPanels", new[] { appearance, stats, traits });
        Set(buttons, "buttonBack", Ui("Back", creator.transform));
        Set(buttons, "buttonNext", Ui("Next", creator.transform));
        var start = Ui("StartGame", creator.transform);
        Set(buttons, "buttonStartGame", start);
        foreach (var button in new[] { "buttonBack", "buttonNext", "buttonStartGame" })
        {
            Get<GameObject>(buttons, button).AddComponent<Button>();
        }
        Drawn(Get<GameObject>(buttons, "buttonBack").transform, -700, -450); // in the screen's bottom corners, Start Game at Next's right
        Drawn(Get<GameObject>(buttons, "buttonNext").transform, 560, -450);
        // [UIButtonsCustomization.SetCaptureCharacterPortrait] the portrait camera, off until Start Game,
        // renders the character into its texture [CapturePNG.OnPostRender].
        var portraitCamera = new GameObject("PortraitCamera", typeof(Camera));
        portraitCamera.transform.SetParent(creator.transform, false);
        portraitCamera.SetActive(false);
        var capture = portraitCamera.AddComponent<CapturePNG>();
        capture.rt = new RenderTexture(256, 256, 24);
        portraitCamera.GetComponent<Camera>().targetTexture = capture.rt;
        Set(buttons, "capturePNG", capture);
        BuildCaptureTools(creator.transform);
        var gate = start.AddComponent<UICharacterEnableStartGameButton>();
        Set(gate, "Button", start.GetComponent<Button>());
        Set(gate, "nameField", name);
        Set(gate, "tooltipInfo", HudTooltip(start, BuildCreatorHelpers(name, start)));
    }

    // The name's random button [PlayerNameGenerator.GenerateCharacterName on its click, as the inspector wires it: a
    // prefix and a suffix drawn at random in the name field], and the tooltip the Start Game gate shows while the button
    // is off, returned [UIToolTip clones it named after the button and writes its title; UICharacterValidateStartGame: what
    // is missing, the name (the field tagged PlayerNameCreateGame), ability points or balanced traits].
    static GameObject BuildCreatorHelpers(TMP_InputField name, GameObject start)
    {
        var random = Drawn(Ui("RandomName", name.transform.parent).AddComponent<Button>(), 60, 440); // beside the name
        var generator = random.gameObject.AddComponent<PlayerNameGenerator>();
        Set(generator, "inputField", name);
        PlayerLoop.AddPersistentListener(random.onClick, generator, nameof(PlayerNameGenerator.GenerateCharacterName));
        var tooltip = PlayerLoop.CreatePrefab("StartGameTooltip");
        tooltip.AddComponent<RectTransform>();
        Add<TextMeshProUGUI>("Title", tooltip.transform);
        Set(tooltip.AddComponent<UICharacterValidateStartGame>(), "description", Add<TextMeshProUGUI>("Description", tooltip.transform));
        start.AddComponent<Image>();
        Place(start, 700, -450); // in the screen's bottom right corner
        return tooltip;
    }

    // The creator's trait step [UICharacterTraitManager.AddTrait, RandomizeTraits, UpdateSelectedTraits]: the
    // balance counter, the marker rows are inserted above and the row prefab [UICharacterTraitSelection:
    // "-" removes it, its Start opens the trait popup under the canvas tagged Canvas, which is the menu's];
    // the popup prefab [UICharacterTraitSelection.SelectTrait: UIPopupSetPosition, at the row's right by its
    // offset, one UITraitList for the traits and one for the afflictions side by side, each cloning its entry one
    // below the other: UICharacterTraitUpdate's button, the name, the "owned" image].
    static void BuildTraitRows(UICharacterTraitManager traitManager, UIMainMenu menu)
    {
        RootCanvas(menu.gameObject);
        menu.gameObject.AddComponent<GraphicRaycaster>(); // the menu's graphics take the pointer
        menu.gameObject.tag = Tag(TagsList.TagsLists.Canvas);
        Set(traitManager, "counterTrait", Drawn(Ui("Counter", traitManager.transform).AddComponent<TextMeshProUGUI>(), -620, 330));
        var rows = Ui("Rows", traitManager.transform); // below the counter, one below the other
        Place(rows, -620, 230);
        rows.AddComponent<VerticalLayoutGroup>();
        Set(traitManager, "insertTraitAboveTr", Ui("InsertAbove", rows.transform).transform);

        var entry = PlayerLoop.CreatePrefab("TraitEntry");
        entry.AddComponent<UICharacterTraitUpdate>();
        entry.AddComponent<Image>(); // its button's graphic
        Add<TextMeshProUGUI>("Name", entry.transform);
        Add<Image>("Owned", entry.transform);
        var popup = PlayerLoop.CreatePrefab("TraitPopup");
        Set(popup.AddComponent<UIPopupSetPosition>(), "offset", new Vector3(450, 0, 0));
        popup.AddComponent<HorizontalLayoutGroup>();
        foreach (bool afflictions in new[] { false, true })
        {
            var list = Add<UITraitList>(afflictions ? "Afflictions" : "Traits", popup.transform);
            FittedColumn(list.gameObject);
            Set(list, "traitTemplate", entry);
            Set(list, "isTraitAffliction", afflictions);
        }

        var row = PlayerLoop.CreatePrefab("TraitRow");
        row.AddComponent<HorizontalLayoutGroup>(); // its buttons and texts side by side
        var selection = row.AddComponent<UICharacterTraitSelection>();
        Set(selection, "minusButton", Drawn(Add<Button>("Minus", row.transform), 0, 0));
        Set(selection, "addTraitButton", Drawn(Add<Button>("Pick", row.transform), 0, 0));
        Set(selection, "defaultText", Add<TextMeshProUGUI>("Default", row.transform));
        Set(selection, "traitName", Add<TextMeshProUGUI>("TraitName", row.transform));
        Set(selection, "traitWindowPopup", popup);
        Set(traitManager, "traitTemplate", row);
    }

    // The settings menu [UISettingsMenu.Awake finds the unassigned-key warning and the save-or-discard
    // popup by tag, and a UISettingsButton per category, whose click shows its section or, with changes
    // pending, the popup (Save / Ignore: UISettingsWarningWindow); UIMainMenu.OpenSettingsMenu opens the
    // Game section]. Each section records its category when shown [UISettingsRefreshSection], which Apply
    // and Revert to default read.
    static void BuildSettingsMenu(GameObject settings, GameObject graphics)
    {
        var keyWarning = Ui("KeyWarning", settings.transform);
        keyWarning.tag = Tag(TagsList.TagsLists.KeyWarningUnassigned);
        var confirmChange = Ui("ConfirmSettingsChange", settings.transform);
        confirmChange.tag = Tag(TagsList.TagsLists.ConfirmSettingsChange);
        var popup = Ui("Popup", confirmChange.transform);
        popup.AddComponent<UIPopupSetPosition>();
        popup.SetActive(false);
        var window = popup.AddComponent<UISettingsWarningWindow>();
        Set(window, "saveButton", Drawn(Add<Button>("Save", popup.transform), -60, 0));
        Set(window, "ignoreButton", Drawn(Add<Button>("Ignore", popup.transform), 60, 0));

        BuildGraphicsSettings(graphics.transform);
        var sections = new[]
        {
            (SettingsManager.SettingCategory.Game, BuildGameSettings(settings.transform)),
            (SettingsManager.SettingCategory.Graphics, graphics),
            (SettingsManager.SettingCategory.Audio, BuildAudioSettings(settings.transform)),
            (SettingsManager.SettingCategory.Keys, BuildKeySettings(settings.transform)),
            (SettingsManager.SettingCategory.Language, BuildLanguageSettings(settings.transform)),
        };
        float x = -600;
        foreach (var (category, section) in sections)
        {
            section.SetActive(section == sections[0].Item2); // the page opens on its first section [UISettingsMenu: currentSelectedSettingsSection 0]
            section.AddComponent<UISettingsRefreshSection>().settings = category;
            Place(section, 0, 350); // its rows one below the other, from the top of the screen
            if (!section.TryGetComponent(out LayoutGroup _)) section.AddComponent<VerticalLayoutGroup>();
            var button = Drawn(Add<Button>(category + "Button", settings.transform), x += 120, 460).gameObject.AddComponent<UISettingsButton>();
            button.settings = category;
            Set(button, "settingsSection", section);
        }
        confirmChange.transform.SetAsLastSibling(); // drawn over the sections
        BuildSettingsRows(settings, graphics);
        settings.AddComponent<UISettingsMenu>();
    }

    // An arrow picker [UISettingsSelect: previous / next step through its values, SetText shows one].
    static T Picker<T>(string name, Transform parent) where T : UISettingsSelect
    {
        var picker = Ui(name, parent).AddComponent<T>();
        picker.previous = Drawn(Ui("Previous", picker.transform).AddComponent<Button>(), -110, 0); // either side of the value
        picker.next = Drawn(Ui("Next", picker.transform).AddComponent<Button>(), 110, 0);
        picker.text = Ui("Value", picker.transform).AddComponent<TextMeshProUGUI>();
        return picker;
    }

    // [SettingsManager.RevertToDefaultSettings(Graphics) finds each of them] the graphics pickers and the
    // ambient occlusion toggle, beside VSync.
    static void BuildGraphicsSettings(Transform graphics)
    {
        Picker<UISettingsResolution>("Resolution", graphics);
        Picker<UISettingsDisplayMode>("DisplayMode", graphics);
        Picker<UISettingsShadowQuality>("ShadowQuality", graphics);
        Picker<UISettingsShadowDistance>("ShadowDistance", graphics);
        Picker<UISettingsRenderingDetails>("RenderingDetails", graphics);
        Picker<UISettingsAntiAliasing>("AntiAliasing", graphics);
        var ssao = Drawn(Ui("SSAO", graphics).AddComponent<Toggle>(), 0, 0);
        ssao.gameObject.AddComponent<UISettingsSSAO>();
    }

    // [UISettingsGame] the difficulty picker (Nightmare only once the game is completed) and the camera,
    // map and tooltip toggles.
    static GameObject BuildGameSettings(Transform settings)
    {
        var game = Picker<UISettingsGame>("Game", settings);
        foreach (var toggle in new[] { "cameraHorizontal", "cameraVertical", "disableMap", "disableTooltip" })
        {
            Set(game, toggle, Drawn(Ui(toggle, game.transform).AddComponent<Toggle>(), 0, 0));
        }
        return game.gameObject;
    }

    // [UISettingsAudio] a volume slider a channel, each setting its mixer as it moves
    // [UIAudioSliderUpdate.SliderValueChange, on the slider's change]: master, UI, ambiance, music.
    static GameObject BuildAudioSettings(Transform settings)
    {
        var audio = Ui("Audio", settings);
        audio.AddComponent<UISettingsAudio>();
        foreach (var channel in new[] { "Master", "UI", "Ambiance", "Music" })
        {
            var slider = Ui(channel, audio.transform).AddComponent<Slider>();
            var update = slider.gameObject.AddComponent<UIAudioSliderUpdate>();
            update.isUI = channel == "UI";
            update.isAmbiant = channel == "Ambiance";
            update.isMusic = channel == "Music";
            PlayerLoop.AddPersistentListener(slider.onValueChanged, update, nameof(UIAudioSliderUpdate.SliderValueChange));
        }
        return audio;
    }

    // [UISettingsKeys.Start] a row a shortcut, cloned from the row prefab: the action's name, its key and
    // the field that takes a new key [UISettingsKeySet: selecting the field starts the capture (OnClick),
    // the key pressed fills it (OnGUI) and its change records it (OnValueChanged); leaving it restores the
    // key (OnDeselect)].
    static GameObject BuildKeySettings(Transform settings)
    {
        var keys = Ui("Keys", settings).AddComponent<UISettingsKeys>();
        Rows(keys.gameObject, 6); // the rows in a grid that the screen holds
        var row = PlayerLoop.CreatePrefab("KeyRow");
        row.AddComponent<RectTransform>();
        var keySet = row.AddComponent<UISettingsKeySet>();
        var action = Add<TextMeshProUGUI>("Action", row.transform);
        var key = Add<TextMeshProUGUI>("Key", row.transform);
        action.raycastTarget = key.raycastTarget = false; // under the field, which takes the pointer
        Set(keySet, "keyText", action);
        Set(keySet, "playerKeyText", key);
        var field = Add<Image>("Field", row.transform).gameObject.AddComponent<TMP_InputField>(); // over the row's texts
        Set(keySet, "inputField", field);
        PlayerLoop.AddPersistentListener(field.onSelect, keySet, nameof(UISettingsKeySet.OnClick));
        PlayerLoop.AddPersistentListener(field.onValueChanged, keySet, nameof(UISettingsKeySet.OnValueChanged));
        PlayerLoop.AddPersistentListener(field.onDeselect, keySet, nameof(UISettingsKeySet.OnDeselect));
        Set(keys, "keyTemplate", row);
        return keys.gameObject;
    }

    // The language section, its row the language picker [UILanguageSelection], showing each language's own name;
    // [UISettingsLanguage: outside the main menu its CanvasGroup fades and locks the row and its overlay covers it] the row's lock.
    static GameObject BuildLanguageSettings(Transform settings)
    {
        var section = Ui("Language", settings);
        var row = Picker<UILanguageSelection>("LanguageRow", section.transform).gameObject;
        var language = row.AddComponent<UISettingsLanguage>();
        Set(language, "languageCanvas", row.GetComponent<CanvasGroup>());
        Set(language, "languageOverlayPanel", Ui("Overlay", row.transform));
        return section;
    }

    // The New Game+ prop [UISettingsNewGamePlus: shown, with its collider on, only when the last save
    // played finished the game; its click starts that save's New Game+ (StartNewGamePlus)], with its art
    // and the resume art it replaces; above the resume prop, before the menu camera.
    static void BuildNewGamePlusProp()
    {
        var prop = new GameObject("PropNewGamePlus");
        prop.transform.position = new Vector3(1, 1.5f, 6);
        prop.AddComponent<BoxCollider>();
        var newGamePlus = prop.AddComponent<UISettingsNewGamePlus>();
        Set(newGamePlus, "newGamePlusAssets", new System.Collections.Generic.List<GameObject> { new GameObject("NewGamePlusArt") });
        Set(newGamePlus, "regularResumeGameAssets", new GameObject("ResumeArt"));
        var mouse = prop.AddComponent<CustomMouseEvents>();
        Set(mouse, "ignoreMouseClickOnLoad", false);
        mouse.onMouseDownEvent.AddListener(newGamePlus.StartNewGamePlus);
    }

    // [NewGamePlusTrophy.OnEnable: a trophy a New Game+ cycle of the last save played, the boss's on the first row
    // and its extra heads on the rows below] the trophy shelf beside the New Game+ prop, with its blank trophy and
    // head prefabs.
    static void BuildNewGamePlusTrophy()
    {
        var shelf = new GameObject("NewGamePlusTrophy");
        shelf.SetActive(false);
        shelf.transform.position = new Vector3(2, 1.5f, 6);
        var trophies = shelf.AddComponent<NewGamePlusTrophy>();
        Set(trophies, "isTrophyEnabled", true);
        Set(trophies, "bossFightTrophy", PlayerLoop.CreatePrefab("BossFightTrophy"));
        Set(trophies, "bossFightExtraHead", PlayerLoop.CreatePrefab("BossFightExtraHead"));
        shelf.SetActive(true);
    }

    // The creator's capture buttons for developers, on the menu camera's CapturePNG (not the one used for
    // portraits), as the inspector wires them: Screenshot [CapturePNG.CaptureScreenShot: the screen into
    // the save folder's portrait.png] and Capture [CapturePNGTrigger.CapturePNG(the name typed beside it):
    // the debug sprites folder].
    static void BuildCaptureTools(Transform creator)
    {
        var capture = Object.FindAnyObjectByType<CameraCinematic>().gameObject.AddComponent<CapturePNG>();
        capture.isUsedForNPCPortrait = false;
        Drawn(Ui("Screenshot", creator).AddComponent<Button>(), -840, 460).onClick.AddListener(capture.CaptureScreenShot); // in the top left corner
        var trigger = Ui("Capture", creator).AddComponent<CapturePNGTrigger>();
        Place(trigger.gameObject, -720, 460);
        Set(trigger, "capturePNG", capture);
        var spriteName = Ui("SpriteName", trigger.transform).AddComponent<TextMeshProUGUI>();
        trigger.gameObject.AddComponent<Button>().onClick.AddListener(() => trigger.CapturePNG(spriteName));
    }

    // The creator's appearance step [UICharacterCustomization: its rows' picks and colours, committed to
    // PlayerManager.CharacterCustoTmp when the step hides]: the race and gender row [UICharacterSelectRace: shows
    // one body of the character model, the other rows then reload from it] and a row a part [UICharacterSelect*:
    // previous / next step through the children of the part's group, found by its tag in this scene], over the
    // character model built from AssetsManager's character prefabs; the colours (BuildColorPicker).
    static void BuildAppearanceRows(GameObject appearance)
    {
        appearance.AddComponent<UICharacterCustomization>();
        var assets = Object.FindAnyObjectByType<AssetsManager>();
        assets.myCharactersAssets = new System.Collections.Generic.List<GameObject> { CharacterPartsPrefab("Male"), CharacterPartsPrefab("Female") };
        var model = new GameObject("CharacterModel");
        BuildCharacterRotate(model.transform);
        var races = assets.myCharactersAssets.ConvertAll(prefab => Object.Instantiate(prefab, model.transform));
        races[1].SetActive(false);
        races[1].transform.SetAsFirstSibling(); // [UICharacterSelectRace.Enable, isOnUIDebugTool: Female before Male among the model's children]
        Set(Picker<UICharacterSelectRace>("Race", appearance.transform), "allRaces", races);
        var rows = appearance.transform;
        Picker<UICharacterSelectHair>("Hair", rows);
        Picker<UICharacterSelectHead>("Head", rows);
        Picker<UICharacterSelectEyes>("Eyes", rows);
        Picker<UICharacterSelectEars>("Ears", rows);
        Picker<UICharacterSelectEyeBrows>("EyeBrows", rows);
        Picker<UICharacterSelectFacialHair>("FacialHair", rows);
        Picker<UICharacterSelectHelmet>("Helmet", rows);
        Picker<UICharacterSelectHeadCoverHair>("HeadCoverHair", rows);
        Picker<UICharacterSelectHeadCoverHelmet>("HeadCoverHelmet", rows);
        Picker<UICharacterSelectHeadCoverNoFacialHair>("HeadCoverNoFacialHair", rows);
        Picker<UICharacterSelectHeadCoverNoHair>("HeadCoverNoHair", rows);
        Picker<UICharacterSelectChest>("Chest", rows);
        Picker<UICharacterSelectTrousers>("Trousers", rows);
        Picker<UICharacterSelectBoots>("Boots", rows);
        Picker<UICharacterSelectBracers>("Bracers", rows);
        Picker<UICharacterSelectGloves>("Gloves", rows);
        Picker<UICharacterSelectShoulders>("Shoulders", rows);
        Picker<UICharacterSelectBodyPaint>("BodyPaint", rows);
        // the rows in columns of seven from the screen's left [a VerticalLayoutGroup each]
        var pickers = appearance.GetComponentsInChildren<UISettingsSelect>(true);
        for (int i = 0; i < pickers.Length; i++)
        {
            if (i % 7 == 0)
            {
                rows = Ui("Rows", appearance.transform).transform;
                Place(rows.gameObject, -620 + 340 * (i / 7), 330);
                rows.gameObject.AddComponent<VerticalLayoutGroup>();
            }
            pickers[i].transform.SetParent(rows, false);
        }
        BuildColorPicker(appearance, model);
    }

    // [UICharacterRotate: in the creator, holding the left button over its collider and dragging turns the model; the
    // creator's steps reset it when the character is made, UIButtonsCustomization.cs:153] the model and the collider
    // around it before the menu camera's creator view (CameraCinematic.cameraEndPos, looking ahead).
    static void BuildCharacterRotate(Transform model)
    {
        model.position = new Vector3(11.5f, -1.3f, 2.5f);
        var rotate = Add<UICharacterRotate>("CharacterRotate");
        rotate.transform.position = model.position + Vector3.up;
        rotate.gameObject.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
        rotate._pivot = model;
    }

    // [AssetsManager.myCharactersAssets] a body of the character model (blank parts), tagged by its sex [the debug
    // tools' UICharacterSelectRace finds it by the tag]: its renderer, whose material the colours set, and a group a
    // part, tagged for its row, with two blank parts to choose from.
    static GameObject CharacterPartsPrefab(string sex)
    {
        var race = PlayerLoop.CreatePrefab("Chr_" + sex);
        race.tag = Tag(sex == "Male" ? TagsList.TagsLists.MaleCharacter : TagsList.TagsLists.FemaleCharacter);
        Add<SkinnedMeshRenderer>("Body", race.transform).sharedMaterial = new Material(Shader.Find("Standard"));
        foreach (var part in new[] { TagsList.TagsLists.Hairs, TagsList.TagsLists.Heads, TagsList.TagsLists.Eyes, TagsList.TagsLists.Ears,
                     TagsList.TagsLists.EyeBrows, TagsList.TagsLists.FacialHairs, TagsList.TagsLists.Helmet, TagsList.TagsLists.HeadCoverHair,
                     TagsList.TagsLists.HeadCoverHelmet, TagsList.TagsLists.HeadCoverNoFacialHair, TagsList.TagsLists.HeadCoverNoHair,
                     TagsList.TagsLists.Chest, TagsList.TagsLists.Trousers, TagsList.TagsLists.BootsRight, TagsList.TagsLists.BootsLeft,
                     TagsList.TagsLists.BracersRight, TagsList.TagsLists.BracersLeft, TagsList.TagsLists.GlovesRight, TagsList.TagsLists.GlovesLeft,
                     TagsList.TagsLists.ShouldersRight, TagsList.TagsLists.ShouldersLeft, TagsList.TagsLists.BodyPaint })
        {
            var group = Child(part.ToString(), race.transform);
            group.tag = Tag(part);
            for (int i = 0; i < 2; i++) Child($"Chr_{part}_{sex}_0{i}", group.transform);
        }
        return race;
    }

    // The appearance step's colours: a swatch a part the commit colours [UICharacterColorCustomization: its button
    // opens the picker seeded with its colour, which it then follows; its child image shows the colour; it colours
    // the character model's renderers], and the picker [colorPickerGO: CUIColorPicker and, in it, the preset
    // colours, UICharacterColorPicker: a click sets the picker to the colour of its first child's image, which
    // UICharacterCustomizationRandomize reads too], hidden until a swatch's click shows it; [UIMainMenuCloseCustomization,
    // on the creator: Escape leaves the creator and hides the picker, with its button's sound (UIButtonPlayAudio)].
    static void BuildColorPicker(GameObject appearance, GameObject model)
    {
        var picker = Ui("ColorPicker", appearance.transform);
        var colorPicker = picker.AddComponent<CUIColorPicker>();
        picker.SetActive(false);
        Place(picker, 600, 330); // at the screen's right, its presets, result, saved colour and Save one below the other
        picker.AddComponent<VerticalLayoutGroup>();
        var close = appearance.transform.parent.gameObject.AddComponent<UIMainMenuCloseCustomization>();
        Set(close, "colorPicker", picker);
        Set(close, "uIButtonPlayAudio", close.gameObject.AddComponent<UIButtonPlayAudio>());
        var presets = new[] { Color.black, new Color(1f, 0.5f, 0f) };
        for (int i = 0; i < presets.Length; i++)
        {
            var preset = Ui("Color" + i, picker.transform);
            Add<Image>("Color", preset.transform).color = presets[i]; // its graphic [UICharacterColorPicker reads its first child image's colour]
            preset.AddComponent<Button>();
            Set(preset.AddComponent<UICharacterColorPicker>(), "cUIColorPicker", colorPicker);
        }
        BuildColorPresets(colorPicker);
        float y = 430; // in a column left of the picker
        foreach (var section in new[] { PlayerManager.PlayerBodyType.Hair, PlayerManager.PlayerBodyType.Beard, PlayerManager.PlayerBodyType.Eyes,
                     PlayerManager.PlayerBodyType.EyeBrows, PlayerManager.PlayerBodyType.Ears, PlayerManager.PlayerBodyType.Head, PlayerManager.PlayerBodyType.BodyPaint })
        {
            var swatch = Drawn(Ui(section + "Color", appearance.transform).AddComponent<Button>(), 430, y -= 100).gameObject;
            Add<Image>("Swatch", swatch.transform);
            var colors = swatch.AddComponent<UICharacterColorCustomization>();
            colors.colorSection = section;
            Set(colors, "character", model);
            Set(colors, "colorPickerGO", picker);
        }
    }

    // The picker's saved colour: the colour the picker shows [CUIColorPicker's result image], which a preset's click writes
    // too [UICharacterColorPickerSaveColor: its first child image's colour into that image], the Save button that copies
    // it into the saved swatch [UICharacterColorPickerAssignColor], and the saved swatch, a preset of its own
    // [UICharacterColorPicker: a click sets the picker to its image's colour at the time].
    static void BuildColorPresets(CUIColorPicker colorPicker)
    {
        var picked = Add<Image>("Picked", colorPicker.transform);
        Set(colorPicker, "result", picked);
        var saved = Ui("Saved", colorPicker.transform);
        saved.AddComponent<Button>();
        var savedColor = Add<Image>("Color", saved.transform);
        var savedPreset = saved.AddComponent<UICharacterColorPicker>();
        Set(savedPreset, "cUIColorPicker", colorPicker);
        Set(savedPreset, "imageColorReference", savedColor);
        var save = Drawn(Ui("Save", colorPicker.transform).AddComponent<Button>(), 0, 0).gameObject;
        var assign = save.AddComponent<UICharacterColorPickerAssignColor>();
        Set(assign, "myImageColorReference", picked);
        Set(assign, "myImageColorToSave", savedColor);
        foreach (var preset in colorPicker.GetComponentsInChildren<UICharacterColorPicker>(true))
        {
            if (preset != savedPreset) Set(preset.gameObject.AddComponent<UICharacterColorPickerSaveColor>(), "myImageColorToSave", picked);
        }
    }

    // The Stats step's ability rows, under UICharacterPointsManager [UICharacterDistributePoints: "-" and "+" move a
    // point between the ability and the pool, down to the class's minimum; the roll sets them].
    static void BuildPointRows(UICharacterPointsManager points)
    {
        float y = 330; // below the class row, "-" and "+" either side of the value
        foreach (var ability in new[] { ResourcesEnum.AbilityType.Strength, ResourcesEnum.AbilityType.Dexterity, ResourcesEnum.AbilityType.Constitution,
                     ResourcesEnum.AbilityType.Wisdom, ResourcesEnum.AbilityType.Luck })
        {
            var row = Ui(ability.ToString(), points.transform).AddComponent<UICharacterDistributePoints>();
            Place(row.gameObject, -620, y -= 100);
            row.characterPointType = ability;
            Set(row, "buttonMinus", Drawn(Add<Button>("Minus", row.transform), -110, 0));
            Set(row, "buttonPlus", Drawn(Add<Button>("Plus", row.transform), 110, 0));
            Set(row, "textPoint", Add<TextMeshProUGUI>("Value", row.transform));
        }
    }

    // The options' buttons [UIOptionButtonsManager.OnEnable: on the menu, Load once a save exists, New Game once the
    // newest save's environment is shown (UIMainMenuEnvManager), Tutorials clickable once a tutorial is seen], wired as
    // the scene wires them: Load opens the save list [UIMainMenu.OpenSaveGameMenu], New Game sets the menu up for a new
    // character [UIButtonSaveGameController StartNewGame], Tutorials the list of the tutorials seen (BuildTutorialMenu),
    // Settings the settings [UIMainMenu.OpenSettingsMenu], Credits the credits [UIButtonOpenWindow]; in a column on the
    // screen's left, the options' close button in the top right corner.
    static void BuildMenuOptionButtons(UIMainMenu menu)
    {
        var options = Get<GameObject>(menu, "options").transform;
        var buttons = options.gameObject.AddComponent<UIOptionButtonsManager>();
        Drawn(options.GetComponentInChildren<UICloseMenu>(true), 880, 480);
        var load = Drawn(Add<Button>("Load", options), -850, 300);
        PlayerLoop.AddPersistentListener(load.onClick, menu, nameof(UIMainMenu.OpenSaveGameMenu));
        var newGame = Drawn(Add<Button>("NewGame", options), -850, 180).gameObject.AddComponent<UIButtonSaveGameController>();
        newGame.startGameMode = UIButtonSaveGameController.StartGame.StartNewGame;
        var tutorials = Ui("Tutorials", options);
        tutorials.SetActive(false);
        BuildTutorialMenu(tutorials);
        var tutorial = Drawn(Add<Button>("TutorialsButton", options), -850, 60).gameObject.AddComponent<UIButtonOpenWindow>();
        Set(tutorial, "customWindow", tutorials);
        var settings = Drawn(Add<Button>("SettingsButton", options), -850, -60);
        PlayerLoop.AddPersistentListener(settings.onClick, menu, nameof(UIMainMenu.OpenSettingsMenu));
        var credits = Drawn(Add<Button>("CreditsButton", options), -850, -180).gameObject.AddComponent<UIButtonOpenWindow>();
        Set(credits, "customWindow", Get<GameObject>(menu, "credits"));
        Set(buttons, "buttonLoad", load.gameObject);
        Set(buttons, "buttonCreateNewGame", newGame.gameObject);
        Set(buttons, "buttonTutorial", tutorial.gameObject);
        Set(buttons, "buttonSettings", settings.gameObject);
        Set(buttons, "buttonCredits", credits.gameObject);
    }

    // [UIMainMenuEnvManager.Start: with no save, the StartNewGame environment (the character creation's); else the
    // environment of the newest save's area (UIMainMenuEnvSelection, by the areas it lists) and that save's team seated at
    // its camp, one seat a member in order (PlayerCustomizationFireCamp: the member's look, through Player3DCustomization
    // over its blank part containers, and its camp animation, PlayerNPCFireCampAnimation on its animator)] the menu's
    // environments: every area but None in the group of its place (the rifts' and nightmares', the mountains', the castle's
    // with its lands around, and the prison's with the underground, the developers' scenes too).
    static void BuildMenuEnvironment()
    {
        var environment = Add<UIMainMenuEnvManager>("MainMenuEnvironment");
        var places = new[] { ("Rifts", "Rift|Nightmare"), ("Mountains", "Mountain|Snow|BurntLand"), ("Castle", "Castle|Swamp|Beach|Cemetery|Crypt|Catacombs"), ("Prison", "") };
        var groups = new System.Collections.Generic.Dictionary<string, UIMainMenuEnvSelection>();
        foreach (var area in System.Enum.GetValues<AreaLocation.AreaLocationName>())
        {
            if (area == AreaLocation.AreaLocationName.None) continue;
            string name = area == AreaLocation.AreaLocationName.StartNewGame ? area.ToString()
                : System.Array.Find(places, place => System.Text.RegularExpressions.Regex.IsMatch(area.ToString(), place.Item2)).Item1;
            if (!groups.TryGetValue(name, out var group))
            {
                group = groups[name] = Add<UIMainMenuEnvSelection>(name, environment.transform);
                group.mainAreaName = name;
            }
            group.AreaLocationNames.Add(area);
        }
        var party = Child("Party", environment.transform);
        Set(environment, "defaultCharacterSetup", party);
        for (int i = 0; i < 4; i++)
        {
            var seat = Add<PlayerCustomizationFireCamp>("Seat" + i, party.transform);
            // The member's model, hidden until a member takes the seat [PlayerCustomizationFireCamp.EnableCharacterSetup]
            var character = Add<MeshRenderer>("Character", seat.transform).gameObject;
            character.SetActive(false);
            Set(seat, "character", character);
            Set(seat.GetComponent<UICharacterColorCustomization>(), "character", character);
            CharacterPartContainers(seat.GetComponent<Player3DCustomization>(), character);
            character.AddComponent<Animator>();
            Set(character.AddComponent<PlayerNPCFireCampAnimation>(), "npcIndex", i);
        }
    }

    // [UISettingsDifficulty.OnEnable: outside the main menu the Game page's difficulty row is faded, locked and covered by
    // its overlay; UISettingsDifficultyUpdate: the art of the difficulty shown, one a difficulty] the difficulty row around
    // the Game page's arrows; [UISettingsScreen: the display picker, each display named by DisplayDevice through Windows'
    // user32.dll, so built where that runs] the graphics page's screen; [UILanguageWarningMessage: a language outside the
    // official ones shows its warning once, its button locked for a moment] the language warning.
    static void BuildSettingsRows(GameObject settings, GameObject graphics)
    {
        var game = settings.GetComponentInChildren<UISettingsGame>(true);
        var row = Ui("Difficulty", game.transform);
        foreach (var part in new Component[] { game.previous, game.next, game.text }) part.transform.SetParent(row.transform, false);
        var difficulty = row.AddComponent<UISettingsDifficulty>();
        Set(difficulty, "difficultyCanvas", row.GetComponent<CanvasGroup>());
        Set(difficulty, "difficultyOverlayPanel", Ui("Overlay", row.transform));
        var art = row.AddComponent<UISettingsDifficultyUpdate>();
        foreach (DifficultyLevelManager.DifficultyLevel level in System.Enum.GetValues(typeof(DifficultyLevelManager.DifficultyLevel)))
        {
            art.difficultyProperties.Add(new UISettingsDifficultyUpdate.DifficultyProperties { difficultyLevel = level, difficultyAssets = Ui(level + "Art", row.transform) });
        }
        if (System.OperatingSystem.IsWindows()) Picker<UISettingsScreen>("Screen", graphics.transform);
        var warning = Ui("LanguageWarning", settings.transform);
        warning.SetActive(false);
        var language = settings.AddComponent<UILanguageWarningMessage>();
        Set(language, "warningMessage", warning);
        Set(language, "buttonValidation", Drawn(CloseButton("Ok", warning), 0, -100).GetComponent<Button>()); // in the warning, below its middle
    }
}
