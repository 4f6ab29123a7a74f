/*
 * Each panel writes its category to a static field when enabled, so currentPanelCategory holds the
 * category of the panel enabled most recently.
 */
using UnityEngine;

public class UIPanelCategory : MonoBehaviour
{
    public enum PanelCategory
    {
        None,
        Player,
        Station,
        Crafting,
        Ships,
        Pilots,
        Loot
    }

    [SerializeField] private PanelCategory panelCategory;

    public static PanelCategory currentPanelCategory;

    public void OnEnable(){

        currentPanelCategory = panelCategory;
    }

}
