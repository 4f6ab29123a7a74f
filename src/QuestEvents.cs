/*
 * Forwards Dialogue System conversation callbacks for an NPC to UnityEvents wired in the
 * inspector, passing the conversing actor's Transform as the argument. When a conversation ends,
 * it asks QuestAlertManager whether the NPC's quest is completed. If so, it raises either the
 * add-to-group event or the plain completion event, then resets the manager's conversation quest.
 * The quest name comes from currentNPCQuest when set, otherwise from a QuestStateListener among
 * the children.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;
using System;
using UnityEngine.Events;

[Serializable]
public class MyQuestEvent : UnityEvent<object> { }

public class QuestEvents : MonoBehaviour
{
    public MyNPCQuestsSO.MyNPCQuests currentNPCQuest;
    [Tooltip("If the current quest allows the npc to join the team, we use this callback here.")]
    public MyQuestEvent QuestCompletedAddNPCToGroup;
    [Tooltip("At the end of the conversation we check if the quest is completed.")]
    public MyQuestEvent QuestCompleted;
    public MyQuestEvent ConversationStart;
    public MyQuestEvent ConversationEnd;
    public MyQuestEvent ConversationCancelled;

    public void OnConversationStart(Transform actor)
    {
        if (DebugPrintManager.Instance.enableQuestsDebug)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Quests, "OnConversationStart QuestEvents " + actor.name + ReturnCurrentQuest());
        }
        ConversationStart?.Invoke(actor);
        if (DebugPrintManager.Instance.enableQuestsDebug)
        { 
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Informative, actor.name);
        }
    }

    public void OnConversationEnd(Transform actor)
    {
        
        ConversationEnd?.Invoke(actor);
        if (DebugPrintManager.Instance.enableQuestsDebug)
        { 
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Quests, "OnConversationEnd QuestEvents " + actor.name + ReturnCurrentQuest());
        }
        if (QuestAlertManager.Instance)
        {
            // Checked after the ConversationEnd listeners have run, so quest changes they make
            // count toward completion.
            if (QuestAlertManager.Instance.IsQuestCompleted(ReturnCurrentQuest()))
            {
                if (DebugPrintManager.Instance.enableQuestsDebug)
                {
                    Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Quests, "Quest Complete! QuestEvents " + actor.name + ReturnCurrentQuest());
                }
                // At most one of the two completion events fires; adding the NPC to the team
                // replaces the plain completion event.
                if (currentNPCQuest!= null && currentNPCQuest.IsQuestAddNPCToTeam)
                {
                    QuestCompletedAddNPCToGroup?.Invoke(actor);
                }
                else
                {
                    QuestCompleted?.Invoke(actor);
                }

            }
            // Reset runs whether or not the quest completed, but only when a QuestAlertManager
            // exists.
            QuestAlertManager.Instance.ResetConversationQuestTo();
        }
    }

    public void OnConversationCancelled(Transform actor)
    {
        if (DebugPrintManager.Instance.enableQuestsDebug)
        { 
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Quests, "OnConversationCancelled QuestEvents " + actor.name + ReturnCurrentQuest());
        }
        ConversationCancelled?.Invoke(actor);
    }

    private string ReturnCurrentQuest()
    {
        if (currentNPCQuest != null)
        {
            return currentNPCQuest.questName;
        }

        // Fallback when no quest asset is assigned; returns null if there is no listener, which
        // the debug strings concatenate as empty text.
        var qsl = GetComponentInChildren<QuestStateListener>();
        return qsl == null ? null : qsl.questName;
    }
}
