/*
 * Holds the location label, icon and quantity text that UICraftingItemQuantity fills per row, and
 * enables a Localize component on Start.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICraftingMaterialQuantityInstance : MonoBehaviour
{
    [Header("Display the items repartition")]
    public TextMeshProUGUI descriptionLocation;
    public Image spriteImage;
    public TextMeshProUGUI ingredientQuantity;

    //*****[ UNITY METHODS ]*****
    private void Start()
    {
        gameObject.GetComponentInChildren<I2.Loc.Localize>().enabled = true;
    }
}
