using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Toggle for repair mode; unlike the other toggles it has no RequireComponent, so the Toggle may
/// be missing and every use is null-checked.
/// </summary>
public class UIRepairCrafting : MonoBehaviour
{
    //*****[ MONODEVELOP ]*****
    public static UIRepairCrafting instance;

    [SerializeField]
    private UICraftingResultSlot uICraftingResultSlot = null;

    private Toggle ManualCraftingToggle { get; set; }

    public static bool IsRecipeRepair { get; set; } = false;

    //*****[ UNITY METHODS ]*****
    private void OnEnable()
    {
        //-> Avoid SLOW FindObjectOfType()
        if (!instance)
        {
            instance = this;
        }

        if (!ManualCraftingToggle)
        {
            ManualCraftingToggle = GetComponent<Toggle>();
        }

        if (ManualCraftingToggle)
        {
            ManualCraftingToggle.onValueChanged.AddListener((isSelected) => Clicked(isSelected));
        }
    }

    private void OnDisable()
    {
        //Reset to default.
        if (ManualCraftingToggle)
        {
            ManualCraftingToggle.onValueChanged.RemoveAllListeners();
        }
    }

    //*****[ METHODS ]*****
    private void Clicked(bool isSelected)
    {
        //We cannot interact with another recipe if we have a resource running.
        if (ResourceInProgress.IsResourceInProgress)
        {
            return;
        }

        // Ignored when repair is already active; the current manual flag is kept, so repair can
        // run with or without manual mode.
        if (this.gameObject.activeInHierarchy & isSelected && !IsRecipeRepair)
        {
            StartCoroutine(WaitForFrame(UIManualCrafting.IsRecipeManual, false, true));
        }
    }

    private System.Collections.IEnumerator WaitForFrame(bool isManual, bool isEnchanting, bool isRepair)
    {
        //-> UintyEngine Bug: Sometimes, this very short delay is needed when I change mode and I want to get my fake panel element prefab. Why?
        UICraftingManager.Instance.SetCustomCraftingMode(isManual, isEnchanting, isRepair);
        
        // Panel refresh and slot clearing run only after this frame ends, once the mode change has
        // been applied.
        yield return new WaitForEndOfFrame();
        
        //-> RESULT: Trigger event inside the UI Manual Crafting Panel - Helps to place items correctly in position for the crafting slots.
        UICraftingManager.Instance.UpdateCraftingManualModeEvent();

        //-> Erase the previously clicked crafting recipe UI if we swap crafting modes - Debug test: inside this "uICraftingResultSlot" Prefab.
        uICraftingResultSlot.ClearIcons(true);
    }
}
