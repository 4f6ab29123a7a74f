/*
 * Forwards left and right clicks to inspector events, and shows or closes a list of tutorial
 * sections on request. ShowTutorialEvent waits the set delay and then triggers the sections
 * without checking whether they were completed. Disabling the component closes any open tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UIShowTutorialOnEvent : MonoBehaviour, IPointerClickHandler
{
    [Header("Tutorials sequences to display based on the selection")]
    [SerializeField]
    public List<TutorialManager.TutorialSection> tutorialToDisplay = new List<TutorialManager.TutorialSection>();
    
    public UnityEvent OnRightClick;
    public UnityEvent OnLeftClick;
    
    [Tooltip("Set the delay value if you want the tutorial toast to be displayed after a certain amount of time.")]
    [SerializeField]
    private float delayDisplayTutorial;
    
    void OnDisable()
    {
        if (TutorialManager.Instance)
        {
            TutorialManager.Instance.CloseTutorialEvent();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Right is tested first; middle clicks invoke nothing.
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            OnRightClick?.Invoke();
            return;
        }
        
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            OnLeftClick?.Invoke();
        }
    }

    public void ShowTutorialEvent()
    {
        StartCoroutine(DelayForTutorialDisplay());
    }
    
    private IEnumerator DelayForTutorialDisplay()
    {
        // If the GameObject is deactivated during the wait, the coroutine stops and nothing is
        // shown.
        yield return new WaitForSeconds(delayDisplayTutorial);

        // Unlike the close paths, this does not check that the tutorial manager exists.
        TutorialManager.Instance.TriggerTutorialEvent(tutorialToDisplay);
    }

    public void CloseTutorialEvent()
    {
        if (TutorialManager.Instance)
        {
            TutorialManager.Instance.CloseTutorialEvent();
        }
    }
}
