/*
 * Lets quest code drive the inherited variable counter: each method fills the variable name, step,
 * bounds or alert fields, then calls the base increment. The condition overload also sets the
 * quest entry state and decides whether the alert message is kept.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using static QuestManagerSO;

public class IncrementOnDestroyQuestManager : IncrementOnDestroy
{
    public void IncrementVariableForQuest(MyQuests myQuest, int conditionIndex, string alertMsg, float alertTime, bool shouldIncrement)
    {

        QuestConditions questCondition = myQuest.myQuestConditions[conditionIndex];

        variable = questCondition.variable;
        increment = questCondition.increment;
        min = questCondition.min;
        max = questCondition.max;

        var isAlertEnabled = questCondition.displayAlertMessage;
        alertDuration = isAlertEnabled ? alertTime : 0.0f;
        alertMessage = isAlertEnabled ? alertMsg : string.Empty;
        // The entry state is set before ReturnIfAllConditionsAreMet runs, so that check already
        // sees this condition's new state.
        QuestLog.SetQuestEntryState(myQuest.questName, questCondition.questEntry, questCondition.entryStatus);

        bool ifAllConditionsAreMet = QuestManager.Instance.ReturnIfAllConditionsAreMet(myQuest.questName, out int maxCount);
        // Example: alert enabled, maxCount 3, not all met, so the message becomes the translation
        // of "Quests/" plus alertMsg. When the last condition completes, or when there is only one
        // condition, the message is cleared even with alerts enabled.
        if (isAlertEnabled && maxCount > 1 && !ifAllConditionsAreMet)
        {
            alertMessage = I2.Loc.LocalizationManager.GetTranslation($"Quests/{alertMessage}", true);
            QuestManager.Instance.PlayQuestAlertAdd();
        }
        else
        {
            alertMessage = string.Empty;
        }

        // With shouldIncrement false, the entry state and alert fields are still updated, but
        // TryIncrement is not called.
        if (shouldIncrement)
        {
            TryIncrement();
        }
    }

    public void IncrementVariableForQuest(string questName, string questVariable, int minVal, int maxVal, int incrementCnt)
    {
        variable = questVariable;
        increment = incrementCnt;
        min = minVal;
        max = maxVal;

        TryIncrement();
    }

    public void UpdateTrackerForGenericQuest(string alertMsg = "", float alertTime = 0.0f)
    {
        alertMessage = !string.IsNullOrEmpty(alertMsg) ? alertMsg : string.Empty;
        // An empty message forces a zero duration.
        alertDuration = !string.IsNullOrEmpty(alertMsg) ? alertTime : 0.0f;

        IncrementNow();
    }
}
