/*
 * Unlocks a keyhole when the dragged item is accepted as keyNeeded or an NPC can unlock it, and
 * keeps the result in LockedItemManager. On start it restores isLocked from the save and requires
 * a child AudioSource. It then shows the lock mesh that matches keyNeeded. Animate ignores calls
 * that arrive after unlocking, on reload, with nothing dragged or while a clip plays. On success
 * it plays useKey, saves the unlocked state, waits out the clip and then advances with
 * UpdateBehaviour. Otherwise it plays lockedHole.
 */
using ProtoBuf;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// THis script controls keyholes.
/// 
/// Each Key Hole has an associated KeyType that once matched with the key in hand the KeyHole will unlock.
/// </summary>
[System.Serializable, ProtoContract]
public class KeyHole : GameplayTrigger
{

    [System.Serializable]
    public class KeyHoleMatch
    {
        public ResourcesEnum.KeyType keyResources;
        public GameObject keyHole;

    }

    [SerializeField, Tooltip("Mesh group that contains all the visual lock meshes to be associated with the selected key")]
    List<KeyHoleMatch> KeyHolesGroup = new List<KeyHoleMatch>();

    [SerializeField]
    AudioClip useKey;
    [SerializeField]
    AudioClip lockedHole;
    /// <summary>
    /// Set by WaitForEndAudio for the length of the current clip. While it is true, repeated
    /// Animate calls end at once, so drops cannot stack sounds or unlocks.
    /// </summary>
    bool IsAudioPlaying
    {
        set;
        get;
    }
    AudioSource AudioSource
    {
        set;
        get;
    }
    public override void GameplayTriggerAfterStart()
    {
        base.GameplayTriggerAfterStart();

        if (Debug.isDebugBuild)
        {
            TextMeshPro text = GetComponentInChildren<TextMeshPro>();
            if (text != null)          
                text.text = keyNeeded.ToString();
            
        }

        // Passing true also finds an AudioSource on an inactive child.
        AudioSource = GetComponentInChildren<AudioSource>(true);
        if (AudioSource == null)
        {
            // Throwing here stops the rest of setup, so no lock mesh is shown and the saved state
            // is not applied.
            throw new MissingReferenceException("AudioSource component not found.");
        }

        bool lockedSaveCurrentStatus;
        bool lockedSaveCustomState;
        // A saved entry overrides the serialized isLocked. Without one, the inspector value
        // stands.
        if (LockedItemManager.Instance.ReturnLockedItemStatus(_Id, out lockedSaveCurrentStatus, out lockedSaveCustomState))
        {
            isLocked = lockedSaveCurrentStatus;
        }

        DisplayAssociatedHoleMesh();
    }
    public override IEnumerator Animate()
    {
        if (!isLocked)
            yield break;

        if ((IsGamePlayReadyOnReload))
            yield break;


        if (DragHandler.ItemBeingDragged == null)
            yield break;

        if (IsAudioPlaying)
            yield break;
        if (DragHandler.ItemBeingDragged != null)
        {
            if (EnableMissingPuzzleItem.CanUseKey(keyNeeded.ToString(), consumeKey) || ReturnIfNPCCanUnlockGameplay())
            {
                isLocked = false;
            }

            if (!isLocked)
            {
                PlayAudio(useKey);
                RegisterKeyHoleToManager();
                // Waiting the clip length makes the next gameplay step start only after the unlock
                // sound ends.
                yield return new WaitForSeconds(useKey.length);
                UpdateBehaviour();
            }
            else
            {
                PlayAudio(lockedHole);
            }
        }
        yield return null;
    }


    void RegisterKeyHoleToManager()
    {

        // Called after isLocked is set to false, so the manager records the hole as unlocked.
        LockedItemManager.Instance.RegisterLockedItemToManager(_Id, isLocked);
    }


    /// <summary>
    /// Plays an audio
    /// </summary>
    /// <param name="clip">Clip to be played</param>/// 
    void PlayAudio(AudioClip clip)
    {

        // The timer coroutine starts first, so IsAudioPlaying is already true when Play runs.
        StartCoroutine(WaitForEndAudio(clip));
        AudioSource.clip = clip;
        AudioSource.Play();
    }

    /// <summary>
    /// Delays the next input when the audio clip is finished.
    /// Is used in the Animate method
    /// </summary>
    /// <param name="clip">Clip to be played</param>
    /// <returns></returns>
    IEnumerator WaitForEndAudio(AudioClip clip)
    {
        IsAudioPlaying = true;
        yield return new WaitForSeconds(clip.length);

        IsAudioPlaying = false;
    }

   
    void DisplayAssociatedHoleMesh()
    {
        // Every entry whose key type equals keyNeeded is activated. Entries that don't match are
        // left as they are.
        for (int i = 0; i < KeyHolesGroup.Count; i++)
        {
            if (KeyHolesGroup[i].keyResources == keyNeeded)
            {
                KeyHolesGroup[i].keyHole.SetActive(true);
            }
        }
    }
}
