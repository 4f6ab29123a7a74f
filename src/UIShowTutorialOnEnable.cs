/*
 * Asks the tutorial manager to show a list of tutorial sections, either on enable after an
 * optional delay or when ShowTutorial is called by another component. Before showing, it gives up
 * if the manager is missing, if the recipe or enchanting requirement is not met, or if the
 * sections are already completed. A tutorial started on enable is closed on disable; one started
 * by a call is closed only through CloseTutorial.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using PixelCrushers.DialogueSystem;
using UnityEngine.Playables;
using TMPro;

public class UIShowTutorialOnEnable : MonoBehaviour
{
    [Header("Tutorials sequences to display based on the selection")]
    [SerializeField]
    public List<TutorialManager.TutorialSection> tutorialToDisplay = new List<TutorialManager.TutorialSection>();
    [Tooltip("If true, we will check if the player has found at least one recipe to display the tutorial.")]
    [SerializeField]
    private bool isTutorialForRecipe;
    
    [Tooltip("If true, we will check if the player is an enchanter to display the tutorial.")]
    [SerializeField]
    private bool isTutorialForEnchanting;
    
    [Tooltip("If false, will start on enable. Otherwise will wait for an event to be triggered!")]
    [SerializeField]
    private bool isLinkedToCanvas;
    
    [Tooltip("Set the delay value if you want the tutorial toast to be displayed after a certain amount of time.")]
    [SerializeField, ConditionalHide(nameof(isLinkedToCanvas), false)]
    private float delayDisplayTutorial;
    
    void OnEnable()
    {
        if (!isLinkedToCanvas)
        {
            ShowTutorial();
        }
    }
    
    public void ShowTutorial()
    {
        StartCoroutine(DelayForTutorialDisplay());
    }
    
    private IEnumerator DelayForTutorialDisplay()
    {
        if (!isLinkedToCanvas)
        {
            yield return new WaitForSeconds(delayDisplayTutorial);
        }

        if (!TutorialManager.Instance)
        {
            yield break;
        }

        // Checks run after the delay, so they reflect the game state at display time; the recipe
        // lookup runs even when the recipe flag is off.
        if (!ResourceManager.Instance.ReturnIfRecipeUnlocked() &&
            isTutorialForRecipe)
        {
            yield break;
        }

        // Requires a selected character whenever the recipe check has not already stopped the
        // coroutine.
        if (!PlayerManager.Instance.ReturnCurrentSelectedCharacter().CanCharacterEnchantItems() && isTutorialForEnchanting)
        {
            yield break;
        }

        if (TutorialManager.Instance.IsTutorialAlreadyCompleted(tutorialToDisplay))
        {
            yield break;
        }

        TutorialManager.Instance.TriggerTutorialEvent(tutorialToDisplay);
    }
    
    void OnDisable()
    {
        if (!TutorialManager.Instance)
        {
            return;
        }
        
        // A linked tutorial is left open here and must be closed through CloseTutorial.
        if (!isLinkedToCanvas)
        {
            TutorialManager.Instance.CloseTutorialEvent();
        }
    }

    public void CloseTutorial()
    {
        TutorialManager.Instance.CloseTutorialEvent();
    }
}
