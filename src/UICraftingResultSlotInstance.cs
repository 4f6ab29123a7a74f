/*
 * Drives one cell of the crafting result area. The cell shows an item with its rarity background
 * colour, or one uncraft output with its total count, or returns to a question-mark placeholder.
 * The name of the spriteResult GameObject doubles as state: the default name means the cell is
 * empty, and any other name is looked up as an item to decide whether a count is shown.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICraftingResultSlotInstance : MonoBehaviour
{
    #region Serialized Fields

    [SerializeField]
    [Tooltip("This is the background image sprite used for items that have bonuses (epic, etc.)")]
    private Image itemBackgroundImage;

    [SerializeField]
    private Image defaultResultSprite;

    [SerializeField]
    private Sprite defaultQuestionMarkSprite;

    public Image progressBar;

    public Image spriteResult;

    [SerializeField]
    private TextMeshProUGUI text;

    #endregion

    #region Key Fields

    string defaultResultName = "Result";   

    public Dictionary<string, int> uncraftParts = new Dictionary<string, int>();

    [HideInInspector]
    public InventoryManager.Item itemToUncraft;

    [HideInInspector]
    public string uncraftName = string.Empty;

    #endregion

    #region Key Functions

    public void UpdateItemBackgroundSlot(ResourcesItem item)
    {
        ResourceManager.Instance.SetSprite(spriteResult, item.itemName);
        spriteResult.enabled = true;
        spriteResult.gameObject.name = item.itemName;
        itemBackgroundImage.enabled = true;
        itemBackgroundImage.color = UIColorItemIconTemplate.Instance.ReturnItemSpriteColor(item);
        defaultResultSprite.enabled = false;
    }

    public void UpdateIcons(string myName, Dictionary<string, int> dismantle, InventoryManager.Item item)
    {
        this.uncraftParts = dismantle;
        this.itemToUncraft = item;
        this.uncraftName = myName;
        spriteResult.enabled = true;
        spriteResult.gameObject.name = myName;
        defaultResultSprite.enabled = false;
        this.text.gameObject.SetActive(true);
        // Shows parts per unit times stack size, so 2 parts per unit with 5 stacked displays 10.
        // myName must be a key of dismantle.
        this.text.text = (dismantle[myName] * item.resourcesItem.currentStackable).ToString();
        ResourceManager.Instance.SetSprite(spriteResult, myName);
    }

    public void ClearIcon(bool shouldReset, bool fromButton)
    {
        uncraftParts.Clear();
        itemToUncraft = null;
        uncraftName = this.defaultResultName;

        spriteResult.enabled = !shouldReset;
        itemBackgroundImage.enabled = !shouldReset;

        spriteResult.gameObject.name = this.defaultResultName;
        defaultResultSprite.enabled = shouldReset;
        defaultResultSprite.sprite = defaultQuestionMarkSprite;
        // The sprite object was just renamed to the default, so ResetTextCount takes its early
        // return here and hides the text.
        ResetTextCount(shouldReset, fromButton);
    }

    public void ResetTextCount(bool shouldReset, bool fromButton)
    {
        if (fromButton)
        {
            spriteResult.name = defaultResultName;
            text.gameObject.SetActive(false);
        }

        if (spriteResult.name == defaultResultName)
        {
            if (text.gameObject.activeSelf == true)
            {
                text.gameObject.SetActive(false);
            }
            
            return;
        }

        // The sprite object's name is read as an item name. A quantity above 1 shows that number;
        // otherwise the text is visible only when shouldReset is false. An unknown name hides the
        // text and marks the cell empty.
        ResourcesItem resourcesItem = ResourceManager.Instance.ReturnItemInstance(spriteResult.name);
        if (resourcesItem != null)
        {
            if (resourcesItem.quantity > 1)
            {
                text.gameObject.SetActive(true);
                text.text = resourcesItem.quantity.ToString();
                return;
            }

            text.gameObject.SetActive(!shouldReset);
        }
        else
        {
            text.gameObject.SetActive(false);
            spriteResult.name = defaultResultName;
        }
    }
    #endregion
}
