/*
 * Runs a configurable UnityEvent when QuestLuaController reports a quest event whose quest name,
 * NPC name and event name all match this component's settings. It subscribes on enable, removing
 * the handler first to avoid doubles, and unsubscribes on disable.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.Events;

public class QuestNPCCustomEvents : MonoBehaviour
{
    #region Properties

    #region Serialized properties

    [Tooltip("The quest name that will trigger the event")]
    [QuestPopup]
    public string questName;
    [Tooltip("The NPC name that will trigger the event")]
    [ActorPopup]
    public string requiredNpc;
    public QuestCurrentEvent questCurrentEvent;
    public UnityEvent ExecuteQuestOnEventTriggered;

    #endregion

    #endregion

    #region Methods

    private void OnEnable()
    {
        QuestLuaController.QuestEventIsTriggered -= QuestLuaController_QuestEventIsTriggered;
        QuestLuaController.QuestEventIsTriggered += QuestLuaController_QuestEventIsTriggered;
    }

    private void OnDisable()
    {
        QuestLuaController.QuestEventIsTriggered -= QuestLuaController_QuestEventIsTriggered;
    }

    private void QuestLuaController_QuestEventIsTriggered(string questName, string requiredNpc, string currentEvent)
    {


        // The enum name is compared with ordinary string equality, so NightmarePlane matches only
        // the exact, case-sensitive text NightmarePlane.
        if (questName == this.questName && requiredNpc == this.requiredNpc 
            && currentEvent == questCurrentEvent.ToString())
        {

            // With no listeners the event invokes nothing, but the log line still runs.
            ExecuteQuestOnEventTriggered?.Invoke();

            //! LOG
            Debug.Log("Triggering event: " + questCurrentEvent.ToString());
        }
    }

    #endregion

    #region Quest NPC CustomEvents enums

    /// <summary>
    /// Event triggered during nightmare planes
    /// </summary>
    public enum QuestCurrentEvent
    {
        None,
        NightmarePlane,
        JoymandaSummonDemons
    }

    #endregion
}
