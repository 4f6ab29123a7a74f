/*
 * On enable, records this object's panel as the quest manager's open panel and raises its
 * UnityEvent; without a quest manager, it does nothing.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIQuestSetPanelType : MonoBehaviour
{
    public QuestManager.QuestPanels myQuestPanel;
    public UnityEvent OnTransformEnabled;

    private void OnEnable()
    {
        if (QuestManager.Instance == null) { return; }
        QuestManager.Instance.CurrentOpenedQuestPanel = myQuestPanel;
        OnTransformEnabled?.Invoke();
    }
}
