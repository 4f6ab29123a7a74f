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
        BuildQuitPopup();
    }

    // [UIMainMenuNewGame.OnEnable] Camera.main's CameraCinematic zooms to the creator;
    // [CameraCinematic.OnEnable] throws without its centralPoint.
    static void BuildMenuCamera()
    {
        var camera = new GameObject("MenuCamera", typeof(Camera)) { tag = Tag(TagsList.TagsLists.MainCamera) };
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
        foreach (var panel in new[] { options, saveGames, settings, credits, background }) panel.SetActive(false);
        Set(menu, "options", options);
        Set(menu, "saveGames", saveGames);
        Set(menu, "settings", settings);
        Set(menu, "credits", credits);
        Set(menu, "background", background);
        return menu;
    }

    // The settings page the player uses (SettingsManager writes settings.set only when settings are
    // applied): the graphics page, closed, with the VSync toggle and the Apply / Cancel buttons; the
    // page's close button.
    static GameObject BuildSettingsPage(Transform parent)
    {
        var settings = Ui("Settings", parent);
        CloseButton("Close", settings);
        var graphics = Ui("Graphics", settings.transform);
        graphics.SetActive(false);
        var vsync = Ui("VSync", graphics.transform);
        vsync.AddComponent<Toggle>();
        vsync.AddComponent<UISettingsVSync>();
        var confirm = Ui("Confirm", graphics.transform).AddComponent<UISettingsConfirm>();
        Set(confirm, "applyButton", Ui("Apply", confirm.transform).AddComponent<Button>());
        Set(confirm, "cancelButton", Ui("Cancel", confirm.transform).AddComponent<Button>());
        return settings;
    }

    // The 3D props the player clicks [CustomMouseEvents.OnMouseDown → UIMainMenuSelector.MouseDownEvent],
    // set to take clicks on the menu (ignoreMouseClickOnLoad off: the menu is no loaded level).
    static void BuildMenuProps()
    {
        foreach (UIMainMenuSelector.MenuType type in new[] { UIMainMenuSelector.MenuType.Options, UIMainMenuSelector.MenuType.GameSettings,
                     UIMainMenuSelector.MenuType.ResumeGame, UIMainMenuSelector.MenuType.CreateNewGame })
        {
            var prop = new GameObject("Prop" + type);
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
    // the portrait camera, and the Start Game gate [UICharacterEnableStartGameButton].
    static void BuildCharacterCreator(UIMainMenu menu)
    {
        var newGame = menu.gameObject.AddComponent<UIMainMenuNewGame>();
        var creator = Ui("CharacterCreator", menu.transform);
        creator.SetActive(false);
        Set(newGame, "custoScreen", creator);

        var appearance = Ui("Appearance", creator.transform);
        var stats = Ui("Stats", creator.transform);
        var profession = stats.AddComponent<UICharacterSelectProfession>();
        Set(profession, "previous", Ui("PreviousClass", stats.transform).AddComponent<Button>());
        Set(profession, "next", Ui("NextClass", stats.transform).AddComponent<Button>());
        Set(profession, "text", Ui("ClassName", stats.transform).AddComponent<TextMeshProUGUI>());
        Set(profession, "professionGroupName", Ui("ClassDesc", stats.transform));
        var name = Ui("Name", stats.transform).AddComponent<TMP_InputField>();
        name.gameObject.tag = Tag(TagsList.TagsLists.PlayerNameCreateGame);
        var points = Ui("Points", stats.transform).AddComponent<UICharacterPointsManager>();
        foreach (var field in new[] { "textPoints", "hpText", "mpText", "weightText" })
        {
            Set(points, field, Ui(field, points.transform).AddComponent<TextMeshProUGUI>());
        }
        Set(points, "resistances", new[] { Ui("Resistance", points.transform).AddComponent<TextMeshProUGUI>() });
        Set(points, "randomStatsButton", Ui("RandomStats", points.transform).AddComponent<Button>());
        Set(points, "uICharacterSelectProfession", profession);
        Set(points, "characterNameText", name);
        var traits = Ui("Traits", creator.transform);
        var traitManager = traits.AddComponent<UICharacterTraitManager>();
        Set(traitManager, "addTraitButton", Ui("AddTrait", traits.transform).AddComponent<Button>());
        Set(traitManager, "randomTraitButton", Ui("RandomTraits", traits.transform).AddComponent<Button>());

        var buttons = creator.AddComponent<UIButtonsCustomization>();
        Set(buttons, "characterPanels", new[] { appearance, stats, traits });
        Set(buttons, "buttonBack", Ui("Back", creator.transform));
        Set(buttons, "buttonNext", Ui("Next", creator.transform));
        var start = Ui("StartGame", creator.transform);
        Set(buttons, "buttonStartGame", start);
        foreach (var button in new[] { "buttonBack", "buttonNext", "buttonStartGame" })
        {
            Get<GameObject>(buttons, button).AddComponent<Button>();
        }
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
        Set(gate, "tooltipInfo", start.AddComponent<UIToolTip>());
    }

    // The creator's capture buttons for developers, on the menu camera's CapturePNG (not the one used for
    // portraits), as the inspector wires them: Screenshot [CapturePNG.CaptureScreenShot: the screen into
    // the save folder's portrait.png] and Capture [CapturePNGTrigger.CapturePNG(the name typed beside it):
    // the debug sprites folder].
    static void BuildCaptureTools(Transform creator)
    {
        var capture = Object.FindAnyObjectByType<CameraCinematic>().gameObject.AddComponent<CapturePNG>();
        capture.isUsedForNPCPortrait = false;
        Ui("Screenshot", creator).AddComponent<Button>().onClick.AddListener(capture.CaptureScreenShot);
        var trigger = Ui("Capture", creator).AddComponent<CapturePNGTrigger>();
        Set(trigger, "capturePNG", capture);
        var spriteName = Ui("SpriteName", trigger.transform).AddComponent<TextMeshProUGUI>();
        trigger.gameObject.AddComponent<Button>().onClick.AddListener(() => trigger.CapturePNG(spriteName));
    }
}
