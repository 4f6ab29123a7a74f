/*
 * Maps torch holder ids to the torch item on each holder, creating a new torch the first time a
 * holder is added. Lookups, updates and removals all go through the one dictionary behind the
 * static Instance, which the first enabled component claims.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manager keeping track of the torches placed on wall holders.
/// </summary>
public class TorchWallManager : MonoBehaviour
{
    [SerializeField]
    public Dictionary<string, ResourcesItem> DictOfTorchesOnHolders = new Dictionary<string, ResourcesItem>();

    public static TorchWallManager Instance { get; set; }

    void OnEnable()
    {
        if (Instance == null)
            Instance = this;
    }

    public void AddTorchToManager(string torchHolderId, out ResourcesItem torch)
    {
        if (!DictOfTorchesOnHolders.ContainsKey(torchHolderId))
        {
            // The item is looked up by the torch type's name and cast to OneHandWeapon; the cast
            // throws if the returned item is another type.
            torch = (OneHandWeapon)ResourceManager.Instance.ReturnResourcesItemNewSerialized(ResourcesEnum.OneHandWeaponType.Torch.ToString());
            DictOfTorchesOnHolders.Add(torchHolderId, torch);
        }
        else
        {
            // Returns the stored entry, which is null if the holder was removed earlier; no new
            // torch is created then.
            torch = DictOfTorchesOnHolders[torchHolderId];
        }
    }

    public bool ReturnIfTorchRegistered(string torchHolderId, out ResourcesItem torch)
    {
        torch = null;
        if (DictOfTorchesOnHolders.ContainsKey(torchHolderId))
        {
            torch = DictOfTorchesOnHolders[torchHolderId];
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds the id if it is new and overwrites it otherwise, so it never throws on a duplicate id.
    /// </summary>
    public void UpdateTorchOnManager(string torchHolderId, ResourcesItem torchItem)
    {
        if (DictOfTorchesOnHolders.ContainsKey(torchHolderId))
        {
            DictOfTorchesOnHolders[torchHolderId] = torchItem;
        }
        else
        {
            DictOfTorchesOnHolders.Add(torchHolderId, torchItem);
        }
    }

    public void RemoveTorchFromManager(string torchHolderId)
    {
        if (DictOfTorchesOnHolders.ContainsKey(torchHolderId))
        {
            // The key is kept with a null value, so ReturnIfTorchRegistered still returns true for
            // it, with a null torch.
            DictOfTorchesOnHolders[torchHolderId] = null;
        }
    }
}
