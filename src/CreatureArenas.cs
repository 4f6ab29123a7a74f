using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using UnityEngine;
using PixelCrushers;

/// <summary>
/// Based on selected creature to start the challenge, we will spawn all the creatures, and start the challenge.
/// We can also control the level gameplay (door / puzzle) for that challenge alongside the creatures.
/// </summary>
[ProtoContract]
[System.Serializable]
public class CreatureArenas : GameplayTrigger
{
	[Tooltip("If we want the arena to update the attached GameplayTrigger scripts to the correct behavior." +
	         "\nFor example, updating the doors to match the trigger state to operate value (on / off)")]
	[SerializeField]
	private bool forceObjectsToTriggerStates = false;
   
	[SerializeField]
	[HelpBox("During the Arena, the player is flagged as \"In Combat\" to avoid using the different available items / interactions.", HelpBoxMessageType.Info)]
	[Tooltip("You can override these values for specific arena fight. These values are check to spawn creatures that are \"waiting\" based on the current Arena Properties.")]
	[Header("Default spawn values for the Arena Fight")]
	public List<SpawnRatioProperties> spawnRatioProperties = new List<SpawnRatioProperties>()
	{
		new SpawnRatioProperties()
		{
			// Thresholds are percentages of remaining HP; Easy at 25 means a waiting creature
			// spawns once a damaged one drops to 25% HP or lower.
			spawnDifficultyRatio = CreatureArenas.SpawnDifficultyRatio.Easy,
			minDamageThresholdPercent = 25
		},
		new SpawnRatioProperties()
		{
			spawnDifficultyRatio = CreatureArenas.SpawnDifficultyRatio.Medium,
			minDamageThresholdPercent = 40
		},
		new SpawnRatioProperties()
		{
			spawnDifficultyRatio = CreatureArenas.SpawnDifficultyRatio.Hard,
			minDamageThresholdPercent = 55
		},
		new SpawnRatioProperties()
		{
			spawnDifficultyRatio = CreatureArenas.SpawnDifficultyRatio.Insane,
			minDamageThresholdPercent = 70
		}
	};

	[SerializeField]
	private float delayBeforeStartArena = 0.25f;
	
	[SerializeField]
	private float delayAfterEndArena = 0.25f;

	[Tooltip("The rules to create and monitor for the Arena Fight.")]
	public List<AreanRules> listOfArenaRules = new List<AreanRules>();
	
	[Tooltip("If TRUE, the objects will be triggered at the end of challenge only. By default, for the door for example, they are triggered at the beginning (to close) et at the end to re-open.")]
	[SerializeField]
	private bool shouldTriggerObjectToTriggerEndChallengeOnly = false;
	
	/// <summary>
	/// Index into listOfArenaRules; advances when every creature of the current round has died.
	/// </summary>
	private int currentRoundIndex = 0;

	[Serializable]
	public class SpawnRatioProperties
	{
		public SpawnDifficultyRatio spawnDifficultyRatio;
		
		[Tooltip("HP will reach that minimum value before triggering the next spawn")]
		[Range(0,100)]
		public float minDamageThresholdPercent;
	}
	
	[Serializable]
	public class AreanRules
	{
		[Tooltip("Delay between each new spawn for the current round.")]
		public float delayBetweenStartSequence;
		
		[Tooltip("1st Delay for the new round.")]
		public float delayStartSequence;
		
		[Tooltip("If all creatures are not spawned in the first round, we continue spawning new creatures based on their remaining HP.")]
		public SpawnDifficultyRatio spawnDifficultyRatio;
		
		[Tooltip("Selected Creatures from the level that will activate during the round")]
		public List<CreatureTriggerGameplay> selectedCreaturesToActivate = new List<CreatureTriggerGameplay>();

		[HideInInspector]
		public int nextSpawnedCreatureIndex = 0;

		[HideInInspector]
		public int nbOfDeadCreatures = 0;

		[Tooltip("Max nb of creatures at the same time for the current round")]
		public int maxNbOfCreaturesAtOnce = 5;
	}
	
	public enum SpawnDifficultyRatio
	{
		Easy = 0,
		Medium = 1,
		Hard = 2,
		Insane = 3
	}
//----------------------------------------------------------------
//----------------------------------------------------------------

	public override void GameplayTriggerAfterStart()
	{
		base.GameplayTriggerAfterStart();
		currentRoundIndex = 0;
		
		if (forceObjectsToTriggerStates)
		{
			ForceGameplayOnLoad();
		}
	}

	/// <summary>
	/// Applies the trigger states and the behaviour once on load so attached doors or mimics match
	/// the saved state.
	/// </summary>
	private void ForceGameplayOnLoad()
	{
		ForceUpdateGameplay();
		UpdateBehaviour();
	}

