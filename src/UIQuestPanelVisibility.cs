/*
 * Shows either the quest log canvas or the no-quest message canvas, depending on whether the
 * player has unlocked quests. It checks again whenever a new quest is added.
 */
using UnityEngine;

public class UIQuestPanelVisibility : MonoBehaviour
{
    [SerializeField]
    private Canvas QuestLogCanvas;
    [SerializeField]
    private Canvas NoQuestMsgCanvas;


    private void OnEnable()
    {
        QuestAlertManager.NewQuestAdded -= NewQuestAdded;
        QuestAlertManager.NewQuestAdded += NewQuestAdded;
    }

    private void OnDisable()
    {
        QuestAlertManager.NewQuestAdded -= NewQuestAdded;
    }

    private void NewQuestAdded(bool isCompleted)
    {
        SetDefaultTextMsg();
    }
    public void SetDefaultTextMsg()
    {
        // Without a QuestManager, both canvases keep their current state.
        if (QuestManager.Instance)
        {
            bool isQuestUnlocked = QuestManager.Instance.ReturnIfPlayerUnlocksQuest();
            QuestLogCanvas.enabled = isQuestUnlocked;
            NoQuestMsgCanvas.enabled = !isQuestUnlocked;
        }
    }
}
