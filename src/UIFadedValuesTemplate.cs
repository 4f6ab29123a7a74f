/*
 * Holds shared fade values between 0 and 1 for crafting icons, station filters, canvases and
 * enchanting skill icons. Other UI scripts read them through a static instance, which the first
 * enabled copy claims.
 */
using UnityEngine;

public class UIFadedValuesTemplate : MonoBehaviour
{
    public static UIFadedValuesTemplate Instance;

    void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    [Tooltip("Crafting Slot Default Icon is enabled")]
    public float craftingIconEnabled = 0.6f;
    [Tooltip("Crafting Slot Icon is faded - Used for Enchanting category feedback")]
    public float craftingIconEnchantingShaded = 0.45f;
    [Tooltip("Crafting Slot Default Icon is disabled")]
    public float craftingIconDisabled = 0.25f;
    [Tooltip("Crafting Filter Station")]
    public float craftingStationIconFaded = 0.5f;

    [Tooltip("When the canvas is not interactable, the set the fade value (for icons, menu, etc.)")]
    public float canvasAlphaFadedValue = 0.25f;

    [Tooltip("When the canvas is interactable, the set the fade value (for icons, menu, etc.)")]
    public float canvasAlphaFadedValueDefault = 1;

    [Tooltip("When the canvas is disabled, the set the fade value (for icons, menu, etc.)")]
    public float canvasAlphaFadedValueDisabled = 0;

    [Header ("Enchanting Section")]
    [Tooltip("Enchanting Faded Values")]
    public float fadedIconSkillValue = 0.75f;
}
