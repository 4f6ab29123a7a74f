using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Toggle for enchanting mode; selecting it switches the crafting manager to manual plus
/// enchanting, unless a resource is in progress.
/// </summary>
[RequireComponent(typeof(Toggle))]
public class UIEnchantCrafting : MonoBehaviour
{
    //*****[ MONODEVELOP ]*****
    public static UIEnchantCrafting Instance;

    [SerializeField]
    private UICraftingResultSlot uICraftingResultSlot = null;

    private Toggle EnchantCraftingToggle { get; set; }

    public static bool IsRecipeEnchanting { get; set; } = false;

    //*****[ UNITY METHODS ]*****
    private void OnEnable()
    {
        //-> Avoid SLOW FindObjectOfType()
        if (!Instance)
        {
            Instance = this;
        }

        if (!EnchantCraftingToggle)
        {
            EnchantCraftingToggle = GetComponent<Toggle>();
        }

        if (EnchantCraftingToggle)
        {
            // OnDisable removes every listener on this toggle, so the listener must be re-added on
            // each enable or clicks stop working after a disable.
            EnchantCraftingToggle.onValueChanged.AddListener((isSelected) => Clicked(isSelected));
        }
    }

    private void OnDisable()
    {
        //Reset to default.
        if (EnchantCraftingToggle)
        {
            EnchantCraftingToggle.onValueChanged.RemoveAllListeners();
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

        if (this.gameObject.activeInHierarchy & isSelected)
        {
            // Always passes when manual mode is off; when manual mode is on, passes only if
            // enchanting is not already active.
            if ((!IsRecipeEnchanting && UIManualCrafting.IsRecipeManual) || !UIManualCrafting.IsRecipeManual)
            {
                // Enchanting is set as a manual sub-mode, so isManual is passed as true.
                StartCoroutine(WaitForFrame(true, true));
            }
        }
    }

    private System.Collections.IEnumerator WaitForFrame(bool isManual, bool isEnchanting)
    {
        //-> UintyEngine Bug: Sometimes, this very short delay is needed when I change mode and I want to get my fake panel element prefab. Why?
        UICraftingManager.Instance.SetCustomCraftingMode(isManual, isEnchanting, false);
        
        // Panel refresh and slot clearing run only after this frame ends, once the mode change has
        // been applied.
        yield return new WaitForEndOfFrame();
        
        //-> RESULT: Trigger event inside the UI Manual Crafting Panel - Helps to place items correctly in position for the crafting slots.
        UICraftingManager.Instance.UpdateCraftingManualModeEvent();

        //-> Erase the previously clicked crafting recipe UI if we swap crafting modes - Debug test: inside this "uICraftingResultSlot" Prefab.
        uICraftingResultSlot.ClearIcons(true);
    }
}
