/*
 * Singleton table of pitch settings per sound category; Instance returns the most recently enabled
 * instance. Callers get 1 for None or an unlisted category, and a random pitch when variation is
 * asked for and the range holds exactly two values. In every other case they get the default
 * pitch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AudioPitchModifier : MonoBehaviour
{
    public enum PitchCategory
    {
        None,
        Creatures,
        Critters,
        InventoryItems,
        NPCAnimations,
        NPCBarks,
        NPCQuest,
        PoolManager,
        SignPosts,
    }

    [Serializable]
    public class PitchProperties
    {
        [HideInInspector]
        public string name;

        public PitchCategory category;

        [Tooltip("Default pitch value")]
        public float defaultPitch = 1;

        [Tooltip("Random values for pitch changes")]
        public float[] randomPitchChanges = new float[] { 0.8f, 1.1f };
    }

    public List<PitchProperties> pitchProperties = new();

    public static AudioPitchModifier Instance { get; set; }

    private void OnEnable()
    {
        Instance = this;
    }

    public float ReturnRandomPitchValue(PitchCategory pitchCategory, bool isVariable = true)
    {
        // Default value
        if (pitchCategory == PitchCategory.None)
        {
            return 1;
        }

        // If a category is listed twice, only the first entry counts.
        var thePitch = pitchProperties.Where(x => x.category == pitchCategory).FirstOrDefault();

        if (thePitch == null)
        {
            return 1;
        }

        if (thePitch.randomPitchChanges.Length == 2 & isVariable)
        {
            // With the default range this yields a value from 0.8 to 1.1.
            return UnityEngine.Random.Range(thePitch.randomPitchChanges[0], thePitch.randomPitchChanges[1]);
        }
        else
        {
            return thePitch.defaultPitch;
        }
    }
}
