/*
 * Handles one socket that accepts a dragged inventory item. Awake takes the id from GUIDGenerator
 * and throws if neither reveal object is set. A click first passes the guards in
 * CanCompareOnMouseDown. If the dragged object's name matches the challenge item, the socket
 * reports itself to its group, reveals its objects, removes the item count from the stack held by
 * the mouse and disables its collider. The group must have assigned SocketItemGroup before any
 * click.
 */
using UnityEngine;

[RequireComponent(typeof(GUIDGenerator))]
public class SocketItem : MonoBehaviour
{
    [Tooltip("The item that should be revealed"), SerializeField]
    private GameObject onCompleteRevealItem = null;

    [Space(6)]
    public bool hasEffect = false;

    [Tooltip("The glow effect"), SerializeField, ConditionalHide("hasEffect", true,HideInInspector = true)]
    private GameObject onCompleteRevealEffect = null;

    public string _id { get; set; }

    public SocketItemGroup SocketItemGroup { get; set; }
    public bool IsItemDropped { get; set; }

    public ResourcesEnum.LootableItems challengeItem = new ResourcesEnum.LootableItems();
    private Collider MyCollider { get; set; }
    public bool IsSocketAdded { get; set; }
    public bool OverrideColliderActivation { get; set; }

    private void Awake()
    {
        _id = GetComponent<GUIDGenerator>()._id;

        if(onCompleteRevealItem == null && onCompleteRevealEffect == null)
        {
            throw new MissingReferenceException("Missing onCompleteRevealItem || onCompleteRevealEffect gameobject");
        }

        MyCollider = GetComponent<Collider>();
    }

    private void OnMouseDown()
    {
        if (!CanCompareOnMouseDown()) return;

        if (CompareOnMouseDown() == true)
        {
            DisableCollider(true);
        }
    }

    public bool CanCompareOnMouseDown()
    {
        //Click Validation
        if (UIUtils.IsCursorOverUserInterface()) return false;

        //Return false if object clicked isn't at proper distance
        if (!Utils.IsPlayerCloseToDistance(transform, SocketItemGroup.maxInteractionDistance)) return false;

        if (IsItemDropped) return false;

        if (DragHandler.ItemBeingDragged == null) return false;

        return true;
    }

    public bool CompareOnMouseDown()
    {
        //Item to drag validation
        if (CompareOfferedItems(DragHandler.ItemBeingDragged.name))
        {
            // The group is told first, so it can record completion before the reveal and the
            // inventory change.
            SocketItemGroup.UpdateSocketForItem(this,_id);

            //Enable new item
            EnableItemOnComplete(true);

            IsItemDropped = true;

            //Destroy item and decrease stack
            var item = DragHandler.ItemBeingDragged.GetComponent<DragHandler>().Item;
            // The count in the challenge item sets how many items are taken from the stack.
            var nbOfItem = challengeItem.nbOfItem;

            InventoryManager.Instance.UpdateStackableItemFromMouse(item, nbOfItem,false);

            IsSocketAdded = true;

            return true;
        }
        return false;
    }

    public void DisableCollider(bool shouldDisabled)
    {
        // Once SocketItemMultiple sets the override, the collider keeps whatever state it had.
        if (OverrideColliderActivation) return;

        if (MyCollider == null) MyCollider = GetComponent<Collider>();

        MyCollider.enabled = !shouldDisabled;
    }

    public void EnableItemOnComplete(bool isEnable)
    {
        if (onCompleteRevealItem != null) onCompleteRevealItem.SetActive(isEnable);

        // The effect is shown only for sockets with hasEffect, but turning off always hides it.
        if (!hasEffect) isEnable = false;

        if (onCompleteRevealEffect != null) onCompleteRevealEffect.SetActive(isEnable);
    }

    private bool CompareOfferedItems(string addedItemName)
    {
        // Matches by GameObject name against the keys of the challenge's loot items.
        foreach (var item in ResourcesEnum.ReturnLootItems(challengeItem))
        {
            if(addedItemName == item.Key)
            {
                return true;
            }
        }
        return false;
    }
}
