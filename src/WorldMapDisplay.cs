/*
 * Opens and closes the world map with a key. Update ignores input while the console, a popup, the
 * pause menu, a dead team or a loading screen is active. It refuses with a message in nightmare
 * mode or when the map is disabled in settings; otherwise it flips IsMapOpened and hands it to
 * SetMapDisplay. SetMapDisplay applies that flag to the menus, the image, the level buttons and,
 * if enabled, an orthographic camera and canvas render mode. The up and down buttons step the map
 * group and fade their labels when they cannot be pressed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[RequireComponent(typeof(Image))]
public class WorldMapDisplay : MonoBehaviour
{
    // Delegate declaration
    public delegate void OnOpenWorldMap();

    // Event using the delegate
    public static event OnOpenWorldMap WorldMapIsOpened;

    public float buttonAlphaColor = 0.2f;

    /// <summary>
    /// Set only by the first instance to be enabled; later instances leave it unchanged.
    /// </summary>
    public static WorldMapDisplay instance;

    public GameObject[] UIMapMenus;
    public Button buttonUp, buttonDown;

    private TextMeshProUGUI buttonUpTmpColor, buttonDownTmpColor;

    [SerializeField]
    private Camera CameraOrthographic;
    [SerializeField]
    private bool enableOrthoMode;

    private Image Image { get; set; }
    private MapGenerator MapGenerator { get; set; }

    public bool IsMapOpened { get; set; }
    public bool IsMapOpenedOnce { get; set; }

    private void OnEnable()
    {
        if (instance == null)
        {
            instance = this;
        }

        if (Image == null)
        {
            Image = GetComponent<Image>();
        }

        // Listeners are added on every enable and all removed in OnDisable, so enabling again does
        // not stack duplicate handlers.
        buttonUp.onClick.AddListener(delegate { ButtonUpPressed(); });
        buttonDown.onClick.AddListener(delegate { ButtonDownPressed(); });

        if (buttonUpTmpColor == null)
        {
            buttonUpTmpColor = buttonUp.GetComponentInChildren<TextMeshProUGUI>(true);
        }

        if (buttonDownTmpColor == null)
        {
            buttonDownTmpColor = buttonDown.GetComponentInChildren<TextMeshProUGUI>(true);
        }

        transform.SetAsLastSibling();
    }

    private void OnDisable()
    {
        buttonUp.onClick.RemoveAllListeners();
        buttonDown.onClick.RemoveAllListeners();
    }

    private void Start()
    {
        MapGenerator = MapGenerator.instance;

        // The image stays hidden until the first open; from then on SetMapDisplay keeps it equal
        // to IsMapOpened.
        Image.enabled = false;
    }
    private void Update()
    {
        if (ConsoleCommandUI.IsConsoleCommandOpened)
        {
            return;
        }

        if (UIPopup.instance != null && UIPopup.instance.IsPopupActive)
        {
            return;
        }

        if (PauseGame.GameIsPaused)
        {
            return;
        }

        if (PlayerMovement.Instance != null)
        {
            if (PlayerMovement.Instance.IsTeamDead)
            {
                return;
            }

            if (PlayerMovement.Instance.IsLoadingScreen)
            {
                return;
            }
        }

        if (Input.GetKeyDown(InputsList.kbInputMap))
        {
            // Player can't open the world map while in a nightmare
            if (NightmareManager.Instance.IsPlayerInNightmareMode)
            {
                UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.CanUseWorldMap);
                return;
            }

            if (SettingsManager.CurrentPlayerGlobalSettings.disableMap)
            {
                UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.MessageSettingsWorldMapDisabled);
                return;
            }

            IsMapOpened = !IsMapOpened;

            // Becomes true on the first open and is never cleared here.
            if (!IsMapOpenedOnce && IsMapOpened)
            {
                IsMapOpenedOnce = true;
            }

            SetMapDisplay();
            CloseSignMsg();
        }
    }

    /// <summary>
    /// Does nothing when the map is already shut, so the close sound and map setup do not run a
    /// second time.
    /// </summary>
    public void CloseMapOnEscape()
    {
        // Check if the map is opened, then close it
        if (IsMapOpened)
        {
            IsMapOpened = false;
            SetMapDisplay();
        }
    }


    private void UpdateButtons()
    {
        // The second argument asks whether the level can move up (true) or down (false) from the
        // current group.
        buttonUp.interactable = TileMapManager.Instance.CanChangeTileMapLevel(MapGenerator.instance.CurrentMapGroupInt, true);
        buttonDown.interactable = TileMapManager.Instance.CanChangeTileMapLevel(MapGenerator.instance.CurrentMapGroupInt, false);
        UpdateButtonTextColor();
    }

    private void SetMapDisplay()
    {
        if (IsMapOpened)
        {
            WorldMapIsOpened?.Invoke();
        }

        foreach (GameObject go in UIMapMenus)
        {
            go.SetActive(IsMapOpened);
        }

        Image.enabled = IsMapOpened;

        if (!IsMapOpened)
        {
            UIMapNotesManager.Instance.CancelUICreateNote();
        }

        if (IsMapOpened)
        {
            UpdateButtons();
        }

        if (enableOrthoMode)
        {
            if (IsMapOpened)
            {
                CameraOrthographic.enabled = true;
                UICanvasManager.instance.Canvas.renderMode = RenderMode.ScreenSpaceCamera;
                UIAudioManager.Instance.PlayClip(UIAudioManager.Instance.openMap);
            }
            else
            {
                CameraOrthographic.enabled = false;

                UICanvasManager.instance.Canvas.renderMode = RenderMode.ScreenSpaceOverlay;
                UIAudioManager.Instance.PlayClip(UIAudioManager.Instance.closeMap);
            }
        }

        // Runs on both opening and closing.
        MapGenerator.instance.EnableMapSetup();
    }

    private void ButtonUpPressed()
    {
        // Try to increase the map group
        buttonUp.interactable = MapGenerator.IncreaseCurrentMapGroup();
        // After a step up, stepping down is possible again, so that button is simply enabled;
        // ButtonDownPressed mirrors this.
        buttonDown.interactable = true;
        UpdateButtonTextColor();
    }

    private void ButtonDownPressed()
    {
        buttonDown.interactable = MapGenerator.DecreaseCurrentMapGroup();
        buttonUp.interactable = true;
        UpdateButtonTextColor();
    }

    private void UpdateButtonTextColor()
    {
        if (buttonUp.interactable)
        {
            buttonUpTmpColor.color = UIColorTemplate.Instance.colorTextTitleLight;
        }
        else
        {
            // Starts from the normal title colour and replaces only alpha, so with
            // buttonAlphaColor 0.2 the disabled label shows at 20% opacity.
            buttonUpTmpColor.color = UIColorTemplate.Instance.colorTextTitleLight;
            buttonUpTmpColor.color = new Color(buttonUpTmpColor.color.r, buttonUpTmpColor.color.g, buttonUpTmpColor.color.b, buttonAlphaColor);
        }

        if (buttonDown.interactable)
        {
            buttonDownTmpColor.color = UIColorTemplate.Instance.colorTextTitleLight;
        }
        else
        {
            buttonDownTmpColor.color = UIColorTemplate.Instance.colorTextTitleLight;
            buttonDownTmpColor.color = new Color(buttonDownTmpColor.color.r, buttonDownTmpColor.color.g, buttonDownTmpColor.color.b, buttonAlphaColor);
        }
    }

    private void CloseSignMsg()
    {
        // Called on every toggle, so any open sign message is cleared whether the map opens or
        // closes.
        UICanvasManager.instance.SetSignMessage(string.Empty, false);
    }
}
