using System.Collections.Generic;
using UnityEngine;

public class SocketItemGroup : GameplayTrigger
{
    public class SocketItemId
    {
        public SocketItem socketItem;

        public bool isCompleted = false;
    }

    public bool IsSetCompleted { get; set; }
    private Dictionary<string, SocketItemId> dictOfSocketItems = new Dictionary<string, SocketItemId>();

    [SerializeField, Tooltip("If TRUE, will ignore the optional volume that needs to be set for bloom effect. \n Using Default Post Process Bloom effect doesn't require the volume.")]
    private bool shouldIgnorePostProcessVolume = true;

    public override void EnableGameplayOnReload()
    {
        base.EnableGameplayOnReload();

        IsSetCompleted = true;
    }


    /// <summary>
    /// Initialized all sockets with their predefined status
    /// </summary>
    public override void GameplayTriggerAfterStart()
    {
        base.GameplayTriggerAfterStart();

        foreach (var socketScript in GetComponentsInChildren<SocketItem>())
        {
            // res is true when the manager has a saved record for this socket ID; isLocked holds
            // the saved dropped state.
            var res = LockedItemManager.Instance.ReturnLockedItemStatus(socketScript._id,out var isLocked,out var isItemInventory);

            //Socket status
            if (res)
            {
                // Each saved socket overwrites the group lock, so the last socket with a record
                // decides it.
                this.isLocked = !isLocked;
            }

            //Added the children to gameplay list
            dictOfSocketItems.Add(socketScript._id, new SocketItemId { isCompleted = res, socketItem = socketScript });

            socketScript.SocketItemGroup = this;
            //SocketItem status
            socketScript.IsItemDropped = isLocked;
            socketScript.EnableItemOnComplete(isLocked);
            // Sockets restored from a save lose their collider, so they cannot be filled twice.
            socketScript.DisableCollider(res);
            socketScript.IsSocketAdded = res;

            //Validate if a PostFXBloom need to be assigned
            if (!shouldIgnorePostProcessVolume && socketScript.hasEffect)
            {
                //This require a Post Process Volume
                ValidatePostProcessVolume();
            }

        }
    }
    
    /// <summary>
    /// Make sure a volume component is assigned in the scene for efect, return error if missing
    /// </summary>
    /// <returns></returns>
    void ValidatePostProcessVolume()
    {
        // Throws unless some bloom-tagged volume's collider contains this group's position.
        var volumesInTheScene = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.BloomEffectPostProcess));

        var addedSceneTrigger = false;
        foreach (var volume in volumesInTheScene)
        {
            if (Utils.ColliderContainsPosition(volume.GetComponent<Collider>(), transform.position))
            {
                addedSceneTrigger = true;
                break;
            }
        }

        if (!addedSceneTrigger)
        {
            throw new MissingReferenceException("No Post FX volume found near the item!");
        }

        return;
    }

    /// <summary>
    /// Validate the dictOfSockets if each socket is added, move on
    /// </summary>
    private void IsGameplayCompleted()
    {
        int validation = 0;

        foreach (var obj in dictOfSocketItems)
        {
            if (obj.Value.isCompleted)
            {
                validation++;
            }
        }

        // Completes the group when every registered socket is filled; an empty dictionary also
        // counts as complete.
        if (validation == dictOfSocketItems.Count)
        {
           UpdateBehaviour();
        }
    }

    /// <summary>
    /// Register the item added in the manager and run through gameplays complete 
    /// </summary>
    /// <param name="_id"></param>
    private void RegisterSocketToManager(string _id)
    {
        // Records the socket as locked so that a reload restores it as filled.
        LockedItemManager.Instance.RegisterLockedItemToManager(_id, true,false,false);

        IsGameplayCompleted();
    }

    /// <summary>
    /// Update the SocketItem GP 
    /// </summary>
    /// <param name="item"></param>
    /// <param name="id"></param>
    public void UpdateSocketForItem(SocketItem item, string id)
    {
        // Sockets that were not present at start are added here, so the completion count still
        // includes them.
        if (dictOfSocketItems.ContainsKey(id))
        {
            dictOfSocketItems[id].isCompleted = true;
        }
        else
        {
            dictOfSocketItems.Add(id, new SocketItemId { isCompleted = true, socketItem = item });
        }

        RegisterSocketToManager(id);
    }
}
