/*
 * Invokes SpellRuneFound when the player has found runes, checking on EnableTutorial and after
 * each character selection change until DisableTutorial unsubscribes.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using PixelCrushers.DialogueSystem;
using UnityEngine.Events;
using UnityEngine.Playables;
using TMPro;

public class UIShowTutorialSpellRune : MonoBehaviour
{
    public UnityEvent SpellRuneFound;

    public void EnableTutorial()
    {
        // Removing before adding keeps a single subscription when EnableTutorial runs repeatedly.
        UICharacterIconCreation.CharacterSelectionChanged -= CheckTutorial;
        UICharacterIconCreation.CharacterSelectionChanged += CheckTutorial;
        
        CheckTutorial();
    }

    public void DisableTutorial()
    {
        UICharacterIconCreation.CharacterSelectionChanged -= CheckTutorial;
    }

    void CheckTutorial()
    {
        StartCoroutine(WaitAFrame());
    }

    private IEnumerator WaitAFrame()
    {
        // Waits for the end of the frame so the check reads player state after the selection
        // change has been processed.
        yield return new WaitForEndOfFrame();
        
        if (PlayerManager.Instance.ReturnIfPlayerFoundRunes())
        {
            SpellRuneFound?.Invoke();
        }
    }
}
