using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Toggle for plain manual mode; it also holds the shared static crafting-mode flags read by the
/// other crafting toggles.
/// </summary>
[RequireComponent(typeof(Toggle))]
public class UIManualCrafting : MonoBehaviour
{
    public Sprite manualCrafting;
    public static UIManualCrafting instance;

    public enum ManualCraftingEnumState
    {
        None, Uncrafting, BlindCraft, Repair, Enchanting, Disenchanting
    }

    [SerializeField]
    private UICraftingResultSlot uICraftingResultSlot = null;

    [SerializeField]
    private UICraftingLocationDisplayInfo uICraftingLocationDisplayInfo = null;

    public static bool IsRecipeManual { get; set; } = false;
    /// <summary>
    /// True when any of the manual, enchanting or repair modes is active.
    /// </summary>
    public static bool IsOneOfManualRecipeMode => UIEnchantCrafting.IsRecipeEnchanting || UIRepairCrafting.IsRecipeRepair || IsRecipeManual;
    public static ManualCraftingEnumState ManualCraftingState { get; set; } = ManualCraftingEnumState.None;
    public static bool IsUncraftSelected { get; set; } = false;

    private Toggle ManualCraftingToggle { get; set; }
    private Outline MyOutline { get; set; }

    private void Start()
    {
        // The Outline may be absent; UpdateManualRecipeConditionOutline checks for null.
        MyOutline = GetComponent<Outline>();
    }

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
            // Re-added on every enable because OnDisable clears all listeners on the toggle.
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

    private void Clicked(bool isSelected)
    {
        //We cannot interact with another recipe if we have a resource running.
        if (ResourceInProgress.IsResourceInProgress)
        {
            return;
        }

        if (this.gameObject.activeInHierarchy & isSelected)
        {
            // Switches when manual mode is off, or when it is on but enchanting or repair is also
            // active, so plain manual can be reselected from those sub-modes.
            if (!IsRecipeManual || (IsRecipeManual && (UIEnchantCrafting.IsRecipeEnchanting || UIRepairCrafting.IsRecipeRepair)))
            {
                StartCoroutine(WaitForFrame(true));
            }
        }
    }

    private System.Collections.IEnumerator WaitForFrame(bool isManual)
    {
        //-> UintyEngine Bug: Sometimes, this very short delay is needed when I change mode and I want to get my fake panel element prefab. Why?
        UICraftingManager.Instance.SetCustomCraftingMode(isManual, false, false);
        
        // Panel refresh and slot clearing run only after this frame ends, once the mode change has
        // been applied.
        yield return new WaitForEndOfFrame();
        
        //-> RESULT: Trigger event inside the UI Manual Crafting Panel - Helps to place items correctly in position.
        UICraftingManager.Instance.UpdateCraftingManualModeEvent();

        //-> Erase the previously clicked crafting recipe UI if we swap crafting modes - Debug test: inside this "uICraftingResultSlot" Prefab.
        uICraftingResultSlot.ClearIcons(true);
    }

    public void UpdateManualRecipeConditionOutline(bool isRecipeManual)
    {
        // Sets the static flag and shows the outline only while manual mode is on.
        IsRecipeManual = isRecipeManual;

        if (MyOutline != null)
        {
            MyOutline.enabled = IsRecipeManual;
        }
    }

    //-> Set boolean back to default as no item is currently selected for crafting recipe.
    public void ResetCraftingUI()
    {
        if (this.gameObject.activeInHierarchy)
        {
            // Passing false leaves manual, enchanting and repair all off; skipped while inactive,
            // since coroutines cannot start on an inactive object.
            StartCoroutine(WaitForFrame(false));
        }
    }
}
