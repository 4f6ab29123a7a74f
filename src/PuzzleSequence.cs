using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// This class handles the evenements happening when players clicks our when he step on buttons/pressure plates/levers.
/// </summary>
public class PuzzleSequence : GameplayTrigger
{
    [SerializeField]
    [Header("Puzzle Sequence")]
    private List<int> puzzleSequenceIndexOrder = new List<int>();
    private List<int> registeredSequence = new List<int>();
    
    [SerializeField]
    [Header("Button Animation & Audio")]
    private AudioSource buttonPress;
    [SerializeField]
    private float buttonSpeed = 5f;
    [SerializeField]
    private float endPosOffset=-0.25f;

    [SerializeField]
    [Tooltip("If TRUE, we set damages and trigger the custom EVENT at the end of the sequence and we reset the sequence.")]
    private bool isFailingGivesDamage;

    public override void GameplayTriggerAfterStart()
    {
        base.GameplayTriggerAfterStart();
        
        // The recorded presses are cleared on start, so no old input counts toward the sequence.
        registeredSequence.Clear();
        UpdateButtonsProperties();
        
    }

    public override void EnableGameplayOnReload()
    {
        
    }

    //We pass all the variables to them
    private void UpdateButtonsProperties()
    {
        var buttons = GetComponentsInChildren<PuzzleSequenceIndex>(true);
        foreach (PuzzleSequenceIndex button in buttons)
        {
            button.UpdateProperties(maxInteractionDistance,buttonPress,buttonSpeed,endPosOffset);
        }
    }

    //If we are re-enabling the buttons after a failed sequence for example we call this method
    void ResetButtonsProperties()
    {
        var buttons = GetComponentsInChildren<PuzzleSequenceIndex>(true);
        foreach (PuzzleSequenceIndex button in buttons)
        {
            button.SetButtonCollider(true);
            button.SendEventOnRestartSequence();
        }
    }
    
    
    //We update register the order and update the behavior or the gameplay
    public void IsBehaviorUpdated(int index)
    {
        // When the requirement check already succeeds, further presses are ignored.
        if (GamePlayController.Instance.ConfirmTriggerGameplayRequirementInstance(this))
            return;
        
        // Presses are kept as a sliding window no longer than the expected order.
        registeredSequence.Add(index);
        
        //If we enter in conflict with the order list. We remove the element out of the linear list.
        if (registeredSequence.Count > puzzleSequenceIndexOrder.Count)
        {
            // The oldest press is dropped. With order [1,2,3], presses 4,1,2,3 leave [1,2,3],
            // which matches.
            registeredSequence.RemoveAt(0);
        }

        if (AreListEquals())
        {
            UpdateBehaviour();
        }
    }

    //We see if the 2 lists are the same, if we have a critical failure we can set dmgs
    bool AreListEquals()
    {
        int found = 0;

        // Nothing is judged until the window is full, so partial input never fails.
        if (registeredSequence.Count != puzzleSequenceIndexOrder.Count)
            return false;
        
            for (int i = 0;i < puzzleSequenceIndexOrder.Count; i++)
            {
                if (puzzleSequenceIndexOrder[i] == registeredSequence[i])
                    found++;
            }

        //We found all the values are with the same index, we return true
        if (found == puzzleSequenceIndexOrder.Count)
        {
            // A full match means every index equals the expected value at the same position.
            return true;
        }
        
        //If the puzzle fails, we call the evenement
        if (isFailingGivesDamage)
        {
            // Only on a full-length mismatch: the fail event runs, the presses are cleared and the
            // buttons are reset. Without this option, the window just keeps sliding.
            OnGameplayFail?.Invoke();
            registeredSequence.Clear();
            ResetButtonsProperties();
        }
        
        return false;
    }
}
