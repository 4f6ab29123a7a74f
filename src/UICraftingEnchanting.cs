/*
 * Drives the enchanting panel's slot shading and the skill-requirement readout shown under the
 * slots. It reacts to drag pickups and releases, location changes, character switches and panel
 * switches. When an item is picked up in the enchanting zone, it fades the item and rune slots
 * that cannot take that item. It also shows the relevant skill, rune embedding or rune extracting,
 * with the character's level against the rune count needed. Release, or leaving the zone while not
 * dragging, restores every slot. recipeSlotsCustomCrafting, built in Awake, is the shared slot
 * list: each query finds a slot's content through a DragHandler in that slot's children.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICraftingEnchanting : MonoBehaviour
{
    /// <summary>
    /// Assigned by the first instance to be enabled and never cleared on disable, so it can point
    /// to a disabled component.
    /// </summary>
    public static UICraftingEnchanting Instance;
    [SerializeField, Tooltip("The enchanting skill group used to show the requirements.")]
    private List<enchantingSkillRequirements> enchantingSkillGroupRequirement = new List<enchantingSkillRequirements>();
    /// <summary>
    /// One element of the requirement row. Only entries flagged isSkillIcon get their sprite,
    /// colour and level texts rewritten. The name of their image's GameObject doubles as a marker
    /// that RefreshSkillPoints reads back to tell which skill is on display.
    /// </summary>
    [System.Serializable]
    public class enchantingSkillRequirements
    {
        public Image myImage;
        public GameObject myGameObject;
        public bool isSkillIcon;
        public TextMeshProUGUI currentTextSkillPoint;
        public TextMeshProUGUI maxTextSkillPoint;
        public GameObject textGroup;

    }
    [Tooltip("The Message in case the character doesn't have any enchantment skills / class.")]
    [SerializeField] private CanvasGroup noClassEnchantmentMessage;
    [SerializeField] private CanvasGroup noEnchanterCanvasInventory;
    [SerializeField] private CanvasGroup noEnchanterCanvasCraftingSlots;
    [Tooltip("The default slot for the item to enchant.")]
    [SerializeField] private CanvasGroup itemEnchantSlot;
    [Tooltip("The default slots for the runes to add.")]
    [SerializeField] private List<CanvasGroup> runesEnchantSlot;

    private Toggle myToggle;

    /// <summary>
    /// The nested class below has no [System.Serializable], so Unity does not serialize this list
    /// and Awake normally builds it. The item slot comes first (isRuneSlot false), then one entry
    /// per rune slot.
    /// </summary>
    public List<RecipeSlotsCustomCrafting> recipeSlotsCustomCrafting = new List<RecipeSlotsCustomCrafting>();
    public class RecipeSlotsCustomCrafting
    {
        public CanvasGroup enchantSlotCanvas;
        public bool isRuneSlot;
        public UICraftingSlotUpdate uICraftingSlotUpdate;
    }

    /// <summary>
    /// Unsubscribing first keeps a second OnEnable from registering each handler twice, since
    /// removing a handler that is not registered does nothing in C#.
    /// </summary>
    private void OnEnable()
    {
        if (!Instance)
        {
            Instance = this;
        }
        RemoveEvents();
        DragHandler.CraftingPickUpItem += ItemIsPickupInCraftingMode;
        DragHandler.ItemIsReleased += ItemIsReleased;
        PlayerManager.LocationHasChanged += LocationHasChanged;
        UICharacterIconCreation.CharacterSelectionChanged += CharacterSelectionChanged;
        UIMainWindow.PanelHasChanged += PanelHasChanged;
    }
    private void OnDisable()
    {
        RemoveEvents();
    }
    /// <summary>
    /// Must mirror the subscriptions in OnEnable one to one, or a disabled or destroyed component
    /// keeps receiving static events.
    /// </summary>
    private void RemoveEvents()
    {
        DragHandler.CraftingPickUpItem -= ItemIsPickupInCraftingMode;
        DragHandler.ItemIsReleased -= ItemIsReleased;
        UICharacterIconCreation.CharacterSelectionChanged -= CharacterSelectionChanged;
        UIMainWindow.PanelHasChanged -= PanelHasChanged;
        PlayerManager.LocationHasChanged -= LocationHasChanged;
    }
    void Awake()
    {
        // The panel's open state comes from a Toggle on this same GameObject. Without one, an
        // error is logged and UICraftingCategoryClicked is never wired.
        this.myToggle = this.GetComponent<Toggle>();
        if (this.myToggle == null)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Error, "No toggle found!",
                Utils.DebugCode.Informative, "",
                Utils.DebugCode.Informative, "",
                Utils.DebugCode.Informative, "");
        }
        if (this.myToggle)
        {
            this.myToggle.onValueChanged.AddListener((bool isSelected) => { UICraftingCategoryClicked(isSelected); });
        }

        //If recipeSlot don't exist, then create a default one
        if (recipeSlotsCustomCrafting == null || recipeSlotsCustomCrafting.Count < 1)
        {
            // GetComponentInChildren with true also searches inactive children, so a slot whose
            // visual is currently hidden still gets its UICraftingSlotUpdate.
            recipeSlotsCustomCrafting.Add(new RecipeSlotsCustomCrafting
            {
                enchantSlotCanvas = itemEnchantSlot,
                isRuneSlot = false,
                uICraftingSlotUpdate = itemEnchantSlot.gameObject.GetComponentInChildren<UICraftingSlotUpdate>(true)
            });
            for (int i = 0; i < runesEnchantSlot.Count; i++)
            {
                recipeSlotsCustomCrafting.Add(new RecipeSlotsCustomCrafting
                {
                    enchantSlotCanvas = runesEnchantSlot[i],
                    isRuneSlot = true,
                    uICraftingSlotUpdate = runesEnchantSlot[i].gameObject.GetComponentInChildren<UICraftingSlotUpdate>(true)
                });
            }
        }
    }

    //Event from DragHandler
    void ItemIsReleased(bool isReleased)
    {
        //If not in crafting panel
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        // A false value is ignored, so only an actual drop restores the slot visuals.
        if (!isReleased)
        {
            return;
        }

        // Restores full alpha and raycasts on every slot and recomputes the skill feedback for the
        // now-empty hand.
        ResetAllSlots();
    }

    //Event from DragHandler while crafting/enchanting
    void ItemIsPickupInCraftingMode(InventoryManager.Item dragHandlerItem)
    {
        //If not in crafting panel
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (dragHandlerItem == null)
        {
            return;
        }

        // Fades slots by what the picked-up item may go into; this does nothing outside the
        // enchanting zone, because SetRuneIconsVisibility checks that itself.
        SetRuneIconsVisibility(dragHandlerItem);
    }

    //Event from PlayerManager whenever a player enter / exit an enchanting zone
    private void LocationHasChanged(ResourcesEnum.CraftingToolRequirement craftingLocation, bool isAreaLevelChange)
    {
        // While dragging in an enchanting location, the shading is recomputed for the held item.
        // Any other combination, such as no drag or a non-enchanting location, falls through to a
        // full reset.
        bool isEnchanting = craftingLocation == ResourcesEnum.CraftingToolRequirement.Enchanting;
        //If the player has an item in his hand and has enchanting location
        if (DragHandler.ItemBeingDragged != null && isEnchanting)
        {
            //Update highlight while crafting
            SetRuneIconsVisibility(DragHandler.ItemBeingDragged.GetComponentInChildren<DragHandler>().Item);
            return;
        }


        //Then reset the visual
        ResetAllSlots();
    }


    /// <summary>
    /// Toggle callback. A deselect while an enchanting recipe is active is ignored, so the
    /// requirement row stays shown. A select also refreshes the skill icon, then the overlays are
    /// re-evaluated for the current panel.
    /// </summary>
    void UICraftingCategoryClicked(bool isSelected)
    {
        if (UIEnchantCrafting.IsRecipeEnchanting && !isSelected)
        {
            return;
        }

        UpdateEnchantingSlotsOnClick(isSelected);

        if (isSelected)
        {
            ResetSkillFeedbackIcon();
        }

        PanelHasChanged(UIMainWindow.instance.PanelType);
    }

    /// <summary>
    /// Example: a character who cannot enchant selects the panel, so entries 1 onwards are hidden
    /// and entry 0 keeps its current state. Otherwise every entry simply follows isSelected, all
    /// shown on select and all hidden on deselect.
    /// </summary>
    public void UpdateEnchantingSlotsOnClick(bool isSelected)
    {
        if (isSelected && !PlayerManager.Instance.ReturnCurrentSelectedCharacter().CanCharacterEnchantItems())
        {
            for (int i = 1; i < enchantingSkillGroupRequirement.Count; i++)
            {
                enchantingSkillGroupRequirement[i].myGameObject.SetActive(false);
            }
            return;
        }


        for (int i = 0; i < enchantingSkillGroupRequirement.Count; i++)
        {
            enchantingSkillGroupRequirement[i].myGameObject.SetActive(isSelected);
        }
    }

    /// <summary>
    /// Only acts while the crafting panel is open, so switching characters re-evaluates the
    /// enchanter overlays and skill points for the new character.
    /// </summary>
    void CharacterSelectionChanged()
    {
        if (UIMainWindow.instance.PanelType == UIPanelButtonSwitch.PanelType.Crafting)
        {
            PanelHasChanged(UIMainWindow.instance.PanelType);
        }
    }

    //Event called from UIMainWindow when a panel has been changed
    void PanelHasChanged(UIPanelButtonSwitch.PanelType panelType)
    {
        // The work runs in a coroutine. StartCoroutine requires this GameObject to be active, so
        // panel events received while it is inactive cannot schedule the refresh.
        StartCoroutine(WaitAFrame(panelType));

    }
    IEnumerator WaitAFrame(UIPanelButtonSwitch.PanelType panelType)
    {
        // Checks run at the end of the frame, so they see recipe and panel state changed later in
        // the same frame.
        yield return new WaitForEndOfFrame();
        bool isEnchantingPanel = panelType == UIPanelButtonSwitch.PanelType.Crafting && UIEnchantCrafting.IsRecipeEnchanting;
        bool isEnchanter = PlayerManager.Instance.ReturnCurrentSelectedCharacter().CanCharacterEnchantItems();
        SetEnchantmentMessage(isEnchanter, isEnchantingPanel);
        // The overlays are only changed in the enchanting panel; elsewhere they keep whatever
        // alpha and interactivity they had last.
        if (isEnchantingPanel)
        {
            noEnchanterCanvasCraftingSlots.alpha = isEnchanter ? UIFadedValuesTemplate.Instance.canvasAlphaFadedValueDefault : UIFadedValuesTemplate.Instance.canvasAlphaFadedValueDisabled;
            noEnchanterCanvasCraftingSlots.interactable = isEnchanter;
            noEnchanterCanvasCraftingSlots.blocksRaycasts = isEnchanter;

            noEnchanterCanvasInventory.alpha = isEnchanter ? UIFadedValuesTemplate.Instance.canvasAlphaFadedValueDefault : UIFadedValuesTemplate.Instance.canvasAlphaFadedValueDisabled;
            noEnchanterCanvasInventory.interactable = isEnchanter;
            noEnchanterCanvasInventory.blocksRaycasts = isEnchanter;
        }

        // Re-reads the displayed skill's level, since the selected character may have changed.
        RefreshSkillPoints();
    }
    public void DisableEnchantmentMessage()
    {
        SetEnchantmentMessage(false, false);
    }
    /// <summary>
    /// The no-class message is visible and blocks clicks only for a non-enchanter inside the
    /// enchanting panel. Every other combination hides it and lets clicks through, which
    /// DisableEnchantmentMessage uses to force it off.
    /// </summary>
    void SetEnchantmentMessage(bool isEnchanter, bool isEnchantingPanel)
    {
        //If not an enchanter and in a enchanting panel, then show crafting feedback
        if (!isEnchanter && isEnchantingPanel)
        {
            noClassEnchantmentMessage.alpha = UIFadedValuesTemplate.Instance.canvasAlphaFadedValueDefault;
            noClassEnchantmentMessage.blocksRaycasts = true;
            return;
        }
        noClassEnchantmentMessage.alpha = UIFadedValuesTemplate.Instance.canvasAlphaFadedValueDisabled;
        noClassEnchantmentMessage.blocksRaycasts = false;
    }
    /// <summary>
    /// Nothing changes outside an enchanting location, so isOnEnchantingZone is true in every later
    /// check here.
    /// </summary>
    void SetRuneIconsVisibility(InventoryManager.Item itemOnMouse)
    {
        bool isOnEnchantingZone = PlayerManager.Instance.ReturnIfPlayerAtLocationForEnchanting();
        if (!isOnEnchantingZone)
        {
            return;
        }

        bool isRuneItem = itemOnMouse.resourcesItem.ReturnIfItemIsRune();
        InventoryManager.Item currentItemInEnchantSlot = ReturnCurrentItemInEnchantSlot();
        // Parsed as (isRuneItem && slot item present) ? check : true. A non-rune item or an empty
        // item slot yields true. Rune slots still stay off for non-runes, because enableRuneIcons
        // also needs isRuneItem.
        bool isRuneCompatibleWithEquipment = isRuneItem && currentItemInEnchantSlot != null ? itemOnMouse.resourcesItem.ReturnIfRuneCanEnchantItem(currentItemInEnchantSlot.resourcesItem) : true;
        bool isItemWithRuneSlot = ResourceManager.Instance.ReturnIfItemCanBeEnchanted(itemOnMouse.resourcesItem);
        // Equipment that already carries runes locks the rune slots. The item slot then takes part
        // only in extraction.
        bool isEquipmentFullRuneSlots = currentItemInEnchantSlot != null ? currentItemInEnchantSlot.resourcesItem.HasRunesAttached() : false;
        // With no runes in the rune slots, this is true, so any enchantable item may enter the
        // item slot.
        bool areRunesCompatibleWithItem = ReturnIfRunesAreCompatibleWithItem(itemOnMouse.resourcesItem);

        // Example: a rune held over a slotted sword it can enchant, with no runes on the sword,
        // lights the rune slots. The item slot fades, because a rune cannot be enchanted.
        bool enableRuneIcons = isOnEnchantingZone && isRuneItem && isRuneCompatibleWithEquipment && !isEquipmentFullRuneSlots;
        bool enableEquipmentIcon = isOnEnchantingZone && isItemWithRuneSlot && areRunesCompatibleWithItem;
        //Shade the slots that can't receive the item on the mouse
        for (int i = 0; i < recipeSlotsCustomCrafting.Count; i++)
        {
            if (recipeSlotsCustomCrafting[i].isRuneSlot)
            {
                recipeSlotsCustomCrafting[i].enchantSlotCanvas.alpha = enableRuneIcons ? UIFadedValuesTemplate.Instance.craftingIconEnabled : UIFadedValuesTemplate.Instance.craftingIconEnchantingShaded;
                recipeSlotsCustomCrafting[i].enchantSlotCanvas.blocksRaycasts = enableRuneIcons;
                recipeSlotsCustomCrafting[i].uICraftingSlotUpdate.SetVFXState(enableRuneIcons);
            }
            else
            {
                recipeSlotsCustomCrafting[i].enchantSlotCanvas.alpha = enableEquipmentIcon ? UIFadedValuesTemplate.Instance.craftingIconEnabled : UIFadedValuesTemplate.Instance.craftingIconEnchantingShaded;
                recipeSlotsCustomCrafting[i].enchantSlotCanvas.blocksRaycasts = enableEquipmentIcon;
                recipeSlotsCustomCrafting[i].uICraftingSlotUpdate.SetVFXState(enableEquipmentIcon);
            }
        }
        // Refreshes the requirement readout for the same held item.
        ReturnAndUpdateSkillIconFeedback(itemOnMouse, isRuneItem);
    }

    /// <summary>
    /// With an item in hand, the full shading pass runs, which ends by refreshing the readout.
    /// Outside the enchanting zone, that pass returns early and the readout stays as it was. With
    /// an empty hand, only the readout is refreshed, for no item.
    /// </summary>
    public void ResetSkillFeedbackIcon()
    {
        InventoryManager.Item itemOnMouse = DragHandler.ItemBeingDragged != null ? DragHandler.ItemBeingDragged.GetComponentInChildren<DragHandler>().Item : null;
        bool isRuneItem = itemOnMouse != null ? itemOnMouse.resourcesItem.ReturnIfItemIsRune() : false;
        if (itemOnMouse != null)
        {
            SetRuneIconsVisibility(itemOnMouse);
            return;
        }
        ReturnAndUpdateSkillIconFeedback(itemOnMouse, isRuneItem);
    }

    //The UI under all slots that adapts depending on what the player do
    void ReturnAndUpdateSkillIconFeedback(InventoryManager.Item itemOnMouse, bool isRuneItem)
    {
        int nbItemsInEnchantSlot = ReturnNbOfItemsInEnchantmentSlots();
        int nbOfRunes;
        bool isSkillLvlSufisantForAdd;
        bool isItemWithRuneSlot = itemOnMouse != null ? ResourceManager.Instance.ReturnIfItemCanBeEnchanted(itemOnMouse.resourcesItem) : false;
        Skills currentSkill;
        InventoryManager.Item currentItemInEnchantSlot = ReturnCurrentItemInEnchantSlot();
        // Unlike SetRuneIconsVisibility, this uses && directly, so an empty item slot gives false
        // without calling HasRunesAttached.
        bool isEquipmentFullRuneSlots = currentItemInEnchantSlot != null && currentItemInEnchantSlot.resourcesItem.HasRunesAttached();

        //If no item in craft zone
        if (nbItemsInEnchantSlot < 1)
        {
            if (itemOnMouse != null && itemOnMouse.resourcesItem.HasRunesAttached())
            {
                currentSkill = PlayerManager.Instance.ReturnCurrentPlayerSkill(PlayerManager.Instance.ReturnCurrentSelectedCharacter(), ResourcesEnum.EffectBonusType.RuneExtracting);
                isSkillLvlSufisantForAdd = ReturnIfEnchantmentSkillMeetLevelReqs(ResourcesEnum.EffectBonusType.RuneExtracting, out nbOfRunes);
            }
            else if (isRuneItem || isItemWithRuneSlot)
            {
                currentSkill = PlayerManager.Instance.ReturnCurrentPlayerSkill(PlayerManager.Instance.ReturnCurrentSelectedCharacter(), ResourcesEnum.EffectBonusType.RuneEmbedding);
                isSkillLvlSufisantForAdd = ReturnIfEnchantmentSkillMeetLevelReqs(ResourcesEnum.EffectBonusType.RuneEmbedding, out nbOfRunes);
            }
            else
            {
                //Reset icons
                ResetNoSkillIcon();
                return;
            }
        }
        //If items are in the slots
        else
        {
            //Check remove skill lvl
            if (isEquipmentFullRuneSlots)
            {
                currentSkill = PlayerManager.Instance.ReturnCurrentPlayerSkill(PlayerManager.Instance.ReturnCurrentSelectedCharacter(), ResourcesEnum.EffectBonusType.RuneExtracting);
                isSkillLvlSufisantForAdd = ReturnIfEnchantmentSkillMeetLevelReqs(ResourcesEnum.EffectBonusType.RuneExtracting, out nbOfRunes);
            }
            else
            {
                currentSkill = PlayerManager.Instance.ReturnCurrentPlayerSkill(PlayerManager.Instance.ReturnCurrentSelectedCharacter(), ResourcesEnum.EffectBonusType.RuneEmbedding);
                isSkillLvlSufisantForAdd = ReturnIfEnchantmentSkillMeetLevelReqs(ResourcesEnum.EffectBonusType.RuneEmbedding, out nbOfRunes);
            }
        }

        // The reference entry supplies the sprite and the skill name used to tag the icon.
        Skills skillReference = currentSkill != null ? SkillsManager.instance.ReturnSelectedSkillReference(currentSkill.skillName) : null;

        //Get the total of runes currently in the new item
        if (isEquipmentFullRuneSlots)
        {
            // Example: two runes already sit in the rune slots and the slotted equipment carries
            // three, so the requirement becomes 5.
            nbOfRunes += currentItemInEnchantSlot.resourcesItem.ReturnRuneAmountInItem();
        }
        else if (isRuneItem)
        {
            nbOfRunes += itemOnMouse.resourcesItem.currentStackable;
        }

        // The requirement is capped at the skill's maximum level, then compared with the current
        // level. Example: 5 needed, max 4, current 3 gives 4, and 4 > 3 marks it insufficient. The
        // display then reads 3 / 4 in the not-enough colour.
        if (currentSkill != null && nbOfRunes > currentSkill.maxLevel)
        {
            nbOfRunes = currentSkill.maxLevel;
        }
        if (currentSkill != null && nbOfRunes > currentSkill.currentLevel)
        {
            isSkillLvlSufisantForAdd = false;
        }

        Color requiredSkillLvlColor = isSkillLvlSufisantForAdd ? UIColorTemplate.Instance.colorEnoughSkillPoints : UIColorTemplate.Instance.colorNotEnoughSkillPoints;

        for (int i = 0; i < enchantingSkillGroupRequirement.Count; i++)
        {
            if (enchantingSkillGroupRequirement[i].isSkillIcon)
            {
                // White with the faded-skill alpha, unlike the title-light colour ResetNoSkillIcon
                // uses.
                Color textColor = new Color(UIColorTemplate.Instance.colorTextWhite.r, UIColorTemplate.Instance.colorTextWhite.g, UIColorTemplate.Instance.colorTextWhite.b, UIFadedValuesTemplate.Instance.fadedIconSkillValue);
                enchantingSkillGroupRequirement[i].myImage.color = textColor;
                if (skillReference != null)
                {
                    enchantingSkillGroupRequirement[i].myImage.sprite = skillReference.sprite;
                }
                if (skillReference != null)
                {
                    // This name is the marker RefreshSkillPoints matches against skillName plus
                    // the same suffix.
                    enchantingSkillGroupRequirement[i].myImage.gameObject.name = skillReference.skillName + UICraftingTextTemplate.instance.skillSuffix;
                }

                // With nothing required (0 runes), the level texts are hidden, though their
                // contents are still rewritten below.
                enchantingSkillGroupRequirement[i].textGroup.SetActive(nbOfRunes > 0);
                enchantingSkillGroupRequirement[i].currentTextSkillPoint.gameObject.SetActive(nbOfRunes > 0);
                enchantingSkillGroupRequirement[i].maxTextSkillPoint.gameObject.SetActive(nbOfRunes > 0);

                if (currentSkill != null)
                {
                    enchantingSkillGroupRequirement[i].currentTextSkillPoint.text = ParamLocalizationManager.SetColorEffect(false, requiredSkillLvlColor, currentSkill.currentLevel.ToString());
                }
                // Written even when no skill was found, so the required count can show without a
                // current level.
                enchantingSkillGroupRequirement[i].maxTextSkillPoint.text = " / " + nbOfRunes.ToString();
            }
        }

    }
    /// <summary>
    /// Requires at least one isSkillIcon entry in enchantingSkillGroupRequirement. The skill is
    /// identified only by the icon's GameObject name, so it must run after
    /// ReturnAndUpdateSkillIconFeedback has tagged the icon.
    /// </summary>
    void RefreshSkillPoints()
    {
        enchantingSkillRequirements currentRuneEnchantIconSlot = ReturnRuneEnchantSlot();
        if (!currentRuneEnchantIconSlot.myGameObject.activeSelf)
        {
            return;
        }
        Skills runeEmbedding = SkillsManager.instance.ReturnSkillBasedOnBonusType(EnumToString.ReturnEffectBonusTypeFromEnum(ResourcesEnum.EffectBonusType.RuneEmbedding));
        Skills runeExtracting = SkillsManager.instance.ReturnSkillBasedOnBonusType(EnumToString.ReturnEffectBonusTypeFromEnum(ResourcesEnum.EffectBonusType.RuneExtracting));
        // After ResetNoSkillIcon, the icon's name no longer matches either skill. This freshly
        // constructed Skills is then the one whose level is written.
        Skills playerSkillLvl = new Skills();
        if (runeEmbedding != null && currentRuneEnchantIconSlot.myImage.name == runeEmbedding.skillName + UICraftingTextTemplate.instance.skillSuffix)
        {
            playerSkillLvl = PlayerManager.Instance.ReturnCurrentPlayerSkill(PlayerManager.Instance.ReturnCurrentSelectedCharacter(), ResourcesEnum.EffectBonusType.RuneEmbedding);
        }
        else if (runeExtracting != null && currentRuneEnchantIconSlot.myImage.name == runeExtracting.skillName + UICraftingTextTemplate.instance.skillSuffix)
        {
            playerSkillLvl = PlayerManager.Instance.ReturnCurrentPlayerSkill(PlayerManager.Instance.ReturnCurrentSelectedCharacter(), ResourcesEnum.EffectBonusType.RuneExtracting);
        }

        if (playerSkillLvl != null)
        {
            // Plain text, so the colour markup from ReturnAndUpdateSkillIconFeedback is replaced.
            currentRuneEnchantIconSlot.currentTextSkillPoint.text = playerSkillLvl.currentLevel.ToString();
        }
    }
    /// <summary>
    /// Puts every skill icon back to the placeholder sprite and the no-skill name, and hides the
    /// level texts. Later, RefreshSkillPoints finds no skill match against that name.
    /// </summary>
    void ResetNoSkillIcon()
    {
        Color textColor = new Color(UIColorTemplate.Instance.colorTextTitleLight.r, UIColorTemplate.Instance.colorTextTitleLight.g, UIColorTemplate.Instance.colorTextTitleLight.b, UIFadedValuesTemplate.Instance.fadedIconSkillValue);
        for (int i = 0; i < enchantingSkillGroupRequirement.Count; i++)
        {
            if (enchantingSkillGroupRequirement[i].isSkillIcon)
            {
                enchantingSkillGroupRequirement[i].myImage.sprite = UICraftingVisualReference.instance.noReqSlot;
                enchantingSkillGroupRequirement[i].myImage.color = textColor;
                enchantingSkillGroupRequirement[i].myImage.gameObject.name = UICraftingTextTemplate.instance.noSkillSet;
                enchantingSkillGroupRequirement[i].textGroup.SetActive(false);
            }
        }
    }

    /// <summary>
    /// True when every rune sitting in a rune slot can enchant myItem; empty slots are skipped.
    /// Example: three runes, two valid, gives 3 != 2, so false. No runes gives 0 == 0, so true.
    /// </summary>
    bool ReturnIfRunesAreCompatibleWithItem(ResourcesItem myItem)
    {
        int nbOfRuneForEquipment = 0;
        int nbOfValidRuneForEquipment = 0;
        for (int i = 0; i < recipeSlotsCustomCrafting.Count; i++)
        {
            if (recipeSlotsCustomCrafting[i].isRuneSlot)
            {
                DragHandler dragHandler = recipeSlotsCustomCrafting[i].enchantSlotCanvas.gameObject.GetComponentInChildren<DragHandler>(true);
                if (dragHandler != null && dragHandler.Item != null)
                {
                    nbOfValidRuneForEquipment += dragHandler.Item.resourcesItem.ReturnIfRuneCanEnchantItem(myItem) ? 1 : 0;
                    nbOfRuneForEquipment++;
                }
            }
        }


        return nbOfRuneForEquipment == nbOfValidRuneForEquipment;
    }

    /// <summary>
    /// Compares the character's skill bonus with the total rune stack in the rune slots. Example: a
    /// bonus of 2 against stacks totalling 3 fails. The out count feeds
    /// ReturnAndUpdateSkillIconFeedback, which then adds further runes to it.
    /// </summary>
    public bool ReturnIfEnchantmentSkillMeetLevelReqs(ResourcesEnum.EffectBonusType effectBonusType, out int nbOfRunes)
    {
        nbOfRunes = ReturnNbOfRunesInSlots();
        return PlayerFormulas.ReturnPlayerSkillBonus(effectBonusType, PlayerManager.Instance.ReturnCurrentSelectedCharacter()) >= nbOfRunes;
    }
    public int ReturnNbOfRunesInSlots()
    {
        int runeAmount = 0;
        for (int i = 0; i < recipeSlotsCustomCrafting.Count; i++)
        {
            if (recipeSlotsCustomCrafting[i].isRuneSlot)
            {
                DragHandler dragHandler = recipeSlotsCustomCrafting[i].enchantSlotCanvas.gameObject.GetComponentInChildren<DragHandler>(true);
                if (dragHandler != null && dragHandler.Item != null)
                {
                    // Adds each slot's stack size, not 1 per slot, so a stack of three runes
                    // counts as 3.
                    runeAmount += dragHandler.Item.resourcesItem.currentStackable;
                }
            }
        }

        return runeAmount;
    }
    /// <summary>
    /// Counts occupied slots, item slot included, one per slot regardless of stack size, so it
    /// tells empty from non-empty rather than giving a rune total.
    /// </summary>
    int ReturnNbOfItemsInEnchantmentSlots()
    {
        int itemAmount = 0;
        for (int i = 0; i < recipeSlotsCustomCrafting.Count; i++)
        {
            DragHandler dragHandler = recipeSlotsCustomCrafting[i].enchantSlotCanvas.gameObject.GetComponentInChildren<DragHandler>(true);
            if (dragHandler != null && dragHandler.Item != null)
            {
                itemAmount++;
            }
        }

        return itemAmount;
    }
    /// <summary>
    /// Returns the item in the first non-rune slot, or null when that slot is empty or holds no
    /// DragHandler.
    /// </summary>
    public InventoryManager.Item ReturnCurrentItemInEnchantSlot()
    {
        for (int i = 0; i < recipeSlotsCustomCrafting.Count; i++)
        {
            if (!recipeSlotsCustomCrafting[i].isRuneSlot)
            {
                DragHandler dragHandler = recipeSlotsCustomCrafting[i].enchantSlotCanvas.gameObject.GetComponentInChildren<DragHandler>(true);
                if (dragHandler != null && dragHandler.Item != null)
                {
                    return dragHandler.Item;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Extraction is allowed only when the slotted equipment carries runes and their count does not
    /// exceed the extracting bonus. Example: 3 runes with a bonus of 3 passes, while 4 fails. No
    /// equipment, or no runes on it, returns false.
    /// </summary>
    public bool ReturnIfDisenchantSkillMeetLevelReqs()
    {
        InventoryManager.Item currentItemInEnchantSlot = ReturnCurrentItemInEnchantSlot();
        if (currentItemInEnchantSlot != null && currentItemInEnchantSlot.resourcesItem.HasRunesAttached())
        {
            float extractingSkillBonus = PlayerFormulas.ReturnPlayerSkillBonus(ResourcesEnum.EffectBonusType.RuneExtracting, PlayerManager.Instance.ReturnCurrentSelectedCharacter());
            return currentItemInEnchantSlot.resourcesItem.ReturnRuneAmountInItem() <= extractingSkillBonus;
        }
        return false;
    }

    /// <summary>
    /// Returns every slot to full alpha, clickable and with VFX off, then recomputes the readout.
    /// If an item is still held, the shading pass is run again for it.
    /// </summary>
    void ResetAllSlots()
    {
        for (int i = 0; i < recipeSlotsCustomCrafting.Count; i++)
        {
            recipeSlotsCustomCrafting[i].enchantSlotCanvas.alpha = UIFadedValuesTemplate.Instance.craftingIconEnabled;
            recipeSlotsCustomCrafting[i].enchantSlotCanvas.blocksRaycasts = true;
            recipeSlotsCustomCrafting[i].uICraftingSlotUpdate.SetVFXState(false);
        }
        ResetSkillFeedbackIcon();
    }
    /// <summary>
    /// Returns the first entry flagged isSkillIcon, or null when none is flagged.
    /// </summary>
    enchantingSkillRequirements ReturnRuneEnchantSlot()
    {
        for (int i = 0; i < enchantingSkillGroupRequirement.Count; i++)
        {
            if (enchantingSkillGroupRequirement[i].isSkillIcon)
            {
                return enchantingSkillGroupRequirement[i];
            }
        }
        return null;
    }
}