	public override void UpdateGamePlay()
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		
		// Skipped while inactive because coroutines cannot start on an inactive object.
		StartCoroutine(ChallengeStarts());
	}

	private IEnumerator ChallengeStarts()
	{
		// Combat is flagged before the start delay so item and mouse interactions are blocked from
		// the first frame.
		CombatManager.Instance.IsTeamInCombat = true;
		
		yield return new WaitForSeconds(delayBeforeStartArena);

		// Avoid subscribing twice if we call the method several times
		CreatureHP.CreatureIsDamaged -= new CreatureHP.OnCreatureDamaged(CreatureIsDamaged);
		
		// Subscribe to Creature HP
		CreatureHP.CreatureIsDamaged += new CreatureHP.OnCreatureDamaged(CreatureIsDamaged);

		if (!shouldTriggerObjectToTriggerEndChallengeOnly)
		{
			// Trigger in case we attached a Mimic / Door that need to close
			UpdateBehaviour();
		}
		
		//Monitoring the challenge
		StartCoroutine(MonitoringChallenge());
	}

	private IEnumerator ChallengeIsCompleted()
	{
		//Unsubscribe Creatures HP
		CreatureHP.CreatureIsDamaged -= new CreatureHP.OnCreatureDamaged(CreatureIsDamaged);
		
		CombatManager.Instance.IsTeamInCombat = false;
		yield return new WaitForSeconds(delayAfterEndArena);
		
		// Triggering the predefined effect on the location (re-open the door / disable the mimic)
		UpdateBehaviour();
	}

	private void OnDestroy()
	{
		CreatureHP.CreatureIsDamaged -= new CreatureHP.OnCreatureDamaged(CreatureIsDamaged);
	}

	/// <summary>
	/// Based on the SO, we spawn a given number of creatures. We started with x first creatures I decided to activate, but it could be the 1st creature waiting in the liste or various ones.
	/// We keep the index number going each time we spawn. X seconds pass before spawning the next "first bunch". We can also spawn the second list (to keep XX creatures maxed on screen)
	/// and the next ones. The cose is set to control instead of the other 2 options
	/// </summary>
	private IEnumerator MonitoringChallenge()
	{
		// Assumes listOfArenaRules holds at least one entry; an empty list throws here.
		yield return new WaitForSeconds(listOfArenaRules[currentRoundIndex].delayStartSequence);

		int i = 0;
		while (i < listOfArenaRules[currentRoundIndex].selectedCreaturesToActivate.Count)
		{
			if (listOfArenaRules[currentRoundIndex].selectedCreaturesToActivate[i] == null)
			{
				i++;
				continue;
			}
			
			// Stops the initial burst at maxNbOfCreaturesAtOnce by list position; null slots
			// before the cap still count toward it. The rest spawn from damage events.
			if (i >= listOfArenaRules[currentRoundIndex].maxNbOfCreaturesAtOnce)
			{
				yield break;
			}

			listOfArenaRules[currentRoundIndex].selectedCreaturesToActivate[i].UpdateGamePlay();
			listOfArenaRules[currentRoundIndex].nextSpawnedCreatureIndex++;

			yield return new WaitForSeconds(listOfArenaRules[currentRoundIndex].delayBetweenStartSequence);
			// The extra frame keeps spawns in separate frames even when delayBetweenStartSequence
			// is zero.
			yield return null;
			i++;
		}
	}

	/// <summary>
	/// We check the HP of all Creatures. When they are inferior to the threshold of new spawn, we check the current round, however, if we are created, then we wait for them to exit the arena.
	/// We then assign the next nbOfCreature to spawn, and if there is no more "waiting", then the arena is finished.
	/// Before spawning, we check if we are above the maxNbOfCreatures that we can spawn at the same time.
	/// </summary>
	/// <param name="myCreature"></param>
	/// <param name="dmg"></param>
	/// <param name="isDead"></param>
	private void CreatureIsDamaged(Creatures myCreature, int dmg, bool isDead)
	{
		// The event is static, so every creature reports here: only the current round's own count.
		if (!listOfArenaRules[currentRoundIndex].selectedCreaturesToActivate.Any(c => c != null && c.GetComponent<CreatureAbility>().MyCreature == myCreature))
		{
			return;
		}

		if (isDead)
		{
			listOfArenaRules[currentRoundIndex].nbOfDeadCreatures++;
		}

		// We reach the end of the current spawn list, we either set the next list, or exit.
		if (listOfArenaRules[currentRoundIndex].nbOfDeadCreatures >= listOfArenaRules[currentRoundIndex].selectedCreaturesToActivate.Count)
		{
			currentRoundIndex++;

			//We exit if we reached the end of the array (no more creatures to spawn).
			if (currentRoundIndex >= listOfArenaRules.Count)
			{
				// Stops the spawning coroutine so no further creatures activate after the last
				// round ends.
				StopAllCoroutines();
				StartCoroutine(ChallengeIsCompleted());
				return;
			}
			
			//We don't reset the currentSpawnIndex to take it from where we have last stopped.
			StartCoroutine(MonitoringChallenge());
			return;
		}

		// We spawn the next creature
		float thresholdSpawn = ReturnMinThresholdPercent(listOfArenaRules[currentRoundIndex].spawnDifficultyRatio);
		// If hp and maxHP are integers this division truncates, so the ratio is 0 until full
		// health and any damage meets the threshold.
		if ((myCreature.hp/myCreature.maxHP) <= thresholdSpawn)
		{
			//We check if there are still creatures to spawn (above the last spawned till the end of the list array). We could do else, but I'm afraid of messing them up from the initial list.
			if (listOfArenaRules[currentRoundIndex].nextSpawnedCreatureIndex < listOfArenaRules[currentRoundIndex].selectedCreaturesToActivate.Count)
			{
				listOfArenaRules[currentRoundIndex].selectedCreaturesToActivate[listOfArenaRules[currentRoundIndex].nextSpawnedCreatureIndex].UpdateGamePlay();
				listOfArenaRules[currentRoundIndex].nextSpawnedCreatureIndex++;
				return;
			}
		}
	}

	/// <summary>
	/// We return the min threshold before spawning creatures based on the HP of the Creatures
	/// </summary>
	/// <param name="difficultyRatio"></param>
	/// <returns></returns>
	private float ReturnMinThresholdPercent(SpawnDifficultyRatio difficultyRatio)
	{
		for (int i = 0; i < spawnRatioProperties.Count; i++)
		{
			if (spawnRatioProperties[i].spawnDifficultyRatio == difficultyRatio)
			{
				return (spawnRatioProperties[i].minDamageThresholdPercent / 100);
			}
		}

		// With no matching difficulty the threshold is 0, so a damage spawn only happens when the
		// ratio reaches 0.
		return 0;
	}
}
