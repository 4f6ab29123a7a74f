/*
 * Turns a left click made while an inventory item is dragged into an object in the world. A click
 * that hits nothing on layerMask within reach, or only a HeightModifier collider, throws a copy of
 * projectileTemplate from in front of the player. A click on a valid surface instead places the
 * item there, into the open chest, or onto a pressure plate for alcove targets. Quest items can
 * only go to alcoves. RemoveIconFromMouse then assigns the resources item, records placed items,
 * arms bombs and clears DragHandler.ItemBeingDragged.
 */
namespace Dravivan.Player
{
    using Dravivan.Environment;
    using Dravivan.Items;
    using System;
    using System.Collections;
    using UnityEngine;
    using PixelCrushers.DialogueSystem;

    public class Throw : MonoBehaviour
    {
        [Tooltip("Projectile used to spawn all items and throw them")]
        public GameObject projectileTemplate;
        [Tooltip("Layers to use for raycasting")]
        public LayerMask layerMask = 256;

        private Transform PlayerT { get; set; }
        private bool CanStartCheckingMouseClick { get; set; }
        private GameObject Projectile { get; set; }

        [Header("Will spawn the prefab at this distance in front of the player")]
        public float offsetPrefabZ = 1f;

        private readonly float offsetPrefabY = 1.5f;
        private Vector3 offsetPos = Vector3.zero;
        [Tooltip("Max heigth in % for the item to be thrown starting from the bottom of the screen."), Range(0, 1)]
        public float maxScreenHeightForDropItemGround = 0.3f;
        private bool IsDropToGround { get; set; }
        private bool IsItemDroppedOnTrap { get; set; }
        public int CurrentStackItemValue { get; set; }

        public ResourcesItem ResourcesItem { get; set; }

        /// <summary>
        /// Caches the player transform once and sets the spawn height offset to offsetPrefabY above
        /// the player.
        /// </summary>
        private void OnEnable()
        {
            if (!PlayerT)
                PlayerT = PlayerPositionManager.Player.transform;

            offsetPos = Vector3.up * offsetPrefabY;
        }

        /// <summary>
        /// Clicks are ignored until the end of the first frame.
        /// </summary>
        private IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();

            CanStartCheckingMouseClick = true;
        }

        private void Update()
        {
            // get mouseclick and move
            if (UIUtils.IsCursorOverUserInterface())
                return;

            if (DragHandler.ItemBeingDragged == null)
                return;
            if (CanStartCheckingMouseClick == false)
                return;

            if (Input.GetMouseButtonDown(0))
            {
                if (DialogueManager.isConversationActive)
                {
                    UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.CantGeneric, false);

                    return;
                }

                // Reach along the mouse ray is cameraOffsetPosZ + gridSize from the camera.
                bool hitANotable = Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, PlayerMovement.Instance.cameraOffsetPosZ + PlayerMovement.Instance.gridSize, layerMask);
                bool isItemBounce = false;

