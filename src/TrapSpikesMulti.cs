/*
 * Runs groups of traps in sequence. At startup it collects each child tagged as a trap group and,
 * within each group, the children tagged as traps, keeping their Gameplay and TrapSpikes
 * components in two parallel lists. When active, a coroutine waits initialTrapDelay, triggers each
 * group's traps through OverrideGamePlay with trapDelay between groups, and repeats if looping.
 * Deactivation stops the sequence and resets every spike trap.
 */
using ProtoBuf;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

[System.Serializable]
[ProtoContract]
public class TrapSpikesMulti : Gameplay
{
    [Tooltip("Minimum delay is 0.5s because the traps don't move fast enough. Lower values will create artefacts and bugs in the animation."), Range(0.2f, 20), Space(6), Header("Timing for traps to stick out switch with the next group")]
    public float trapDelay = 1.5f;

    [Tooltip("Does it start automatically when the level load.")]
    public bool autoStart = false;
    [Tooltip("Do we want the sequence to loop for ever.")]
    public bool isLooping = true;

    [Tooltip("We wait for initialTrapDelay before we start again the sequence."), Header("Delay at the end of the sequence for all traps before it starts again.")]
    public float initialTrapDelay;

    private Transform[] trapsGroup;

    /// <summary>
    /// Both lists are indexed by group in tag search order; the first is used for triggering, the
    /// second only for resets.
    /// </summary>
    List<Gameplay[]> trapsListPerGroup = new List<Gameplay[]>();
    List<TrapSpikes[]> trapSinglesPerGroup = new List<TrapSpikes[]>();

    void Start()
    {
        trapsGroup = Utils.FindComponentsInChildrenWithTag<Transform>(gameObject, TagsList.ReturnSelectedTag(TagsList.TagsLists.TrapGroup), false);

        foreach(Transform trTag in trapsGroup)
        {
            Transform[] trTraps = Utils.FindComponentsInChildrenWithTag<Transform>(trTag.gameObject, TagsList.ReturnSelectedTag(TagsList.TagsLists.Trap), false);

            List<Gameplay> traps = new List<Gameplay>();
            List<TrapSpikes> trapsSpikes = new List<TrapSpikes>();

            foreach (Transform trTrap in trTraps)
            {                
                traps.Add(trTrap.gameObject.GetComponent<Gameplay>());
                trapsSpikes.Add(trTrap.gameObject.GetComponent<TrapSpikes>());
            }

            trapsListPerGroup.Add(traps.ToArray());
            trapSinglesPerGroup.Add(trapsSpikes.ToArray());
        }

        if (autoStart)
        {
            UpdateGamePlay();
        }
    }

    public override void UpdateGamePlay()
    {
        base.UpdateGamePlay();
        if (!IsGamePlayActive)
        {
            // Stopping this sequencer before the reset keeps it from triggering a group while that
            // group is being retracted.
            StopAllCoroutines();
            ResetTraps();
            return;
        }

        StartCoroutine(StartSequence());
    }

    private void ResetTraps()
    {
        for (int i = 0; i < trapSinglesPerGroup.Count; ++i)
        {
            foreach (TrapSpikes t in trapSinglesPerGroup[i])
            {
                t.ResetDownTrap();
            }
        }
    }

    /// <summary>
    /// Example: three groups with initialTrapDelay 2 and trapDelay 1.5 fire at 2, 3.5 and 5
    /// seconds. The wait after the last group ends at 6.5, so the next cycle fires the first group
    /// at 8.5.
    /// </summary>
    private IEnumerator StartSequence()
    {
        yield return new WaitForSeconds(initialTrapDelay);

        for (int i = 0; i < trapsListPerGroup.Count; ++i)
        {
            foreach(Gameplay t in trapsListPerGroup[i])
            {
                // For a TrapSpikes this skips the trap's own initialDelay, and the call is ignored
                // after SetTrapDisabled(true).
                t.OverrideGamePlay();
            }

            yield return new WaitForSeconds(trapDelay);
        }

        if (isLooping)
        {
            StartCoroutine(StartSequence());
        }

        yield return null;
    }
}
