/*
 * Resets a tab group to its defaults. On each enable, every listed toggle is switched on and
 * selected in list order, then each listed crafting panel refreshes its canvas. The first instance
 * to enable becomes Instance, and later ones take over only while it is null. Start notifies the
 * crafting tab manager once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIToogleGroupSetDefaultButton : MonoBehaviour
{
    public static UIToogleGroupSetDefaultButton Instance;
    [SerializeField] public List<Toggle> setDefaultToggleButtonsOn = new List<Toggle>();
    [SerializeField] public List<UICraftingDisablePanel> setDefaultCraftingPanels = new List<UICraftingDisablePanel>();

    private void OnEnable()
    {
        if (Instance == null)
            Instance = this;
        ResetDefaultToggleButtons();
    }
    private void Start()
    {
        UICraftingTabManager.Instance.OnCraftingPanelEnabled();
    }
    public void ResetDefaultToggleButtons()
    {
        for (int i = 0; i < setDefaultToggleButtonsOn.Count; i++)
        {
            setDefaultToggleButtonsOn[i].isOn = true;
            setDefaultToggleButtonsOn[i].Select();
        }
        for (int i = 0; i < setDefaultCraftingPanels.Count; i++)
        {
            setDefaultCraftingPanels[i].SetCanvas();
        }
    }
}
