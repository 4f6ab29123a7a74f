using PixelCrushers;
using PixelCrushers.DialogueSystem;
using UnityEngine;

/// <summary>
/// Registers the quest functions that conversations and quest conditions call through Lua: taking
/// items from the team, announcing a quest event to the QuestNPCCustomEvents listening for it, and
/// telling whether all of a quest's entries succeeded.
/// </summary>
public class QuestLuaController : MonoBehaviour
{
    public delegate void OnQuestEventIsTriggered(string questName, string requiredNpc, string currentEvent);
    public static event OnQuestEventIsTriggered QuestEventIsTriggered;

    private void OnEnable()
    {
        // As in BarkLuaController, the lambdas only pick the method; their arguments are never
        // evaluated.
        Lua.RegisterFunction("TakeConversationItems", this, SymbolExtensions.GetMethodInfo(() => TakeConversationItems(string.Empty, string.Empty)));
        Lua.RegisterFunction("TriggerQuestEvent", this, SymbolExtensions.GetMethodInfo(() => TriggerQuestEvent(string.Empty, string.Empty, string.Empty)));
        Lua.RegisterFunction("AreAllQuestEntriesSuccess", this, SymbolExtensions.GetMethodInfo(() => AreAllQuestEntriesSuccess(string.Empty)));
    }

    private void OnDisable()
    {
        Lua.UnregisterFunction("TakeConversationItems");
        Lua.UnregisterFunction("TriggerQuestEvent");
        Lua.UnregisterFunction("AreAllQuestEntriesSuccess");
    }

    /// <summary>
    /// Takes each listed item from the team. Names and amounts are comma separated and paired by
    /// position, so "LibraryInk,MummyBandages" with "3,5" takes 3 ink and 5 bandages. A missing or
    /// unreadable amount takes one.
    /// </summary>
    public void TakeConversationItems(string itemNames, string amounts)
    {
        string[] names = itemNames.Split(',');
        string[] counts = amounts.Split(',');

        for (int i = 0; i < names.Length; i++)
        {
            int amount = 1;
            if (i < counts.Length && int.TryParse(counts[i].Trim(), out int parsedAmount))
            {
                amount = parsedAmount;
            }

            QuestManager.Instance.TakeItemFromConversation(names[i].Trim(), amount);
        }
    }

    /// <summary>
    /// Tells every listener that the conversation reached this quest event for this NPC.
    /// </summary>
    public void TriggerQuestEvent(string questName, string requiredNpc, string currentEvent)
    {
        QuestEventIsTriggered?.Invoke(questName, requiredNpc, currentEvent);
    }

    /// <summary>
    /// The quest indicators' condition (QuestNPCController.questLuaStringToUpdateIcon): true once
    /// every entry of the quest has succeeded.
    /// </summary>
    public bool AreAllQuestEntriesSuccess(string questName)
    {
        return QuestManager.Instance.ReturnQuestEntriesCompletedStatus(questName);
    }
}
