/*
 * Re-fires this object's ColliderEvent with the player's collider whenever a quest entry completes
 * or a quest state changes. Either static event starts the same delayed coroutine. After the
 * delay, the player qualifies by being in the configured area location (when that mode is on) or
 * by standing inside the box collider's bounds. Both events can arrive close together, and each
 * one starts its own coroutine, so the event can fire twice.
 */
using Aura2API;
using PixelCrushers.DialogueSystem;
using System.Collections;
using UnityEngine;


/// <summary>
/// Manages updates and interactions related to quests triggered by Gameplay, such as completing a Quest Entry.
/// </summary>
[RequireComponent(typeof(BoxCollider)), RequireComponent(typeof(ColliderEvent))]
public class QuestTriggerUpdate : MonoBehaviour
{
    #region FIELDS
    /// <summary>
    /// Seconds waited after a quest event before the player's position is checked; defaults to 1.
    /// </summary>
    [SerializeField]
    private float delayBeforeTriggerQuestUpdate = 1f;
    [Tooltip("If the quest update is based on the area location, the trigger will only work if the player is in the area location.\n We ignore the box collider in that scenario.")]
    [SerializeField]
    private bool isTriggerBasedOnAreaLocation = default;
    [SerializeField, ConditionalHide("isTriggerBasedOnAreaLocation", true)]
    private AreaLocation.AreaLocationName areaLocation = default;

    #endregion

    #region PROPERTIES
    private ColliderEvent ColliderEvent { get; set; } = default;
    private BoxCollider BoxCollider { get; set; } = default;

    #endregion

    private void OnEnable()
    {
        // Removing before adding keeps this instance subscribed to each static event at most once.
        QuestManager.QuestEntryIsCompleted -= QuestEntryIsCompleted;
        QuestManager.QuestEntryIsCompleted += QuestEntryIsCompleted;

        QuestAlertManager.QuestStateHasChanged -= QuestStateHasChanged;
        QuestAlertManager.QuestStateHasChanged += QuestStateHasChanged;

        // Components are fetched here, and the handlers only read them after the coroutine's
        // delay.
        ColliderEvent = GetComponent<ColliderEvent>();
        BoxCollider = GetComponent<BoxCollider>();
    }

    private void OnDisable()
    {
        // Unsubscribing stops a disabled object from trying to start coroutines when quest events
        // are raised.
        QuestManager.QuestEntryIsCompleted -= QuestEntryIsCompleted;
        QuestAlertManager.QuestStateHasChanged -= QuestStateHasChanged;
    }

    private void QuestStateHasChanged(string quest)
    {
        StartCoroutine(DelayQuestUpdate());
    }

    private void QuestEntryIsCompleted(string questName, int entryIndex)
    {
        StartCoroutine(DelayQuestUpdate());
    }

    private IEnumerator DelayQuestUpdate()
    {
        yield return new WaitForSeconds(delayBeforeTriggerQuestUpdate);

        // If the trigger update is based on the location ignore the collider
        if (isTriggerBasedOnAreaLocation && PlayerManager.AreaLocationName == areaLocation)
        {
            // The area branch ends the coroutine here, so the bounds test below cannot fire the
            // event a second time.
            ColliderEvent.TriggerEvent(PlayerMovement.Instance.playerTr.GetComponent<Collider>());
            yield break;
        }

        // Additional check to see if the player is in the collider bounds
        if (BoxCollider.bounds.Contains(PlayerMovement.Instance.playerTr.position))
        {

            // Collider.bounds is the world-space axis-aligned box, so a rotated collider can
            // accept positions outside its real volume.
            ColliderEvent.TriggerEvent(PlayerMovement.Instance.playerTr.GetComponent<Collider>());
        }
    }
}
