/*
 * Trades items placed on an altar for a new loot item. Trigger callbacks track loot objects inside
 * the altar's collider, keyed by the object carrying LootRandomInstantiate. ExchangeItem expands
 * the requested loot types into resource items, sets IsExchangingItems and runs StartFlash: the
 * resurrection start sequence plays, the reward spawns, removal of matching altar items starts
 * without being awaited, then the end sequence plays and the flag is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExchangeItems : MonoBehaviour
{
    private Dictionary<GameObject, ResourcesItem> dictOfResourcesItemsOnAltar = new Dictionary<GameObject, ResourcesItem>();
    public bool IsExchangingItems { get; private set; }

    private void OnDisable()
    {
        // If the object is deactivated mid-exchange, its coroutines stop before StartFlash clears
        // the flag, so the flag is cleared here.
        IsExchangingItems = false;
    }

    public void ExchangeItem(List<ResourcesEnum.LootableItems> itemsToRemove, ResourcesEnum.LootableItems itemsToExchange, Vector3 position)
    {
        IsExchangingItems = true;
        StartCoroutine(StartFlash(ReturnResourceItemListToRemove(itemsToRemove), itemsToExchange, position));
    }

    public List<ResourcesItem> ReturnResourceItemListToRemove(List<ResourcesEnum.LootableItems> itemsToRemove)
    {
        List<ResourcesItem> resourcesItem = new List<ResourcesItem>();
        for (int i = 0; i < itemsToRemove.Count; i++)
        {
            // Each loot type may expand to several resource items, all appended to one list.
            resourcesItem.AddRange(ResourcesEnum.ReturnListOfResourcesItemNameToSpawn(itemsToRemove[i]));
        }
        return resourcesItem;
    }

    private IEnumerator StartFlash(List<ResourcesItem> currentItemsToRemove, ResourcesEnum.LootableItems itemsToExchange, Vector3 position)
    {
        yield return StartCoroutine(ResurrectionManager.Instance.StartResurrectionSequence());

        if (itemsToExchange is not null) {
            LootSpawn.SpawnItem(itemsToExchange, LootManager.Instance.ReturnLootPosition(position), out _);
        } else {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.MedWarning, "itemsToExchange is null, no items to spawn", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }

        // Not yielded, so removal runs alongside the end sequence and may continue after the flag
        // is cleared.
        StartCoroutine(UpdateItemsOnAltar(currentItemsToRemove));

        yield return StartCoroutine(ResurrectionManager.Instance.EndResurrectionSequence());
        IsExchangingItems = false;
    }

    /// <summary>
    /// Iterate through the dictionary trying to match as many item needed to be destroyed, placed on the altar. 
    /// This will not destroy item that are not in the dictionary
    /// </summary>
    public IEnumerator UpdateItemsOnAltar(List<ResourcesItem> currentItemsToRemove)
    {
        // Loops while entries remain or for at least one second, yielding a frame per pass so
        // items landing on the altar late can still be matched.
        float time = Time.time + 1;
        while (currentItemsToRemove.Count >= 1 || time > Time.time)
        {
            for (int i = 0; i < currentItemsToRemove.Count; i++)
            {
                bool shouldBreakFromForListCount = false;
                foreach (var item in dictOfResourcesItemsOnAltar)
                {
                    if (currentItemsToRemove[i].itemName == item.Value.itemName)
                    {
                        // An altar stack that doesn't cover the need is used up: needing 3 against
                        // a stack of 2 leaves a need of 1 and removes that loot object. Otherwise
                        // the altar stack shrinks, e.g. 5 minus 1 leaves 4, and the need is met.
                        if (item.Value.currentStackable - currentItemsToRemove[i].currentStackable <= 0)
                        {
                            currentItemsToRemove[i].currentStackable -= item.Value.currentStackable;
                            if (currentItemsToRemove[i].currentStackable <= 0)
                            {
                                currentItemsToRemove.Remove(currentItemsToRemove[i]);
                                shouldBreakFromForListCount = true;
                            }
                            item.Key.GetComponent<LootGrab>().RemoveLootFromGround();
                            dictOfResourcesItemsOnAltar.Remove(item.Key);
                            // Leaving the foreach right after a removal stops enumeration of a
                            // dictionary that has just changed.
                            break;
                        }
                        else
                        {
                            item.Value.currentStackable -= currentItemsToRemove[i].currentStackable;
                            currentItemsToRemove.Remove(currentItemsToRemove[i]);
                            shouldBreakFromForListCount = true;
                            break;
                        }
                    }
                }
                // Removing a list entry shifts the indices, so the for loop starts over on the
                // next frame.
                if (shouldBreakFromForListCount) break;
            }
            yield return null;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        var lootAssigner = other.GetComponentInParent<LootRandomInstantiate>();
        if (lootAssigner != null && lootAssigner.ResourceItemAssigned is not null)
            dictOfResourcesItemsOnAltar.TryAdd(lootAssigner.gameObject, lootAssigner.ResourceItemAssigned);
    }

    private void OnTriggerExit(Collider other)
    {
        var lootAssigner = other.GetComponentInParent<LootRandomInstantiate>();
        if (lootAssigner != null && lootAssigner.ResourceItemAssigned is not null)
            dictOfResourcesItemsOnAltar.Remove(lootAssigner.gameObject);
    }
}
