/*
 * Drives the in-game menu window. Keyboard shortcuts and quick buttons pick one of six character
 * panels that share a single main canvas, or toggle the bank, characters and option panels that
 * sit outside it. Setting PanelType is the main entry point: it updates the list of open panel
 * types, UpdateSelectedScreen shows the main canvas if needed, and UpdatePanel enables the
 * matching panel, swaps quick-button sprites and raises PanelHasChanged and
 * ExternalPanelHasChanged. Panels are found by case-insensitive substring matches on GameObject
 * names, so object names must contain the strings used here. Start warms up each panel across
 * frames once the managers are ready, and Escape closes open layers one step at a time before it
 * opens the option menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using static UIPanelType;
using static UIPanelCharacterSwitch;
using static Utils;

public class UIMainWindow : MonoBehaviour
{
    #region Sub Classes

    /// <summary>
    /// Groups one character panel's root object, quick-button toggle, canvas, canvas callback and
    /// the toggle's image. Awake builds six of these, and UpdatePanel scans them by the root
    /// object's name.
    /// </summary>
    public class MyPanels
    {
        public GameObject myPanelGO;
        public Toggle myPanelGOQuickButton;
        public Canvas myPanelCanvas;
        public UICanvasCallBack uICanvasCallBack;
        public Image myImage;
    }

    #endregion

    #region Events

    public delegate void OnPanelChanged(PanelType panelType);
    public delegate void OnExternalPanelChanged(PanelType panelType);

    /// <summary>
    /// UpdatePanel raises PanelHasChanged when a character panel is shown, and the PanelType setter
    /// raises it when the panel already shown is requested again and the window closes.
    /// ExternalPanelHasChanged is raised by UpdatePanel, when an external panel opens, and when the
    /// option menu is activated.
    /// </summary>
    public static event OnPanelChanged PanelHasChanged;
    public static event OnExternalPanelChanged ExternalPanelHasChanged;

    #endregion

    #region Variables

    // Special Variables
    [SerializeField] private string bankPanelName = "bank";
    /// <summary>
    /// Both names are matched as case-insensitive substrings of external panel GameObject names in
    /// UpdateExternalPanel and ResetButtonExternalPanels. If an object name stops containing its
    /// inspector value, that panel no longer toggles and its button sprite no longer changes.
    /// </summary>
    [SerializeField] private string charactersPanelName = "characters";

    public GameObject windowPanel;
    /// <summary>
    /// The enabled flag of windowPanelCanvas is the one value this class reads to decide whether
    /// the main window is open.
    /// </summary>
    public Canvas windowPanelCanvas;

    // Player UIs
    public GameObject inventory;
    public Toggle inventoryQuickButton;
    public Canvas inventoryCanvas;

    public GameObject skills;
    public Toggle skillsQuickButton;
    public Canvas skillsCanvas;

    public GameObject spells;
    public Toggle spellsQuickButton;
    public Canvas spellsCanvas;

    public GameObject journal;
    public Toggle journalQuickButton;
    public Canvas journalCanvas;

    public GameObject crafting;
    public Toggle craftingQuickButton;
    public Canvas craftingCanvas;

    public GameObject questLog;
    public Toggle questLogQuickButton;
    public Canvas questLogCanvas;

    public GameObject characters;
    public Button charactersQuickButton;
    private Image myCharactersImage;

    public GameObject characterDetail;
    [SerializeField] private CanvasGroup characterDetailCanvasGroup;

    // Exterior UIs
    public GameObject bank;
    public Button bankQuickButton;
    private Image myBankImage;

    public GameObject craftingUpgradePanel;

    [Space(6)]
    public GameObject option;
    public Button optionQuickButton;
    private Image myOptionImage;
    public Image optionBackgroundImage;

    // Sub Option menus
    public GameObject settings;
    public GameObject saveGames;
    public GameObject tutorials;

    //Reference
    private List<MyPanels> myPanels = new List<MyPanels>();
    /// <summary>
    /// Filled in Awake as option, bank, characters. CloseExternalPanel skips any entry whose name
    /// contains "option".
    /// </summary>
    private List<GameObject> myExternalPanels = new List<GameObject>();

    /// <summary>
    /// Panel types currently treated as open. The PanelType setter adds and replaces entries, and
    /// SetMainCanvasVisibility(false) clears the list.
    /// </summary>
    private List<PanelType> listOfPanelType = new List<PanelType>();
    /// <summary>
    /// The six types that share the main canvas. Switching between two of them replaces the old
    /// entry in listOfPanelType, and requesting the one already shown closes the window.
    /// </summary>
    private List<PanelType> myCharacterPanels = new List<PanelType>
    {
        PanelType.Crafting,
        PanelType.Inventory,
        PanelType.QuestLog,
        PanelType.Skills,
        PanelType.Spells,
        PanelType.Journal
    };

    //Other Script Instance
    public static UIMainWindow instance;
    /// <summary>
    /// Set the first time UpdateSelectedScreen activates windowPanel, so the SetActive(true) call
    /// is not repeated on later openings.
    /// </summary>
    private bool IsWindowPanelEnabled { get; set; }
    public bool IsMainUIPanelEnabled { get { return windowPanelCanvas.enabled; } }
    private UICanvasWindowsMain UICanvasWindowsMain { get; set; } = null;
    private UICanvasCallBack UICanvasCallbackWindowsMain { get; set; } = null;
    /// <summary>
    /// Becomes true only after Start has activated the last panel.
    /// </summary>
    public bool ArePanelsCreated { get; set; } = false;
    public bool IsCharacterMenuOpened { get; set; } = false;

    #endregion

    /// <summary>
    /// hide called game object than appear active on the screen
    /// </summary>
    private PanelType panelType;
    public PanelType PanelType
    {
        get { return panelType; }
        set
        {
            // Requesting the panel already shown closes the window. With Inventory open, pressing
            // the inventory key again raises PanelHasChanged, hides the main canvas and clears
            // listOfPanelType. The panelType field keeps Inventory.
            if (windowPanelCanvas.enabled && value == panelType && listOfPanelType.Contains(value) && myCharacterPanels.Contains(value))
            {
                PanelHasChanged?.Invoke(value);
                SetMainCanvasVisibility(false);
                return;
            }

            // Keeps at most one character panel in the list. For example, with Inventory open,
            // choosing Skills turns [Inventory] into [] and then into [Skills]. A previous Bank,
            // Characters or Option entry is also dropped on any change.
            if ((myCharacterPanels.Contains(value) && myCharacterPanels.Contains(panelType) && value != panelType) || panelType == PanelType.Bank || panelType == PanelType.Characters || panelType == PanelType.Option)
            {
                listOfPanelType.Remove(panelType);
            }

            if (!listOfPanelType.Contains(value))
            {
                listOfPanelType.Add(value);
            }

            // The field is assigned before UpdateSelectedScreen runs, because its switch reads
            // PanelType.
            panelType = value;
            UpdateSelectedScreen();
            CloseSignMsg();
        }
    }
    /// <summary>
    /// Only changes made through the PanelType setter are recorded, so bank and characters toggled
    /// by ToggleExteriorPanel do not appear here.
    /// </summary>
    public bool ReturnIfPanelTypeIsActivated(PanelType panel)
    {
        return listOfPanelType.Contains(panel);
    }

    public UICharacterCustomization.CharacterType characterType;
    /// <summary>
    /// Setting the character type runs UpdateSelectedScreen for the current panel, which also opens
    /// the main canvas if it is hidden.
    /// </summary>
    public UICharacterCustomization.CharacterType CharacterType
    {
        get { return characterType; }
        set
        {
            characterType = value;
            UpdateSelectedScreen();
        }
    }

    #region Awake Enable Disable Start Update

    private void OnEnable()
    {
        // Unsubscribing before subscribing keeps a single handler when the component is enabled
        // again.
        SaveGameManager.SaveGameIsReloaded -= SaveGameIsReloaded;
        SaveGameManager.SaveGameIsReloaded += SaveGameIsReloaded;
    }

    private void OnDisable()
    {
        SaveGameManager.SaveGameIsReloaded -= SaveGameIsReloaded;
    }

    private void SaveGameIsReloaded()
    {
        // After a save reload, the option quick button gets its disabled sprite back and is
        // deselected. This is skipped when either reference is missing.
        if (myOptionImage != null && optionQuickButton != null)
        {
            myOptionImage.sprite = optionQuickButton.spriteState.disabledSprite;
            optionQuickButton.OnDeselect(null);
        }
    }

    private void Awake()
    {
        // Only the first instance registers itself. A later instance still fills its own lists.
        if (instance == null)
        {
            instance = this;
        }

        // This order is the scan order in UpdatePanel. If several root names contain the same
        // search string, the last match decides which quick button is highlighted.
        myPanels.Add(new MyPanels { myImage = inventoryQuickButton.GetComponent<Image>(), myPanelGOQuickButton = inventoryQuickButton, myPanelCanvas = inventoryCanvas, myPanelGO = inventory, uICanvasCallBack = inventoryCanvas.GetComponent<UICanvasCallBack>() });
        myPanels.Add(new MyPanels { myImage = skillsQuickButton.GetComponent<Image>(), myPanelGOQuickButton = skillsQuickButton, myPanelCanvas = skillsCanvas, myPanelGO = skills, uICanvasCallBack = skillsCanvas.GetComponent<UICanvasCallBack>() });
        myPanels.Add(new MyPanels { myImage = craftingQuickButton.GetComponent<Image>(), myPanelGOQuickButton = craftingQuickButton, myPanelCanvas = craftingCanvas, myPanelGO = crafting, uICanvasCallBack = craftingCanvas.GetComponent<UICanvasCallBack>() });
        myPanels.Add(new MyPanels { myImage = questLogQuickButton.GetComponent<Image>(), myPanelGOQuickButton = questLogQuickButton, myPanelCanvas = questLogCanvas, myPanelGO = questLog, uICanvasCallBack = questLogCanvas.GetComponent<UICanvasCallBack>() });
        myPanels.Add(new MyPanels { myImage = spellsQuickButton.GetComponent<Image>(), myPanelGOQuickButton = spellsQuickButton, myPanelCanvas = spellsCanvas, myPanelGO = spells, uICanvasCallBack = spellsCanvas.GetComponent<UICanvasCallBack>() });
        myPanels.Add(new MyPanels { myImage = journalQuickButton.GetComponent<Image>(), myPanelGOQuickButton = journalQuickButton, myPanelCanvas = journalCanvas, myPanelGO = journal, uICanvasCallBack = journalCanvas.GetComponent<UICanvasCallBack>() });

        // Option is stored with the external panels but is excluded from CloseExternalPanel by its
        // name.
        myExternalPanels.Add(option);
        myExternalPanels.Add(bank);
        myExternalPanels.Add(characters);

        if (bankQuickButton)
        {
            myBankImage = bankQuickButton.GetComponent<Image>();
        }

        if (charactersQuickButton)
        {
            myCharactersImage = charactersQuickButton.GetComponent<Image>();
        }

        if (optionQuickButton)
        {
            myOptionImage = optionQuickButton.GetComponent<Image>();
        }

        if (windowPanelCanvas)
        {
            // The search includes inactive children. Both lookups may leave null, and every later
            // use checks for that.
            UICanvasWindowsMain = windowPanelCanvas.GetComponentInChildren<UICanvasWindowsMain>(true);
        }

        if (UICanvasWindowsMain)
        {
            UICanvasCallbackWindowsMain = UICanvasWindowsMain.GetComponent<UICanvasCallBack>();
        }
    }

    private IEnumerator Start()
    {
        // Polls once per frame until the player, resource and serialization managers are ready,
        // and only then generates recipes and activates panels.
        while (!PlayerManager.Instance)
        {
            yield return null;
        }

        while (!ResourceManager.Instance)
        {
            yield return null;
        }

        while (!ResourceManager.Instance.IsDictOfResourcesBuilt)
        {
            yield return null;
        }

        while (!SerializationManager.IsSerializationComplete)
        {
            yield return null;
        }

        GetComponentInChildren<UICraftingTabManager>(true).GenerateRecipesOnLoad();

        // Warm up UI to avoid performance hit on player pressing a button that refreshes UI elements - CHARACTER PANEL
        yield return new WaitForEndOfFrame();
        // Two end-of-frame waits separate each activation, so their setup cost lands on different
        // frames.
        crafting.SetActive(true); // Crafting + Hallways
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        skills.SetActive(true);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        inventory.SetActive(true); // Inventory + CharacterDetails
        characterDetail.SetActive(true);
        // The canvas group is taken from characterDetail when it is not set in the inspector.
        // Without it, SetCharacterDetailVisible can only log an error.
        if (characterDetailCanvasGroup == null && !characterDetail.TryGetComponent(out characterDetailCanvasGroup))
        {
            DebugCustomDisplay(true, null, DebugCode.Error, "UIMainWindow - Start() - CharacterDetailCanvasGroup is null!");
        }
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        spells.SetActive(true); // Spells + Magic
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        questLog.SetActive(true); // Quest
        ArePanelsCreated = true;
    }


    private void Update()
    {
        #region Others

        // All input is ignored while the console is open, a cutscene plays or the level is not
        // ready. Escape is read before the pause, team-death, loading, world-map and Shift checks,
        // so it still works in those states.
        if (ConsoleCommandUI.IsConsoleCommandOpened)
        {
            return;
        }

        if (Cutscenes.Instance != null && Cutscenes.Instance.IsCutscenePlaying)
        {
            return;
        }

        if (!LevelManager.Instance.IsLevelReadyForInteraction)
        {
            return;
        }


        if (Input.GetKeyDown(KeyCode.Escape))
        {
            UIAudioManager.Instance.PlayButtonPressed();
            SwitchOptionPanel(false);
        }

        // Need to be after the Option call function otherwise it break escape button to close / open the option menu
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

        if (WorldMapDisplay.instance != null)
        {
            if (WorldMapDisplay.instance.IsMapOpened)
            {
                return;
            }
        }

        // To give battle priority inputs
        if (Input.GetKey(KeyCode.LeftShift))
        {
            return;
        }

        #endregion


        // Each shortcut returns after acting, so at most one panel change happens per frame,
        // checked in this order.
        if (Input.GetKeyDown(InputsList.kbInputInventory))
        {
            UIAudioManager.Instance.PlayButtonPressed();
            PanelType = PanelType.Inventory;
            return;
        }
        if (Input.GetKeyDown(InputsList.kbInputSkills))
        {
            UIAudioManager.Instance.PlayButtonPressed();
            PanelType = PanelType.Skills;
            return;
        }
        if (Input.GetKeyDown(InputsList.kbInputSpells))
        {
            UIAudioManager.Instance.PlayButtonPressed();
            PanelType = PanelType.Spells;
            return;
        }
        if (Input.GetKeyDown(InputsList.kbInputCrafting))
        {
            UIAudioManager.Instance.PlayButtonPressed();
            PanelType = PanelType.Crafting;
            return;
        }
        if (Input.GetKeyDown(InputsList.kbInputQuestLog))
        {
            UIAudioManager.Instance.PlayButtonPressed();
            PanelType = PanelType.QuestLog;
            return;
        }
        if (Input.GetKeyDown(InputsList.kbInputJournalLog))
        {
            UIAudioManager.Instance.PlayButtonPressed();
            PanelType = PanelType.Journal;
            return;
        }
        // Characters and bank bypass the PanelType setter, so they toggle without touching
        // panelType or listOfPanelType.
        if (Input.GetKeyDown(InputsList.kbInputCharacters))
        {
            ToggleExteriorPanel(PanelType.Characters);
            return;
        }
        if (Input.GetKeyDown(InputsList.kbInputBank))
        {
            ToggleExteriorPanel(PanelType.Bank);
            return;
        }

        if (Input.GetKeyDown(InputsList.kbInputOptions))
        {
            ToggleOptionPanel();
        }
    }

    #endregion

    #region Toggle

    public void ToggleExteriorPanel(PanelType panelType)
    {
        // Only Characters and Bank are handled. Any other type only plays the button sound.
        switch (panelType)
        {
            case PanelType.Characters:
                UpdateExternalPanel(charactersPanelName, PanelType.Characters);
                break;
            case PanelType.Bank:
                UpdateExternalPanel(bankPanelName, PanelType.Bank);
                break;
            default:
                break;
        }

        UIAudioManager.Instance.PlayButtonPressed();
    }

    public void ToggleOptionPanel()
    {
        // Passing true skips the Escape layering, so the menu simply opens, or closes when no sub
        // menu is shown.
        SwitchOptionPanel(true);
        UIAudioManager.Instance.PlayButtonPressed();
    }

    public void ForceOpenOptionsMenuOnDeath()
    {
        // Opens the menu directly, without checking whether it is already open and without
        // clearing the sign message.
        ActiveOptionMenu();
    }

    #endregion

    #region Panel Type Switch

    private void SetMainCanvasVisibility(bool? isVisible)
    {
        // Null toggles the main canvas through UICanvasWindowsMain and its callback. False hides
        // it and clears listOfPanelType. True makes no change here. The toggle branch does not
        // clear the list when it hides.
        if (isVisible != null)
        {
            if (!(bool)isVisible)
            {
                if (UICanvasWindowsMain)
                {
                    UICanvasWindowsMain.DisableCanvas();
                }
                if (UICanvasCallbackWindowsMain)
                {
                    UICanvasCallbackWindowsMain.OnCanvasDisabled();
                }
                listOfPanelType.Clear();
            }
        }
        else
        {
            if (windowPanelCanvas.enabled)
            {
                if (UICanvasWindowsMain)
                {
                    UICanvasWindowsMain.DisableCanvas();
                }
                if (UICanvasCallbackWindowsMain)
                {
                    UICanvasCallbackWindowsMain.OnCanvasDisabled();
                }
            }
            else
            {
                if (UICanvasWindowsMain)
                {
                    UICanvasWindowsMain.EnableCanvas();
                }
                if (UICanvasCallbackWindowsMain)
                {
                    UICanvasCallbackWindowsMain.OnCanvasEnabled();
                }
            }
        }
    }

    private void UpdateSelectedScreen()
    {
        // When the main canvas is off, windowPanel is activated once and the canvas is toggled.
        // The switch below runs only if the canvas reads as enabled afterwards.
        if (!windowPanelCanvas.enabled)
        {
            if (!IsWindowPanelEnabled)
            {
                windowPanel.SetActive(true);
                IsWindowPanelEnabled = true;
            }

            SetMainCanvasVisibility(null);
        }

        if (windowPanelCanvas.enabled)
        {
            // Option, Bank and Characters reuse their toggle methods, so reaching them here flips
            // their current open state.
            switch (PanelType)
            {
                case PanelType.Crafting:
                    UpdatePanel("craft", true);
                    break;
                case PanelType.Inventory:
                    UpdatePanel("inventory", true);
                    break;
                // The quest log and the journal hide the character detail. The other four
                // character panels show it.
                case PanelType.QuestLog:
                    UpdatePanel("quest", false);
                    break;
                case PanelType.Skills:
                    UpdatePanel("skill", true);
                    break;
                case PanelType.Spells:
                    UpdatePanel("spells", true);
                    break;
                case PanelType.Journal:
                    UpdatePanel("journal", false);
                    break;
                case PanelType.Option:
                    SwitchOptionPanel(true);
                    break;
                case PanelType.Bank:
                    UpdateExternalPanel(bankPanelName, PanelType.Bank);
                    break;
                case PanelType.Characters:
                    UpdateExternalPanel(charactersPanelName, PanelType.Characters);
                    break;
                default:
                    break;
            }
        }
    }

    public void OpenInventoryPanelFromCharacterIcon()
    {
        PanelType = PanelType.Inventory;
    }

    /// <summary>
    /// Only for Player UIs - Inventory / Skills / Spells / Crafting / Quest
    /// </summary>
    /// <param name="panelName"></param>
    private void UpdatePanel(string panelName, bool isCharacterDetailEnabled)
    {
        Toggle lQuickButton = null;
        Image lMyImage = null;
        // Each panel whose root name contains panelName, ignoring case, is shown, and every other
        // panel is hidden. Panels with a canvas change only canvas.enabled and notify their
        // callback, so their objects stay active. Panels without a canvas use SetActive.
        for (int i = 0; i < myPanels.Count; i++)
        {
            if (myPanels[i].myPanelGO.name.Contains(panelName, StringComparison.InvariantCultureIgnoreCase))
            {
                if (myPanels[i].myPanelCanvas != null)
                {
                    myPanels[i].myPanelCanvas.enabled = true;
                    if (myPanels[i].uICanvasCallBack)
                    {
                        myPanels[i].uICanvasCallBack.OnCanvasEnabled();
                    }
                }
                else
                {
                    myPanels[i].myPanelGO.SetActive(true);
                }

                lQuickButton = myPanels[i].myPanelGOQuickButton;
                lMyImage = myPanels[i].myImage;
            }
            else
            {
                if (myPanels[i].myPanelCanvas != null)
                {
                    myPanels[i].myPanelCanvas.enabled = false;
                    if (myPanels[i].uICanvasCallBack)
                    {
                        myPanels[i].uICanvasCallBack.OnCanvasDisabled();
                    }
                }
                else
                {
                    myPanels[i].myPanelGO.SetActive(false);
                }
            }

            // Every button gets its disabled sprite inside the loop, and the chosen one is
            // switched to highlighted after it. Reversing that order would leave no button
            // highlighted.
            if (myPanels[i].myImage != null)
            {
                myPanels[i].myImage.sprite = myPanels[i].myPanelGOQuickButton.spriteState.disabledSprite;
            }
        }

        if (lMyImage != null && lQuickButton != null)
        {
            lMyImage.sprite = lQuickButton.spriteState.highlightedSprite;
        }

        // The events fire after the visuals change, and the character detail visibility is set
        // between them.
        PanelHasChanged?.Invoke(PanelType);

        SetCharacterDetailVisible(isCharacterDetailEnabled);

        ExternalPanelHasChanged?.Invoke(PanelType);
    }

    private void SetCharacterDetailVisible(bool isCharacterDetailEnabled)
	{
        // Uses the canvas group instead of SetActive, so the detail object warmed up in Start
        // stays active while hidden.
        if (characterDetailCanvasGroup)
        {
            characterDetailCanvasGroup.alpha = isCharacterDetailEnabled ? 1 : 0;
            characterDetailCanvasGroup.interactable = isCharacterDetailEnabled;
            characterDetailCanvasGroup.blocksRaycasts = isCharacterDetailEnabled;
        }
        else
        {
            DebugCustomDisplay(true, null, DebugCode.Error, "UIMainWindow - SetCharacterDetailVisible() - CharacterDetailCanvasGroup is null!");
        }
    }

    public void SwitchOptionPanel(bool isThroughQuickButton)
    {
        // This is the Escape path. External panels close first, then an open world map closes,
        // then an open main window hides, and each of these stops here. The option menu opens only
        // when none of them was open. For example, with inventory shown and bank open, one Escape
        // closes both.
        if (!isThroughQuickButton)
        {
            if (option.activeSelf == false)
            {
                CloseExternalPanel(out bool lPanelWasOpened);
                if (WorldMapDisplay.instance != null && WorldMapDisplay.instance.IsMapOpened)
                {
                    WorldMapDisplay.instance.CloseMapOnEscape();
                    return;
                }
                if (windowPanelCanvas.enabled)
                {
                    SetMainCanvasVisibility(false);
                    return;
                }
                else if (lPanelWasOpened)
                {
                    return;
                }
            }
        }

        // An open menu closes only when no save-games, settings or tutorials sub menu is shown.
        // With one shown, nothing happens here.
        if (option.activeSelf && !saveGames.activeSelf && !settings.activeSelf && !tutorials.activeSelf)
        {
            optionBackgroundImage.gameObject.GetComponent<UIFade>().Fade(false, optionBackgroundImage.gameObject);
            option.GetComponentInChildren<UICloseMenu>(true).ButtonClicked();
            myOptionImage.sprite = optionQuickButton.spriteState.disabledSprite;
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        }
        else if (!option.activeSelf)
        {
            ActiveOptionMenu();
            CloseSignMsg();
        }
    }

    private void ActiveOptionMenu()
    {
        // Moving the background to the last sibling draws it over its siblings before it fades in.
        optionBackgroundImage.transform.SetAsLastSibling();
        optionBackgroundImage.gameObject.GetComponent<UIFade>().Fade(true, optionBackgroundImage.gameObject);
        option.SetActive(true);
        myOptionImage.sprite = optionQuickButton.spriteState.highlightedSprite;
        ExternalPanelHasChanged?.Invoke(PanelType.Option);
    }

    private void UpdateExternalPanel(string panelName, PanelType panelType)
    {
        // Every external panel whose name contains panelName is toggled, and its button sprite is
        // set from the previous state. Opening raises ExternalPanelHasChanged, and closing clears
        // the UI selection.
        for (int i = 0; i < myExternalPanels.Count; i++)
        {
            if (myExternalPanels[i].name.Contains(panelName, StringComparison.InvariantCultureIgnoreCase))
            {
                bool lIsActive;
                lIsActive = myExternalPanels[i].activeSelf;
                myExternalPanels[i].SetActive(!lIsActive);

                ResetButtonExternalPanels(lIsActive, panelName);
                if (lIsActive)
                {
                    UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
                }
                else
                {
                    ExternalPanelHasChanged?.Invoke(panelType);
                }
            }
        }

        // If used as checker or button normal cross on the exterior panel we want to close it so we set the parameter in function of this condition
        CloseSignMsg();
    }

    private void CloseExternalPanel(out bool wasOpened)
    {
        // wasOpened reports whether bank or characters was active before being closed. The option
        // button sprite is reset once for each non-option panel.
        wasOpened = false;
        for (int i = 0; i < myExternalPanels.Count; i++)
        {
            if (myExternalPanels[i].name.Contains("option", StringComparison.InvariantCultureIgnoreCase)) //isOptionPanel
            {
                continue;
            }
            else
            {
                if (myExternalPanels[i].activeSelf)
                {
                    wasOpened = true;
                }
                myExternalPanels[i].SetActive(false);
                myOptionImage.sprite = optionQuickButton.spriteState.disabledSprite;
                ResetButtonExternalPanels(true, myExternalPanels[i].name);
            }
        }

        CloseSignMsg();
    }

    private void ResetButtonExternalPanels(bool isActive, string panelName)
    {
        // isActive is the state before the toggle. True means the panel is now closed and gets the
        // disabled sprite. False means it just opened, so it gets the selected sprite and its
        // button is deselected. Bank is tested first and returns.
        if (panelName.Contains(bankPanelName, StringComparison.InvariantCultureIgnoreCase))
        {
            myBankImage.sprite = isActive ? bankQuickButton.spriteState.disabledSprite : bankQuickButton.spriteState.selectedSprite;
            if (!isActive)
            {
                bankQuickButton.OnDeselect(null);
            }
            return;
        }

        if (panelName.Contains(charactersPanelName, StringComparison.InvariantCultureIgnoreCase))
        {
            myCharactersImage.sprite = isActive ? charactersQuickButton.spriteState.disabledSprite : charactersQuickButton.spriteState.selectedSprite;
            if (!isActive)
            {
                charactersQuickButton.OnDeselect(null);
            }
            return;
        }
    }

    /// <summary>
    /// Do not need signMsg if any Normal cross on any panel is used
    /// </summary>
    private void CloseSignMsg()
    {
        UICanvasManager.instance.SetSignMessage(string.Empty, false);
    }

    #endregion
}
