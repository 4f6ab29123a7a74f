/*
 * Builds a fresh scene of the quest, player, inventory and alert managers with a Dialogue System
 * database, then drives quest behaviour through Lua strings and QuestManager calls and checks the
 * inventories, listener runs and quest states that result. Every test calls Scene first: it resets
 * the host and makes the managers that Member, the Lua functions and the quest calls use. Quest
 * builds the database items Scene loads, while Stack and Member put item stacks into the team
 * through PlayerManager.Instance.
 */
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Quest rules as conversations reach them: the Lua functions QuestLuaController registers,
    /// quest events heard by QuestNPCCustomEvents, and QuestManager's quest state changes.
    /// </summary>
    public class QuestTests
    {
        /// <summary>A scene with the quest managers and a dialogue database holding the given quests.</summary>
        static QuestManager Scene(params Item[] quests)
        {
            // Reset comes before any Make, so each test starts from the host's reset state and not
            // from the previous test's managers.
            TestHost.Reset();
            TestHost.Make<DebugPrintManager>();
            TestHost.Make<PlayerManager>();
            TestHost.Make<InventoryManager>();
            TestHost.Make<QuestAlertManager>();
            var database = ScriptableObject.CreateInstance<DialogueDatabase>();
            database.items.AddRange(quests);
            var dialogue = new GameObject("Dialogue Manager");
            // Unity calls Awake only when the object becomes active, so initialDatabase is already
            // set when the controller starts and it loads the given quests rather than none.
            dialogue.SetActive(false);
            dialogue.AddComponent<DialogueSystemController>().initialDatabase = database;
            dialogue.SetActive(true);
            var manager = TestHost.Make<QuestManager>();
            // The controller sits on the QuestManager's object and makes the Lua functions called
            // below available to Lua.Run and Lua.IsTrue.
            manager.gameObject.AddComponent<QuestLuaController>();
            return manager;
        }

        /// <summary>
        /// Fields are named the way the quest log reads them, with entries numbered from 1. For
        /// example, Quest("Halfway", "active", "success", "active") gives State active, Entry Count
        /// 2, Entry 1 State success and Entry 2 State active.
        /// </summary>
        static Item Quest(string name, string state, params string[] entryStates)
        {
            var quest = new Item { Name = name };
            quest.fields.Add(new Field("State", state));
            quest.fields.Add(new Field("Entry Count", entryStates.Length.ToString(), FieldType.Number));
            for (int i = 0; i < entryStates.Length; i++)
            {
                quest.fields.Add(new Field("Entry " + (i + 1) + " State", entryStates[i]));
            }
            return quest;
        }

        static InventoryManager.Item Stack(string name, int count)
        {
            return new InventoryManager.Item { resourcesItem = new ResourcesItem { itemName = name, currentStackable = count } };
        }

        /// <summary>
        /// Each member gets a new Guid id, so two members never share one. PlayerManager must
        /// already exist, so Scene has to run first.
        /// </summary>
        static PlayerManager.Player Member(params InventoryManager.Item[] items)
        {
            var player = new PlayerManager.Player { _Id = System.Guid.NewGuid().ToString() };
            player.inventory.AddRange(items);
            PlayerManager.Instance.AddCharacterToGroup(player);
            return player;
        }

        [Fact]
        public void TakeConversationItems_FromLua_TakesEachAmountAcrossTheTeamStacks()
        {
            Scene();
            var first = Member(Stack("LibraryInk", 2), Stack("Torch", 1));
            var second = Member(Stack("LibraryInk", 4), Stack("MummyBandages", 5));

            // Worked case: LibraryInk needs 3, so it empties the first member's stack of 2 and
            // takes 1 from the second's 4, leaving 3. MummyBandages takes the whole stack of 5.
            // Emptied stacks leave the inventory, which is why only Torch and one LibraryInk stack
            // remain.
            Lua.Run("TakeConversationItems(\"LibraryInk,MummyBandages\", \"3,5\")");

            Assert.Equal(new[] { "Torch" }, first.inventory.ConvertAll(x => x.resourcesItem.itemName));
            Assert.Single(second.inventory);
            Assert.Equal("LibraryInk", second.inventory[0].resourcesItem.itemName);
            Assert.Equal(3, second.inventory[0].resourcesItem.currentStackable);
        }

        [Fact]
        public void TriggerQuestEvent_FromLua_RunsOnlyTheListenerMatchingQuestNpcAndEvent()
        {
            Scene();
            var runs = new Dictionary<string, int>();
            // Each listener counts its own runs under its label, so the final dictionary shows
            // exactly which ones fired.
            void Listener(string label, string quest, string npc, QuestNPCCustomEvents.QuestCurrentEvent currentEvent)
            {
                var listener = TestHost.Make<QuestNPCCustomEvents>(label);
                listener.questName = quest;
                listener.requiredNpc = npc;
                listener.questCurrentEvent = currentEvent;
                listener.ExecuteQuestOnEventTriggered = new UnityEvent();
                runs[label] = 0;
                listener.ExecuteQuestOnEventTriggered.AddListener(() => runs[label]++);
            }
            Listener("match", "Summoning", "Joymanda", QuestNPCCustomEvents.QuestCurrentEvent.JoymandaSummonDemons);
            // Each of the three listeners differs from "match" in exactly one of NPC, event or
            // quest, so one counter above 0 shows that all three must match.
            Listener("otherNpc", "Summoning", "Aldric", QuestNPCCustomEvents.QuestCurrentEvent.JoymandaSummonDemons);
            Listener("otherEvent", "Summoning", "Joymanda", QuestNPCCustomEvents.QuestCurrentEvent.NightmarePlane);
            Listener("otherQuest", "Nightmares", "Joymanda", QuestNPCCustomEvents.QuestCurrentEvent.JoymandaSummonDemons);

            Lua.Run("TriggerQuestEvent(\"Summoning\", \"Joymanda\", \"JoymandaSummonDemons\")");

            Assert.Equal(new Dictionary<string, int> { ["match"] = 1, ["otherNpc"] = 0, ["otherEvent"] = 0, ["otherQuest"] = 0 }, runs);
        }

        [Fact]
        public void AreAllQuestEntriesSuccess_FromLua_TrueOnlyWhenEveryEntryIsFinished()
        {
            // Finished counts failure as a finished entry. Halfway still has an active entry,
            // NotStarted has an unassigned one, and NoEntries has an entry count of 0.
            Scene(Quest("Finished", "active", "success", "failure"),
                Quest("Halfway", "active", "success", "active"),
                Quest("NotStarted", "active", "unassigned"),
                Quest("NoEntries", "active"));

            Assert.True(Lua.IsTrue("AreAllQuestEntriesSuccess(\"Finished\")"));
            Assert.False(Lua.IsTrue("AreAllQuestEntriesSuccess(\"Halfway\")"));
            Assert.False(Lua.IsTrue("AreAllQuestEntriesSuccess(\"NotStarted\")"));
            Assert.False(Lua.IsTrue("AreAllQuestEntriesSuccess(\"NoEntries\")"));
            // A quest missing from the database gives false, not an error.
            Assert.False(Lua.IsTrue("AreAllQuestEntriesSuccess(\"Unknown\")"));

            // The entry index is 1-based, so 2 is the entry stored as "Entry 2 State". With it set
            // to success, every entry of Halfway is finished.
            QuestLog.SetQuestEntryState("Halfway", 2, QuestState.Success);
            Assert.True(Lua.IsTrue("AreAllQuestEntriesSuccess(\"Halfway\")"));
        }

        [Fact]
        public void StartQuestFromTrigger_ActivatesOnlyUnassignedOrGrantableQuests_AndCompletionSucceeds()
        {
            var manager = Scene(Quest("New", "unassigned"), Quest("Offer", "grantable"), Quest("Done", "success"), Quest("Lost", "failure"));

            foreach (string quest in new[] { "New", "Offer", "Done", "Lost" })
            {
                // Only unassigned and grantable quests change: Done and Lost keep their success
                // and failure states.
                manager.StartQuestFromItemOrTrigger(null, quest);
            }

            Assert.Equal(QuestState.Active, QuestLog.GetQuestState("New"));
            Assert.Equal(QuestState.Active, QuestLog.GetQuestState("Offer"));
            Assert.Equal(QuestState.Success, QuestLog.GetQuestState("Done"));
            Assert.Equal(QuestState.Failure, QuestLog.GetQuestState("Lost"));
            Assert.True(QuestAlertManager.Instance.questAlertProperties["New"].isStartPlayed);

            // Completion moves the quest to success and marks its success alert as played, just as
            // starting marked its start alert.
            manager.SetQuestCompleted("New");
            Assert.Equal(QuestState.Success, QuestLog.GetQuestState("New"));
            Assert.True(QuestAlertManager.Instance.questAlertProperties["New"].isSuccessPlayed);
        }
    }
}
