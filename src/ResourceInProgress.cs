/*
 * Drives timed crafting progress bars and applies the outcome when a bar fills. StartProgression
 * snapshots the manual crafting mode into flags and starts ProgressBarInProgress. That coroutine
 * adds incPerSecond to the bar's entry in dictOfResourcesInProgress once per second, relaunching
 * itself until the value reaches 1. On completion it either registers a building, or shows a
 * message and then adds the crafted, repaired, enchanted or blind-found result, or splits
 * uncrafted parts into inventory stacks. Most paths end in Wait, which clears the result and
 * manual slots, resets the static IsResourceInProgress flag and raises
 * ResourceCraftingIsCompleted.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ResourceInProgress : MonoBehaviour
{
    public delegate void OnResourceCraftingCompleted(string craftedItemName);
    public static event OnResourceCraftingCompleted ResourceCraftingIsCompleted;
    /// <summary>
    /// Added once per one-second tick; at 0.0167 the bar passes 1 on the 60th addition (1.002),
    /// which comes after 59 one-second waits.
    /// </summary>
    private float incPerSecond = 0.0167f; // 0.5/30
    public delegate void OnCraftingBuildingComplete(string _Id);
    public static event OnCraftingBuildingComplete CraftingBuildingComplete;
    /// <summary>
    /// Fill fraction per progress-bar object, from 0 to 1; an entry is created on the first tick
    /// and removed once the result is applied.
    /// </summary>
    private Dictionary<GameObject, float> dictOfResourcesInProgress = new Dictionary<GameObject, float>();
    /// <summary>
    /// Refreshed in StartProgression and read by AddUncraftedItems to find which parts a finished
    /// uncraft returns.
    /// </summary>
    private List<UICraftingResultSlotInstance> UICraftingResultSlotInstances = new List<UICraftingResultSlotInstance>();
    /// <summary>
    /// Set in OnEnable only while empty, so the first enabled instance stays registered.
    /// </summary>
    public static ResourceInProgress instance;

    /// <summary>
    /// Delay passed to DisplayNewRecipeMsg after uncrafting grants new recipes.
    /// </summary>
    [SerializeField, ConditionalHide(nameof(uncraftingItemGrantRecipe), true)] private float delayBeforeDisplayRecipeMessage = 0.25f;
    [SerializeField, Tooltip("if TRUE, uncrafting an item will grant the recipe for that item if not found yet.")] private bool uncraftingItemGrantRecipe;
    /// <summary>
    /// Copied into incPerSecond in Awake when overrideCreationItem is on; at 0.5 a bar fills on its
    /// second tick, one second after starting.
    /// </summary>
    [SerializeField, Tooltip("Increment per seconds in %")] private float overrideCreationItemTime = 0.5f;
    [SerializeField, Tooltip("Overrides the creation item to go faster")] private bool overrideCreationItem;
    /// <summary>
    /// Static flag set in StartProgression and cleared either by Wait or by the building branch of
    /// ProgressBarInProgress.
    /// </summary>
    public static bool IsResourceInProgress
    {
        get; set;
    }
    public PlayerManager.Player CurrentPlayer
    {
        get; set;
    }
    public InventoryManager.Item ItemToCraft
    {
        get; set;
    }

    public bool OverrideCreationLocation
    {
        get; set;
    }
    private UICraftingTabManager UICraftingTabManager
    {
        get; set;
    }

    private UICraftingResultSlot UICraftingResultSlot
    {
        get; set;
    }

    private UICraftingManualSlots UICraftingManualSlots
    {
        get; set;
    }

    public UICraftingItemConfirmation UICraftingItemConfirmation
    {
        get; set;
    }
    /// <summary>
    /// Item placed in the inventory when an enchanting run completes; its name is what the
    /// Enchanted message shows.
    /// </summary>
    public ResourcesItem EnchantingItem
    {
        get; set;
    }
    private void OnEnable()
    {
        if (instance == null)
        {
            instance = this;
        }

        // Passing true lets the search find slot components on inactive objects; these lookups
        // repeat on every enable.
        UICraftingResultSlot = FindObjectOfType<UICraftingResultSlot>(true);
        UICraftingManualSlots = FindObjectOfType<UICraftingManualSlots>(true);
    }

    private void Awake()
    {
        if (overrideCreationItem)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.MedWarning, "Override is enabled for the creation item. Please disable it");
            incPerSecond = overrideCreationItemTime;
        }
    }

    private System.Collections.IEnumerator Start()
    {
        // Polls once per frame until the canvas manager exists; until then UICraftingTabManager
        // stays null and Wait skips the recipe list refresh.
        while (UICanvasManager.instance == null)
        {
            yield return null;
        }

        UICraftingTabManager = UICanvasManager.instance.Canvas.GetComponentInChildren<UICraftingTabManager>(true);
    }

    public void CancelCrafting()
    {
        // Stops every coroutine on this behaviour, including pending ticks and Wait; the progress
        // dictionary and IsResourceInProgress are left as they are.
        StopAllCoroutines();
    }
    public void ResetCraftingUI()
    {
        ItemToCraft = null;
        dictOfResourcesInProgress.Clear();
        // A fresh dictionary replaces the cleared one, so no bar keeps its fill.
        dictOfResourcesInProgress = new Dictionary<GameObject, float>();
        // Wait clears the slots, resets IsResourceInProgress and raises
        // ResourceCraftingIsCompleted with an empty name.
        StartCoroutine(Wait(false, false, false));
        if (UIManualCrafting.instance)
        {
            UIManualCrafting.instance.ResetCraftingUI();
        }

        if (UICraftingResultSlot)
        {
            UICraftingResultSlot.ClearIcons(true);
        }
    }
    /// <summary>
    /// Returns null rather than 0 for an object with no running bar, letting callers tell idle from
    /// just started.
    /// </summary>
    public float? FillAmount(GameObject g)
    {
        if (dictOfResourcesInProgress.ContainsKey(g))
        {
            return dictOfResourcesInProgress[g];
        }

        return null;
    }
    public void StartProgression(GameObject g)
    {
        IsResourceInProgress = true;
        UICraftingResultSlotInstances.Clear();
        // FindObjectsByType with only a sort mode skips inactive objects, so only active result
        // slots are collected.
        UICraftingResultSlotInstances = FindObjectsByType<UICraftingResultSlotInstance>(FindObjectsSortMode.None).ToList();

        // The mode is read once here and passed on as flags, so the run keeps its mode even if the
        // manual crafting state changes before it finishes.
        var isDeconstruct = UIManualCrafting.ManualCraftingState == UIManualCrafting.ManualCraftingEnumState.Uncrafting
            || UIManualCrafting.ManualCraftingState == UIManualCrafting.ManualCraftingEnumState.Disenchanting;
        var isBlindRecipe = UIManualCrafting.ManualCraftingState == UIManualCrafting.ManualCraftingEnumState.BlindCraft;
        var isRepair = UIManualCrafting.ManualCraftingState == UIManualCrafting.ManualCraftingEnumState.Repair;
        var isEnchantment = UIManualCrafting.ManualCraftingState == UIManualCrafting.ManualCraftingEnumState.Enchanting
            && UIManualCrafting.ManualCraftingState != UIManualCrafting.ManualCraftingEnumState.Disenchanting;

        StartCoroutine(ProgressBarInProgress(g, isDeconstruct, isBlindRecipe, isRepair, isEnchantment));
    }
    /// <summary>
    /// Each call adds one increment; if the bar is not full it waits one second and starts a new
    /// coroutine for the next tick rather than looping.
    /// </summary>
    private System.Collections.IEnumerator ProgressBarInProgress(GameObject g, bool isDeconstruct, bool isBlindRecipe, bool isRepair, bool isEnchantment)
    {
        if (!dictOfResourcesInProgress.ContainsKey(g))
        {
            dictOfResourcesInProgress.Add(g, 0f);
        }

        dictOfResourcesInProgress[g] += incPerSecond;
        if (dictOfResourcesInProgress[g] >= 1)
        {
            //wait frame so the progress bar really fills the pb up to 100%
            yield return new WaitForEndOfFrame();
            dictOfResourcesInProgress[g] = 1f;

            // The non-building path shows the message before the inventory changes, so the
            // inventory-full check sees the state from before the result is added.
            if (!UICraftingItemConfirmation.IsCraftingFromBuildingLocation)
            {
                ItemIsCraftedDisplayUIMessage(g.name, null, false, isRepair, isEnchantment);
                if (g.name != ResourceManager.Instance.fizzleName)
                {
                    // Repair, enchant or any non-deconstruct mode adds an item; only uncrafting
                    // and disenchanting return parts, since disenchanting sets isDeconstruct but
                    // not isEnchantment.
                    if (isRepair || !isDeconstruct || isEnchantment)
                    {
                        AddItemToPlayerInventory(g.name, isBlindRecipe, isRepair, isEnchantment);
                    }
                    else
                    {
                        AddUncraftedItems(g.name);
                    }
                }
                else //fizzle event
                {
                    Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Recipe, "You missed the recipe! The name of the found recipe is: " + g.name);
                    // isFound is false, so Wait does not refresh the recipe list after a missed
                    // blind recipe.
                    StartCoroutine(Wait(isBlindRecipe, false, false));
                }
            }
            else
            {
                // The building path clears the flags itself instead of calling Wait, so the
                // crafting slots are not cleared and ResourceCraftingIsCompleted is not raised;
                // CraftingBuildingComplete carries the building's GUID instead.
                UICraftingItemConfirmation.IsCraftingFromBuildingLocation = false;
                IsResourceInProgress = false;
                ItemIsCraftedDisplayUIMessage(g.name, null, true, false, isEnchantment);
                BuildingManager.Instance.RegisterBuildingToManager(UICraftingItemConfirmation.CurrentGUID, g.name);
                CraftingBuildingComplete?.Invoke(UICraftingItemConfirmation.CurrentGUID);
            }

            // After removal FillAmount returns null for this object.
            dictOfResourcesInProgress.Remove(g);
        }
        else
        {
            yield return new WaitForSeconds(1);
            StartCoroutine(ProgressBarInProgress(g, isDeconstruct, isBlindRecipe, isRepair, isEnchantment));
        }
    }

    /// <summary>
    /// Picks one message by priority: repair, then building, then fizzle, then full inventory (drop
    /// on ground), then enchanting with an item set, then plain Crafted.
    /// </summary>
    public void ItemIsCraftedDisplayUIMessage(string recipeName, int? value, bool isCraftingBuilding = false, bool isRepair = false, bool isEnchanting = false)
    {
        bool inventoryFull = InventoryManager.Instance.ReturnIfAllInventoryAreFull(); // if inventory was full

        if (isRepair)
        {
            UIMessageManager.Instance.SpawnCraftingMessage(UIMessageManager.CraftingMsg.Repaired, recipeName, value, inventoryFull);
            return;
        }
        else if (isCraftingBuilding)
        {
            UIMessageManager.Instance.SpawnCraftingMessage(UIMessageManager.CraftingMsg.CraftBuildingComplete, false);
            return;
        }

        if (recipeName == ResourceManager.Instance.fizzleName)
        {
            UIMessageManager.Instance.SpawnCraftingMessage(UIMessageManager.CraftingMsg.CraftedFizzle, recipeName, value, inventoryFull);
            return;
        }
        else
        {
            // A full inventory outranks the enchanting message, so an enchant with a full
            // inventory reports a ground drop.
            if (inventoryFull)
            {
                UIMessageManager.Instance.SpawnCraftingMessage(UIMessageManager.CraftingMsg.CraftedDropOnGround, recipeName, value, inventoryFull);
                return;
            }
        }

        if (isEnchanting && EnchantingItem != null)
        {
            UIMessageManager.Instance.SpawnCraftingMessage(UIMessageManager.CraftingMsg.Enchanted, EnchantingItem.itemName, value, false);
            return;
        }


        UIMessageManager.Instance.SpawnCraftingMessage(UIMessageManager.CraftingMsg.Crafted, recipeName, value, false);
    }

    /// <summary>
    /// Plain crafting runs only when no flag is set; otherwise repair is checked before blind and
    /// enchantment, so the first true flag in that order decides.
    /// </summary>
    private void AddItemToPlayerInventory(string itemName, bool isBlind, bool isRepair, bool isEnchantment)
    {
        //Craft item and add to backpack
        if (!isRepair && !isBlind && !isEnchantment)
        {
            var tempItem = ResourceManager.Instance.ReturnItemInstance(itemName);
            // The instance is adjusted for the current player's artisan bonuses before being added
            // with its own quantity.
            tempItem = PlayerFormulas.ReturnArtisanImprovedItem(tempItem, CurrentPlayer);
            tempItem.UpdatePlayerProfession(CurrentPlayer, new List<Classes.Class> { Classes.Class.Artisan });
            InventoryManager.Instance.UpdateInventory(tempItem, tempItem.quantity);
            SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.CompleteCraftRecipe01, true, false);
            // Only plain crafting passes the item name, so ResourceCraftingIsCompleted gets an
            // empty string in every other case.
            StartCoroutine(Wait(false, false, false, itemName));
        }
        else if (isRepair) // Repair recipe
        {
            // Repair edits the item held in ItemToCraft directly, so that property must be set
            // before a repair run finishes.
            ItemToCraft.resourcesItem.currentDurability = ItemToCraft.resourcesItem.maxDurability;
            ItemToCraft.resourcesItem.isWeaponBroken = false;
            ItemToCraft.resourcesItem.isWeaponDamaged = false;
            StartCoroutine(Wait(isBlind, false, isRepair));
            InventoryManager.Instance.CallCustomOnDelegateInventoryChange(); // To trickle down the durability updates;
            SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.CompleteCraftRepair01, true, false);
        }
        else if (isBlind) //get Blind Recipe
        {
            ResourceManager.Instance.UpdateFoundRecipes(itemName, out bool _); // Register new recipe into database;
            // isFound true makes Wait refresh the recipe list so the newly found recipe appears.
            StartCoroutine(Wait(isBlind, true, isRepair));
        }
        else if (isEnchantment)
        {
            InventoryManager.Instance.UpdateInventory(EnchantingItem, EnchantingItem.quantity);
            StartCoroutine(Wait(false, false, isRepair));
            SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.CompleteCraftEnchant01, true, false);
        }
    }

    /// <summary>
    /// Optionally grants recipes for the uncrafted items and their craftable ingredients, then
    /// returns parts into the inventory split into full stacks.
    /// </summary>
    private void AddUncraftedItems(string itemName)
    {
        if (uncraftingItemGrantRecipe)
        {
            if (UICraftingManualSlots.itemsInManualSlots != null)
            {
                var newRecipesCount = 0;
                foreach (var itemInManualSlot in UICraftingManualSlots.itemsInManualSlots)
                {
                    // Only craftable, enabled items grant their own recipe and the recipes of
                    // ingredients that are themselves craftable and enabled; each newly added
                    // recipe counts once.
                    if (itemInManualSlot.Value.resourcesItem.canCraft && !itemInManualSlot.Value.resourcesItem.isRecipeDisabled)
                    {
                        foreach (var itemInRecipe in itemInManualSlot.Value.resourcesItem.itemsToCraft)
                        {
                            var it = ResourceManager.Instance.ReturnItemInstance(itemInRecipe);
                            if (it.canCraft && !it.isRecipeDisabled)
                            {
                                RecipesManager.Instance.AddRecipeToPlayerRecipeList(it.itemName, out bool isAlreadyAdded);
                                if (!isAlreadyAdded)
                                {
                                    newRecipesCount++;
                                }
                            }
                        }

                        //add the recipe for the parent aswell
                        RecipesManager.Instance.AddRecipeToPlayerRecipeList(itemInManualSlot.Value.resourcesItem.itemName, out bool isRecipeAlreadyKnown);
                        // Counts the recipe only when it was not known before, as the ingredient
                        // check above does.
                        if (!isRecipeAlreadyKnown)
                        {
                            newRecipesCount++;
                        }
                    }
                }

                if (newRecipesCount > 0)
                {
                    // The second argument is true when exactly one recipe was new.
                    StartCoroutine(RecipesManager.Instance.DisplayNewRecipeMsg(delayBeforeDisplayRecipeMessage, newRecipesCount == 1));
                }
            }
        }

        for (int i = 0; i < UICraftingResultSlotInstances.Count; i++)
        {
            // Every result slot whose uncraftName matches adds its parts, so two matching slots
            // both pay out.
            if (itemName == UICraftingResultSlotInstances[i].uncraftName)
            {
                // Parts per unit times the stack size; 3 parts from a stack of 5 gives 15.
                int uncraftedItemQty = UICraftingResultSlotInstances[i].uncraftParts[UICraftingResultSlotInstances[i].uncraftName] * UICraftingResultSlotInstances[i].itemToUncraft.resourcesItem.currentStackable;
                var maxStack = ResourceManager.Instance.ReturnItemInstance(itemName).maxStackable;
                // A max stack below 1 becomes 1, keeping the division and modulo off zero; each
                // call then adds one unit.
                if (maxStack < 1)
                {
                    maxStack = 1;
                }
                // With 15 parts and a max stack of 10, one full stack of 10 is added, then a stack
                // of 5.
                var quantityRemainder = uncraftedItemQty % maxStack;
                var itemQuot = uncraftedItemQty / maxStack;
                for (int j = 0; j < itemQuot; j++)
                {
                    InventoryManager.Instance.UpdateInventory(ResourceManager.Instance.ReturnItemInstance(UICraftingResultSlotInstances[i].uncraftName), maxStack);
                }

                if (quantityRemainder > 0)
                {
                    InventoryManager.Instance.UpdateInventory(ResourceManager.Instance.ReturnItemInstance(UICraftingResultSlotInstances[i].uncraftName), quantityRemainder);
                }
            }
        }

        SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.CompleteCraftSalvage01, true, false);
        StartCoroutine(Wait(false, false, false));
    }

    /// <summary>
    /// Two end-of-frame waits separate clearing the result icons from clearing the manual slots;
    /// the flag clears and the completion event fires only after both.
    /// </summary>
    private System.Collections.IEnumerator Wait(bool isBlind, bool isFound, bool isRepair, string craftedItemName = "")
    {
        yield return new WaitForEndOfFrame();
        if (UICraftingResultSlot)
        {
            UICraftingResultSlot.ClearIcons(true);
        }

        yield return new WaitForEndOfFrame();

        if (UICraftingManualSlots)
        {
            UICraftingManualSlots.ClearManualRecipe(false);
        }

        // Reset progress bar, Update recipe list, reset Item in crafting slot
        IsResourceInProgress = false;
        // The recipe list refreshes only when a blind recipe was actually found.
        if (isBlind && isFound)
        {
            if (UICraftingTabManager)
            {
                UICraftingTabManager.RefreshListOfRecipes();
            }
        }

        ResourceCraftingIsCompleted?.Invoke(craftedItemName);
    }
}