                if (hitANotable)
                {
                    // A HeightModifier collider counts as a miss, so clicking one throws the item
                    // instead of placing it.
                    if (hit.collider.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.HeightModifier)))
                        hitANotable = false;
                }

                if (hitANotable == false)
                {
                    // Quest items cannot be thrown, and this call also plays the forbidden-item
                    // sound.
                    if (ReturnIfQuestItem() == true)
                        return;

                    // Spawns the item offsetPrefabY above and offsetPrefabZ in front of the
                    // player, facing the player's direction, and then enables its ProjectileThrow
                    // component.
                    Projectile = Instantiate(projectileTemplate, PlayerT.position + offsetPos + (PlayerT.TransformDirection(Vector3.forward) * offsetPrefabZ), PlayerT.rotation);
                    SetProjectileName();

                    LootRandomInstantiate projectileItem = Projectile.GetComponentInChildren<LootRandomInstantiate>();
                    if (projectileItem)
                        projectileItem.IsMouseThrow = true;

                    ProjectileThrow projectilePhysics = Projectile.GetComponentInChildren<ProjectileThrow>();
                    if (projectilePhysics)
                        projectilePhysics.enabled = true;
                }
                else if ((hitANotable) || PlayerMovement.Instance.IsInChestView)
                {
                    // TagsList decides whether this collider accepts items. AlcoveForProjectile
                    // hits bounce, and they are the only targets allowed for quest items.
                    if (TagsList.ReturnIfCanThrowItem(hit.collider) == false)
                        return;

                    isItemBounce = TagsList.CompareColliderTagWithOtherTag(hit.collider, TagsList.TagsLists.AlcoveForProjectile);
                    if (ReturnIfQuestItem() == true && isItemBounce == false)
                        return;

                    // A hit collider with the same name as the dragged object is ignored.
                    if ((DragHandler.ItemBeingDragged).name == hit.collider.name)
                        return;

                    Projectile = Instantiate(projectileTemplate, hit.point, PlayerT.rotation);
                    SetProjectileName();

                    LootRandomInstantiate projectileItem = Projectile.GetComponentInChildren<LootRandomInstantiate>();
                    if (projectileItem)
                        projectileItem.IsMouseThrow = true;

                    if (PlayerMovement.Instance.IsInChestView)
                    {
                        // In chest view, the open chest chooses the item's position and the item
                        // is shrunk by its modifier: a modifier of 0.2 leaves 80 % scale.
                        Projectile.transform.position = ChestBox.CurrentOpenedChest.ReturnRandomItemChestPosition(projectileItem.ResourceItemAssigned, out float modifier);
                        Projectile.transform.localScale *= (1f - modifier);
                    }

                    IsItemDroppedOnTrap = TagsList.CompareColliderTagWithOtherTag(hit.collider, TagsList.TagsLists.Trap);

                    // Items dropped on traps keep DropItemOnGround false, and RemoveIconFromMouse
                    // later calls RayCastProjectile on them.
                    if (IsItemDroppedOnTrap == false)
                        Projectile.GetComponentInChildren<ProjectileThrow>().DropItemOnGround = true;

                    // Tilts the item on X by the angle between the surface normal and up, or by
                    // zero when TagsList says to ignore this collider's normal.
                    var angle = Vector3.Angle(TagsList.ReturnIfIgnoreHitColliderOnItemDrop(hit.collider) ? Vector3.up : hit.normal, Vector3.up);

                    if (isItemBounce == false)
                        Projectile.transform.eulerAngles = new Vector3(-angle, Projectile.transform.eulerAngles.y, Projectile.transform.eulerAngles.z);

                    if (isItemBounce == false)
                    {
                        if (PlayerMovement.Instance.IsInChestView == false)
                        {
                            Vector3 offset = ThrowManager.Instance.ReturnVerticalOffsetForDroppedItemOnGround(DragHandler.ItemBeingDragged.GetComponentInChildren<DragHandler>().Item.resourcesItem);

                            // Drops far from the player are pulled back along the player's forward
                            // by the excess: a hit 4 units away moves back by 1.5.
                            if (Vector3.Distance(hit.point, PlayerT.position) > 2.5f)
                            {
                                float cutDistance = Vector3.Distance(hit.point, PlayerT.position) - 2.5f;

                                Projectile.transform.position = hit.point - (PlayerT.forward * cutDistance);
                            }

                            // Dropping onto another item sets the height to that item's transform
                            // height.
                            if (hit.collider.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Projectiles)) && hit.collider.GetComponentInParent<LootRandomInstantiate>() != null)
                            {
                                Projectile.transform.position = new Vector3(Projectile.transform.position.x, hit.collider.transform.position.y, Projectile.transform.position.z);
                            }

                            Projectile.transform.position += offset;
                        }
                    }
                    else
                    {
                        PressurePlateForcePlaceItem pressurePlateForcePlaceItem = hit.transform.gameObject.GetComponentInChildren<PressurePlateForcePlaceItem>(true);

                        if (pressurePlateForcePlaceItem)
                        {
                            // The PressurePlateForcePlaceItem found under the hit object places
                            // alcove drops. If none is found, only an error is logged.
                            pressurePlateForcePlaceItem.PlaceItem(Projectile, hit.point, DragHandler.ItemBeingDragged.GetComponentInChildren<DragHandler>().Item);
                        }
                        else
                        {
                            Utils.DebugCustomDisplay(true, hit.transform.gameObject, Utils.DebugCode.Error, "PressurePlateForcePlaceItem component was not found on: " + hit.transform.gameObject.name);
                        }
                    }

                    IsDropToGround = true;
                }

                // Completes the drop for non-quest items and for quest items that bounced. Passing
                // false skips the sound.
                if ((isItemBounce == true && ReturnIfQuestItem(false) == true) || ReturnIfQuestItem(false) == false)
                    RemoveIconFromMouse();
            }
        }

        /// <summary>
        /// Reads the item through the DragHandler under the dragged object, and by default plays
        /// the forbidden sound when it is a quest item.
        /// </summary>
        private bool ReturnIfQuestItem(bool playAudioCue = true)
        {
            if (DragHandler.ItemBeingDragged.GetComponentInChildren<DragHandler>().Item.resourcesItem.IsQuestItem())
            {
                if (playAudioCue == true)
                {
                    UIAudioManager.Instance.PlayForbiddenItem();
                }
                return true;
            }
            return false;
        }

        private void SetProjectileName()
        {
            Projectile.name = name;
        }

        private void RemoveIconFromMouse()
        {
            LootRandomInstantiate projectileItem = Projectile.GetComponentInChildren<LootRandomInstantiate>();
            InventoryManager.Item DragHandlerItem = DragHandler.ItemBeingDragged.GetComponentInChildren<DragHandler>().Item;
            // The spawned object is given the resources item that ReturnResourcesItemNewSerialized
            // returns for the dragged item.
            ResourcesItem newResourcesItemDropped = ResourceManager.Instance.ReturnResourcesItemNewSerialized(DragHandlerItem.resourcesItem);

            projectileItem.ResourceItemAssigned = newResourcesItemDropped;

            // Placed items get GetGUID and are recorded with SerializationManager as not coming
            // from the level. Non-ammo thrown items are recorded by ProjectileThrow instead.
            if (IsDropToGround)
            {
                ProjectileThrow projectilePhysics = Projectile.GetComponentInChildren<ProjectileThrow>(true);

                if (IsItemDroppedOnTrap)
                {
                    projectilePhysics.RayCastProjectile();
                }
                else
                {
                    if (DragHandlerItem.resourcesItem.ReturnIfFloatingItem())
                    {
                        // Floating items are raised by the offset that ThrowManager returns for
                        // plates.
                        ThrowManager.Instance.ReturnVerticalOffsetForFloatingItemOnPlate(out Vector3 newPos);

                        Projectile.transform.position+= newPos;
                    }
                }

                projectilePhysics.GetGUID();
                SerializationManager.Instance.ItemIsDropped(projectilePhysics, false, newResourcesItemDropped);
            }
            else
            {
                if(DragHandlerItem.resourcesItem.weaponTypeEnum == ResourcesEnum.WeaponType.Bomb)
                    StartCoroutine(BombSetupDelay(DragHandlerItem.resourcesItem.currentStackable));

                UIAudioManager.Instance.IsThrowingItem = true;
            }
  
            // Clearing ItemBeingDragged ends the drag, so Update stops handling clicks until
            // another item is dragged.
            Utils.MoveBeforeDestroy(DragHandler.ItemBeingDragged);

            DragHandler.ItemBeingDragged = null;
        }

        private IEnumerator BombSetupDelay(int nbOfBombs)
        {
            // Waits until the end of the frame before looking up BombBehavior on the spawned
            // projectile, then enables it with the bomb count if it is present.
            yield return new WaitForEndOfFrame();

            BombBehavior bombBehaviour = Projectile.GetComponentInChildren<BombBehavior>();
            if(bombBehaviour)
                bombBehaviour.EnableBehavior(nbOfBombs);

            yield return null;
        }
    }
}
