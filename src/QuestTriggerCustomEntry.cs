using I2.Loc;
using PixelCrushers.DialogueSystem;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Script used to update the status of a quest manually or from an event using the QuestEntry menu. Must use QuestResource.cs for every variable parameter.
/// </summary>
public class QuestTriggerCustomEntry : MonoBehaviour
{

    #region QUEST TRIGGER ENTRY OVERRIDE
    // Section for SETTING quest entries manually
    #region Custom Entry

    // Custom Quest Entry to trigger if not trigger on enter or exit
    [System.Serializable]
    public class CustomQuestEntry
    {
        // Quest
        [QuestPopupAttribute(false)] // quest popup up menu
        public string questName = default; // the quest name

        // Index entry
        public int questEntry = default;

        // Quest state
        [QuestState]
        public QuestState questState = default;
    }

    [SerializeField]
    [Tooltip("If TRUE, the quest entry and / or variable will be triggered on enable.")]
    private bool isTriggeredOnEnable = default; // used to trigger the entry on enable if the collider is disabled.

    [SerializeField]
    [Tooltip("Delay the trigger for the variable or custom entry"), ConditionalHide("isTriggeredOnEnable", true)]
    private float delayTriggerOnEnable = default;

    [SerializeField, Space(8f), Tooltip("Delay the trigger for the variable or custom entry OnEnable() only")]
    private float delayTriggerEventOnEnable = default;

    [Space(8f), Tooltip("Is only executed if isTriggeredOnEnable = TRUE")]
    public UnityEvent ExecuteQuestOnEnable = default;

    // Variables to update if not empty
    [VariablePopupAttribute(false)] // popup up menu
    [HeaderAttribute("Variable when using a Custom Event or a Trigger on Enter / Exit")]
    [Tooltip("Increment the variable if not empty.")]
    public string variableToUpdate = string.Empty;
    [Tooltip("The variable can be a string, int or bool.")]
    public string variableValue = string.Empty; // can be int, string or bool. Distinction with the c# script

    [HeaderAttribute("--- Quest Events ---"), Space(8f)]
    [Tooltip("Set the QUEST EVENT to the specific state manually. Won't trigger if the Quest State is already on \"Success\"")]
    public CustomQuestEntry customQuestEntry = default; // Section for SETTING quest entries manually

    [Tooltip("Delay the event triggered for the custom alert msg entry"), Space(8f)]
    [SerializeField, HeaderAttribute("If the quest name is not defined, the alert won't play.")]
    private float delayCustomAlertMsgEntryForQuestEntry = default;

    [Tooltip("The alert will play when the custom entry is triggered."), Space(8f)]
    public QuestAlertManager.CustomAlertMsgProperty customAlertMsgProperty = default; // The alert msg

    [Tooltip("The alert will play only on the specified alert type, to avoid being triggered multiple times."), Space(8f)]
    public bool isAlertTriggeredOnVariable = default;
    #endregion

    private void OnEnable()
    {
        if(isTriggeredOnEnable)
            StartCoroutine(DelayQuestUpdate());

    }

    /// <summary>
    /// Entry and variable fire after the first delay, and the UnityEvent fires after a second delay
    /// on top of it. Example: 1 s and 2 s gives the event at 3 s.
    /// </summary>
    private IEnumerator DelayQuestUpdate()
    {
        // Delay the trigger of the varaible OR the custom entry on enable
        yield return new WaitForSeconds(delayTriggerOnEnable);

        // Starts its own coroutine with its own alert delay, so the entry may land after the
        // variable update.
        FireQuestEntryOnEvent();
        FireVariableOnEvent();

        // Delay the trigger event on enable
        yield return new WaitForSeconds(delayTriggerEventOnEnable);

        // Invoke event on enable if checked
        ExecuteQuestOnEnable?.Invoke();

        yield return null;
    }

    /// <summary>
    /// Updates the target quest manually if the specified target quest is not empty.
    /// </summary>
    public void FireQuestEntryOnEvent() => StartCoroutine(FireQuestEntry());

    private IEnumerator FireQuestEntry()
    {
        // Delay the alert for the custom alert msg entry
        yield return new WaitForSeconds(delayCustomAlertMsgEntryForQuestEntry);

        // Skips when the entry already has the target state, or is already Success, so a finished
        // entry is never moved back and no alert repeats.
        if (customQuestEntry != null && !string.IsNullOrEmpty(customQuestEntry.questName) &&
            customQuestEntry.questState !=
            QuestLog.GetQuestEntryState(customQuestEntry.questName, customQuestEntry.questEntry) 
            && QuestLog.GetQuestEntryState(customQuestEntry.questName, customQuestEntry.questEntry) != QuestState.Success)  // if the current state is already the same of the previously state or that
                                                                                                // the query is already a success.
        {
            QuestLog.SetQuestEntryState(customQuestEntry.questName, customQuestEntry.questEntry, customQuestEntry.questState);

            // The alert plays from either the entry or the variable, depending on
            // isAlertTriggeredOnVariable, so it never plays twice.
            if (!isAlertTriggeredOnVariable) // If the alert isn't triggered on variable
            {
                SetAlert();
            }
        }
    }

    /// <summary>
    /// Updates the target variable manually if the specified target variable is not empty.
    /// Also, displays a quest alert message if the variable update succeeds.
    /// </summary>
    public void FireVariableOnEvent()
    {
        if (!string.IsNullOrEmpty(variableToUpdate))
        {
            // SetLuaVariable has to run first; the alert is raised only if that call returns true.
            if (QuestManager.Instance.SetLuaVariable(variableToUpdate, variableValue) && // Trigger an alert if the variable updates successfully
                isAlertTriggeredOnVariable) // if the quest alert is triggered on variable is enabled
            {
                SetAlert();
            }
        }
    }

    /// <summary>
    /// Sets the quest alert message based on the specified alert type and quest name.
    /// Displays the alert using the QuestAlertManager.
    /// </summary>
    private void SetAlert()
    {
        // With no quest name on the alert property, no alert is shown.
        if (!string.IsNullOrEmpty(customAlertMsgProperty.questName))
        {
            // The alert text key is "DialogueManager/" followed by the alert type name, so each
            // enum value needs a matching translation term.
            QuestAlertManager.Instance.ShowAlertEntryAdded(QuestLog.GetQuestTitle(customAlertMsgProperty.questName), LocalizationManager.GetTranslation("DialogueManager/" + customAlertMsgProperty.customAlertType.ToString()), true);
        }
    }

    #endregion


}
