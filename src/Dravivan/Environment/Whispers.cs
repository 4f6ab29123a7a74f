/*
 * Runs a whisper puzzle. While the player is inside any collider under voiceTriggerBoundsGroup,
 * random audio clips play in a loop, and they play faster when the player stands on the item tile.
 * Using itemToUse on that tile calls UpdateBehaviour after delayBeforeReward; using it anywhere
 * else spawns the next unspawned creature from myCreaturesToSpawn. Spawn state is kept in
 * WhisperManager, keyed by this trigger's _Id and each creature's _Id, and EnableGameplayOnReload
 * reads it again. ValidateItemUsage is subscribed only while the player is inside the hearing
 * bounds.
 */
namespace Dravivan.Environment
{
    using Dravivan.Player;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class Whispers : GameplayTrigger
    {
        [Header("Whisper Variables")]
        [SerializeField]
        private GameObject voiceTriggerBoundsGroup;
        [SerializeField]
        private float initialDelayWhispers = 1f;
        [SerializeField]
        [Tooltip("When we reach the destination we give a hint when playing audio faster by")]
        private float reduceWhipsersDelayBy = 2.5f;
        [Tooltip("How long do we wait before we trigger the success")]
        [SerializeField]
        private float delayBeforeReward = 1f;

        [SerializeField]
        [Tooltip("Item the player must use when standing on the tile")]
        public ResourcesEnum.LootableItems itemToUse;

        private bool IsPlayerAtDestination { get; set; }

        [SerializeField]
        [Tooltip("List of creature to spawn when the player doesn't use the book as intended.")]
        public List<GameplayTrigger> myCreaturesToSpawn = new List<GameplayTrigger>();

        /// <summary>
        /// Matches myCreaturesToSpawn by index: SpawnCreature relies on entry i describing
        /// myCreaturesToSpawn[i].
        /// </summary>
        private List<WhisperManager.CreatureWhisperProperties> myCreatureProperties = new List<WhisperManager.CreatureWhisperProperties>();

        [SerializeField]
        private AudioSource myAudioSource;
        [SerializeField]
        private AudioClip[] myAudioClips;
        [SerializeField]
        private float[] delayBetweenWhispers;

        public override void GameplayTriggerAfterStart()
        {
            base.GameplayTriggerAfterStart();

            foreach (Collider col in voiceTriggerBoundsGroup.GetComponentsInChildren<Collider>())
            {
                MyBounds.Add(col);
            }

            for (int i = 0; i < myCreaturesToSpawn.Count; i++)
            {
                myCreatureProperties.Add
                    (
                        new WhisperManager.CreatureWhisperProperties()
                        {
                            creatureGuid = myCreaturesToSpawn[i]._Id,
                            isSpawned = false,
                        }
                    );
            }

            WhisperManager.Instance.RegisterWhisperingCreature(_Id, myCreatureProperties);
        }

        public override void EnableGameplayOnReload()
        {
            base.EnableGameplayOnReload();

            // Once every creature has been spawned, the whole object is switched off on reload. An
            // empty creature list counts as all spawned.
            if (ReturnIfAllCreaturesAreSpawned())
            {
                this.gameObject.SetActive(false);
            }
        }

        public void PlayerEntersVoiceHearing(Collider other)
        {
            // Entries are ignored once the gameplay requirement is confirmed and every creature is
            // spawned. The IsTargetInsideBounds check stops overlapping colliders from starting a
            // second voice loop.
            if (GamePlayController.Instance.ConfirmTriggerGameplayRequirementInstance(this) && ReturnIfAllCreaturesAreSpawned())
                return;

            if (IsTargetInsideBounds == true)
                return;

            // Removing the handler before adding it keeps a single subscription, even if this line
            // runs again.
            UICharacterInGameUpdate.GameplayItemIsUsed -= ValidateItemUsage;
            UICharacterInGameUpdate.GameplayItemIsUsed += ValidateItemUsage;

            IsTargetInsideBounds = true;
            StartCoroutine(StartVoices());
        }

        public void PlayerLeavesVoiceHearing(Collider other)
        {
            // The player position is checked against all bounds, because leaving one collider can
            // still leave the player inside another. Only a full exit unsubscribes and stops both
            // the voice loop and any pending validation.
            IsTargetInsideBounds = ExtensionMethods.ReturnTargetInsideBounds(MyBounds, PlayerMovement.Instance.playerTr.position);

            if (IsTargetInsideBounds == false)
            {
                UICharacterInGameUpdate.GameplayItemIsUsed -= ValidateItemUsage;
                StopAllCoroutines();
            }
        }

        public override void GameplayAfterOnDisable()
        {
            base.GameplayAfterOnDisable();

            UICharacterInGameUpdate.GameplayItemIsUsed -= ValidateItemUsage;
            IsTargetInsideBounds = false;
        }

        private IEnumerator StartVoices()
        {
            yield return new WaitForSeconds(initialDelayWhispers);
            StartCoroutine(LoopVoices());
        }

        private IEnumerator LoopVoices()
        {
            // Random.Range with ints excludes the upper bound, so any clip can be picked. Both
            // myAudioClips and delayBetweenWhispers must be non-empty.
            myAudioSource.clip = myAudioClips[Random.Range(0, myAudioClips.Length)];
            myAudioSource.Play();

            while (myAudioSource.isPlaying)
            {
                yield return null;
            }
            
            // At the destination the wait is divided by reduceWhipsersDelayBy, so a 5 s entry
            // becomes 5 / 2.5 = 2 s. Elsewhere it is divided by 1.
            float delay = (IsPlayerAtDestination == true) ? reduceWhipsersDelayBy : 1f;
            yield return new WaitForSeconds(delayBetweenWhispers[Random.Range(0, delayBetweenWhispers.Length)] / delay);

            if (GamePlayController.Instance.ConfirmTriggerGameplayRequirementInstance(this) && ReturnIfAllCreaturesAreSpawned())
            {
                yield break;
            }

            // Each pass starts a fresh coroutine instead of looping, so StopAllCoroutines in
            // PlayerLeavesVoiceHearing is what ends the chain.
            StartCoroutine(LoopVoices());
        }

        public void PlayerEntersItemTrigger(Collider other)
        {
            if (GamePlayController.Instance.ConfirmTriggerGameplayRequirementInstance(this) && ReturnIfAllCreaturesAreSpawned())
                return;

            IsPlayerAtDestination = true;
        }

        public void PlayerExitsItemTrigger(Collider other)
        {
            IsPlayerAtDestination = false;
        }

        private void ValidateItemUsage(InventoryManager.Item item)
        {
            StartCoroutine(StartValidation(item));
        }
        private IEnumerator StartValidation(InventoryManager.Item item)
        {
            if (ReturnIfUsingSpecifiedItem(item))
            {
                // Nothing happens while WhisperManager reports that the player is already using an
                // item.
                if (WhisperManager.Instance.IsPlayerUsingItem)
                {
                    yield break;
                }

                // Using the item away from the tile spawns one creature per use.
                if (IsPlayerAtDestination == false)
                {
                    SpawnCreature();
                    yield break;
                }
                else
                {
                    if (GamePlayController.Instance.ConfirmTriggerGameplayRequirementInstance(this))
                        yield break;

                    // The reward is only delayed while the requirement is not yet confirmed.
                    // Leaving the hearing bounds during this wait stops the coroutine before
                    // UpdateBehaviour runs.
                    yield return new WaitForSeconds(delayBeforeReward);
                    UpdateBehaviour();
                }
            }
        }

        private void SpawnCreature()
        {
            // Spawns the first creature, in list order, that WhisperManager has not yet marked as
            // spawned, and then records it. When all are spawned, nothing happens.
            for (int i = 0; i < myCreatureProperties.Count; i++)
            {
                if (WhisperManager.Instance.ReturnIfCreatureAlreadySpawned(_Id, myCreatureProperties[i].creatureGuid) == false)
                {
                    myCreaturesToSpawn[i].UpdateGamePlay();
                    WhisperManager.Instance.UpdateCreatureSpawnState(_Id, myCreatureProperties[i].creatureGuid);
                    break;
                }
            }
        }

        private bool ReturnIfAllCreaturesAreSpawned()
        {
            for (int i = 0; i < myCreatureProperties.Count; i++)
            {
                if (WhisperManager.Instance.ReturnIfCreatureAlreadySpawned(_Id, myCreatureProperties[i].creatureGuid) == false)
                {
                    return false;
                }
            }

            return true;
        }

        private bool ReturnIfUsingSpecifiedItem(InventoryManager.Item item)
        {
            // Compares the used item's name against the keys returned for itemToUse.
            foreach(KeyValuePair<string, string> kvp in ResourcesEnum.ReturnLootItems(itemToUse))
            {
                if(kvp.Key == item.resourcesItem.itemName)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
