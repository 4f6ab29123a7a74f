using UnityEngine;
using UnityEngine.UI;

public class UISetImageIcon : MonoBehaviour
{
    /// <summary>
    /// Image Sprite try and get the itemName from the combine class name: classType + "_" + name
    /// </summary>
    [SerializeField]
    private Image imageSprite;

    /// <summary>
    /// Called from button: change the item icon from the inventory
    /// </summary>
    /// <param name="itemName"></param>
    public void SetImageIcon(string itemName)
    {
        ResourceManager.Instance.SetSprite(imageSprite, itemName);
    }

    /// <summary>
    /// Called from Event from Button: Get the current item for the Drag Handler and change torch icon
    /// </summary>
    /// <param name="item"></param>
    public void SetImageIcon(InventoryManager.Item item)
    {
        // A torch held in either hand gets the sprite name the torch item returns. Any other torch
        // or item falls back to the plain icon looked up by item name.
        if (item.resourcesItem.ReturnIfTorchItem())
        {
            if (item.inventorySection == InventoryManager.InventorySection.RightHand || item.inventorySection == InventoryManager.InventorySection.LeftHand)
            {
                string _spriteName = item.resourcesItem.ReturnTorchSpriteName();
                ResourceManager.Instance.SetTorchSprite(imageSprite, item.resourcesItem.itemName, _spriteName);
                return;
            }
        }

        SetImageIcon(item.resourcesItem.itemName);
    }
}
