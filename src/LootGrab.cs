/*
 * Lets the player pick up a ground loot object by clicking it: it either merges the loot's stack
 * into a matching dragged inventory item or, with nothing dragged, turns the loot into a dragged
 * icon. Start caches the sibling LootRandomInstantiate, which holds the loot's item, and the child
 * ProjectileMovement, which removes the object. CustomOnMouseDown picks the case. When the loot is
 * fully taken, it fires the loot-grab tutorial and removes the object at the end of the frame
 * through WaitAFrame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LootGrab : MonoBehaviour
{
    LootRandomInstantiate lootRandomInstantiate;
    ProjectileMovement RemoveProjectile { get; set; }

    /// <summary>
    /// Static, so every loot object shares it: once it is set, clicking with nothing dragged grabs
    /// no further loot. This class only ever sets it to true.
    /// </summary>
    public static bool isLootGrabbed;
    void Start()
    {
        RemoveProjectile = GetComponentInChildren<ProjectileMovement>();
        lootRandomInstantiate = GetComponent<LootRandomInstantiate>();
    }
    
    public void CustomOnMouseDown()
    {
        if (UIUtils.IsCursorOverUserInterface())
            return;

        // Merging needs the dragged object's name to equal this object's name, a stackable item
        // and a dragged stack below its max; any other case returns and leaves the loot untouched.
        if (DragHandler.ItemBeingDragged)
        {
            var item = DragHandler.ItemBeingDragged.GetComponentInChildren<DragHandler>().Item;
            
            //Check if item is the same --> ItemBeingDragged is the gameobject containing the dragHandlerScript
            if (DragHandler.ItemBeingDragged.name == name && item.resourcesItem.stackable)
            {
                if (item.resourcesItem.currentStackable < item.resourcesItem.maxStackable)
                {
                    //Add the remaining countRemovalValue to our current item on the inventory
                    item.resourcesItem.currentStackable += lootRandomInstantiate.ResourceItemAssigned.currentStackable;
                    
                    int countRemovalValue = 0;
                    
                    //Check if We are over max amount for this item
                    if (item.resourcesItem.currentStackable > item.resourcesItem.maxStackable)
                    {
                        // Example: a dragged stack of 8 with max 10 plus 5 loot gives 13, so the
                        // dragged item is capped at 10 and 3 remain on the ground.
                        countRemovalValue = item.resourcesItem.currentStackable - item.resourcesItem.maxStackable;
                        item.resourcesItem.currentStackable = item.resourcesItem.maxStackable;
                    }

                    //We update the loot count to the inventory value
                    lootRandomInstantiate.ResourceItemAssigned.currentStackable = countRemovalValue;
                    
                    //We updated our dragged item stack value
                    UIUtils.UpdateDragHandlerItem(DragHandler.ItemDraggedToSave.resourceItem, item.resourcesItem.currentStackable);
                        
                    UICanvasManager.instance.SetItemUIInfoOnScreen(item.resourcesItem, true);
                    
                    //We play the audio
                    UIAudioManager.Instance.ItemFallOnGround(item.resourcesItem.itemName, PlayerMovement.Instance.playerTr.position, true, false);
                    
                    // Leftover loot stays on the ground; only a fully merged stack falls through
                    // to the tutorial and removal.
                    if (lootRandomInstantiate.ResourceItemAssigned.currentStackable > 0)
                        return;
                }
                else
                    return;
            }
            else
                return;
        }
        else if (!isLootGrabbed)
        {
            isLootGrabbed = true;
            UIUtils.CreateIconFromLoot(lootRandomInstantiate.ResourceItemAssigned, lootRandomInstantiate.ResourceItemAssigned.currentStackable);
        }
        else
            return;
        
        //Check for tutorial
        if(TutorialManager.Instance)
            TutorialManager.Instance.TriggerLootGrabTutorial(lootRandomInstantiate.ResourceItemAssigned);

        StartCoroutine(WaitAFrame());
    }

    IEnumerator WaitAFrame()
    {
        // Removal waits until the end of the current frame instead of running inside the click
        // handler.
        yield return new WaitForEndOfFrame();
        RemoveLootFromGround();
    }
    
    public void RemoveLootFromGround()
    {
        RemoveProjectile.RemoveProjectile();
    }
}
