using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static BankManager;
using static InventoryManager;
using static ResourcesEnum;

/// <summary>
/// Turns the craft and clear buttons on or off from the recipe, skill, slot, location and inventory
/// state.
/// </summary>
public class UICraftingItemCreation : MonoBehaviour
{
    #region Basic Properties
    [SerializeField] Button myCraftingButton;
    [SerializeField] Button myClearButton;
    public static UICraftingItemCreation Instance { get; set; }
    public Dictionary<string, int> CraftingInfo { get; set; }
    public string RecipeName { get; set; }
    RequiredResourcesStatus RequiredResourcesStatus { get; set; }
    UICraftingManualSlots UICraftingManualSlots { get; set; }
    #endregion
    #region Initialization
    private void Awake()
    {
        UICraftingManualSlots = FindObjectOfType<UICraftingManualSlots>();
    }
    void OnEnable()
    {
        // The first enabled instance stays the static Instance; later ones do not replace it.
        if (Instance == null)
        {
            Instance = this;
        }

        // Unsubscribes first so that enabling the object again does not add handlers twice.
        RemoveEvents();

        UICraftingSlots.RecipeDisplayed += RecipeDisplayed;
        BankManager.InventoryBankChanged += BankInventoryChanged;
        InventoryManager.InventoryChanged += InventoryChanged;
        UICraftingManualSlots.CraftingIngredientChanged += ManualRecipeButton;

        //in case the player leaves a crafting item on the table and walks away
        PlayerManager.LocationHasChanged += LocationHasChanged;
        UIMainWindow.PanelHasChanged += PanelHasChanged;

        // Refreshes the buttons right away, because inventory may have changed while the object
        // was disabled.
        InventoryChanged();
    }
    void OnDisable()
    {
        RemoveEvents();
    }

    private void RemoveEvents()
    {
        UICraftingSlots.RecipeDisplayed -= RecipeDisplayed;
        BankManager.InventoryBankChanged -= BankInventoryChanged;
        InventoryManager.InventoryChanged -= InventoryChanged;
        UICraftingManualSlots.CraftingIngredientChanged -= ManualRecipeButton;

        PlayerManager.LocationHasChanged -= LocationHasChanged;
        UIMainWindow.PanelHasChanged -= PanelHasChanged;
    }

    void PanelHasChanged(UIPanelButtonSwitch.PanelType panelType)
    {
        if (panelType == UIPanelButtonSwitch.PanelType.Crafting)
        {
            ManualRecipeButton(false);
        }
    }
    #endregion
    #region UI Updates
    void BankInventoryChanged(bool isReset)
    {
        InventoryChanged();
    }

    void LocationHasChanged(CraftingToolRequirement craftingLocation, bool isAreaLevelChange)
    {
        //if the player hasn't selected a recipe
        if (ResourceInProgress.instance == null)
            return;

        // Replays the last stored recipe so the button follows the new location.
        RecipeDisplayed(CraftingInfo, RecipeName, ResourceInProgress.instance.ItemToCraft);
    }
    void InventoryChanged()
    {
        //if the player hasn't selected a recipe
        if (ResourceInProgress.instance == null)
            return;

        RecipeDisplayed(CraftingInfo, RecipeName, ResourceInProgress.instance.ItemToCraft);
    }
    public void ResetCraftingInfo()
    {
        // After this, the next inventory or location refresh passes null crafting info, which
        // disables the craft button outside repair mode.
        CraftingInfo = null;
        RecipeName = null;
    }

