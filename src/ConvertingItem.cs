using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Altar trigger that collects loot dropped inside it and, once the required quantities by item
/// name are all present, swaps them for the received items behind a white flash.
/// </summary>
public class ConvertingItem : GameplayTrigger
{
	[Tooltip("List of items we need to place on the Altar to get something new")]
	[SerializeField]
	public List<ResourcesEnum.LootableItems> offeredItems = new List<ResourcesEnum.LootableItems>();

	[Tooltip("List of items we receive in exchange of the offering")]
	[SerializeField]
	public List<ResourcesEnum.LootableItems> receivedItems = new List<ResourcesEnum.LootableItems>();
	
	/// <summary>
	/// Item name to total required quantity; duplicates in offeredItems are summed into one entry,
	/// so two entries of 3 for the same name need 6 on the altar.
	/// </summary>
	private Dictionary<string, int> requiredItemsOnAltars = new Dictionary<string, int>();
	
	[SerializeField]
	private float delayBeforeFadeToWhite = 0.1f;

	[Tooltip("The higher the faster")]
	[SerializeField]
	private float fadeToWhiteSpeed = 5;

	[SerializeField]
	private float fadeToGameSpeed = 1.5f;

	[SerializeField]
	private float whiteScreenPause = 0.25f;

	[SerializeField]
	private List<LootRandomInstantiate> listOfLootRandomInstantiate = new List<LootRandomInstantiate>();

	[SerializeField]
	private Transform spawnedEchangedItemLocation;

	[SerializeField]
	private AudioClip flashAudioClip;

	private bool exchangeInProgress;
	
	
	/// <summary>
	/// Set the required items list to the dictionary in to avoid duplicated. We even out the resources in case we use a RessourceItem
	/// </summary>
	public override void GameplayTriggerAfterStart()
	{
		base.GameplayTriggerAfterStart();
		SetRequiredItems();
	}

	private void OnTriggerEnter(Collider other)
	{
		LootRandomInstantiate currentLoot = other.GetComponentInParent<LootRandomInstantiate>();
		if (currentLoot)
		{
			listOfLootRandomInstantiate.Add(currentLoot);
		}

		// Checked on every entry, even for colliders without loot; ignored while an exchange is
		// still consuming its offerings.
		CompareOfferedItems();
	}
	
	private void OnTriggerExit(Collider other)
	{
		LootRandomInstantiate currentLoot = other.GetComponentInParent<LootRandomInstantiate>();
		if (currentLoot)
		{
			listOfLootRandomInstantiate.Remove(currentLoot);
		}
	}

	/// <summary>
	/// Check if all the items are in the trigger. We download a dictionary to avoid duplicated items
	/// </summary>
	private void CompareOfferedItems()
	{
		if (exchangeInProgress)
		{
			return;
		}

		foreach (KeyValuePair<string, int> itemToFind in requiredItemsOnAltars)
		{
			// Quantities are summed across all stacks with the same name, so a stack of 2 and a
			// stack of 3 satisfy a requirement of 5.
			int count = listOfLootRandomInstantiate.Where(x => x.ResourceItemAssigned.itemName == itemToFind.Key).Sum(x => x.ResourceItemAssigned.currentStackable);
			if (count < itemToFind.Value)
			{
				return;
			}
		}

		exchangeInProgress = true;
		StartCoroutine(OfferedItemsAreCompleted());
	}

	/// <summary>
	/// All the items are in the trigger. We remove them from the altar and add the required items.
	/// </summary>
	private IEnumerator OfferedItemsAreCompleted()
	{
		if (flashAudioClip != null)
		{
			PoolManager.Instance.PlayClipAtPointSpawn(flashAudioClip, PlayerMovement.Instance.playerTr.position);
		}
		
		yield return new WaitForSeconds(delayBeforeFadeToWhite);
		
		yield return StartCoroutine(FadeManager.Instance.StartCustomFadeOut(Color.white, false, fadeToWhiteSpeed));

		// Rewards spawn and offerings are consumed while the screen is fully white, so the swap is
		// never seen.
		ReturnItemsToExchange();
		RemoveItemsFromAltar();
		exchangeInProgress = false;
		
		yield return new WaitForSeconds(whiteScreenPause);
		
		yield return StartCoroutine(FadeManager.Instance.StartCustomFadeIn(Color.white, false, fadeToGameSpeed));
		
	}

	/// <summary>
	/// The items that are not enough (in quantity) will be removed and replaced by the foundRemainingQuantity. Basically, we fill from left (index 0) to right (last index)
	/// </summary>
	private void RemoveItemsFromAltar()
	{
		foreach (KeyValuePair<string, int> itemToFind in requiredItemsOnAltars)
		{
			int foundRemainingQuantity = itemToFind.Value;

			for (int i = 0; i < listOfLootRandomInstantiate.Count; i++)
			{
				if (itemToFind.Key == listOfLootRandomInstantiate[i].ResourceItemAssigned.itemName)
				{
					// Strictly greater than zero: a stack that exactly matches the remaining need
					// is emptied and removed rather than left at 0.
					if (listOfLootRandomInstantiate[i].ResourceItemAssigned.currentStackable - foundRemainingQuantity > 0)
					{
						listOfLootRandomInstantiate[i].ResourceItemAssigned.currentStackable -= foundRemainingQuantity;
						break;
					}
					else
					{
						// The stack does not cover the need; it is drained and the rest is taken
						// from later stacks. Example: need 5, stacks 3 then 4 leave 0 and 2.
						foundRemainingQuantity -= listOfLootRandomInstantiate[i].ResourceItemAssigned.currentStackable;
						listOfLootRandomInstantiate[i].ResourceItemAssigned.currentStackable = 0;
					}
				}
			}
		}

		// Only emptied stacks are removed from the ground; partially used stacks stay on the altar
		// with their reduced count.
		List <LootRandomInstantiate> itemsInUse = listOfLootRandomInstantiate.Where(x => x.ResourceItemAssigned.currentStackable < 1).ToList();
		listOfLootRandomInstantiate = listOfLootRandomInstantiate.Except(itemsInUse).ToList();
		
		for (int i = 0; i < itemsInUse.Count; i++)
		{ 
			itemsInUse[i].GetComponent<LootGrab>().RemoveLootFromGround();
		}
	}

	/// <summary>
	/// Based on the defined items in the SO, we spawn the reward items
	/// </summary>
	private void ReturnItemsToExchange()
	{
		for (int i = 0; i < receivedItems.Count; i++)
		{
			LootSpawn.SpawnItem(receivedItems[i], spawnedEchangedItemLocation.position, out List<string> itemsId, null);
		}
	}

	private void SetRequiredItems()
	{
		for (int i = 0; i < offeredItems.Count; i++)
		{
			Dictionary<string, string> itemResource = ResourcesEnum.ReturnLootItems(offeredItems[i]);
			int itemQuantity = offeredItems[i].nbOfItem;
			foreach (KeyValuePair<string, string> thisItemResource in itemResource)
			{
				if (requiredItemsOnAltars.ContainsKey(thisItemResource.Key))
				{
					requiredItemsOnAltars[thisItemResource.Key] += itemQuantity;
				}
				else
				{
					requiredItemsOnAltars.Add(thisItemResource.Key, itemQuantity);
				}
			}
		}
	}
}
