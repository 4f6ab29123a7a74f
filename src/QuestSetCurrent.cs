using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// This script handles the pointer click event and updates the current selected quest in the QuestManager, as well as invoking an event to update the quest menu UI.
/// </summary>
public class QuestSetCurrent : MonoBehaviour, IPointerClickHandler
{
    // Event to update quest menu
    public UnityEvent<bool> onPointerClick = default;
    [Tooltip("If TRUE, the selector is displaying the quest in the UI, otherwise it is closing it.")]
    public bool isDisplayQuest = default;

    /// <summary>
    /// Handle the pointer click event and updates the current selected quest in the QuestManager, as well as invoking an event to update the quest menu UI
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        // The GameObject name doubles as the quest name; a close selector clears the selection
        // with an empty string.
        QuestManager.Instance.CurrentSelectedQuest = isDisplayQuest ? name : string.Empty;
        onPointerClick?.Invoke(isDisplayQuest);
    }

}