    //regular recipe requirements
    void RecipeDisplayed(Dictionary<string, int> craftingInfo, string recipeName, Item myItem)
    {
        //don't allow the player to create a blind recipe or uncraft as a regular resource (only enable in crafting when the crafting is ending)
        if (UIManualCrafting.IsRecipeManual && !ResourceInProgress.IsResourceInProgress)
        {
            //update the display
            ManualRecipeButton(UICraftingManualSlots.HasEnoughIngredients());
            return;
        }

        this.CraftingInfo = craftingInfo;
        this.RecipeName = recipeName;

        //show that the player doesn't have the skill level required
        if (UICraftingCategory.CraftingToolRequirement == CraftingToolRequirement.Repair)
        {
            if (!PlayerManager.Instance.ReturnIfItemCanBeRepaired(myItem == null ? null : myItem.resourcesItem))
            {
                myCraftingButton.interactable = false;
                return;
            }
        }
        else //if the player has maxed out slots for crafting (this includes a disabled button)
        {
            // Disabled when there is no recipe info or it lists more entries than the player has
            // free crafting slots. For example, 4 entries with 3 free slots disables it.
            if (craftingInfo == null || craftingInfo.Count > PlayerManager.Instance.ReturnAvailableSlotsForCrafting() || !PlayerManager.Instance.ReturnIfRecipeCanBeCrafted(recipeName))
            {
                myCraftingButton.interactable = false;
                return;
            }
        }

        RequiredResourcesStatus = InventoryManager.Instance.ReturnIfMinRequiredItemsInInventory(craftingInfo);
        // Both buttons are locked while anything is in progress, whatever the inventory holds.
        if (!ResourceInProgress.IsResourceInProgress && RequiredResourcesStatus != null)
        {
            myCraftingButton.interactable = RequiredResourcesStatus.isComplete;
            myClearButton.interactable = true;
        }
        else
        {
            myCraftingButton.interactable = false;
            myClearButton.interactable = false;
        }
    }
    #endregion
    #region Manual Recipe Requirements
    void ManualRecipeButton(bool hasIngredients)
    {
        StartCoroutine(WaitForFrame(hasIngredients));
    }
    /// <summary>
    /// Waits until the end of the frame so the manual slots have finished updating before they are
    /// read.
    /// </summary>
    IEnumerator WaitForFrame(bool hasIngredients)
    {
        yield return new WaitForEndOfFrame();

        //look for all ingredients that are locked or the player can't dismantle -> therefore they should be unable to craft the recipe
        if (UICraftingManualSlots.itemsInManualSlots != null)
        {
            foreach (KeyValuePair<int, Item> kvp in UICraftingManualSlots.itemsInManualSlots)
            {
                //if the item is sticky (quest item), you can't create a recipe with a single item (can always uncraft)
                //if in one slot and it can't be uncrafted, the dismantle skill is not high enough or it's enchanting and has no runes attached, then disable it
                if (kvp.Value.resourcesItem.isQuestItem
                    || ((!kvp.Value.resourcesItem.canUncraft || !PlayerManager.Instance.ReturnIfItemCanBeDismantled(kvp.Value) 
                    || (UIEnchantCrafting.IsRecipeEnchanting && !kvp.Value.resourcesItem.HasRunesAttached()))
                    && UICraftingManualSlots.itemsInManualSlots.Count == 1))
                {
                    hasIngredients = false;
                    break;
                }
            }
        }

        //handle enchanting edge cases
        if (UIEnchantCrafting.IsRecipeEnchanting)
        {
            if (!PlayerManager.Instance.ReturnIfPlayerAtLocationForEnchanting())
            {
                hasIngredients = false;
            }
            else if(UICraftingManualSlots.itemsInManualSlots.Count == 1)
            {
                // A single item in enchanting means disenchanting, so only the disenchant level
                // matters.
                hasIngredients = UICraftingEnchanting.Instance.ReturnIfDisenchantSkillMeetLevelReqs();
            }
            else if (UICraftingManualSlots.itemsInManualSlots.Count > 1)
            {
                // Several items need an item in the enchant slot and enough rune-embedding skill.
                hasIngredients = UICraftingEnchanting.Instance.ReturnCurrentItemInEnchantSlot() != null && UICraftingEnchanting.Instance.ReturnIfEnchantmentSkillMeetLevelReqs(EffectBonusType.RuneEmbedding, out _);
            }
        }


        myCraftingButton.interactable = hasIngredients;
        yield return null;
    }
    #endregion
}
