/*
 * Tracks harvest status objects by Id and runs a repeating timer started in Start. On each tick
 * the timer advances the respawn time of destroyed entries, then marks them intact and resets
 * their harvest item once defaultRespawnTime is reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HarvestingManager : MonoBehaviour
{
	public static HarvestingManager Instance;

	[SerializeField]
	public Dictionary<string, HarvestingProgress.HarvestingStatus> DictOfHarvestingStatus = new();

    [SerializeField]
    [Tooltip("The delay between each coroutine to check and update the respawn time for the harvested items")]
    private float delayBetweenCoroutineTimeCheck = 5;
	private void OnEnable()
	{
		if(Instance == null)
		{
			Instance = this;
		}
	}

    private void Start()
    {
        StartCoroutine(CountRemaningTime());
    }

	private void AddEntryToDict(HarvestingProgress.HarvestingStatus newEntry)
	{
		if (!DictOfHarvestingStatus.ContainsKey(newEntry.Id))
		{
			DictOfHarvestingStatus.Add(newEntry.Id, newEntry);
		}
	}

	public void RemoveEntryToDict(HarvestingProgress.HarvestingStatus newEntry)
	{
		if (DictOfHarvestingStatus.ContainsKey(newEntry.Id))
		{
			DictOfHarvestingStatus.Remove(newEntry.Id);
		}
	}

	public HarvestingProgress.HarvestingStatus ReturnEntryInDict(string Id)
	{
		if (DictOfHarvestingStatus.ContainsKey(Id))
		{
			return DictOfHarvestingStatus[Id];
		}
		return null;
	}

	/// <summary>
	/// A missing entry is first stored as the passed object itself, so the four field copies then
	/// write onto that same object. An existing entry keeps its own respawn fields and receives
	/// only these four values.
	/// </summary>
	public void UpdateEntryInDict(HarvestingProgress.HarvestingStatus newEntry)
	{
		AddEntryToDict(newEntry);
		if (DictOfHarvestingStatus.ContainsKey(newEntry.Id))
		{
			DictOfHarvestingStatus[newEntry.Id].IsDestroyed = newEntry.IsDestroyed;
			DictOfHarvestingStatus[newEntry.Id].NbOfHit = newEntry.NbOfHit;
			DictOfHarvestingStatus[newEntry.Id].CurrentStepForVisualAsset = newEntry.CurrentStepForVisualAsset;
			DictOfHarvestingStatus[newEntry.Id].harvestingProgress = newEntry.harvestingProgress;
		}
	}

    /// <summary>
    /// Each run waits the delay, does one update and then starts a fresh copy of itself, which
    /// gives one check per delay interval.
    /// </summary>
    private IEnumerator CountRemaningTime()
    {
        yield return new WaitForSeconds(delayBetweenCoroutineTimeCheck);
        UpdateHarvestedItemTime();
		StartCoroutine(CountRemaningTime());
    }

    /// <summary>
    /// Worked example with delay 5 and defaultRespawnTime 12: respawnTime goes 0→5→10→15, and on
    /// the fourth tick 15 is not below 12, so the entry is reset. Only fields of the stored values
    /// change, never the dictionary's keys, so the foreach stays valid.
    /// </summary>
    private void UpdateHarvestedItemTime()
    {
        foreach(KeyValuePair<string, HarvestingProgress.HarvestingStatus> kvp in DictOfHarvestingStatus)
        {
            if(kvp.Value.IsDestroyed)
            {
                if(DictOfHarvestingStatus[kvp.Key].respawnTime < DictOfHarvestingStatus[kvp.Key].defaultRespawnTime)
                {
                    DictOfHarvestingStatus[kvp.Key].respawnTime += delayBetweenCoroutineTimeCheck;
				}
                else
                {
                    DictOfHarvestingStatus[kvp.Key].IsDestroyed = false;
                    DictOfHarvestingStatus[kvp.Key].respawnTime = 0;

                    if(DictOfHarvestingStatus[kvp.Key].harvestingProgress)
                    {
                        DictOfHarvestingStatus[kvp.Key].harvestingProgress.ResetHarvestItem();
                    }
                }
            }
        }
    }
}
