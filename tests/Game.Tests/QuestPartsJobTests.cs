using System;
using System.Linq;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The quest log's rows, rewards and tabs, a quest's item used in the world, the hideout network's list and the
    /// New Game+ trophies, each from the player's entry on the game the start builds.
    /// </summary>
    public class QuestPartsJobTests : IDisposable
    {
        public QuestPartsJobTests()
        {
            TestHost.Boot();
        }

        public void Dispose()
        {
            TestHost.Reset();
        }

        // The player clicks the NPC (above the portraits drawn over its feet) and, once its line is shown, the answer;
        // then the conversation ends.
        static void Answer(Component npc, string text)
        {
            GameHost.ClickAt(npc.transform.position + Vector3.up);
            PuzzleQuestJobTests.Answer(TestHost.Find<StandardDialogueUI>(), text);
            Assert.True(GameHost.RunUntil(() => !DialogueManager.isConversationActive, 600));
        }

        // The quest log's rows (L), by quest, with the heading each shows.
        static string[] LogRows()
        {
            return UnityEngine.Object.FindObjectsByType<QuestSetCurrent>(FindObjectsSortMode.None).Select(q => q.name + ": " + q.GetComponentInChildren<TextMeshProUGUI>().text).ToArray();
        }

        [Fact]
        public void AClickOnAQuestInTheLogShowsItsRewards()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            QuestNPCController joymanda = TestHost.Find<QuestNPCController>();
            Assert.True(GameHost.RunUntil(() => QuestLog.GetQuestState("FindTheKey") == QuestState.Offered, 300));
            // Her chat highlight shows while she offers her quest.
            Assert.True(joymanda.transform.Cast<Transform>().Single(t => t.name == "ChatHighlight").gameObject.activeSelf);
            Answer(joymanda, "I will find it.");

            GameHost.PressKey(KeyCode.L);
            Assert.Equal(new[] { "FindTheKey: The lost key" }, LogRows());
            QuestDisplayReward rewards = TestHost.Find<QuestDisplayReward>();
            Assert.Equal(0f, rewards.GetComponent<CanvasGroup>().alpha);
            GameHost.PointerClick(TestHost.Find<QuestSetCurrent>().gameObject);
            PlayerLoop.RunFrame();

            // The window shows the quest, its first entry by its details.
            Assert.Equal(new[] { "The lost key", "Joymanda lost the key to the old cells.", "Search the old cells, past the guard wards.\nFind the key." }, Details());
            Assert.Equal(1f, rewards.GetComponent<CanvasGroup>().alpha);
            QuestReward reward = rewards.GetComponentsInChildren<QuestReward>().Single();
            Assert.Equal("IronKey: Iron key", reward.name + ": " + reward.GetComponentInChildren<TextMeshProUGUI>().text);
            // Each drawn apart, one below the other: the heading, the description, the entries, the reward.
            StandardUIQuestLogWindow window = TestHost.Find<StandardUIQuestLogWindow>();
            Component[] shown = { window.questHeadingText, window.questDescriptionText, window.questEntriesText, reward };
            Assert.All(shown.Skip(1).Zip(shown), pair => Assert.True(Corner(pair.First, 1).y <= Corner(pair.Second, 0).y, pair.First.name + " drawn over " + pair.Second.name));
            Image icon = reward.GetComponentInChildren<Image>();
            Assert.NotNull(icon?.sprite);
            Assert.Same(ResourceManager.Instance.GetSprite("IronKey"), icon.sprite);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The quest log window's details: the selected quest's heading, description and entries.
        static string[] Details()
        {
            StandardUIQuestLogWindow window = TestHost.Find<StandardUIQuestLogWindow>();
            return new[] { window.questHeadingText.text, window.questDescriptionText.text, window.questEntriesText.text };
        }

        // A corner of a UI object's rectangle on the screen (0 bottom left, 1 top left), where the raycast finds it.
        static Vector3 Corner(Component ui, int corner)
        {
            var corners = new Vector3[4];
            ((RectTransform)ui.transform).GetWorldCorners(corners);
            return corners[corner];
        }

        [Fact]
        public void TheCompletedTabListsAFinishedQuest()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            GameHost.PressKey(KeyCode.L);
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "CompletedQuestsPanelTab")));
            Assert.Empty(LogRows());
            GameHost.PressKey(KeyCode.L);

            // A companion's quest is done once she joins the party.
            NPCReturnGroup joymanda = GameHost.BuildStoryRecruit("Joymanda", "JoymandaJoins", new Vector3(6, 0, 1));
            GameHost.Wait(2.5f);
            Answer(joymanda, "Join us.");
            GameHost.PressKey(KeyCode.L);

            Assert.Equal(new[] { "JoymandaJoins: Joymanda joins" }, LogRows());
            Assert.Equal(QuestManager.QuestPanels.CompletedQuestsPanel, QuestManager.Instance.CurrentOpenedQuestPanel);
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "ActiveQuestsPanelTab")));
            Assert.Empty(LogRows());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AQuestItemUsedInItsVolumeCompletesItsQuest()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            CustomMouseEvents sign = GameHost.BuildSign("AltarChalice", new Vector3(4.5f, 0.5f, 4), "BronzeChalice");
            QuestItemIsUsed place = GameHost.BuildQuestItemPlace(new Vector3(0, 0, 3), "BronzeChalice", ResourcesEnum.QuestType.ChaliceBronze);
            GameHost.ClickAt(sign.transform.position);
            Assert.True(GameHost.RunUntil(() => QuestLog.GetQuestState("BronzeChalice") == QuestState.Active, 300));

            // The chalice lies before the party: the player picks it up and puts it in a hand.
            LootSpawn.SpawnItem(new ResourcesEnum.LootableItems { questType = ResourcesEnum.QuestType.ChaliceBronze }, new Vector3(4.5f, 0.5f, 3), out _);
            LootRandomInstantiate chalice = UnityEngine.Object.FindAnyObjectByType<LootRandomInstantiate>();
            ItemJobTests.ClickOn(chalice);
            Assert.Equal("ChaliceBronze", DragHandler.ItemBeingDragged.name);
            ItemJobTests.ClickHand(true, PointerEventData.InputButton.Left);

            // The party steps back into the altar's place and uses the chalice there: after the flash it lies on the altar.
            WorldJobTests.Step(KeyCode.S);
            ItemJobTests.ClickHand(true, PointerEventData.InputButton.Right);
            Assert.True(GameHost.RunUntil(() => !PlayerManager.Instance.ReturnCharacterPlayer().inventory.Any(i => i.resourcesItem.itemName == "ChaliceBronze"), 600));

            Assert.Equal(QuestState.Success, QuestLog.GetQuestEntryState("BronzeChalice", 1));
            Assert.True(PuzzleQuestJobTests.IsOpen("DoorQuest"));
            // Its step done, the quest is complete and gives its reward.
            Assert.Equal(QuestState.Success, QuestLog.GetQuestState("BronzeChalice"));
            Assert.True(GameHost.RunUntil(() => PlayerManager.Instance.ReturnCharacterPlayer().inventory.Any(i => i.resourcesItem.itemName == "MinorPotionHealing"), 600));
            // The emptied hand holds nothing: a click on it takes nothing onto the mouse.
            ItemJobTests.ClickHand(true, PointerEventData.InputButton.Left);
            Assert.Null(DragHandler.ItemBeingDragged);
            // The quest log's Completed tab shows it with its description.
            GameHost.PressKey(KeyCode.L);
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "CompletedQuestsPanelTab")));
            GameHost.PointerClick(TestHost.Find<QuestSetCurrent>(q => q.name == "BronzeChalice").gameObject);
            Assert.Equal(new[] { "The bronze chalice", "The chalice belongs on the altar.", "Lay the chalice on the altar." }, Details());
            GameHost.PressKey(KeyCode.L);

            // The level scene holds the place: the load builds it again with PrisonCells; the quest done, its passage stays open.
            GameHost.PressKey(KeyCode.F5);
            UnityAction<Scene, LoadSceneMode> rebuild = (scene, mode) => { if (scene.name == "PrisonCells") place = GameHost.BuildQuestItemPlace(new Vector3(0, 0, 3), "BronzeChalice", ResourcesEnum.QuestType.ChaliceBronze); };
            SceneManager.sceneLoaded += rebuild;
            GameHost.PressKey(KeyCode.F9);
            Assert.True(GameHost.WaitForLevel());
            SceneManager.sceneLoaded -= rebuild;
            GameHost.RunUntil(() => false, 10);
            Assert.True(PuzzleQuestJobTests.IsOpen("DoorQuest"));
            Assert.False(place.transform.parent.GetComponentInChildren<CreatureTilesWeight>(true).gameObject.activeSelf);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AQuestPlaceOpenedByAClickIgnoresAnItemUsedInItsVolume()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            CustomMouseEvents sign = GameHost.BuildSign("AltarChalice", new Vector3(4.5f, 0.5f, 4), "BronzeChalice");
            QuestItemIsUsed place = GameHost.BuildQuestItemPlace(new Vector3(4, 0, 3), "BronzeChalice", ResourcesEnum.QuestType.ChaliceBronze, true);
            GameHost.ClickAt(sign.transform.position);
            Assert.True(GameHost.RunUntil(() => QuestLog.GetQuestState("BronzeChalice") == QuestState.Active, 300));

            // The chalice used in the place's volume does nothing there; a click on its altar opens the door.
            TestHost.Carry("ChaliceBronze");
            ItemJobTests.ClickHand(GameHost.PutInHand("ChaliceBronze", true).isRightHandSlot, PointerEventData.InputButton.Right);
            GameHost.Wait(3);
            Assert.False(PuzzleQuestJobTests.IsOpen("DoorQuest"));
            Assert.Contains(PlayerManager.Instance.ReturnCharacterPlayer().inventory, i => i.resourcesItem.itemName == "ChaliceBronze");
            GameHost.ClickAt(place.transform.position + Vector3.up * 0.5f);
            Assert.True(GameHost.RunUntil(() => PuzzleQuestJobTests.IsOpen("DoorQuest"), 600));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The bank's hideout list (B): its network's name, then each hideout's line and whether its found mark shows.
        static string[] HideoutList()
        {
            UIHideoutInstantiate list = TestHost.Find<UIHideoutInstantiate>();
            Assert.True(GameHost.RunUntil(() => list.GetComponentsInChildren<UIHideoutLocationReferences>().Any(), 10));
            return list.GetComponentsInChildren<UIHideoutNetworkReferences>().Select(n => n.GetComponentInChildren<TextMeshProUGUI>().text)
                .Concat(list.GetComponentsInChildren<UIHideoutLocationReferences>().Select(l => l.GetComponentInChildren<TextMeshProUGUI>().text + (l.transform.Cast<Transform>().Single(m => m.name == "Found").gameObject.activeSelf ? " (found)" : ""))).ToArray();
        }

        [Fact]
        public void AHideoutFoundIsListedAsFoundAlsoAfterAQuickLoad()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            BankHideout door = GameHost.BuildHideoutDoor(GameHost.LevelRoot(LevelManager.AllLevels.PrisonCells), new Vector3(4.5f, 0, 3), "HideoutPrisonCells01", new Vector3(6, 0, 3), new Vector3(3, 0, 3));
            GameHost.PressKey(KeyCode.B);
            Assert.Equal(new[] { "The Castle", "The cells' hideout" }, HideoutList());
            GameHost.PressKey(KeyCode.B);

            GameHost.ClickAt(door.transform.position);
            Assert.True(GameHost.RunUntil(() => HideoutManager.Instance.ReturnIfHideoutAlreadyActivated("HideoutPrisonCells01"), 2000));
            GameHost.PressKey(KeyCode.B);

            Assert.Equal(new[] { "The Castle", "The cells' hideout (found)" }, HideoutList());

            // Quick-saved and loaded, the list built anew reads the loaded hideout found at its first opening.
            GameHost.PressKey(KeyCode.B);
            GameHost.PressKey(KeyCode.F5);
            GameHost.PressKey(KeyCode.F9);
            Assert.True(GameHost.WaitForLevel());
            GameHost.PressKey(KeyCode.B);
            Assert.Equal(new[] { "The Castle", "The cells' hideout (found)" }, HideoutList());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ASecondCycleSaveShowsItsTrophyOnTheMenu()
        {
            Assert.Empty(TestHost.Find<NewGamePlusTrophy>().transform.Cast<Transform>());
            Assert.True(GameHost.NewGame("Maelis"));
            // Saves are ordered by the second they were played at: the player plays on, then the end of the game saves
            // its New Game+ and returns to the menu.
            System.Threading.Thread.Sleep(1100);
            PlayerEndGame.Instance.StartEndGame();
            Assert.True(GameHost.RunUntil(() => UIMainMenu.Instance != null && LevelManager.Instance.IsMainMenuAvailable, 20000, true));

            Assert.Equal(1, SaveGameManager.Instance.ReturnLastSaveGamePlayed()[0].currentNewGamePlusValue);
            Assert.Equal(new[] { "BossFightTrophy(Clone)" }, TestHost.Find<NewGamePlusTrophy>().transform.Cast<Transform>().Select(t => t.name));
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
