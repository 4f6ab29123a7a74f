/*
 * Drives groups of hole traps through a timed open/close sequence, linear or flap, while the
 * gameplay requirement is met. After start it collects child transforms tagged as trap groups and,
 * inside each group, the tagged traps. For each group it keeps a Gameplay array for sequencing and
 * an index-aligned TrapHoleSingle array for resets. When UpdateGamePlay is refused confirmation,
 * it stops the sequence and resets every trap open or closed; when confirmed, it starts one
 * sequence coroutine, guarded by sequenceRunning. Each step calls OverrideGamePlay on a whole
 * group, which flips a TrapHoleSingle between open and closed.
 */
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// Gameplay with multiple trap sequence - they can be linear (one trap after another) or flap (half, full, half, full)
/// </summary>
[System.Serializable]
[ProtoContract]
public class TrapHoleMulti : Gameplay
{
    [Tooltip("Should the traps auto start when starting the game")]
    [SerializeField]
    bool autoStart;
    [Tooltip("Should all the traps reset and stay opened when we disable them (gameplay disables the traps - usually sets to FALSE)")]
    [SerializeField]
    bool shouldOpenOnDisabled = true;
    [Tooltip("Each trap has a delay before closing so the player can move to the next one")]
    [SerializeField]
    bool isTrapSetupLinear;
    [Tooltip("Each trap group is opened / close when the other one switch")]
    [SerializeField]
    bool isTrapSetupFlap;
    [Tooltip("The trap setup is looping over time")]
    [SerializeField]
    bool areTrapsLooping = true;
    [SerializeField] [Header("Timing for traps to open / close and switch with the next group")]
    float trapDelay = 1.5f;

    List<Gameplay[]> trapsListPerGroup = new List<Gameplay[]>();
    List<TrapHoleSingle[]> trapHoleSinglesPerGroup = new List<TrapHoleSingle[]>();
    Transform[] trapsGroup;

    public bool IsGamePlayConfirmed { get; set; }

    // True once a sequence has been started for the current active period.
    bool sequenceRunning;

    public override void GameplayAfterStart()
    {
        trapsGroup = Utils.FindComponentsInChildrenWithTag<Transform>(gameObject, TagsList.ReturnSelectedTag(TagsList.TagsLists.TrapGroup));

        foreach (Transform trapGroup in trapsGroup)
        {
            Transform[] trapsTr = Utils.FindComponentsInChildrenWithTag<Transform>(trapGroup.gameObject, TagsList.ReturnSelectedTag(TagsList.TagsLists.Trap));
            List<Gameplay> gameplaysInGroup = new List<Gameplay>();
            List<TrapHoleSingle> holeSingles = new List<TrapHoleSingle>();
            foreach (Transform trap in trapsTr)
            {
                // Both lists get one entry per trap in the same order, so index k in a group's
                // Gameplay and TrapHoleSingle arrays refers to the same trap object.
                gameplaysInGroup.Add(trap.gameObject.GetComponent<Gameplay>());
                holeSingles.Add(trap.gameObject.GetComponent<TrapHoleSingle>());
            }

            trapsListPerGroup.Add(gameplaysInGroup.ToArray());
            trapHoleSinglesPerGroup.Add(holeSingles.ToArray());
        }

        if (autoStart)
            UpdateGamePlay();
    }

    public override void UpdateGamePlay()
    {
        // Confirmation is requested on every update, so a later refusal stops a sequence that is
        // already running.
        IsGamePlayConfirmed = GamePlayController.Instance.ConfirmTriggerGameplayRequirement(this);
        if (!IsGamePlayConfirmed)
        {
            StopAllCoroutines();
            sequenceRunning = false;
            ResetTraps();
            return;
        }

        // A sequence started by an earlier update keeps running; no second one is started.
        if (sequenceRunning)
            return;
        sequenceRunning = true;

        // Linear is checked first, so when both setup flags are set the flap sequence never
        // starts.
        if (isTrapSetupLinear)
        {
            StartCoroutine(StartLinearTrapSequence());
            return;
        }

        if (isTrapSetupFlap)
        {
            StartCoroutine(StartFlapTrapSequence());
            return;
        }
    }

