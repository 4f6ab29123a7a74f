/*
 * When this object is destroyed outside application quit, a chance roll decides whether lootToDrop
 * copies spawn at its position. Each copy gets a fresh serialized item picked at random from the
 * Raw list, with a random stack count.
 */
using System.Collections.Generic;
using UnityEngine;

public class LootDrop : MonoBehaviour
{
	[SerializeField]
	private GameObject lootToDrop;

	[SerializeField]
	private int maxNbOfLoots = 5;

	[SerializeField]
	private int maxResourceSpawnValue = 5;

	[SerializeField]
	private float maxPercentSpawn = 75f;

	private bool isAppQuit;

	/// <summary>
	/// On quit, Unity calls this before OnDestroy, so loot is not spawned during teardown.
	/// </summary>
	private void OnApplicationQuit()
	{
		isAppQuit = true;
	}

	private void OnDestroy()
	{
		// The integer Range gives 0 to 99. With 75, rolls of 76 to 99 return early, so 76 of every
		// 100 rolls spawn loot.
		if (isAppQuit || Random.Range(0, 100) > maxPercentSpawn)
		{
			return;
		}
		// The top value is exclusive, so a value of 5 gives 1 to 4 drops.
		int num = Random.Range(1, maxNbOfLoots);
		for (int i = 0; i < num; i++)
		{
			List<ResourcesItem> list = ResourceManager.Instance.ReturnItemsDataBaseFromClass(typeof(Raw));
			// Index starts at 0 and the top is exclusive, so any entry can be chosen. The list
			// must hold at least 1 entry.
			int index = Random.Range(0, list.Count);
			GameObject gameObject = Object.Instantiate(lootToDrop, base.transform.position, Quaternion.identity);
			gameObject.GetComponent<LootRandomInstantiate>().ResourceItemAssigned = ResourceManager.Instance.ReturnResourcesItemNewSerialized(list[index]);
			// This also excludes the top value: with 5, stacks range from 1 to 4.
			gameObject.GetComponent<LootRandomInstantiate>().ResourceItemAssigned.currentStackable = Random.Range(1, maxResourceSpawnValue);
		}
	}
}
