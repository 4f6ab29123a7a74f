/*
 * Limits how many creatures of one type play a footstep-style sound at once, so that normally only
 * the creature nearest the player is heard. For each creature type it keeps a list of entries,
 * each pairing a transform with a playing flag and a clip name. CanPlayCreatureSound registers the
 * requester, drops entries whose objects were destroyed, and decides from distance and flags
 * whether the requester may play. SetAudioClipPlayingSound sets or clears a creature's flag
 * afterwards, and clearing it is what frees the slot for another creature of the same type.
 * Entries are removed only once their transform is destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CreatureAudioManager : MonoBehaviour
{
    public class AudioProperty
    {
        public Transform objectTransform;
        public bool isPlayingFootStep;
        public string clipName;
    }

    [SerializeField]
    [Tooltip("If TRUE, all the sounds will play when activated")]
    private bool disableManager;
    [SerializeField]
    private bool enableDebug;

    private Transform playerTr;
    /// <summary>
    /// Set by the first instance that is enabled; later instances never replace it while it is set.
    /// </summary>
    public static CreatureAudioManager Instance;
    /// <summary>
    /// Keyed by creature type. A type's list can be left empty after cleanup, because cleanup
    /// removes entries but never keys.
    /// </summary>
    private Dictionary<Creatures.CreatureType, List<AudioProperty>> audioPropertiesList = new Dictionary<Creatures.CreatureType, List<AudioProperty>>();

    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Returns false without registering an entry when the requester is outside the player's
    /// container or too far from the player.
    /// </summary>
    public bool CanPlayCreatureSound(Creatures.CreatureType creatureType, Transform objectTr, string clipName, float audioSourceMaxDistance, bool forceSameContainerBound = false) 
    {

        if (!ScenesManager.Instance.IsPlayerInSameContainerAsTransform(objectTr))
            return false;

        // With forceSameContainerBound set, the requester's position must also lie in the player's
        // container; otherwise only the transform check above applies.
        if (!ScenesManager.Instance.ReturnIfSameContainerThanPlayer(objectTr.position) && forceSameContainerBound)
            return false;

        //Can play audio every time
        if (disableManager)
            return true;

        // Fetched once, then reused by ReturnClosestCreature for every distance it measures.
        if (playerTr == null)
        {
            playerTr = PlayerMovement.Instance.playerTr;
        }

        //Checks if creature is distance enough to play the sound
        if (!Utils.IsPlayerCloseToDistance(objectTr, audioSourceMaxDistance))
            return false;

        // Ends up holding the requester's own entry in every branch below: a fresh one when it is
        // added, or the existing one passed back through ShouldAddCreatureToType's out parameter.
        AudioProperty newAudioProperty = null;

        //Cleanup Audio Dict
        CleanDict();

        // No creature type contained in the dict
        if (!audioPropertiesList.ContainsKey(creatureType))
        {
            newAudioProperty = new AudioProperty()
            {
                isPlayingFootStep = false,
                objectTransform = objectTr,
                clipName = clipName
            };

            // Creature type and creature added
            audioPropertiesList.Add(creatureType, new List<AudioProperty>()
            {
                newAudioProperty
            });

            if (enableDebug)
                Utils.DebugCustomDisplay<string, string, string>(true, objectTr.gameObject, Utils.DebugCode.Audio, "1a. Creature TYPE is added to the Creature Audio Manager: " + creatureType.ToString() + " " + objectTr.name + " " + clipName);
        }
        // Check if creature exist in the Creature Type dict
        else if (ShouldAddCreatureToType(creatureType, objectTr, out newAudioProperty))
        {
            newAudioProperty = new AudioProperty()
            {
                isPlayingFootStep = false,
                objectTransform = objectTr,
                clipName = clipName
            };

            //Creature added to already existing creature type
            audioPropertiesList[creatureType].Add(newAudioProperty);

            if (enableDebug)
                Utils.DebugCustomDisplay<string, string, string>(true, objectTr.gameObject, Utils.DebugCode.Audio, "1b. Creature is added to the Creature Audio Manager: " + creatureType.ToString() + " " + objectTr.name + " " + clipName);
        }

        // The list is never empty here because the requester was registered just above, so the
        // result is never null.
        AudioProperty closestCreature = ReturnClosestCreature(creatureType);

        //If creature that request the sound is the closest one
        if (closestCreature.objectTransform == objectTr)
        {
            // The closest requester takes the sound even if another creature's flag is still set;
            // that other flag stays set until SetAudioClipPlayingSound clears it.
            closestCreature.isPlayingFootStep = true;

            if (enableDebug)
                Utils.DebugCustomDisplay<string, string, string>(true, objectTr.gameObject, Utils.DebugCode.Audio, "2a. Creature requesting sound is the closest: " + creatureType.ToString() + " " + objectTr.name + " " + clipName);

            return true;
        }

        // If another creature is the closest and is already playing
        if (closestCreature.isPlayingFootStep)
        {
            if (enableDebug)
                Utils.DebugCustomDisplay<string, string, string>(true, objectTr.gameObject, Utils.DebugCode.Audio, "2b. Creature requesting sound IS NOT the closest: " + creatureType.ToString() + " " + objectTr.name + " " + clipName);

            if (enableDebug)
                Utils.DebugCustomDisplay<string, string, string>(true, objectTr.gameObject, Utils.DebugCode.Audio, "2b. Closest creature is: " + closestCreature.objectTransform.name);

            return false;
        }

        //If no creature is already playing the sound
        foreach (AudioProperty audioProp in audioPropertiesList[creatureType])
        {
            // Reached only when the closest creature is silent, yet any other playing entry of
            // this type still blocks the requester. Example: A is closest and idle, B is playing,
            // so C's request returns false.
            if (audioProp.isPlayingFootStep)
            {
                return false;
            }
        }

        //Unique objectTr foot stepping
        if (newAudioProperty != null)
        {
            // The requester is not the closest here and may play only because nothing of its type
            // is sounding; setting its flag makes later requests see the slot as taken.
            newAudioProperty.isPlayingFootStep = true;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true when objectTr has no entry under this type yet; when it has one, returns false
    /// and passes that entry out. The type must already be a key, since the indexer throws
    /// otherwise.
    /// </summary>
    private bool ShouldAddCreatureToType(Creatures.CreatureType creatureType, Transform objectTr, out AudioProperty audioProperty)
    {
        audioProperty = null;

        foreach (AudioProperty audioProp in audioPropertiesList[creatureType])
        {
            if (audioProp.objectTransform == objectTr)
            {
                audioProperty = audioProp;
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Collects entries with destroyed transforms first and removes them in a second pass, because
    /// removing from a list while a foreach enumerates it throws. Unity's overloaded == reports a
    /// destroyed Transform as null.
    /// </summary>
    private void CleanDict()
    {
        var destroyedEntries = new List<AudioProperty>();

        foreach (var kvpList in audioPropertiesList)
        {
            foreach(AudioProperty ap in kvpList.Value)
            {
                if (ap.objectTransform == null)
                {
                    destroyedEntries.Add(ap);
                }
            }
        }

        for(int i = 0; i < destroyedEntries.Count; i++)
        {
            foreach (var kvpList in audioPropertiesList)
            {
                if (kvpList.Value.Contains(destroyedEntries[i]))
                    kvpList.Value.Remove(destroyedEntries[i]);
            }
        }
    }

    /// <summary>
    /// An unknown type or an unregistered transform is ignored and changes nothing.
    /// </summary>
    public void SetAudioClipPlayingSound(Creatures.CreatureType creatureType, Transform objectTr, bool isPlaying)
    {
        if (audioPropertiesList.ContainsKey(creatureType))
        {
            AudioProperty ap = ReturnCreatureAudioProperty(creatureType, objectTr);

            if (ap != null)
            {
                ap.isPlayingFootStep = isPlaying;
            }
        }
    }

    private AudioProperty ReturnCreatureAudioProperty(Creatures.CreatureType creatureType, Transform objectTr)
    {
        foreach (AudioProperty audioP in audioPropertiesList[creatureType])
        {
            if (audioP.objectTransform == objectTr)
            {
                return audioP;
            }
        }

        return null;
    }

    /// <summary>
    /// Seeds the best distance with the first entry, then scans every entry using &lt;=, so the
    /// first entry always qualifies and ties go to the later entry: distances 3, 5, 3 pick the
    /// third. Needs playerTr set and a non-empty list.
    /// </summary>
    private AudioProperty ReturnClosestCreature(Creatures.CreatureType creatureType)
    {
        AudioProperty closestCreature = null;
        var closestDistance = ReturnDistance(playerTr.position, audioPropertiesList[creatureType][0].objectTransform.position);

        foreach (AudioProperty audioP in audioPropertiesList[creatureType])
        {
            var distance = ReturnDistance(playerTr.position, audioP.objectTransform.position);
            if (distance <= closestDistance)
            {
                closestDistance = distance;
                closestCreature = audioP;
            }
        }

        return closestCreature;
    }

    private float ReturnDistance(Vector3 p1, Vector3 p2)
    {
        return (p1 - p2).magnitude;
    }
}
