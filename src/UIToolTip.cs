/*
 * Shows a tooltip prefab when the pointer enters this UI object and removes it when the pointer
 * leaves. Other code can trigger the same path through the two Force methods. Showing starts the
 * DisplayTooltip coroutine, which waits a delay and then instantiates the prefab under a canvas.
 * It attaches an item to the prefab's UIToolTipItemSet and writes localized text picked by a stack
 * of inspector flags. It then starts a coroutine that repositions the tooltip one frame later, and
 * may add comparison tooltips for equipped items of the same type. Every spawned object goes into
 * ToolTipInstances, which DestroyToolTipInstances empties after stopping all coroutines;
 * IsDisplaying blocks a second display and cancels a spawn still waiting out its delay.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIToolTip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    #region Variables
    /// <summary>
    /// Index into the array filled by RectTransform.GetWorldCorners, which orders corners
    /// bottom-left, top-left, top-right, bottom-right, so 1 is the top-left corner.
    /// </summary>
    private const int cornerPos = 1;
    /// <summary>
    /// The x and y pass through UIUtils.ReturnAdjustedUIOffsetPosition before being added to the
    /// icon's top-left corner, while z is added unchanged; environment tooltips add all three raw
    /// to the mouse position instead.
    /// </summary>
    [Tooltip("Offset the position in Y and Z for the tooltip")]
    public Vector3 offsetPosition = new Vector3(0, 5, 0);

    /// <summary>
    /// When true, the position is rebuilt from the icon rect and offsetFromIconPosition, and
    /// offsetPosition is ignored for placement.
    /// </summary>
    [Tooltip("If TRUE, the tooltip will use the icon width to create the default offset(on the right)")]
    public bool useDefaultIconWidth;
    
    [ConditionalHide("useDefaultIconWidth", true)]
    public Vector3 offsetFromIconPosition = new Vector3(0,0,0);

    /// <summary>
    /// Prefab instantiated for the main tooltip and again for each comparison tooltip; when
    /// unassigned, DisplayTooltip logs an error and spawns nothing.
    /// </summary>
    [SerializeField] GameObject toolTip;

    /// <summary>
    /// When set, it becomes the instance name, and the localization key is built from that name;
    /// with IsRecipeLockImage it is also the recipe looked up for crafting feedback.
    /// </summary>
    [Tooltip("If the string has an entry, it will override the default value used (GameObject Name)")]
    public string tooltipNameOverride = string.Empty;

    [Space(VerticalSpace)] 
    [SerializeField] private bool isComparisonInCraftingSectionDisabled = true;

    [Tooltip("True if this item is a recipe")]
    [SerializeField] bool isResourceItem = true;

    [Tooltip("Set a delay before the tooltip appears")]
    [SerializeField] private float tooltipDelay;

    [Tooltip("True if the localization term shouldn't look for a I2 Loc Path (for example Resources/)")]
    [SerializeField] private bool isCustomLocPathTooltipName = false;
    
    [Tooltip("If TRUE, the string \"tooltipNameOverride\" will be used as is to display a tooltip.")]
    [SerializeField] private bool isTooltipNameOverrideDebug = false;
    
    [Tooltip("Used when the game is paused for the settings menu (difficulty level for example). Force the UI Tooltip Canvas to render on top of everything.")] 
    [SerializeField] private bool isSettingsMenu = false;
    
    [Tooltip("Display a tooltip from an environment item")]
    [SerializeField] private bool isEnvironmentItem = false;
    
    [Tooltip("Display the difficulty next to the tooltip text")]
    [SerializeField] private bool isDifficultySettings = false;

    [Space(VerticalSpace)] 
    [Tooltip("TRUE if we want to display more information in the menu panel")]
    [SerializeField] private bool isTooltipHelper = false;

    [ConditionalHide(nameof(isTooltipHelper), true)] [SerializeField]
    private UIPanelType.PanelType myPanel = UIPanelType.PanelType.Stats;
    
    [Space(VerticalSpace)]
    [Tooltip("TRUE if we are using the tutorial overlay")]
    [SerializeField] private bool isUsingTutorialOverlayTooltip = false;
    
    [Tooltip("TRUE if we need to display help for the craft button")]
    [SerializeField] private bool isCraftingHelpButtonTooltip;
    
    [Tooltip("TRUE if the tooltip is placed on the icon for the required Station (and Tier) tooltip help")]
    [SerializeField] private bool isCraftingStationHelper;
    
    [Tooltip("TRUE if the tooltip is placed on the icon for the required Skill in the enchanting section")]
    [SerializeField] private bool isEnchantingSkill;
    
    [Tooltip("TRUE if the tooltip is placed on the crafting locked image slot feedback")]
    [SerializeField] private bool isCraftingLockedImage;
    
    [Tooltip("True if this is to show the player vitals")]
    [SerializeField] private bool isCharacterVitals;
    
    [ConditionalHide("isCharacterVitals", true)] [SerializeField]
    private UICharacterInGame uICharacterInGame;

    [Tooltip("True if this item is a reward from the quest panel UI")]
    [SerializeField] bool isQuestItemReward;
    
    [Tooltip("True if this item is a resource")]
    [SerializeField] bool isRecipeItem;
    
    [Tooltip("True if this item is placed in the manual crafting slots")]
    public bool isManualCrafting;
    
    [Tooltip("True if the tooltip is located on the ingredient slot")]
    [SerializeField] private bool isIngredientSlot;
    
    [SerializeField]
    [ConditionalHide("isIngredientSlot", true)] public List<string> defaultIngredientName = new List<string>
    {
        "manualrecipe",
        "ingredient"
    };

    [Tooltip("True if this item is a spell")]
    [SerializeField] bool isSpellItem;

    [ConditionalHide(nameof(isSpellItem), true)][Tooltip("True if this item is a spell buff on the player (so we can update the current buff time")]
    [SerializeField] bool isSpellBuff;
    
    [Tooltip("True if this item is a trait")]
    [SerializeField] bool isTraitItem;
    
    [Tooltip("True if this is the Skill Category Title")]
    [SerializeField] private bool isSkillTitle = false;
    
    [ConditionalHide("isSkillTitle", true)]
    [SerializeField] string skillTitleSuffix = "_Desc";

    [Tooltip("We need to remove that string part so we can compare the SkillCategory.Skills with the Title name.")]
    [ConditionalHide("isSkillTitle", true)]
    [SerializeField] string skillTitleToRemove = "Skills";

    [Tooltip("True if this item is a skill")]
    [SerializeField] private bool isSkillItem = false;

    [Tooltip("True if this item is a isCharacterClass")]
    [SerializeField] private bool isCharacterClass = false;
    
    [ConditionalHide("isCharacterClass", true)]
    [SerializeField] private string classTitlePrefix = "Class_";
    
    [ConditionalHide("isCharacterClass", true)]
    [SerializeField] private string classBulletPoint = "+";

    [Tooltip("True if this item is a quest item")]
    [SerializeField] bool isQuestItem;

    [Tooltip("True if the tooltip is used as a debug sprite")]
    [SerializeField] private bool isDebugSprite = false;

    /// <summary>
    /// The main tooltip is added before any comparison tooltip, so index 0 holds the main tooltip
    /// whenever the list started empty; UpdateVitals depends on this.
    /// </summary>
    public List<GameObject> ToolTipInstances { get; set; } = new List<GameObject>();

    /// <summary>
    /// The most recent main tooltip; InstantiateComparisonToolTip uses it as the anchor for the
    /// first comparison tooltip.
    /// </summary>
    protected GameObject instanceGO = null;
    /// <summary>
    /// Set when display starts and cleared by ForceDestroyTooltipFromCustomEvent; an early exit
    /// from DisplayTooltip leaves it true, so later pointer enters are ignored until the pointer
    /// leaves.
    /// </summary>
    private bool IsDisplaying { get; set; }

    /// <summary>
    /// Must be a constant because attribute arguments such as Space need compile-time values.
    /// </summary>
    private const int VerticalSpace = 12;
    /// <summary>
    /// Set from outside; when true, the spawned UITooltipSpellsLocked child receives
    /// SpellLockedImage.
    /// </summary>
    public bool IsSpellLockedImage { get; set; }
    public Spells SpellLockedImage { get; set; }
    /// <summary>
    /// Set from outside; when true, the text becomes crafting-availability feedback for the recipe
    /// named by tooltipNameOverride.
    /// </summary>
    public bool IsRecipeLockImage { get; set; }

    /// <summary>
    /// Reference to the current canvas where the tooltip has to be instantiated.
    /// </summary>
    private Canvas MainMenuCanvas { get; set; }

    /// <summary>
    /// When this tagged object exists, its Canvas is the first choice of parent for spawned
    /// tooltips.
    /// </summary>
    private GameObject MainMenu { get; set; }

    #endregion
    #region Methods
    /// <summary>
    /// Looks up the canvas on each enable and ignores the found flag; the fallback in
    /// DisplayTooltip repeats the lookup when needed.
    /// </summary>
    void OnEnable()
    {
        RefreshMainMenuCanvas(out bool isFound);
    }

    /// <summary>
    /// If no tagged object is found, MainMenuCanvas keeps any earlier value, so isFound can report
    /// a canvas from a previous lookup.
    /// </summary>
    private void RefreshMainMenuCanvas(out bool isFound)
    {
        MainMenu = GameObject.FindGameObjectWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Canvas));
        if (MainMenu != null)
        {
            MainMenuCanvas = MainMenu.transform.GetComponent<Canvas>();
        }

        isFound = MainMenuCanvas != null;
        // Drops the tracked references without destroying the objects; on a normal disable and
        // enable cycle, OnDisable has already destroyed them.
        ToolTipInstances.Clear();
    }

    /// <summary>
    /// Destroying here also stops coroutines, so a tooltip waiting on its delay never appears after
    /// the component is disabled.
    /// </summary>
    void OnDisable()
    {
        DestroyToolTipInstances();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        ForceDestroyTooltipFromCustomEvent();
    }
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        ForceDisplayTooltipFromCustomEvent();
    }

    /// <summary>
    /// Clears IsDisplaying before destroying, so a DisplayTooltip coroutine that somehow survives
    /// fails its post-delay check; it also unsubscribes the vitals callbacks.
    /// </summary>
    public void ForceDestroyTooltipFromCustomEvent()
    {
        IsDisplaying = false;
        DisableCallbackForVitals();
        DestroyToolTipInstances();
    }

    /// <summary>
    /// Ignored while the component is disabled or a display is already in progress, so repeated
    /// enters start at most one DisplayTooltip coroutine.
    /// </summary>
    public void ForceDisplayTooltipFromCustomEvent()
    {
        if (!enabled)
        {
            return;
        }
        
        if (IsDisplaying)
        {
            return;
        }

        IsDisplaying = true;
        StartCoroutine(DisplayTooltip());
    }
    
    /// <summary>
    /// The early checks run before the delay, and the instance is built only if the tooltip is
    /// still wanted once the delay has passed.
    /// </summary>
    IEnumerator DisplayTooltip()
    {
        // The global setting hides the tooltip only when no resource, spell or skill flag is set
        // and there is no UIMainMenu; isSpellItem here still holds its inspector value or the
        // value from the last display.
        if (SettingsManager.Instance != null && SettingsManager.CurrentPlayerGlobalSettings.disableTooltips &&
            isResourceItem == false 
            && isSpellItem == false 
            && isSkillItem == false
            && UIMainMenu.Instance == null)
        {
            yield break;
        }

        if (isTooltipHelper)
        {
            if (!TooltipManager.Instance.IsTooltipHelperEnabled(myPanel))
            {
                yield break;
            }
        }

        if (!toolTip)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error,
                name + "No Tooltip found! " + Time.time.ToString(), Utils.DebugCode.Informative,
                "", Utils.DebugCode.Informative,
                "", Utils.DebugCode.Informative, "");
            yield break;
        }

        // Replaces the serialized delay, so the override value remains in the field for later
        // displays.
        if (TooltipManager.Instance.shouldOverrideTooltipDisplay)
        {
            tooltipDelay = TooltipManager.Instance.overrideDelayValue;
        }
        
        if (isSettingsMenu)
        {
            // Realtime wait, so settings menus opened while the game is paused (timeScale zero)
            // still show tooltips.
            yield return new WaitForSecondsRealtime(tooltipDelay);
        }
        else
        {
            yield return new WaitForSeconds(tooltipDelay);
        }
        
        // A pointer exit during the wait clears IsDisplaying, and the tooltip is then never
        // spawned.
        if (toolTip && IsDisplaying)
        {
            if (isIngredientSlot)
            {
                if (defaultIngredientName.Contains(name))
                {
                    yield break;
                }
            }
            
            // Without a RectTransform, the corner array stays all zeros and the tooltip is
            // anchored at the world origin.
            RectTransform iconRect = GetComponent<RectTransform>();
            Vector3[] v = new Vector3[4];

            if (iconRect)
            {
                iconRect.GetWorldCorners(v);
            }

            Vector3 TTtopLeftCornerOffset = v[cornerPos];

            // x and y are the ratios of the current screen size to the default UI resolution, for
            // example 2560/1920 ≈ 1.33; they scale only offsetFromIconPosition.
            Vector2 defaultResolution = UIUtils.ReturnDefaulUIConfiguration;
            float x = Screen.width / defaultResolution.x;
            float y = Screen.height / defaultResolution.y;
            
            var position = TTtopLeftCornerOffset;
            Vector2 offset = UIUtils.ReturnAdjustedUIOffsetPosition(offsetPosition);
            position = TTtopLeftCornerOffset + 
                       new Vector3(offset.x, offset.y, offsetPosition.z);

            if (useDefaultIconWidth)
            {
                // Uses offsetMax.x minus offsetMax.y, times 1.5; for example offsetMax (40, 10)
                // gives (40 − 10) × 1.5 = 45 units to the right of the corner.
                float iconWidth = (iconRect.offsetMax.x - iconRect.offsetMax.y) * 1.5f;
                position = TTtopLeftCornerOffset +
                               new Vector3(iconWidth + offsetFromIconPosition.x * x, offsetFromIconPosition.y * y, offsetFromIconPosition.z);
            }
            
            Transform currentCanvasTr;
           
            // Canvas priority is the tagged main-menu canvas, then UICanvasManager's canvas, then
            // a fresh tag lookup; with none found, the display stops after logging.
            if (MainMenu != null)
            {
                currentCanvasTr = MainMenuCanvas.transform;
            }
            else if (UICanvasManager.instance != null)
            {
                currentCanvasTr = UICanvasManager.instance.Canvas.transform;
            }
            else
            {
                RefreshMainMenuCanvas(out bool isFound);
                currentCanvasTr = isFound ? MainMenuCanvas.transform : null;
            }
            
            if (currentCanvasTr == null)
            {
                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error,
                    "No Canvas found for the tooltip! " + gameObject.name, Utils.DebugCode.Informative,
                    "", Utils.DebugCode.Informative,
                    "", Utils.DebugCode.Informative, "");
                yield break;
            }

            // This Instantiate overload places the clone at the given world position and parents
            // it to the canvas.
            instanceGO = Instantiate(toolTip, position,  Quaternion.identity, currentCanvasTr);

            if (isSettingsMenu)
            {
                // Moving it to the last sibling draws it above the other children, and
                // overrideSorting lets its own Canvas sort independently of the parent canvas.
                instanceGO.transform.SetAsLastSibling();
                Canvas instanceCanvas = instanceGO.GetComponent<Canvas>();
                if (instanceCanvas)
                {
                    instanceCanvas.overrideSorting = true;
                }
            }
            else if (isEnvironmentItem)
            {
                instanceGO.transform.SetAsLastSibling();
                // The mouse position is in screen pixels and the offset is added without the
                // resolution adjustment used for icon tooltips.
                instanceGO.transform.position = Input.mousePosition + new Vector3(offsetPosition.x, offsetPosition.y, offsetPosition.z);
            }
            
            // Searches inactive children too; the item sources below run in order, and each one
            // that matches overwrites set.Item, so the last matching source wins.
            UIToolTipItemSet set = instanceGO.GetComponentInChildren<UIToolTipItemSet>(true);
            if(set) set.isQuestItemReward = isQuestItemReward;
            var itemDrag = GetComponentInChildren<DragHandler>();
            InventoryManager.Item item = null;


            if (isDebugSprite)
            {
                item = new InventoryManager.Item();
                item.resourcesItem = ResourceManager.Instance.ReturnItemInstance(name);
                set.Item = item;
            }

            // The item comes from the bank when the dragged slot belongs to the Bank section,
            // otherwise from the inventory section and slot index stored on the drag handler.
            if (itemDrag != null)
            {
                if (itemDrag.Item.inventorySection == InventoryManager.InventorySection.Bank)
                {
                    item = BankManager.instance.ReturnBankItem(itemDrag.Item.slotIndex);
                }
                else
                {
                    item = InventoryManager.Instance.ReturnItemFromSectionSlot(itemDrag.Item.slotIndex,
                        itemDrag.Item.inventorySection);
                }

                set.Item = item;
            }
            
            //Generic item instance
            if (isRecipeItem && itemDrag == null && !UIRepairCrafting.IsRecipeRepair || isQuestItemReward)
            {
                //Handle when we are enchanting an item.
                item = new InventoryManager.Item();
                // The enclosing condition groups as (isRecipeItem and no drag handler and not
                // repairing) or isQuestItemReward, because && binds tighter than ||. While
                // enchanting with a result present, a serialized copy of the enchanted result is
                // shown.
                if (UIEnchantCrafting.IsRecipeEnchanting && UICraftingResultSlot.Instance.ItemEnchantedResult != null)
                {
                    item.resourcesItem = ResourceManager.Instance.ReturnResourcesItemNewSerialized(UICraftingResultSlot.Instance.ItemEnchantedResult);
                    item.resourcesItem.currentDurability = item.resourcesItem.maxDurability; //Force full durability to be displayed
                }
                else
                {
                    item.resourcesItem = ResourceManager.Instance.ReturnItemInstance(name);
                }
                
                set.Item = item;
            }
            else if (isRecipeItem && ResourceInProgress.instance.ItemToCraft != null && UIRepairCrafting.IsRecipeRepair)
            {
                // While repairing, a serialized copy of the item being crafted is shown instead of
                // the recipe looked up by name.
                item = new InventoryManager.Item();
                item.resourcesItem = ResourceManager.Instance.ReturnResourcesItemNewSerialized(ResourceInProgress.instance.ItemToCraft.resourcesItem);
                item.resourcesItem.currentDurability = item.resourcesItem.maxDurability; //Force full durability to be displayed
                set.Item = item;
            }
            
            if (isManualCrafting && !isRecipeItem)
            {
                // Reads the slot index from a UICraftingManualSlotIndex under the drag handler,
                // which this branch assumes exists.
                var slotIndex = itemDrag.GetComponentInChildren<UICraftingManualSlotIndex>(true).slotIndex;
                item = UICraftingManualSlots.Instance.ReturnItemFromCraftingSlotIndex(slotIndex);
                set.Item = item;
            }

            // The instance name becomes the localization key. With the debug flag set, the name
            // stays as Instantiate gave it, because the text is replaced with the raw override
            // later.
            if (string.IsNullOrEmpty(tooltipNameOverride))
            {
                instanceGO.name = gameObject.name;
            }
            else if(isTooltipNameOverrideDebug == false)
            {
                instanceGO.name = tooltipNameOverride;
            }
                                    
            // Tracked right away, so a later early exit still leaves the instance to be destroyed
            // on pointer exit.
            ToolTipInstances.Add(instanceGO);

            //Default Folder
            string textLocPath = "";
            // Prefixes are assigned in sequence and a later true flag wins: Tutorials, then
            // Quests, Skills, Traits, Spells, Resources. For example, an object flagged as both
            // skill and quest gets "Quests/".
            textLocPath = isResourceItem ? "Resources/" : textLocPath;

            if (isCustomLocPathTooltipName)
            {
                textLocPath = "";
            }

            //Special Folders
            if (SpellsManager.Instance != null)
            {
                // Spell detection comes from the object name whenever SpellsManager exists, so any
                // object named like a spell gets the "Spells/" prefix.
                var spellReference = SpellsManager.Instance.ReturnSpellReference(gameObject.name);
                isSpellItem = spellReference != null;
            }

            textLocPath = isSpellItem ? "Spells/" : textLocPath;
            textLocPath = isTraitItem ? "Traits/" : textLocPath;
            textLocPath = isSkillItem || isSkillTitle ? "Skills/" : textLocPath;
            textLocPath = isQuestItem ? "Quests/" : textLocPath;
            textLocPath = isUsingTutorialOverlayTooltip ? "Tutorials/" : textLocPath;

            // The first TextMeshProUGUI in the instance, inactive ones included; the vitals and
            // class lines are cloned from it.
            TextMeshProUGUI textObj = instanceGO.GetComponentInChildren<TextMeshProUGUI>(true);
            instanceGO.transform.SetAsLastSibling();
            

            // The first matching branch sets the main text; later blocks may overwrite it.
            if (isDifficultySettings && isEnvironmentItem)
            {
                DifficultyLevelManager.DifficultyLevel val = SettingsManager.CurrentPlayerGlobalSettings.difficultyLevel;
                // Produces "name: level", each half translated with the same prefix; the level
                // comes from the current settings.
                textObj.text = $"{LocalizationManager.GetTranslation(textLocPath + instanceGO.name)}: {LocalizationManager.GetTranslation(textLocPath + val)}";
            }
            else if (isDifficultySettings)
            {
                DifficultyLevelManager.DifficultyLevel val = SettingsManager.ModifiedPlayerGlobalSettings.difficultyLevel;
                // Reads the modified settings instead of the current ones and builds a key from
                // "DifficultyLevel" followed by the enum value's name.
                textObj.text = $"{LocalizationManager.GetTranslation(textLocPath + "DifficultyLevel" + val)}";
            }
            else if (isSkillTitle)
            {
                textObj.text = LocalizationManager.GetTranslation(textLocPath + instanceGO.name + skillTitleSuffix);
            }
            else if (isResourceItem)
            {
                // Without a resolved item, the resource is looked up by instance name and shown
                // with its quality wording.
                if (item == null)
                {
                    textObj.text = ParamLocalizationManager.LocalizedQualityItem(
                        ResourceManager.Instance.ReturnItemInstance(instanceGO.name));
                }
                else
                {
                    textObj.text = ParamLocalizationManager.LocalizedQualityItem(item.resourcesItem);
                }
            }
            else if (isCharacterVitals)
            {
                // Subscribes first so later player changes reach UpdateVitals. The HP, MP and XP
                // lines are cloned in that order, and UpdateVitals rewrites them by that index.
                EnableCallBackForVitals();
                PlayerManager.Player player;
                if (uICharacterInGame != null)
                {
                    player = uICharacterInGame.MyPlayer;
                }
                else
                {
                    player = PlayerManager.Instance.ReturnCurrentSelectedCharacter();
                }
                
                // The out strings are inserted before " / max", for health and mana separately.
                UIColorTemplate.Instance.ReturnColorForVitals(player.attributes.currentHealth,
                    player.attributes.maxHealth, out var colorCode);
                UIColorTemplate.Instance.ReturnColorForVitals(player.attributes.currentMana,
                    player.attributes.maxMana, out var manaColor);

                textObj.text =
                    $"{LocalizationManager.GetTranslation("HP")}: {colorCode}" + " / " + player.attributes.maxHealth;

                // Each clone is a copy of the text object parented to the tooltip root, so it
                // keeps the original's formatting.
                var manaText = Instantiate(textObj.gameObject, instanceGO.transform)
                    .GetComponentInChildren<TextMeshProUGUI>();
                manaText.text = $"{LocalizationManager.GetTranslation("MP")}: {manaColor}" + " / " +
                                player.attributes.maxMana;

                var xpText = Instantiate(textObj.gameObject, instanceGO.transform)
                    .GetComponentInChildren<TextMeshProUGUI>();
                xpText.text = $"{LocalizationManager.GetTranslation("XP")}: " + player.attributes.currentXp + " / " +
                              player.attributes.nextXPLevel;
            }
            else
            {
                textObj.text = LocalizationManager.GetTranslation(textLocPath + instanceGO.name);
            }
            
            // Replaces whatever the branches above produced with a plain translation of prefix
            // plus instance name.
            if (isCustomLocPathTooltipName)
            {
                textObj.text = LocalizationManager.GetTranslation(textLocPath + instanceGO.name);
            }

            if (isSpellBuff)
            {
                // Passes the current text as the base, so the time suffix is rebuilt each frame
                // instead of piling up.
                StartCoroutine(UpdateSpellBuff(textObj, textObj.text));
            }
            
            if (isTooltipNameOverrideDebug)
            {
                // The raw override string is shown, and the tooltip's SetParent component (if
                // present) is handed this transform.
                textObj.text = tooltipNameOverride;
                SetParent sp = instanceGO.GetComponent<SetParent>();
                if (sp)
                {
                    sp.SetParentFromEvent(transform);
                }
            }
            
            //Crafting
            bool isNonSelected = gameObject.name == UICraftingTextTemplate.instance.noneReqSet
                                 && string.IsNullOrEmpty(UICraftingItemCreation.Instance.RecipeName);

            // isNonSelected is true when this object carries the "none required" name and no
            // recipe is selected; noneTier is true when it carries the "no tier" name.
            bool noneTier = gameObject.name == UICraftingTextTemplate.instance.noTierSet;
            
            if (IsSpellLockedImage)
            {
                instanceGO.GetComponentInChildren<UITooltipSpellsLocked>(true).spellReference = SpellLockedImage;
            }

            if (isUsingTutorialOverlayTooltip)
            {
                textObj.text = LocalizationManager.GetTranslation(textLocPath +
                                                                  UICraftingTextTemplate.instance.ReturnTooltipTextForCraftingSection(
                                                                      instanceGO.name));
            }

            // Only the first matching crafting-feedback case below is applied.
            if (isCraftingLockedImage)
            {
                if (UIEnchantCrafting.IsRecipeEnchanting)
                {
                    textObj.text = ParamLocalizationManager.LocalizeEnchantingSlotFeedback();
                }
                else
                {
                    textObj.text = ParamLocalizationManager.LocalizeCraftingIconFeedback(textObj.text, ResourcesEnum.CraftingToolRequirement.None);
                }
            }
            else if (IsRecipeLockImage)
            {
                var resourceItem = ResourceManager.Instance.ReturnItemInstance(tooltipNameOverride);
                // Fills the availability flags for the named recipe and passes them, together with
                // the item's tool, to the button feedback text.
                PlayerManager.Instance.ReturnIfRecipeIsAvailableForCrafting(tooltipNameOverride, out var isRecipeCraftable, out var isMatchedBuildingTierLevel, out var isValidCraftingStation, out var isValidSkillLevel, out var isAttributesAvailable);
                textObj.text = ParamLocalizationManager.LocalizeCraftingButtonFeedback(false, false, false, isValidSkillLevel, isAttributesAvailable, isValidCraftingStation, isMatchedBuildingTierLevel, isRecipeCraftable, resourceItem.craftingToolEnum);
            }
            else if (isCraftingStationHelper && isEnchantingSkill)
            {
                // Enchanting-skill icons wrap the current text in skill feedback.
                textObj.text = ParamLocalizationManager.LocalizeSkillsIconFeedback(textObj.text);
            }

            else if (noneTier)
            {
                textObj.text = ParamLocalizationManager.LocalizeCraftingIconFeedback(textObj.text, ResourcesEnum.CraftingToolRequirement.None);
            }
            //For Sets + Not Required
            else if(isNonSelected)
            {
                // With no recipe selected, the feedback gets only the non-selected flag and no
                // tool.
                textObj.text = ParamLocalizationManager.LocalizeCraftingButtonFeedback(isNonSelected, false, false, false, false, false, false, false, ResourcesEnum.CraftingToolRequirement.None);
            }
            
            //Non Selected Repair Tooltip
            else if (isCraftingStationHelper && UICraftingCategory.CraftingToolRequirement == ResourcesEnum.CraftingToolRequirement.Repair)
            {
                // Repair mode without a selection sets only the repair flag.
                textObj.text = ParamLocalizationManager.LocalizeCraftingButtonFeedback(isNonSelected, false, true, false, false, false, false, false, ResourcesEnum.CraftingToolRequirement.None);
            }
            
            //Non Selected Manual Crafting Tooltip
            else if (isCraftingStationHelper && UIManualCrafting.IsRecipeManual && !UIEnchantCrafting.IsRecipeEnchanting)
            {
                // Manual crafting, outside enchanting, sets only the manual flag.
                textObj.text = ParamLocalizationManager.LocalizeCraftingButtonFeedback(isNonSelected, true, false, false, false, false, false, false, ResourcesEnum.CraftingToolRequirement.None);
            }
            //non Selected icon
            else if (isCraftingStationHelper && isCraftingHelpButtonTooltip == false )
            {
                // Otherwise the icon text uses the selected recipe's tool, or None when nothing
                // resolves for the recipe name.
                ResourcesItem resource = ResourceManager.Instance.ReturnItemInstance(UICraftingItemCreation.Instance.RecipeName);
                textObj.text = ParamLocalizationManager.LocalizeCraftingIconFeedback(textObj.text, resource != null ? resource.craftingToolEnum : ResourcesEnum.CraftingToolRequirement.None);
            }

            //Crafting Help Button tooltip
            if (isCraftingHelpButtonTooltip)
            {
                //From Unselected
                if (UICraftingResultSlot.Instance != null &&
                    UICraftingItemCreation.Instance != null &&
                    string.IsNullOrEmpty(UICraftingItemCreation.Instance.RecipeName) &&
                    UIEnchantCrafting.IsRecipeEnchanting)
                {
                    // The single flag is true when the player is not at an enchanting location.
                    ResourcesEnum.CraftingToolRequirement tool = ResourcesEnum.CraftingToolRequirement.Enchanting;
                    bool val = PlayerManager.Instance.ReturnIfPlayerAtLocationForEnchanting() == false;
                    textObj.text = ParamLocalizationManager.LocalizeCraftingButtonFeedback(val, tool);
                }
                //From Selected
                else if (UICraftingItemCreation.Instance != null && !string.IsNullOrEmpty(UICraftingItemCreation.Instance.RecipeName))
                {
                    // For a selected recipe, the feedback combines the inventory, distance,
                    // station and tier checks below.
                    var resource = ResourceManager.Instance.ReturnItemInstance(UICraftingItemCreation.Instance.RecipeName);
                    var tool = resource.craftingToolEnum;
                    var missingItems = InventoryManager.Instance.ReturnIfMinRequiredItemsInInventory(UICraftingItemCreation.Instance.CraftingInfo);
                    // A null result from the inventory check counts as no missing resources.
                    bool isMissingResources = missingItems != null && !missingItems.isComplete;

                    // Repair mode uses the repair check in place of the building tier check.
                    var isMatchedBuildingTierLevel = UICraftingCategory.CraftingToolRequirement == ResourcesEnum.CraftingToolRequirement.Repair ?
                        PlayerManager.Instance.ReturnIfItemCanBeRepaired(resource) :
                        PlayerManager.Instance.ReturnMatchingBuildingTierLevel(resource);
                    
                    
                    var isValidCraftingStation = PlayerManager.Instance.ReturnIfValidCraftingStation(tool);

                    // Example: tool CampFire, station valid, tier not matched gives isTierTooLow
                    // true, isTooFar false (CampFire is exempt) and isTooFarComplete false.
                    var isTierTooLow = isValidCraftingStation && !isMatchedBuildingTierLevel;
                    var isTooFar = tool != ResourcesEnum.CraftingToolRequirement.CampFire && !isMatchedBuildingTierLevel;
                    var isTooFarComplete = !isValidCraftingStation;
                    // True when the tool is neither CampFire nor None and differs from the tool
                    // the player currently has; repair mode replaces this with a location check.
                    var isWrongCraftingStation = tool != ResourcesEnum.CraftingToolRequirement.CampFire &&
                                                 tool != ResourcesEnum.CraftingToolRequirement.None &&
                                                 tool != PlayerManager.CraftingToolRequiredForPlayer;

                    var isRepair = UICraftingCategory.CraftingToolRequirement ==
                                   ResourcesEnum.CraftingToolRequirement.Repair;
                    // This local hides the isManualCrafting field inside this block.
                    var isManualCrafting = UIManualCrafting.IsRecipeManual && !UIEnchantCrafting.IsRecipeEnchanting;
                    
                    if (isRepair)
                    {
                        isWrongCraftingStation = !PlayerManager.Instance.ReturnIfPlayerAtLocationForRepairing();
                    }

                    textObj.text = ParamLocalizationManager.LocalizeCraftingButtonFeedback(isNonSelected,
                        isManualCrafting, isRepair, isTooFarComplete, isWrongCraftingStation, isTooFar, isTierTooLow,
                        isMissingResources, tool);
                }
                else
                {
                    // Neither case applies: the instance stays tracked with its earlier text, but
                    // is never repositioned and gets no comparison tooltips.
                    yield break;
                }
                
                // An empty feedback string also stops here with the instance left in place.
                if (string.IsNullOrEmpty(textObj.text))
                {
                    yield break;
                }
            }

            if (isSkillTitle)
            {
                var skillCategoryName = instanceGO.name;
                // Fills the skill point cost for the category derived from the instance name.
                textObj.text = ParamLocalizationManager.LocalizeSkillPointCategoryCost(textObj.text,
                    skillCategoryName.Replace(skillTitleToRemove, ""));
            }

            if (isCharacterClass)
            {
                // The class comes from the profession currently selected in SkillsManager, not
                // from this object's name.
                var classReference = ClassesManager.Instance.ReturnCharacterClass(SkillsManager.CurrentSelectedProfession);

                //Hp+10/LVL
                var statsTitleTooltip = Instantiate(textObj.gameObject, instanceGO.transform);
                // Each line is a clone appended as the last child of the instance, in creation
                // order. A clone inherits the color of its source until it is recolored.
                var localizedStatsTitleText = statsTitleTooltip.GetComponentInChildren<TextMeshProUGUI>();
                localizedStatsTitleText.color = UIColorTemplate.Instance.colorTextWhite;
                localizedStatsTitleText.text = $"{LocalizationManager.GetTranslation("Stats")}:";
                
                var hpClone = Instantiate(statsTitleTooltip, instanceGO.transform);
                var hpText = hpClone.GetComponentInChildren<TextMeshProUGUI>();
                hpText.color = UIColorTemplate.Instance.colorTextTitleLight;
                hpText.text = ParamLocalizationManager.LocalizeClassText(classTitlePrefix,
                    classBulletPoint + classReference.hpPerLevel, ParamLocalizationManager.ClassVariables.hpPerLevel);

                //Mp+15/LVL
                var mpClone = Instantiate(hpClone, instanceGO.transform);
                var mpText = mpClone.GetComponentInChildren<TextMeshProUGUI>();
                mpText.text = ParamLocalizationManager.LocalizeClassText(classTitlePrefix,
                    classBulletPoint + classReference.mpPerLevel, ParamLocalizationManager.ClassVariables.mpPerLevel);

                //On starting resistance bonuses
                if (classReference.ReturnIfClassHasResistanceBonuses())
                {
                    var resistanceBonusTitleTooltip = Instantiate(mpClone, instanceGO.transform);
                    localizedStatsTitleText = resistanceBonusTitleTooltip.GetComponentInChildren<TextMeshProUGUI>();
                    localizedStatsTitleText.color = UIColorTemplate.Instance.colorTextWhite;
                    localizedStatsTitleText.text = "\n" + $"{LocalizationManager.GetTranslation("ResistancesTitle")}:";
                }

                // resistanceBonuses, resistancesEveryLevels and resistances are read in parallel
                // by index, and only bonuses of at least 1 get a line. The second
                // LocalizeClassText call fills the per-level value into the text from the first.
                for (int i = 0; i < classReference.resistanceBonuses.Length; i++)
                {
                    //On starting resistance bonuses
                    if (classReference.resistanceBonuses[i] >= 1)
                    {
                        var resistanceBonusTooltip = Instantiate(mpClone, instanceGO.transform);
                        localizedStatsTitleText = resistanceBonusTooltip.GetComponentInChildren<TextMeshProUGUI>();
                        localizedStatsTitleText.text =
                            ParamLocalizationManager.LocalizeClassText(classTitlePrefix,
                                classBulletPoint + classReference.resistanceBonuses[i],
                                ParamLocalizationManager.ClassVariables.resistanceBonuses);
                        localizedStatsTitleText.text =
                            ParamLocalizationManager.LocalizeClassText(classTitlePrefix,
                                classReference.resistancesEveryLevels[i].ToString(),
                                ParamLocalizationManager.ClassVariables.resistancesEveryLevels,
                                localizedStatsTitleText.text);
                        localizedStatsTitleText.text =
                            ParamLocalizationManager.LocalizeClassResistanceBonus(localizedStatsTitleText.text,
                                LocalizationManager.GetTranslation(classReference.resistances[i]));
                        localizedStatsTitleText.color = UIColorTemplate.Instance.colorTextTitleLight;
                    }
                }

                //On starting ability bonuses
                if (classReference.ReturnIfClassHasAbilityBonuses())
                {
                    var statsBonusTitleTooltip = Instantiate(mpClone, instanceGO.transform);
                    localizedStatsTitleText = statsBonusTitleTooltip.GetComponentInChildren<TextMeshProUGUI>();
                    localizedStatsTitleText.text =
                        "\n" + $"{LocalizationManager.GetTranslation("AttributesTitle")}:";
                    localizedStatsTitleText.color = UIColorTemplate.Instance.colorTextWhite;
                }

                // abilityBonuses, abilities and abilitiesEveryLevels are read in parallel,
                // skipping bonuses below 1.
                for (int i = 0; i < classReference.abilityBonuses.Length; i++)
                {
                    //On starting attribute bonuses
                    if (classReference.abilityBonuses[i] >= 1)
                    {
                        var statsBonusTooltip = Instantiate(mpClone, instanceGO.transform);
                        localizedStatsTitleText = statsBonusTooltip.GetComponentInChildren<TextMeshProUGUI>();
                        var abilityName = LocalizationManager.GetTranslation(classReference.abilities[i]);
                        localizedStatsTitleText.text =
                            ParamLocalizationManager.LocalizeClassText(classTitlePrefix,
                                abilityName + ": " + classBulletPoint + classReference.abilityBonuses[i],
                                ParamLocalizationManager.ClassVariables.abilityBonuses);
                        localizedStatsTitleText.text =
                            ParamLocalizationManager.LocalizeClassText(classTitlePrefix,
                                classReference.abilitiesEveryLevels[i].ToString(),
                                ParamLocalizationManager.ClassVariables.abilitiesEveryLevels,
                                localizedStatsTitleText.text);
                        localizedStatsTitleText.color = UIColorTemplate.Instance.colorTextTitleLight;
                    }
                }

                //On starting gear
                if (classReference.ReturnIfClassHasStartingGear())
                {
                    var gearTooltip = Instantiate(mpClone, instanceGO.transform);
                    localizedStatsTitleText = gearTooltip.GetComponentInChildren<TextMeshProUGUI>();
                    localizedStatsTitleText.text = "\n" + $"{LocalizationManager.GetTranslation("StartingGear")}: ";
                    
                    localizedStatsTitleText.color = UIColorTemplate.Instance.colorTextWhite;
                }

                // startingGear and gearAmount are read in parallel; empty gear entries are
                // skipped.
                for (int i = 0; i < classReference.startingGear.Length; i++)
                {
                    if (!string.IsNullOrEmpty(classReference.startingGear[i]))
                    {
                        var gearItemTooltip = Instantiate(mpClone, instanceGO.transform);
                        localizedStatsTitleText = gearItemTooltip.GetComponentInChildren<TextMeshProUGUI>();
                        var localizedQuality = ParamLocalizationManager.LocalizedQualityItem(
                            ResourceManager.Instance.ReturnItemInstance(classReference.startingGear[i]));
                        localizedStatsTitleText.text = classBulletPoint +
                                                       ParamLocalizationManager.LocalizeClassText(
                                                           classTitlePrefix,
                                                           localizedQuality,
                                                           ParamLocalizationManager.ClassVariables.startingGear
                                                       );
                        localizedStatsTitleText.text =
                            ParamLocalizationManager.LocalizeClassText(classTitlePrefix,
                                classReference.gearAmount[i].ToString(),
                                ParamLocalizationManager.ClassVariables.gearAmount,
                                localizedStatsTitleText.text);
                        localizedStatsTitleText.color = UIColorTemplate.Instance.colorTextTitleLight;
                    }
                }

                //On starting Skills Point
                var skillTitle = Instantiate(mpClone, instanceGO.transform);
                // The skills heading and skill-point line are added for every class, unlike the
                // optional sections above.
                localizedStatsTitleText = skillTitle.GetComponentInChildren<TextMeshProUGUI>();
                localizedStatsTitleText.text = "\n" + $"{LocalizationManager.GetTranslation("Skills")}: ";
                localizedStatsTitleText.color = UIColorTemplate.Instance.colorTextWhite;

                // Cloned from the white heading, then recolored to the light title color.
                var skillTooltip = Instantiate(skillTitle, instanceGO.transform);
                localizedStatsTitleText = skillTooltip.GetComponentInChildren<TextMeshProUGUI>();
                localizedStatsTitleText.text = classBulletPoint +
                                               ParamLocalizationManager.LocalizeClassText(
                                                   classTitlePrefix,
                                                   classReference.skillPointsBonus.ToString(),
                                                   ParamLocalizationManager.ClassVariables.skillPointsBonus);
                localizedStatsTitleText.text =
                    ParamLocalizationManager.LocalizeClassText(classTitlePrefix,
                        classReference.skillPointsEveryLevels.ToString(),
                        ParamLocalizationManager.ClassVariables.skillPointsEveryLevels,
                        localizedStatsTitleText.text
                        );
                localizedStatsTitleText.color = UIColorTemplate.Instance.colorTextTitleLight;

                if (!classReference.uniqueClassDesc.IsEmpty())
                {
                    // Each description clones the skill line, and a positive bonus at the same
                    // index in uniqueClassBonuses is filled into it when that array is non-empty.
                    for (int i = 0; i < classReference.uniqueClassDesc.Length; i++)
                    {
                        var uniqueClassTooltip = Instantiate(skillTooltip, instanceGO.transform);
                        localizedStatsTitleText = uniqueClassTooltip.GetComponentInChildren<TextMeshProUGUI>();
                        localizedStatsTitleText.color = UIColorTemplate.Instance.colorTextContent;

                        var uniqueText = LocalizationManager.GetTranslation("Classes/" + classReference.uniqueClassDesc[i]);
                        localizedStatsTitleText.text = $"\n" + uniqueText;

                        if (!classReference.uniqueClassBonuses.IsEmptyOrNull())
                        {
                            if (classReference.uniqueClassBonuses[i] > 0)
                            {
                                localizedStatsTitleText.text =
                                    ParamLocalizationManager.LocalizeUniqueClassBonus(
                                        classReference.uniqueClassBonuses[i].ToString(), localizedStatsTitleText.text);
                            }
                        }
                    }
                }
            }

            // Index 0 marks the main tooltip for the repositioning component; the icon rect is
            // passed as the reference.
            StartCoroutine(WaitAFrame(instanceGO, iconRect, 0));
            
            // Without a main window, the panel type cannot be checked and no comparison tooltips
            // are made.
            if (UIMainWindow.instance == null)
            {
                yield break;
            }

            if (UIMainWindow.instance.PanelType != UIPanelButtonSwitch.PanelType.Crafting ||
                !isComparisonInCraftingSectionDisabled)
            {
                // The same localization prefix is reused for the equipped items' names.
                InstantiateComparisonToolTip(currentCanvasTr, textLocPath);
            }
        }
    }

    /// <summary>
    /// Needs a UISpellUpdate on this same object; it loops each frame while that component exists
    /// and ends through StopAllCoroutines when the tooltip is hidden.
    /// </summary>
    IEnumerator UpdateSpellBuff(TextMeshProUGUI textMesh, string txt)
    {
        if (!TryGetComponent(out UISpellUpdate spellUpdate))
        {
            yield break;
        }
        
        while (spellUpdate != null)
        {
            // The remaining duration is formatted fresh each frame and appended in parentheses to
            // the base text.
            var timeString = Utils.ReturnTimeInMimutes(spellUpdate.MySpell.remainingDuration);

            textMesh.text = $"{txt} ({timeString})";
            yield return null;
        }

        yield return null;
    }

    void InstantiateComparisonToolTip(Transform currentCanvasTr, string path)
    {
        // Looked up on this object only, unlike the children search used for the main tooltip's
        // item; without both components no comparison is made.
        var witemDrag = GetComponent<DragHandler>();
        var witemSetSlotIndex = GetComponent<UISetSlotIndex>();
        var localGo = instanceGO;

        if (witemSetSlotIndex == null || witemDrag == null)
        {
            //Stop because there is not valid tooltip set for evaluation!
            return;
        }

        var wItem = InventoryManager.Instance.ReturnItemFromSectionSlot(
            witemSetSlotIndex.SlotIndex,
            witemDrag.Item.inventorySection);

        if (wItem == null)
        {
            return;
        }

        // One comparison tooltip is spawned for each equipped item of the same type.
        var wSameType = InventoryManager.Instance.ReturnSameItemTypeEquippedToCompare(wItem);

        for (int i = 0; i < wSameType.Count; ++i)
        {
            // Each tooltip is placed to the right of the previous one at its top edge. For
            // example, an anchor with top-left x=100 and width 250 puts the first comparison at
            // 350 and, with the same width, the next at 600.
            var newToolTipPosition = ReturnNextToolTipPosition(localGo, out var r, out var tooltipSize);
            newToolTipPosition = new Vector3(newToolTipPosition.x + tooltipSize, newToolTipPosition.y,
                newToolTipPosition.z);

            var wToolTipComparison = Instantiate(toolTip, newToolTipPosition, Quaternion.identity,
                currentCanvasTr);
            wToolTipComparison.name = wSameType[i].resourcesItem.itemName;

            wToolTipComparison.transform.SetAsLastSibling();

            var textObj = wToolTipComparison.GetComponentInChildren<TextMeshProUGUI>();
            textObj.text = LocalizationManager.GetTranslation(path + wSameType[i].resourcesItem.itemName);

            // The new tooltip becomes the anchor for the next one, and it is tracked so that
            // hiding removes it.
            localGo = wToolTipComparison;
            ToolTipInstances.Add(wToolTipComparison);

            var textSet = wToolTipComparison.GetComponentInChildren<UIToolTipItemSet>();

            if (textSet != null)
            {
                // Marks the set as showing an equipped item, before the item is assigned.
                textSet.IsEquippedSection = true;
                textSet.Item = wSameType[i];
            }

            // The previous tooltip's rect is the reference for repositioning; indices start at 1
            // after the main tooltip's 0.
            StartCoroutine(WaitAFrame(wToolTipComparison, r, i + 1));
        }
    }

    /// <summary>
    /// Returns the top-left world corner and, through tooltipSize, the width from top-left to
    /// top-right.
    /// </summary>
    Vector3 ReturnNextToolTipPosition(GameObject toolTipInstance, out RectTransform rectT, out float tooltipSize)
    {
        rectT = toolTipInstance.GetComponent<RectTransform>();
        Vector3[] rectV = new Vector3[4];

        rectT.GetWorldCorners(rectV);

        Vector3 topLeftCornerOffset = rectV[1];
        tooltipSize = rectV[2].x - rectV[1].x;
        return topLeftCornerOffset;
    }

    /// <summary>
    /// Runs after the spawning frame has finished, when that frame's UI layout has been done, then
    /// lets the instance's UIToolTipReplacePosition move it back on screen.
    /// </summary>
    IEnumerator WaitAFrame(GameObject instanceGO, RectTransform rect, int tooltipCnt)
    {
        yield return new WaitForEndOfFrame();

        // A tooltip destroyed in the meantime compares equal to null in Unity, so nothing is
        // touched.
        if (instanceGO == null)
        {
            yield break;
        }

        var viewSizeOffset = instanceGO.GetComponentInChildren<UIToolTipReplacePosition>(true);
        if (viewSizeOffset)
        {
            // The component gets this owner and the index of the tooltip in the chain.
            viewSizeOffset.UIToolTip = this;
            viewSizeOffset.IndexPos = tooltipCnt;
            viewSizeOffset.ReplaceIfOutOfScreen(rect);
        }
    }

    void DestroyToolTipInstances()
    {
        // Stops pending displays first, so no coroutine can add an instance after the list is
        // cleared; this also ends spell updates and pending repositioning.
        StopAllCoroutines();
        for (var i = 0; i < ToolTipInstances.Count; ++i)
        {
            // Skips entries already destroyed elsewhere.
            if (ToolTipInstances[i])
            {
                Destroy(ToolTipInstances[i]);
            }
        }

        ToolTipInstances.Clear();
    }

    private void EnableCallBackForVitals()
    {
        // Removes any earlier subscription first, so repeated displays never register UpdateVitals
        // twice; removing a handler that is not registered does nothing.
        DisableCallbackForVitals();
        UICharacterIconCreation.CharacterSelectionChanged += UpdateVitals;
        PlayerManager.CharacterUpdateSkill += UpdateVitals;
        PlayerFormulas.PlayerVitalsChanged += UpdateVitals;
        PlayerManager.CharacterUpdateStat += UpdateVitals;
    }

    private void DisableCallbackForVitals()
    {
        UICharacterIconCreation.CharacterSelectionChanged -= UpdateVitals;
        PlayerManager.CharacterUpdateSkill -= UpdateVitals;
        PlayerFormulas.PlayerVitalsChanged -= UpdateVitals;
        PlayerManager.CharacterUpdateStat -= UpdateVitals;
    }
    
    /// <summary>
    /// Rewrites the texts of the first tracked tooltip by index: 0 is HP, 1 is MP, and any later
    /// text gets the XP line.
    /// </summary>
    void UpdateVitals()
    {
        if (ToolTipInstances == null || ToolTipInstances.Count <= 0)
        {
            return;
        }
        
        // Collected in hierarchy order, matching the order in which DisplayTooltip created the
        // three lines.
        TextMeshProUGUI[] texts = ToolTipInstances[0].GetComponentsInChildren<TextMeshProUGUI>();

        PlayerManager.Player player;
        if (uICharacterInGame != null)
        {
            player = uICharacterInGame.MyPlayer;
        }
        else
        {
            player = PlayerManager.Instance.ReturnCurrentSelectedCharacter();
        }

        UIColorTemplate.Instance.ReturnColorForVitals(player.attributes.currentHealth,
            player.attributes.maxHealth, out var colorCode);
        UIColorTemplate.Instance.ReturnColorForVitals(player.attributes.currentMana,
            player.attributes.maxMana, out var manaColor);

        for (int i = 0; i < texts.Length; i++)
        {
            if (i == 0)
            {
                texts[i].text =
                    $"{LocalizationManager.GetTranslation("HP")}: {colorCode}" + " / " + player.attributes.maxHealth;
            }
            else if (i == 1)
            {
                texts[i].text = $"{LocalizationManager.GetTranslation("MP")}: {manaColor}" + " / " +
                                player.attributes.maxMana;
            }
            else
            {
                texts[i].text = $"{LocalizationManager.GetTranslation("XP")}: " + player.attributes.currentXp + " / " +
                                player.attributes.nextXPLevel;
            }
        }
    }
    #endregion
}
