/*
 * Refreshes a torch icon's sprite whenever TorchLightHasChanged fires. In inventory mode it reads
 * the item from the DragHandler on the same object and updates only when that item is a torch held
 * in a hand section. In character mode it reads the left-hand or right-hand item from the assigned
 * UICharacterInGameUpdate.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISetTorchSprite : MonoBehaviour
{
    [SerializeField]
    private Image torchSprite;

    [SerializeField]
    private bool IsOnCharacter;

    [SerializeField]
    [ConditionalHide(nameof(IsOnCharacter), true)]
    public bool isLeftHand;

    [ConditionalHide(nameof(IsOnCharacter), true)]
    [SerializeField]
    private UICharacterInGameUpdate uICharacterInGameUpdate;

    private void OnEnable()
    {
        TorchPlayer.TorchLightHasChanged -= UpdateTorchEffectWhenHeld;
        TorchPlayer.TorchLightHasChanged += UpdateTorchEffectWhenHeld;
    }

    private void OnDisable()
    {
        TorchPlayer.TorchLightHasChanged -= UpdateTorchEffectWhenHeld;
    }

    /// <summary>
    /// The event's arguments are not used; the torch item is always taken from the component's own
    /// source.
    /// </summary>
    private void UpdateTorchEffectWhenHeld(Torchelight.TorchIntensity torchIntensity, ResourcesItem torchItem, bool isFromPlayer)
    {
        if (!IsOnCharacter)
        {
            DragHandler _dragHandler = GetComponent<DragHandler>();
            // The DragHandler must be on this same GameObject, and its Item is read without a null
            // check.
            if (_dragHandler && (_dragHandler.Item.inventorySection == InventoryManager.InventorySection.RightHand
                || _dragHandler.Item.inventorySection == InventoryManager.InventorySection.LeftHand) &&
                _dragHandler.Item.resourcesItem.ReturnIfTorchItem())
            {
                UpdateSprite(_dragHandler.Item.resourcesItem);
            }
        }
        else
        {
            if (isLeftHand)
            {
                // An empty hand or a non-torch item leaves the sprite unchanged.
                if (uICharacterInGameUpdate.LeftHandItem != null && uICharacterInGameUpdate.LeftHandItem.resourcesItem.ReturnIfTorchItem())
                {
                    UpdateSprite(uICharacterInGameUpdate.LeftHandItem.resourcesItem);
                }
            }
            else
            {
                if (uICharacterInGameUpdate.RightHandItem != null && uICharacterInGameUpdate.RightHandItem.resourcesItem.ReturnIfTorchItem())
                {
                    UpdateSprite(uICharacterInGameUpdate.RightHandItem.resourcesItem);
                }
            }
        }
    }

    private void UpdateSprite(ResourcesItem torchItem)
    {
        // The sprite name comes from the item and is passed to ResourceManager together with the
        // item's name.
        string _spriteName = torchItem.ReturnTorchSpriteName();
        ResourceManager.Instance.SetTorchSprite(torchSprite, torchItem.itemName, _spriteName);
    }
}
