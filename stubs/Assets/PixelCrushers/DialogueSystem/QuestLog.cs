// Stand-in for the Dialogue System's quest log (PixelCrushers.DialogueSystem.QuestLog and QuestState): quests are
// entries of the Lua Item table; their state is the "State" field, entries are "Entry N" / "Entry N State" with
// "Entry Count", the title is "Title" (else the quest name) and descriptions "Description", "Success Description"
// and "Failure Description". Localized variants carry the language code after the field name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    [Flags]
    public enum QuestState
    {
        Unassigned = 1,
        Active = 2,
        Success = 4,
        Failure = 8,
        Grantable = 16,
        Offered = 32
    }

    public static class QuestLog
    {
        private const string StateField = "State";

        public static QuestState GetQuestState(string questName)
        {
            return Parse(DialogueLua.GetQuestField(questName, StateField).asString);
        }

        public static void SetQuestState(string questName, QuestState state)
        {
            DialogueLua.SetQuestField(questName, StateField, ToText(state));
            DialogueManager.RefreshQuestDisplays(questName);
        }

        public static void SetQuestState(string questName, string state)
        {
            SetQuestState(questName, Parse(state));
        }

        public static bool IsQuestSuccessful(string questName)
        {
            return GetQuestState(questName) == QuestState.Success;
        }

        /// <summary>Names of the quests whose state is one of the given flags, in database order.</summary>
        public static string[] GetAllQuests(QuestState flags)
        {
            return DialogueLua.items.Keys.Where(quest => (GetQuestState(quest) & flags) != 0).ToArray();
        }

        /// <summary>The quest's title, or an empty string for a quest the log does not hold.</summary>
        public static string GetQuestTitle(string questName)
        {
            if (!DialogueLua.QuestExists(questName)) return string.Empty;
            string title = DialogueLua.GetLocalizedQuestField(questName, "Title").asString;
            return string.IsNullOrEmpty(title) ? questName : title;
        }

        public static string GetQuestDescription(string questName, QuestState state)
        {
            string field = state == QuestState.Success ? "Success Description" : state == QuestState.Failure ? "Failure Description" : "Description";
            string description = DialogueLua.GetLocalizedQuestField(questName, field).asString;
            return string.IsNullOrEmpty(description) ? DialogueLua.GetLocalizedQuestField(questName, "Description").asString : description;
        }

        public static int GetQuestEntryCount(string questName)
        {
            return DialogueLua.GetQuestField(questName, "Entry Count").asInt;
        }

        /// <summary>Text of entry entryNumber, counted from 1.</summary>
        public static string GetQuestEntry(string questName, int entryNumber)
        {
            return DialogueLua.GetLocalizedQuestField(questName, "Entry " + entryNumber).asString;
        }

        public static QuestState GetQuestEntryState(string questName, int entryNumber)
        {
            return Parse(DialogueLua.GetQuestField(questName, "Entry " + entryNumber + " State").asString);
        }

        public static void SetQuestEntryState(string questName, int entryNumber, QuestState state)
        {
            DialogueLua.SetQuestField(questName, "Entry " + entryNumber + " State", ToText(state));
            DialogueManager.RefreshQuestDisplays(questName);
        }

        public static void SetQuestEntryState(string questName, int entryNumber, string state)
        {
            SetQuestEntryState(questName, entryNumber, Parse(state));
        }

        /// <summary>A state name in any letter case; no or an unknown name reads as Unassigned.</summary>
        private static QuestState Parse(string state)
        {
            if (Enum.TryParse(state, true, out QuestState value) && Enum.IsDefined(typeof(QuestState), value)) return value;
            if (!string.IsNullOrEmpty(state)) Debug.LogWarning("Unknown quest state '" + state + "'");
            return QuestState.Unassigned;
        }

        private static string ToText(QuestState state)
        {
            return state.ToString().ToLowerInvariant();
        }
    }
}
