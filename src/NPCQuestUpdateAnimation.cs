/*
 * Plays a configured custom animation on an NPC when a given quest entry completes, and restores
 * that animation after a reload. Each instance is identified by its GUID. On completion it records
 * the quest name, entry id and GUID with QuestManager. When enabled, it waits for serialization,
 * asks QuestManager for a record under its GUID, and replays the matching entry if one exists.
 * Changing the animation first stops the running custom animation, then starts the new one.
 */
using PixelCrushers.DialogueSystem;
using ProtoBuf;
using ProtoBuf.Meta;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(GUIDGenerator))]
[RequireComponent(typeof(PlayCustomAnimation))]

public class NPCQuestUpdateAnimation : MonoBehaviour
{
    private GUIDGenerator GUIDGenerator { set;  get; }

    [HeaderAttribute("Execute the specific animation when a Quest Event is set to success")]
    [SerializeField] private List<CustomAnimationSequences> animationSequences = new List<CustomAnimationSequences>();
    [System.Serializable]
    public class CustomAnimationSequences
    {
        [Tooltip("The status for the quest entry to use the selected animation.")]
        [QuestPopup] public string questName;
        /// <summary>
        /// Compared for equality with the entry index that QuestManager reports when an entry
        /// completes.
        /// </summary>
        public int entryId;
        
        [Space(3)]
        [Tooltip("Can play custom animation when a quest is triggered at the current location")]
        public PlayCustomAnimation.CustomAnimationProperty customAnimationProperty;
    }

    [SerializeField] private Animator Animator;
    [SerializeField] public CurrentPlayingAnimationQuestInfo currentPlayingAnimationQuest = new CurrentPlayingAnimationQuestInfo();
    [System.Serializable]
    [ProtoContract()]
    public class CurrentPlayingAnimationQuestInfo
    {
        /// <summary>
        /// These are protobuf field numbers; changing them stops older saved records from reading
        /// back into these fields.
        /// </summary>
        [ProtoMember(1)] public string questName;
        [ProtoMember(2)] public int entryId;
        [ProtoMember(3)] public string _id;
    }

    private void Awake()
    {
        GUIDGenerator = GetComponent<GUIDGenerator>();
        // CheckIfReload queries QuestManager with this GUID, so one must exist before that runs.
        if (GUIDGenerator._id == null)
            GUIDGenerator.ForceGenerateID();

        if (!Animator)
            Animator = GetComponentInChildren<Animator>();
    }

    private void OnEnable()
    {
        QuestManager.QuestEntryIsCompleted -= QuestEntryIsCompleted;
        QuestManager.QuestEntryIsCompleted += QuestEntryIsCompleted;

        StartCoroutine(CheckIfReload());
    }

    private void OnDisable()
    {
        QuestManager.QuestEntryIsCompleted -= QuestEntryIsCompleted;
    }

    private IEnumerator CheckIfReload()
    {
        while (!SerializationManager.IsSerializationComplete)
            yield return null;

        bool isCurrPlayingSceneQuestFound;
        CurrentPlayingAnimationQuestInfo currentPlayingAnimationQuest = QuestManager.Instance.ReturnCurrentPlayingAnimationQuestInfoToManager(GUIDGenerator._id, out isCurrPlayingSceneQuestFound);
        // The out flag, not the returned object, decides whether a saved record exists.
        if (isCurrPlayingSceneQuestFound)
        {
            this.currentPlayingAnimationQuest = currentPlayingAnimationQuest;
            // Replaying through the completion handler restarts the animation and registers the
            // record with QuestManager again.
            QuestEntryIsCompleted(this.currentPlayingAnimationQuest.questName, this.currentPlayingAnimationQuest.entryId);
        }
    }

    /// <summary>
    /// Every sequence with a matching quest name and entry id runs. If several match, each one
    /// starts an animation, and the last one is the record left in currentPlayingAnimationQuest.
    /// </summary>
    private void QuestEntryIsCompleted(string questName, int entryIndex)
    {
        for (int i = 0; i < animationSequences.Count; i++)
        {
            if (animationSequences[i].questName == questName && animationSequences[i].entryId == entryIndex)
            {
                UpdateRequiredAnimation(animationSequences[i].customAnimationProperty);

                currentPlayingAnimationQuest.questName = questName;
                currentPlayingAnimationQuest.entryId = entryIndex;
                currentPlayingAnimationQuest._id = GUIDGenerator._id;
                // The record keyed by this GUID is what CheckIfReload reads back on a later
                // enable.
                QuestManager.Instance.AddCurrentPlayingAnimationQuestInfoToManager(currentPlayingAnimationQuest);
            }
        }
    }

    public void UpdateRequiredAnimation(PlayCustomAnimation.CustomAnimationProperty customAnimationProperty)
    {
        StartCoroutine(StopCurrentAnimation(customAnimationProperty));
    }

    private IEnumerator StopCurrentAnimation(PlayCustomAnimation.CustomAnimationProperty customAnimationProperty)
    {
        PlayCustomAnimation customAnim = GetComponent<PlayCustomAnimation>();
        // Waits for the current animation to finish stopping before its settings are replaced.
        if (customAnim)
            yield return StartCoroutine(customAnim.StopAnimation(Animator, true, true));

        // Play-on-start is turned off so that the new property plays only through the explicit
        // StartAnimation call below.
        customAnim.shouldPlayAnimationOnStart = false;
        customAnim.customAnimation = customAnimationProperty;
        bool isCurrPlaying;
        customAnim.StartAnimation(Animator, out isCurrPlaying);

        yield return null;
    }
}
