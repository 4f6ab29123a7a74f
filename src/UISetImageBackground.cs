/*
 * Tints a slot's background image with the color of the item it holds and resets the sprite to a
 * default when the slot is disabled. Inventory changes refresh the tint at the end of the frame,
 * while completed crafting refreshes it immediately. SetBackgroundImage uses the item passed in,
 * or otherwise the item on the DragHandler found under this object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UISetImageBackground : MonoBehaviour
{
    [SerializeField]
    private Sprite defaultBackgroundSprite;

    [SerializeField]
    private Image backgroundImage;

    private void OnEnable()
    {
        ResourceInProgress.ResourceCraftingIsCompleted -= ResourceCraftingIsCompleted;
        InventoryManager.InventoryChanged -= InventoryChanged; 

        ResourceInProgress.ResourceCraftingIsCompleted += ResourceCraftingIsCompleted;
        InventoryManager.InventoryChanged += InventoryChanged;

        // Runs once on enable so the tint matches the slot's current contents without waiting for
        // an event.
        InventoryChanged();
    }

    private void ResourceCraftingIsCompleted(string craftedItemName)
    {
        SetBackgroundImage();
    }

    private void OnDisable()
    {
        ResourceInProgress.ResourceCraftingIsCompleted -= ResourceCraftingIsCompleted;
        InventoryManager.InventoryChanged -= InventoryChanged;

        if (backgroundImage != null)
        {
            backgroundImage.sprite = defaultBackgroundSprite;
        }
        else
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.LowWarning, "backgroundImage is null: " + name,
            Utils.DebugCode.Informative, "",
            Utils.DebugCode.Informative, "",
            Utils.DebugCode.Informative, "");
    }

    private void InventoryChanged()
    {
        // Coroutines cannot start on an inactive GameObject, so the refresh is skipped while the
        // object is inactive.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(WaitAFrame());
        }
    }

    private IEnumerator WaitAFrame()
    {
        // Defers the refresh to the end of the current frame.
        yield return new WaitForEndOfFrame();
        SetBackgroundImage();
        yield return null;
    }

    public void SetBackgroundImage(InventoryManager.Item item = null)
    {
        if (item is null)
        {
            // The search also includes inactive children.
            DragHandler _dragHandler = GetComponentInChildren<DragHandler>(true);

            // With no handler, or a handler that has no item, the color and the active state are
            // left unchanged.
            if (_dragHandler == null)
                return;

            if (_dragHandler.Item is null)
                return;

            backgroundImage.color = UIColorItemIconTemplate.Instance.ReturnItemSpriteColor(_dragHandler.Item.resourcesItem);
        }
        else
        {
            backgroundImage.color = UIColorItemIconTemplate.Instance.ReturnItemSpriteColor(item.resourcesItem);
        }

        // The background is activated only on the paths that set a color.
        backgroundImage.gameObject.SetActive(true);
    }
}
