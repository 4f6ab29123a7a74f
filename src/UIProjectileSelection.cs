/*
 * Represents one projectile slot in the quick-select row. SetItem shows the item's sprite and
 * stack count and makes the slot usable. SetSlot(true) resets the slot to an empty, faded,
 * non-interactive state. OnButtonPressed swaps this slot's item into the chosen hand and announces
 * the inventory change.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIProjectileSelection : MonoBehaviour
{
    public InventoryManager.Item MyItem { get; set; } = null;
    public InventoryManager.Item CurrentItem { get; set; } = null;
    public bool IsRightHandItemSelected { get; set; }

    [SerializeField, Header("Default Variables for the Slot")] UIToolTip toolTip;
    [SerializeField, Tooltip("This is the default sprite when no items are equipped")] Sprite defaultSlotSprite;

    [SerializeField] CanvasGroup myCanvasGroup;
    [SerializeField] Button myButton;

    [Tooltip("Set the correct sprite from the image"), SerializeField] Image projectileImage;
    [Tooltip("Set the correct text for the projectile ammo cnt"), SerializeField] TextMeshProUGUI projectileCnt;

    public UICharacterInGame UICharacterInGame { get; set; }


    public void SetItem()
    {
        ResourceManager.Instance.SetSprite(projectileImage, MyItem.resourcesItem.itemName);
        // The text shows the item's current stack size.
        projectileCnt.text = MyItem.resourcesItem.currentStackable.ToString();
        SetSlot(false);
    }




    public void OnButtonPressed()
    {
        // Swaps CurrentItem, the item in the chosen hand, with this slot's MyItem.
        // IsRightHandItemSelected picks the right-hand or left-hand section.
        InventoryManager.Instance.SwapQuickSlotItems(UICharacterInGame.MyPlayer, CurrentItem, MyItem, IsRightHandItemSelected ? InventoryManager.InventorySection.RightHand : InventoryManager.InventorySection.LeftHand);
        // Raising the inventory change lets subscribers such as the projectile list rebuild.
        InventoryManager.Instance.CallCustomOnDelegateInventoryChange();
        if(UICharacterInGame) { UICharacterInGame.RefreshPlayerHands(); } //if there is an UICharacterInGame, then change the UI
    }

    public void SetSlot(bool isDisabled)
    {
        // Disabling restores the default sprite and name and clears both items, so a faded slot
        // holds no stale item.
        if (isDisabled)
        {
            projectileImage.sprite = defaultSlotSprite;
            projectileCnt.text = string.Empty;
            name = defaultSlotSprite.name;
            MyItem = null;
            CurrentItem = null;
        }

        // Both paths set the tooltip, button and alpha, so SetSlot(false) brings back a slot that
        // was faded earlier.
        toolTip.enabled = !isDisabled;
        myButton.interactable = !isDisabled;

        myCanvasGroup.alpha = isDisabled ? UIFadedValuesTemplate.Instance.canvasAlphaFadedValue : UIFadedValuesTemplate.Instance.canvasAlphaFadedValueDefault;
    }
}
