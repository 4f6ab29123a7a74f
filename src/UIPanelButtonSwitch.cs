using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Quick button of the main window: a click opens its panel the way the panel's hotkey does.
/// It sits on a Toggle (the character panels) or a Button (characters, bank, option). The panel
/// type comes from UIPanelType, so UIPanelButtonSwitch.PanelType names the same enum.
/// </summary>
public class UIPanelButtonSwitch : UIPanelType
{
    #region VARIABLES

    [Tooltip("The panel this button opens")]
    [SerializeField] private PanelType panelType = PanelType.Inventory;

    private Button MyButton { get; set; }
    private Toggle MyToggle { get; set; }

    #endregion

    #region LIFE CYCLE

    /// <summary>
    /// The listener is added on every enable and removed on every disable, so it is never
    /// registered twice.
    /// </summary>
    private void OnEnable()
    {
        if (MyButton == null)
            MyButton = GetComponent<Button>();
        if (MyToggle == null)
            MyToggle = GetComponent<Toggle>();

        if (MyButton)
            MyButton.onClick.AddListener(SwitchPanel);
        if (MyToggle)
            MyToggle.onValueChanged.AddListener(ToggleClicked);
    }

    private void OnDisable()
    {
        if (MyButton)
            MyButton.onClick.RemoveListener(SwitchPanel);
        if (MyToggle)
            MyToggle.onValueChanged.RemoveListener(ToggleClicked);
    }

    #endregion

    #region PRIVATE METHODS

    /// <summary>
    /// Each click flips the toggle, so either value counts as a click: clicking the panel that is
    /// already shown closes the window, as its hotkey does.
    /// </summary>
    private void ToggleClicked(bool isOn)
    {
        SwitchPanel();
    }

    /// <summary>
    /// Characters and bank are exterior panels and option has its own menu; every other type is a
    /// character panel shown inside the main window.
    /// </summary>
    private void SwitchPanel()
    {
        if (UIMainWindow.instance == null) return;

        switch (panelType)
        {
            case PanelType.Characters:
            case PanelType.Bank:
                UIMainWindow.instance.ToggleExteriorPanel(panelType);
                break;
            case PanelType.Option:
                UIMainWindow.instance.ToggleOptionPanel();
                break;
            default:
                if (UIAudioManager.Instance)
                {
                    UIAudioManager.Instance.PlayButtonPressed();
                }
                UIMainWindow.instance.PanelType = panelType;
                break;
        }
    }

    #endregion
}
