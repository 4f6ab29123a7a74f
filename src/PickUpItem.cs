using System.Collections.Generic;
using UnityEngine;
using PixelCrushers;

[RequireComponent(typeof(BoxCollider))]
public class PickUpItem : GameplayTrigger
{
    [SerializeField]
    [Tooltip("Item that is removed from the location to trigger the gameplay.")]
    [HelpBox("*** ATTENTION, the states by default must be on / off and not on / on, We disable the box collider when the item has been picked up and the gameplay successfully completed.", HelpBoxMessageType.Warning)]
    public ResourcesEnum.LootableItems itemsOnAltar;

    private Collider DetectionCollider { get; set; }

    #region GamePlay Variables
    // Required Item name on the altar
    private string requiredItemName = string.Empty;

    #endregion    

    /// <summary>
    /// This function is called to set the required item and the detection collider when the start has been done
    /// </summary>
    public override void GameplayTriggerAfterStart()
    {
        // This must run before base.GameplayTriggerAfterStart, so requiredItemName is set before
        // any base logic.
        SetRequiredItem();
        DetectionCollider = GetComponent<Collider>();
        base.GameplayTriggerAfterStart();
    }

    /// <summary>
    /// This function is called when we need to re-activate the gameplay
    /// </summary>
    public override void EnableGameplayOnReload()
    {      
        base.EnableGameplayOnReload();
        // On reload, the altar is treated as already used, so no further exits can retrigger it.
        DetectionCollider.enabled = false;
    }   

#region Collider Trigger
    // We need to trigger when the projectile leaves the trigger, not entering it
    public void OnTriggerExit(Collider other)
    {
        // Did the altar specifically accepted this projectile (required item)
        bool isProjectile = (TagsList.CompareColliderTagWithOtherTag(other, TagsList.TagsLists.Projectiles) && other.name == requiredItemName);
        if (isProjectile)
        {
            // We update the gameplay
            UpdateBehaviour();

            // We disable the collider
            DetectionCollider.enabled = false;
        }        
    }
#endregion

    void SetRequiredItem()
    {
        // Only the last key in the returned loot list is kept. An empty list leaves the name
        // empty, so no projectile matches.
        foreach (KeyValuePair<string, string> lootItem in ResourcesEnum.ReturnLootItems(itemsOnAltar))
        {
            requiredItemName = lootItem.Key;
        }
    }
}
