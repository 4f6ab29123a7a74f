/*
 * Shows a list of tutorial sections through the shared TutorialManager after a configurable delay.
 * The delay starts either when a player collider is passed to EnteredTrigger or automatically when
 * the component is enabled. The delay coroutine sets isDelayRunning while it waits and sets
 * IsTriggered once done, so trigger entries start at most one display per component. Main-menu
 * instances pass their own popup canvas, texts and button to the manager, and others pass only the
 * sections.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class DisplayTutorial : MonoBehaviour
{
    [Tooltip("Tutorials sequences to display one after each other")]
    [SerializeField] public List<TutorialManager.TutorialSection> tutorialToDisplay = new List<TutorialManager.TutorialSection>();
    [Tooltip("Will wait this time before triggering the tutorial event")]
    [SerializeField] private float delayDisplay;

    [SerializeField] private bool isTutorialInMainMenu;
    [SerializeField] private bool displayTutorialOnEnable;

    [ConditionalHide("isTutorialInMainMenu", true)]
    [SerializeField] private Canvas tutorialPopupCanvas;
    [ConditionalHide("isTutorialInMainMenu", true)]
    [SerializeField] private TextMeshProUGUI title;
    [ConditionalHide("isTutorialInMainMenu", true)]
    [SerializeField] private TextMeshProUGUI description;
    [ConditionalHide("isTutorialInMainMenu", true)]
    [SerializeField] private TextMeshProUGUI textButtonDescription;
    [ConditionalHide("isTutorialInMainMenu", true)]
    [SerializeField] private Button button;
    /// <summary>
    /// Set only after the delay; a second player entry during the wait is ignored while the delay runs.
    /// </summary>
    private bool IsTriggered { get; set; }

    private bool isDelayRunning;

    public void EnteredTrigger(Collider other)
    {
        if (TagsList.CompareColliderTagWithPlayer(other) && IsTriggered == false && !isDelayRunning)
            StartCoroutine(DelayBeforeDisplayTutorial());
    }

    private void OnEnable()
    {
        // Unlike EnteredTrigger, this ignores IsTriggered and isDelayRunning, so the tutorial
        // starts again on every enable.
        if(displayTutorialOnEnable)
            StartCoroutine(DelayBeforeDisplayTutorial());
    }

    private void OnDisable()
    {
        // A coroutine stopped mid-wait, as happens when the GameObject is deactivated, never
        // clears the flag itself, and without this reset EnteredTrigger would stay blocked.
        isDelayRunning = false;
    }

    public IEnumerator DelayBeforeDisplayTutorial()
    {
        // Exits before setting any flag, so a later player entry can try again.
        if (TutorialManager.Instance == null)
            yield break;

        isDelayRunning = true;
        yield return new WaitForSeconds(delayDisplay);
        isDelayRunning = false;

        IsTriggered = true;

        if (isTutorialInMainMenu)
            TutorialManager.Instance.TriggerTutorialEvent(tutorialToDisplay, tutorialPopupCanvas, title, description, textButtonDescription, button);
        else
            TutorialManager.Instance.TriggerTutorialEvent(tutorialToDisplay);

        yield return null;
    }

    /// <summary>
    /// Touches neither flag, so repeated calls are not deduplicated.
    /// </summary>
    public IEnumerator DelayDisplayTutorialAsEvent()
    {
        if (TutorialManager.Instance == null)
            yield break;

        yield return new WaitForSeconds(delayDisplay);

        TutorialManager.Instance.DisplayTutorialAsEvent(tutorialToDisplay);

        yield return null;
    }
}