    // Disabling the object stops its coroutines, so a sequence can be started again.
    public override void GameplayAfterOnDisable()
    {
        base.GameplayAfterOnDisable();
        sequenceRunning = false;
    }

    void ResetTraps()
    {
        // ResetOpenTrap skips traps that are already open, while ResetCloseTrap replays the close
        // animation on every trap.
        for (int idx = 0; idx < trapHoleSinglesPerGroup.Count; ++idx)
        {
            foreach (TrapHoleSingle currentTrap in trapHoleSinglesPerGroup[idx])
            {
                if (shouldOpenOnDisabled)
                    currentTrap.ResetOpenTrap();
                else
                    currentTrap.ResetCloseTrap();
            }
        }
    }

    IEnumerator StartFlapTrapSequence()
    {
        for (int idx = 0; idx < trapsListPerGroup.Count; ++idx)
        {
            // The previous group is flipped back as the current one flips. With groups A, B, C a
            // pass flips A; after the delay, A back and B; then B back and C; after a final delay,
            // C back, so every group ends where it started.
            if (idx - 1 >= 0)
            {
                foreach (Gameplay prevTrap in trapsListPerGroup[idx - 1])
                {
                    prevTrap.OverrideGamePlay();
                }
            }

            foreach (Gameplay currentTrap in trapsListPerGroup[idx])
            {
                currentTrap.OverrideGamePlay();
            }

            yield return new WaitForSeconds(trapDelay);

            // Only the last group is flipped back here, because no later iteration would undo it.
            if (idx + 1 == trapsListPerGroup.Count)
            {
                foreach (Gameplay currentTrap in trapsListPerGroup[idx])
                {
                    currentTrap.OverrideGamePlay();
                }
            }
        }

        if (areTrapsLooping)
        {
            // After a one-frame pause, this pass launches its successor and then ends;
            // StopAllCoroutines in UpdateGamePlay stops whichever pass is live.
            yield return null;
            StartCoroutine(StartFlapTrapSequence());
        }

        yield return null;
    }

    IEnumerator StartLinearTrapSequence()
    {
        ///go to next from top to bottom
        for (int idx = 0; idx < trapsListPerGroup.Count; ++idx)
        {
            ///close first trap, open second, open first trap, close third
            if (idx == 0 && idx + 2 < trapsListPerGroup.Count)
            {
                foreach (Gameplay firstTrap in trapsListPerGroup[idx])
                {
                    firstTrap.OverrideGamePlay();
                }
                yield return new WaitForSeconds(trapDelay);

                foreach (Gameplay secondTrap in trapsListPerGroup[idx + 1])
                {
                    secondTrap.OverrideGamePlay();
                }
                yield return new WaitForSeconds(trapDelay);

                foreach (Gameplay firstTrap in trapsListPerGroup[idx])
                {
                    firstTrap.OverrideGamePlay();
                }
                yield return new WaitForSeconds(trapDelay);

                foreach (Gameplay thirdTrap in trapsListPerGroup[idx + 2])
                {
                    thirdTrap.OverrideGamePlay();
                }
                yield return new WaitForSeconds(trapDelay);
            }
            ///open first, close first and open second
            else if (idx + 2 < trapsListPerGroup.Count)
            {
                foreach (Gameplay currentTrap in trapsListPerGroup[idx])
                {
                    currentTrap.OverrideGamePlay();
                }
                yield return new WaitForSeconds(trapDelay);

                foreach (Gameplay nextTrap in trapsListPerGroup[idx + 2])
                {
                    nextTrap.OverrideGamePlay();
                }
                yield return new WaitForSeconds(trapDelay);
            }
            ///open or close last
            else
            {
                foreach (Gameplay currentTrap in trapsListPerGroup[idx])
                {
                    currentTrap.OverrideGamePlay();
                }
                yield return new WaitForSeconds(trapDelay);
            }
        }

        ///restart
        if (areTrapsLooping)
        {
            // Uses the same one-frame pause as the flap sequence before the next pass starts.
            yield return null;
            StartCoroutine(StartLinearTrapSequence());
        }

        yield return null;
    }
}
