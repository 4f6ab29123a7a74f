using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds one scene-wide instance that callers reach through Instance; it stays null until
/// SetNPCQuestAudioInstance(true) is called.
/// </summary>
public class QuestNPCAudio : MonoBehaviour
{
    public static QuestNPCAudio Instance { get; set; }

    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private bool useVariablePitchValue = true;
    [SerializeField]
    private List<QuestAudioProperty> questAudioProperties = new List<QuestAudioProperty>();

    #region Methods

    /// <summary>
    /// Enables the current Instance.
    /// </summary>
    /// <param name="isEnabled">Enables or disables the QuestNPCAudio instance</param>
    public void SetNPCQuestAudioInstance(bool isEnabled)
    {
        // Passing false clears Instance even when another object registered itself last, so only
        // the current owner should pass false.
        Instance = isEnabled ? this : null;
    }

    /// <summary>
    /// Play an audio clip for the conversation, using the modified AudioSource pitch value.
    /// </summary>
    public void PlayConversationAudio(string audioClip)
    {
        // Without an AudioSource nothing plays, and the pitch lookup is skipped too.
        if (audioSource != null)
        {
            // Get random pitch value from AudioPitchModifier
            audioSource.pitch = AudioPitchModifier.Instance.ReturnRandomPitchValue(AudioPitchModifier.PitchCategory.NPCQuest, useVariablePitchValue);

            // Matching is a case-insensitive substring test on the enum name, so "happy" also
            // matches Unhappy; the first entry in list order wins, which makes list order matter.
            AudioClip matchingAudioClip = questAudioProperties.Where(x => x.questAudioType.ToString().Contains(audioClip, System.StringComparison.OrdinalIgnoreCase)).Select(x => x.audioClip).FirstOrDefault();

            // An unmatched name plays nothing and leaves the previous clip assigned.
            if (matchingAudioClip != null)
            {
                audioSource.clip = matchingAudioClip;
                audioSource.Play();
            }
        }
    }

    #endregion

    #region Serialized classes

    [System.Serializable]
    public class QuestAudioProperty
    {
        public QuestAudioType questAudioType;
        public AudioClip audioClip;
    }

    #endregion

    #region Quest Npc Dialogue enums

    /// <summary>
    /// Types of audio played by the NPC during quest conversations (related to choices)
    /// </summary>
    public enum QuestAudioType
    {
        None,
        Agree,
        Happy,
        JoinTeam,
        Unhappy,
        Welcome
    }

    #endregion
}
