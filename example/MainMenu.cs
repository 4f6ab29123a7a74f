// The host's part: the MainMenu scene, built in code as the scene holds it (engine scene files are not
// part of the project): the menu's 3D props, its panels and the character creator. One method per group
// of objects, each naming the reader(s) of what it builds. See GameHost.cs.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class GameHost
{
    static void BuildMainMenu(Scene scene)
    {
        BuildSettingsPage();
    }

    // The settings page the player uses (SettingsManager writes settings.set only when settings are
    // applied): the graphics page, closed, with the VSync toggle and the Apply / Cancel buttons.
    static void BuildSettingsPage()
    {
        var settings = Ui("Settings", null);
        var graphics = Ui("Graphics", settings.transform);
        graphics.SetActive(false);
        var vsync = Ui("VSync", graphics.transform);
        vsync.AddComponent<Toggle>();
        vsync.AddComponent<UISettingsVSync>();
        var confirm = Ui("Confirm", graphics.transform).AddComponent<UISettingsConfirm>();
        Set(confirm, "applyButton", Ui("Apply", confirm.transform).AddComponent<Button>());
        Set(confirm, "cancelButton", Ui("Cancel", confirm.transform).AddComponent<Button>());
    }
}
