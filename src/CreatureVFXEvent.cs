/*
 * Turns animation events into effects from closeRangeAttackVFXs, indexed by the event's int
 * parameter. Spawn handlers instantiate a copy at the creature, or at the listed object's own
 * position when the string parameter parses as true; Play and Enable handlers activate the listed
 * object in place, and the string "loop" makes it loop with its DisableByTime timer turned off,
 * while Disable turns looping off and the timer back on. Spawning, playing and enabling are
 * suppressed by ignoreVfxGeneration and, except for the death spawn, by IsCreatureDead. Indices at
 * or above the list count are logged instead of used.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreatureVFXEvent : MonoBehaviour
{
    [SerializeField]
    [Tooltip("If true, the Vfx won't be triggered when the animation event is called")]
    private bool ignoreVfxGeneration;

    [SerializeField]
    [Tooltip("Custom VFXs played when the VFX callback is used in the Animation clip")]
    public List<GameObject> closeRangeAttackVFXs = new List<GameObject>();

    [Tooltip("Play random vfxs on the creature while alive")]
    [SerializeField]
    public List<GameObject> randomVFXs = new List<GameObject>();

    [HideInInspector]
    public bool IsCreatureDead
    {
        get;
        set;
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////
    // Used when the creature dies
    //////////////////////////////////////////////////////////////////////////////////////////////////////

    public void DisableRandomVFX()
    {
        // Only stops looping so running particles finish; each entry needs a ParticleSystem on its
        // root object.
        for (int a = 0; a < randomVFXs.Count; a++)
        {
            ParticleSystem.MainModule particleSystem = randomVFXs[a].GetComponent<ParticleSystem>().main;
            particleSystem.loop = false;
        }
    }

    // Animation functions that allows the use the Close Range Vfxs list
    // We are using unity Animation events so they can't be merge together

    public void SpawnCreatureVFXDeath(AnimationEvent animationEvent)
    {
        // True lets the death spawn go through after IsCreatureDead is set.
        SpawnVFX(animationEvent, true);
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    public void SpawnCreatureVFXWalk(AnimationEvent animationEvent)
    {
        SpawnVFX(animationEvent, false);
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    public void SpawnCreatureVFXAttack(AnimationEvent animationEvent)
    {
        // Walk and attack spawns behave the same and differ only in event name.
        SpawnVFX(animationEvent, false);
    }


    //////////////////////////////////////////////////////////////////////////////////////////////////////

    public void PlayCreatureVFX(AnimationEvent animationEvent)
    {         
        // Any string other than exactly "loop" leaves looping unchanged.
        PlayVFX(animationEvent.intParameter, animationEvent.stringParameter == "loop");
    }

    public void EnableCreatureVFXWalk(AnimationEvent animationEvent)
    {
        EnableVFX(animationEvent.intParameter, animationEvent.stringParameter == "loop");
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    public void DisableCreatureVFXWalk(AnimationEvent animationEvent)
    {
        DisableVFX(animationEvent.intParameter);
    }

    public void EnableCreatureVFXAttack(AnimationEvent animationEvent)
    {
        EnableVFX(animationEvent.intParameter, animationEvent.stringParameter == "loop");
    }

    private void DisableVFX(int vfxIndex)
    {
        // The count check guards the upper bound of the index only.
        if (closeRangeAttackVFXs.Count > vfxIndex)
        {
            ParticleSystem.MainModule particleSystem = closeRangeAttackVFXs[vfxIndex].GetComponent<ParticleSystem>().main;
            particleSystem.loop = false;

            // Searching inactive children too, this re-enables the timer that a looping Play or
            // Enable turned off.
            DisableByTime disableByTime = closeRangeAttackVFXs[vfxIndex].GetComponentInChildren<DisableByTime>(true);
            if (disableByTime)
            {
                disableByTime.enabled = true;
            }
        }
        else
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Animation, "Trying to spawn a VFX that is not in the list: closeRangeAttackVFXs.Count: " + closeRangeAttackVFXs.Count + " vs animationEvent.intParameter: " + vfxIndex);
        }
    }

    private void PlayVFX(int vfxIndex, bool isLooping)
    {
        if (ignoreVfxGeneration)
        {
            return;
        }

        if (IsCreatureDead)
        {
            return;
        }


        if (closeRangeAttackVFXs.Count > vfxIndex)
        {
            if (isLooping)
            {
                // A looping effect must not be timed out, so its disabler is turned off; inactive
                // children are included in this search.
                DisableByTime disableByTime = closeRangeAttackVFXs[vfxIndex].GetComponentInChildren<DisableByTime>(true);
                if (disableByTime)
                {
                    disableByTime.enabled = false;
                }

                ParticleSystem.MainModule particleSystem = closeRangeAttackVFXs[vfxIndex].GetComponent<ParticleSystem>().main;
                particleSystem.loop = true;
            }


            // SetActive runs only when inactive, while SetVFXEffects runs on fresh and already
            // active objects alike.
            if (!closeRangeAttackVFXs[vfxIndex].activeSelf)
            {
                closeRangeAttackVFXs[vfxIndex].SetActive(true);
            }

            Utils.SetVFXEffects(closeRangeAttackVFXs[vfxIndex], true);

        }
        else
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Animation, "Trying to play a VFX that is not in the list: closeRangeAttackVFXs.Count: " + closeRangeAttackVFXs.Count + " vs animationEvent.intParameter: " + vfxIndex);
        }
    }

    private void EnableVFX(int vfxIndex, bool isLooping)
    {
        if (ignoreVfxGeneration)
        {
            return;
        }

        if (IsCreatureDead)
        {
            return;
        }


        if (closeRangeAttackVFXs.Count > vfxIndex)
        {
            if (isLooping)
            {
                DisableByTime disableByTime = closeRangeAttackVFXs[vfxIndex].GetComponentInChildren<DisableByTime>(true);
                if (disableByTime)
                {
                    disableByTime.enabled = false;
                }

                ParticleSystem.MainModule particleSystem = closeRangeAttackVFXs[vfxIndex].GetComponent<ParticleSystem>().main;
                particleSystem.loop = true;
            }

            // Unlike PlayVFX, this only activates the object and does not call
            // Utils.SetVFXEffects.
            closeRangeAttackVFXs[vfxIndex].SetActive(true);
        }
        else
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Animation, "Trying to spawn a VFX that is not in the list: closeRangeAttackVFXs.Count: " + closeRangeAttackVFXs.Count + " vs animationEvent.intParameter: " + vfxIndex);
        }
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    private void SpawnVFX(AnimationEvent animationEvent, bool ignoreDeath)
    {
        if (ignoreVfxGeneration)
        {
            return;
        }

        if (IsCreatureDead && !ignoreDeath)
        {
            return;
        }

        if (closeRangeAttackVFXs.Count > animationEvent.intParameter)
        {
            Vector3 creaturePosition = transform.position;
            // "true" spawns at the listed object's position; "false", empty or unparsable text
            // keeps the creature position. bool.TryParse ignores case, so "True" also counts.
            if (!string.IsNullOrEmpty(animationEvent.stringParameter))
            {
                bool spawnAtSmokePosition;
                if (bool.TryParse(animationEvent.stringParameter, out spawnAtSmokePosition))
                {
                    if (spawnAtSmokePosition)
                    {
                        creaturePosition = closeRangeAttackVFXs[animationEvent.intParameter].transform.position;
                    }
                }
            }
            // Identity rotation: the copy takes neither the creature's nor the listed object's
            // rotation.
            var instant = Instantiate(closeRangeAttackVFXs[animationEvent.intParameter], creaturePosition, Quaternion.identity);
            instant.SetActive(true);

            // Hands the new copy to SerializationManager to be placed in its root scene.
            SerializationManager.Instance.SetAssetToCorrectRootScene(instant);
        }
        else
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Animation, "Trying to spawn a VFX that is not in the list: closeRangeAttackVFXs.Count: " + closeRangeAttackVFXs.Count + " vs animationEvent.intParameter: " + animationEvent.intParameter);
        }
    }
}
