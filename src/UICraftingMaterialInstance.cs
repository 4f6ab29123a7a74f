/*
 * Holds the UI references of one material row, which UICraftingItemResource fills. On Start it
 * enables the first Localize component found on this object or its children.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICraftingMaterialInstance : MonoBehaviour
{
    [Header("Display all the items needed to create the craft item.")]
    public TextMeshProUGUI description;
    public Image spriteImage;

    public TextMeshProUGUI currentRequiredText;
    public int currentRequired;

    public TextMeshProUGUI maxRequiredText;
    public int maxRequired;

    public Sprite checkMarkEmpty;
    public Sprite checkMarkFull;
    public Image checkMarkStatus;

    //*****[ UNITY METHODS ]*****
    private void Start()
    {
        gameObject.GetComponentInChildren<I2.Loc.Localize>().enabled = true;
    }
}
