using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Confirmation panel for one crafting result: starts the chosen kind of craft and polls progress
/// bars until each one fills or has no progress left.
/// </summary>
public class UICraftingItemConfirmation : MonoBehaviour
{
    #region Properties
    [Tooltip("Is the player clicking from the building menu (level up the building) or is near the building area")]
    [SerializeField] bool isCraftingFromBuildingUIMenu;
    [SerializeField] Image progressBar;
    [SerializeField] GameObject craftResult;
    [SerializeField] Button bCraftInstance;
    [SerializeField] Button bResetInstance;
    Canvas canvas;
    ResourceInProgress resourceInProgress;
    public bool IsCraftingFromBuildingLocation { get; set; }
    public string CurrentGUID { get; set; }
    List<GameObject> inProgressGO = new List<GameObject>();
    List<Image> progressBars = new List<Image>();
    UISetItemClass itemClass;
    UICraftingManualSlots UICraftingManualSlots
    {
        get;
        set;
    }
    #endregion
    #region Initialization
    void Start()
    {
        //check for null items
        if (!UICraftingManualSlots)
            UICraftingManualSlots = FindObjectOfType<UICraftingManualSlots>();

        if (!itemClass)
            itemClass = GetComponent<UISetItemClass>();

        if (!canvas)
            canvas = UICanvasManager.instance.Canvas;

        if (!resourceInProgress)
            resourceInProgress = ResourceManager.Instance.gameObject.GetComponent<ResourceInProgress>();

        //Set the create item events for each slot result
        bCraftInstance.onClick.AddListener(() =>
        {
            StartItem();
        });
    }
    void OnEnable()
    {
        // Re-enabling the panel restarts the polling coroutines, because Unity stops a behaviour's
        // coroutines when its object is disabled.
        if (ResourceInProgress.IsResourceInProgress)
        {
            for (int i = 0; i < inProgressGO.Count; i++)
            {
                // inProgressGO and progressBars are filled together, so index i in one always
                // pairs with index i in the other.
                StartCoroutine(ProgressBarInProgress(inProgressGO[i], progressBars[i]));
            }
        }
        else
        {
            // With nothing in progress, passing null clears every stored bar and empties both
            // lists.
            ResetProgressBar(null);
        }
    }
    #endregion
    #region Create Recipe
    public void StartItem()
    {
        // Registers this panel with ResourceInProgress before any branch starts progression, so
        // progress reports come back to it.
        resourceInProgress.UICraftingItemConfirmation = this;

        if (PlayerCraftingLocation.instance != null)
        {
            IsCraftingFromBuildingLocation = PlayerCraftingLocation.instance.IsPlayerCraftingBuilding;
            if (IsCraftingFromBuildingLocation)
            {
                CurrentGUID = UICraftingBuilding.Instance.GUID;
            }
        }

        //check again, to make sure that the player isn't clicking from the building menu
        //have this for players crafting a few items and I don't want to collect '2' different ResourceInProgresses leading to overlapping of crafting slot issues
        if (!isCraftingFromBuildingUIMenu)
            IsCraftingFromBuildingLocation = false;

        //set the current player
        ResourceInProgress.instance.CurrentPlayer = PlayerManager.Instance.ReturnCurrentSelectedCharacter();

        // Enchanting wins over the manual and regular branches, but only at a crafting building
        // whose required tool is Enchanting.
        if (PlayerCraftingLocation.instance != null && PlayerCraftingLocation.instance.IsPlayerCraftingBuilding && PlayerManager.CraftingToolRequiredForPlayer == ResourcesEnum.CraftingToolRequirement.Enchanting && UIEnchantCrafting.IsRecipeEnchanting)
        {
            StartEnchantingRecipe();
        }
        else if (UIManualCrafting.IsRecipeManual && !IsCraftingFromBuildingLocation)
        {
            StartManualRecipe();
        }
        else if (!UIManualCrafting.IsRecipeManual || IsCraftingFromBuildingLocation)
        {
            StartRegularRecipe();
        }
    }
    void StartManualRecipe()
    {
        //do the uncraft logic
        if (UIManualCrafting.ManualCraftingState == UIManualCrafting.ManualCraftingEnumState.Uncrafting)
        {
            StartUncraft();
        }
        else
        {
            //do the blind logic
            StartBlindRecipe();
        }
    }
    /// <summary>
    /// Puts every result slot instance in the scene into progress at once, one bar per slot.
    /// </summary>
    void StartUncraft()
    {
        //This will always remove the crafting item
        //Blind recipes do not have the fail-state
        UICraftingResultSlotInstance[] array = FindObjectsByType<UICraftingResultSlotInstance>(FindObjectsSortMode.None);

        //This code is designed for multiple uncrafting
        for (int i = 0; i < array.Length; i++)
        {
            inProgressGO.Add(array[i].spriteResult.gameObject);
            progressBars.Add(array[i].progressBar);
            //Blind craft items are handled there
            EnableCraftingDelay(array[i].spriteResult.gameObject, array[i].progressBar);
        }
    }
    void StartBlindRecipe()
    {
        ResourcesItem blindItem = ResourceManager.Instance.ReturnBlindItemFromResources(UICraftingManualSlots.ReturnListOfItemsForManualRecipe());

        //player must meete the required crafting level, but not the tool that they are using
        if (blindItem != null && !PlayerManager.Instance.ReturnIfRecipeCanBeCrafted(blindItem.itemName))
        {
            blindItem = null;
        }

        if (blindItem != null)
        {
            craftResult.name = blindItem.itemName;
            //Blind craft items are handled there
            StartRecipe();
        }
        else
        {
            // An unmatched or uncraftable blind recipe still runs, producing the fizzle result
            // named here.
            craftResult.name = ResourceManager.Instance.fizzleName;
            StartRecipe();
        }
    }
    void StartRegularRecipe()
    {
        // Ingredients are removed before progression starts; the second argument tells the
        // inventory whether this is a repair.
        InventoryManager.Instance.RemoveCraftingItemForRecipeCreation(craftResult.name, UIManualCrafting.ManualCraftingState == UIManualCrafting.ManualCraftingEnumState.Repair, ResourceInProgress.instance.ItemToCraft);
        //Blind craft items are handled there
        StartRecipe();
    }
    void StartEnchantingRecipe()
    {
        if (UIManualCrafting.ManualCraftingState == UIManualCrafting.ManualCraftingEnumState.Disenchanting)
        {
            StartUncraft();
        }
        else
        {
            InventoryManager.Item enchantResult;
            List<InventoryManager.Item> runesInUse = UICraftingManualSlots.ReturnListOfRunesForEnchantingRecipe(out enchantResult);
            
            // Works on a fresh serialized copy of the target item, so the runes and profession are
            // applied to that copy rather than to the slot item.
            resourceInProgress.EnchantingItem = ResourceManager.Instance.ReturnResourcesItemNewSerialized(enchantResult.resourcesItem);
            resourceInProgress.EnchantingItem.UpdateItemToEnchant(runesInUse.Select(x => x.resourcesItem).ToList());
            resourceInProgress.EnchantingItem.UpdatePlayerProfession(ResourceInProgress.instance.CurrentPlayer, new List<Classes.Class> { Classes.Class.Enchanter, Classes.Class.Scholar });
            
            craftResult.name = enchantResult.resourcesItem.itemName;
            //Blind craft items are handled there
            StartRecipe();
        }
    }
    void StartRecipe()
    {
        //update the delay progress bar of the result for UI feedback
        inProgressGO.Add(craftResult);
        progressBars.Add(progressBar);
        //Blind craft items are handled there
        EnableCraftingDelay(craftResult, progressBar);
    }
    void EnableCraftingDelay(GameObject slotResult, Image progress)
    {
        // The craft button stays locked until something else re-enables it; ResetProgressBar only
        // unlocks the reset button.
        bCraftInstance.interactable = false;
        if (bResetInstance)
        {
            bResetInstance.interactable = false;
        }
        
        resourceInProgress.StartProgression(slotResult);
        StartCoroutine(ProgressBarInProgress(slotResult, progress));
    }
    #endregion
    #region Progress Bar
    /// <summary>
    /// Removes every listener from the button, not only the ones this panel added.
    /// </summary>
    void Cancel(GameObject g, Button b)
    {
        b.onClick.RemoveAllListeners();
        Destroy(g);
    }
    /// <summary>
    /// Samples progress once per second and chains a new coroutine for each sample; a null amount
    /// means no progress, which resets the bar.
    /// </summary>
    IEnumerator ProgressBarInProgress(GameObject slotResult, Image progress)
    {
        float? progressBarAmount = resourceInProgress.FillAmount(slotResult);

        //if we don't have any progress, then reset the progress bar
        if (progressBarAmount != null)
        {
            progress.fillAmount = (float)progressBarAmount;

            if (progress.fillAmount < 1)
            {
                yield return new WaitForSeconds(1);
                StartCoroutine(ProgressBarInProgress(slotResult, progress));
            }
            else
            {
                //stop running the progress bar when it's full
                ResetProgressBar(progress);
            }
        }
        else
        {
            ResetProgressBar(progress);
        }

        yield return null;
    }
    void ResetProgressBar(Image progress)
    {
        // Null means reset every stored bar; destroyed bars are skipped through Unity's null
        // check.
        if (progress == null) //reset all the references to progress bars
        {
            for (int i = 0; i < progressBars.Count; i++)
            {
                if (progressBars[i] != null)
                {
                    progressBars[i].fillAmount = 0;
                }
            }
        }
        else
        {
            progress.fillAmount = 0;
        }

        //clear our lists
        inProgressGO.Clear();
        progressBars.Clear();

        if (bResetInstance)
        {
            bResetInstance.interactable = true;
        }

    }
    #endregion
}
