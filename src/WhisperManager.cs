/*
 * Plays whisper sounds when the player uses an inventory item, and tracks which creatures have
 * spawned for each owner guid. OnEnable hooks PlayAudioWhispering to the item-used event. Each
 * clip it plays starts a coroutine that holds IsPlayerUsingItem true for the clip's length, and
 * calls that arrive while the flag is true are ignored. RegisterWhisperingCreature fills the
 * creature table, ReturnIfCreatureAlreadySpawned reads it and UpdateCreatureSpawnState changes it.
 */
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

public class WhisperManager : MonoBehaviour
{
    #region CreatureWhisperProperties
    [System.Serializable]
    [ProtoContract]

    public class CreatureWhisperProperties
    {
        /// <summary>
        /// The ProtoMember numbers identify fields in serialized data, so changing them stops
        /// existing saved data from mapping back to these fields.
        /// </summary>
        [ProtoMember(1)]
        public string creatureGuid;

        [ProtoMember(2)]
        public bool isSpawned;
    }
    public Dictionary<string, List<CreatureWhisperProperties>> myCreatureWhisperProperties = new Dictionary<string, List<CreatureWhisperProperties>>();
    public static WhisperManager Instance { get; set; }
    #endregion

    public bool IsPlayerUsingItem { get; set; }
    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        IsPlayerUsingItem = false;

        // Removing before adding leaves a single subscription even if OnEnable runs again while
        // already subscribed.
        UICharacterInGameUpdate.GameplayItemIsUsed -= PlayAudioWhispering;
        UICharacterInGameUpdate.GameplayItemIsUsed += PlayAudioWhispering;
    }

    private void OnDisable()
    {
        // Unsubscribe to the delegate.
        UICharacterInGameUpdate.GameplayItemIsUsed -= PlayAudioWhispering;
        IsPlayerUsingItem = false;
    }

    public QuestItemIsUsed QuestItemIsUsed { get; set; }
    #region Audiowhispering
    /// <summary>
    /// Called when the player use an inventory item. The delegate is based on the CharacterInGameUpdate script.
    /// </summary>
    public void PlayAudioWhispering(InventoryManager.Item item)
    {
        if(IsPlayerUsingItem)
        {
            return;
        }

        if (item == null)
        {
            return;
        }

        // Is playing the default audio item.
        bool defaultAudioItem = true;

        if(QuestItemIsUsed != null)
        {
            defaultAudioItem = QuestItemIsUsed.ReturnIfDisableDefaultAudioItem(item);
        }

        // A false answer from QuestItemIsUsed plays the conch clip, and with no QuestItemIsUsed
        // set this step is skipped. A book or scroll can still play its own clip as well.
        if (!defaultAudioItem)
        {
            float duration = UIAudioManager.Instance.PlayClip(UIAudioManager.Instance.useConchItem);
            StartCoroutine(DelayForUsingItem(duration));
        }

        if(item.resourcesItem.itemTypeEnum == ResourcesEnum.ItemType.Book || item.resourcesItem.itemTypeEnum == ResourcesEnum.ItemType.Scroll)
        {
            float duration = UIAudioManager.Instance.PlayClip(UIAudioManager.Instance.readBookWhisper);
            StartCoroutine(DelayForUsingItem(duration));
        }
    }

    IEnumerator DelayForUsingItem(float duration)
    {
        // The flag is raised only after the frame ends, so any further call in the same frame
        // still sees it false.
        yield return new WaitForEndOfFrame();

        IsPlayerUsingItem = true;

        yield return new WaitForSeconds(duration);

        IsPlayerUsingItem = false;
    }

    public void RegisterWhisperingCreature(string guid, List<CreatureWhisperProperties> creatureProperties)
    {
        // On a duplicate guid the first registered list is kept and the new one is dropped.
        myCreatureWhisperProperties.TryAdd(guid, creatureProperties);
    }

    public bool ReturnIfCreatureAlreadySpawned(string guid, string creatureGuid)
    {
        // An unknown guid or creature gives false, and only the first entry with a matching
        // creatureGuid is read.
        if (myCreatureWhisperProperties.TryGetValue(guid, out var creatureWhisperProperties))
        {
            foreach (var creature in creatureWhisperProperties)
            {
                if (creature.creatureGuid == creatureGuid)
                {
                    return creature.isSpawned;
                }
            }
        }

        return false;
    }

    public void UpdateCreatureSpawnState(string guid, string creatureGuid)
    {
        if (myCreatureWhisperProperties.TryGetValue(guid, out var creatureWhisperProperties))
        {
            foreach (var creature in creatureWhisperProperties)
            {
                if (creature.creatureGuid == creatureGuid)
                {
                    // Only the first match is marked, and an unknown guid or creature changes
                    // nothing.
                    creature.isSpawned = true;
                    return;
                }
            }
        }
    }
    #endregion
}
