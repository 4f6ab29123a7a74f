/*
 * Exercises the game's start, menu, save and load flows end to end by driving simulated input and
 * frames through GameHost and PlayerLoop, then checking scenes, the party, save headers, files on
 * disk and the exceptions the player loop caught. The constructor boots a fresh start to the main
 * menu for every test, and Dispose resets the shared static state afterwards. Most tests first
 * make a character with GameHost.NewGame, which writes the start save, and build later saves,
 * loads and menu trips on that. Handlers on the static LevelManager and SaveGameManager events are
 * added inside each test and removed in a finally block. Small helpers find buttons, read party
 * names out of a save and open or close the in-game options.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// From the main menu into the game and back, on the scenes the start builds (GameHost): loading a
    /// level, the menu, a new game through the creator, loading, saving, pausing, quitting and the
    /// cinematics, each from the entry the player uses.
    /// </summary>
    public class StartSaveTests : IDisposable
    {
        /// <summary>
        /// Root folder the boot returns; the intro test reloads BaseLevel from this same folder.
        /// </summary>
        readonly string folder;
        /// <summary>
        /// Save folder path, made by plain string concatenation, so file names such as
        /// "quicksave.sav" are appended straight onto this prefix.
        /// </summary>
        readonly string saves;

        // Each test boots the start afresh (the intro counts as seen) to the main menu.
        public StartSaveTests()
        {
            // xUnit makes a new instance for every test, so this boot runs once per test.
            folder = TestHost.Boot();
            saves = folder + PathsList.saveGameFolder;
        }

        // SaveGameManager keeps the save headers in statics that its Awake only adds to.
        public void Dispose()
        {
            // xUnit calls Dispose after every test, pass or fail, so each test's boot is paired
            // with a reset before the next one.
            TestHost.Reset();
        }

        /// <summary>
        /// Finds the first component of type T that the predicate accepts, then returns the Button
        /// on that same GameObject, which is what GameHost.Click takes.
        /// </summary>
        static Button ButtonOf<T>(Func<T, bool> match = null) where T : Component
        {
            return TestHost.Find(match).GetComponent<Button>();
        }

        /// <summary>
        /// Reads a save's header back from disk by name and returns the names of the characters
        /// marked as in the team, in the order the save lists them; callers compare the result as
        /// an ordered array.
        /// </summary>
        static string[] TeamIn(string saveFile)
        {
            SaveGameManager.Instance.ReturnSaveGameInfo(saveFile, out List<PlayerManager.Player> players);
            // Characters that are stored but not in the team are filtered out here, so a save that
            // keeps someone outside the party still reads as the team only.
            return players.Where(p => p.attributes.isInTeam).Select(p => p.attributes.name).ToArray();
        }

        // The in-game options, opened and closed as the player does (O opens them, Escape closes them, through
        // UIMainWindow).
        static GameObject Options(bool open)
        {
            GameObject options = UIMainWindow.instance.option;
            // A key is pressed only when the panel is not already in the wanted state, so
            // Options(true) on an open panel does nothing; pressing O on an open panel, or Escape
            // on a closed one, would send an extra key.
            if (options.activeSelf != open) GameHost.PressKey(open ? KeyCode.O : KeyCode.Escape);
            return options;
        }

        [Fact]
        public void LoadingTheLevelGroupWaitsForAKeyThenPlacesThePartyAtTheSpawnPoint()
        {
            // Records the order in which the three level events fire, asserted after the handlers
            // are removed.
            List<string> events = new List<string>();
            // The handlers are kept in locals so the exact same delegate instances can be removed
            // in the finally block; these events are static and would otherwise outlive the test.
            LevelManager.StartLoadLevel ready = () => events.Add("ready");
            LevelManager.OnLevelLoaded loaded = () => events.Add("loaded");
            LevelManager.OnLevelsWillBeUnloaded unloading = levels => events.Add("unload " + string.Join(",", levels));
            LevelManager.LevelIsReadyToLoad += ready;
            LevelManager.LevelIsLoaded += loaded;
            LevelManager.LevelsWillBeUnloaded += unloading;
            // A level is entered with its party, as a new game or a save makes it (the skills panel lists its traits once it
            // warms up; the nightmare of a level 1 party is the easy one).
            PlayerManager.Instance.SetCurrentSelectedCharacter(PlayerManager.Instance.CreateRandomCharacter("Maelis", true, true, isCharacterPlayer: true));
            try
            {
                // Asks for PrisonCells to be loaded additively in place of MainMenu; the asserts
                // below show the menu scene is unloaded between "ready" and "loaded".
                LevelManager.Instance.UpdateLevelsInGame(LevelManager.AllLevels.PrisonCells, LoadSceneMode.Additive, LevelManager.AllLevels.MainMenu, false, true, false);
                GameHost.RunUntil(() => events.Contains("loaded"));
                // The condition never holds, so this just runs frames up to the given limit, to
                // show the level stays held, time frozen and not ready, until the key.
                GameHost.RunUntil(() => false, 300);
                Assert.Equal(0f, Time.timeScale);
                Assert.False(LevelManager.Instance.IsLevelReady);

                // WaitForLevel must report success before the party placement below is checked.
                Assert.True(GameHost.WaitForLevel());
            }
            finally
            {
                LevelManager.LevelIsReadyToLoad -= ready;
                LevelManager.LevelIsLoaded -= loaded;
                LevelManager.LevelsWillBeUnloaded -= unloading;
            }

            // Handlers were removed in finally, so only events from this load are in the list, in
            // firing order.
            Assert.Equal(new[] { "ready", "unload MainMenu", "loaded" }, events);
            Assert.Equal(new[] { "BaseLevel", "PrisonCells", "GuardWards", "PrisonCave", "Nightmare_Easy" }, TestHost.LoadedScenes());
            // Single throws unless the scene has exactly one root object, so this also checks the
            // sub-level's layout; GuardWards' root is active while PrisonCave's stays inactive.
            Assert.True(SceneManager.GetSceneByName("GuardWards").GetRootGameObjects().Single().activeSelf);
            Assert.False(SceneManager.GetSceneByName("PrisonCave").GetRootGameObjects().Single().activeSelf);
            LoadingScreen loading = TestHost.Find<LoadingScreen>();
            Assert.Equal("Prison Cells", GameHost.Get<TextMeshProUGUI>(loading, "titleTextMesh").text);
            Assert.Equal("The cells beneath the castle.", GameHost.Get<TextMeshProUGUI>(loading, "levelDescriptionTextMesh").text);
            Assert.Equal(new Vector3(3, 0, 3), PlayerMovement.Instance.transform.position);
            // The third argument is a count of decimal places, so the yaw must round to 90.000.
            Assert.Equal(90f, PlayerMovement.Instance.transform.eulerAngles.y, 3);
            Assert.Equal(LevelManager.AllLevels.PrisonCells, ScenesManager.Instance.ReturnPlayerCurrentLevel());
            Assert.Equal(1f, Time.timeScale);
            // A load that threw inside the player loop would be recorded here, not raised in the
            // test.
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ALevelWithNoSpawnPointThrowsNoStartingPointFound()
        {
            // Same call as the level-loading test but for CastleForest, a level with no spawn
            // point.
            LevelManager.Instance.UpdateLevelsInGame(LevelManager.AllLevels.CastleForest, LoadSceneMode.Additive, LevelManager.AllLevels.MainMenu, false, true, false);
            // Runs until the player loop records a failure rather than waiting for a load that
            // never completes.
            GameHost.RunUntil(() => PlayerLoop.Exceptions.Count > 0);

            // Single requires exactly one caught exception, and IsType requires this exact type,
            // not a subclass.
            Assert.Equal("No starting point found!", Assert.IsType<MissingReferenceException>(Assert.Single(PlayerLoop.Exceptions)).Message);
            // The failed placement leaves the level not ready.
            Assert.False(LevelManager.Instance.IsLevelReady);
        }

        [Fact]
        public void TheMenuPropsAndEscapeOpenAndCloseTheMenuPanels()
        {
            // GameHost.Get reads a named field of the menu, so these names must match the fields
            // of UIMainMenu.
            GameObject options = GameHost.Get<GameObject>(UIMainMenu.Instance, "options");
            GameObject settings = GameHost.Get<GameObject>(UIMainMenu.Instance, "settings");
            GameObject saveGames = GameHost.Get<GameObject>(UIMainMenu.Instance, "saveGames");
            GameObject background = GameHost.Get<GameObject>(UIMainMenu.Instance, "background");
            Assert.False(options.activeSelf || settings.activeSelf);
            // The fire camp's rest button, which only a camp shows, takes no click on the menu.
            Assert.False(GameHost.Click(TestHost.Find<UIFireCampButtons>().GetComponent<Button>()));

            GameHost.ClickMenuProp(UIMainMenuSelector.MenuType.Options);
            Assert.True(options.activeSelf && background.activeSelf);
            GameHost.PressKey(KeyCode.Escape);
            // Escape closes both the options and the darkened background behind them.
            Assert.False(options.activeSelf || background.activeSelf);
            GameHost.PressKey(KeyCode.Escape);
            // A second Escape on the closed menu opens the options again.
            Assert.True(options.activeSelf);

            // With no save, the options offer no Load (and no New Game: the menu already shows the creation's).
            Assert.False(TestHost.Find<Button>(b => b.name == "Load").gameObject.activeSelf || TestHost.Find<Button>(b => b.name == "NewGame").gameObject.activeSelf);
            GameHost.ClickMenuProp(UIMainMenuSelector.MenuType.GameSettings);
            Assert.True(settings.activeSelf);

            // With no save, Resume loads nothing.
            GameHost.ClickMenuProp(UIMainMenuSelector.MenuType.ResumeGame);
            // Resume with no save leaves the menu available, i.e. no level load started.
            Assert.True(LevelManager.Instance.IsMainMenuAvailable);

            GameHost.ClickMenuProp(UIMainMenuSelector.MenuType.CreateNewGame);
            // Entering customization takes frames, so the test waits for the flag before looking
            // for the creator's buttons.
            GameHost.RunUntil(() => UIMainMenuNewGame.Instance.IsPlayerInCustomizationMode);
            Assert.True(TestHost.Find<UIButtonsCustomization>().gameObject.activeInHierarchy);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ANewGameFromTheCreatorLoadsPrisonCellsAndWritesTheStartSave()
        {
            Assert.True(GameHost.NewGame("Maelis"));

            PlayerManager.Player maelis = Assert.Single(PlayerManager.Instance.ReturnAllCharacterInTeam());
            // Compares three fields at once as a value tuple, element by element.
            Assert.Equal(("Maelis", Classes.Class.Ranger, true), (maelis.attributes.name, maelis.attributes.playerClass, maelis.attributes.isCharacterPlayer));
            Assert.StartsWith("Sc_Maelis_", maelis.attributes.spriteName);
            // The portrait is written as a .png named after the sprite name, in the save folder.
            Assert.True(File.Exists(saves + maelis.attributes.spriteName + ".png"));
            Assert.DoesNotContain("MainMenu", TestHost.LoadedScenes());
            Assert.Equal(new Vector3(3, 0, 3), PlayerMovement.Instance.transform.position);

            SaveGameManager.SaveGameStats start = Assert.Single(SaveGameManager.CurrentSaveGameStats);
            // The start save is savegame1.sav, described as the level name plus "(Start)".
            Assert.Equal(("savegame1.sav", "Prison Cells (Start)", LevelManager.AllLevels.PrisonCells), (start.saveGameName, start.saveGameDesc, start.currentLevel));
            Assert.Equal(new[] { "Maelis" }, TeamIn("savegame1.sav"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AnEmptyNameKeepsStartGameDisabled()
        {
            // OpenCreator fills the name field with the given text and returns the Start Game
            // button.
            Button startGame = GameHost.OpenCreator("");

            // The button is shown but refuses the click, so the refusal comes from it being off,
            // not hidden.
            Assert.True(startGame.gameObject.activeInHierarchy);
            Assert.False(GameHost.Click(startGame));
            // No character is stored when Start Game is refused.
            Assert.Empty(PlayerManager.Instance.charactersInfo);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void QuickLoadRestoresThePartyAndItsPosition()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            // The quick save is taken before every change below, so F9 has to undo all of them.
            GameHost.PressKey(KeyCode.F5);
            PlayerManager.Player maelis = PlayerManager.Instance.ReturnCharacterPlayer();
            // Item names are copied now, since the inventory list itself may change after the
            // save.
            string[] items = maelis.inventory.Select(i => i.resourcesItem.itemName).ToArray();
            int health = maelis.attributes.currentHealth;
            TestHost.Hurt(10);
            Assert.Equal(health - 10, maelis.attributes.currentHealth);
            PartyJobTests.Recruit("Wynne");
            TestHost.Carry("Torch");
            // One step with A moves the party from (3,0,3) to (3,0,6); the wait lets the move
            // finish before the position is read.
            GameHost.PressKey(KeyCode.A);
            GameHost.RunUntil(() => !PlayerMovement.Instance.IsTeamDoingSomething());
            Assert.Equal(new Vector3(3, 0, 6), PlayerMovement.Instance.transform.position);
            int reloaded = 0;
            // Counts SaveGameIsReloaded firings to prove F9 raised it exactly once.
            SaveGameManager.OnSaveGameIsReloaded count = () => reloaded++;
            SaveGameManager.SaveGameIsReloaded += count;
            try
            {
                GameHost.PressKey(KeyCode.F9);
                Assert.True(GameHost.WaitForLevel());
            }
            finally
            {
                SaveGameManager.SaveGameIsReloaded -= count;
            }

            Assert.Equal(1, reloaded);
            // Single proves the recruited companion is gone, since it joined after the quick save.
            PlayerManager.Player restored = Assert.Single(PlayerManager.Instance.ReturnAllCharacterInTeam());
            Assert.Equal("Maelis", restored.attributes.name);
            Assert.Equal(health, restored.attributes.currentHealth);
            // Compares the item names in order with those read before the damage and the carried
            // torch.
            Assert.Equal(items, restored.inventory.Select(i => i.resourcesItem.itemName));
            // The position is back at the saved (3,0,3), not the moved (3,0,6).
            Assert.Equal(new Vector3(3, 0, 3), PlayerMovement.Instance.transform.position);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ASpiderAliveInTheQuickSaveIsBackAfterF9()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            // A spider is placed in the level at (12,0,3) before the quick save.
            CreatureHP spider = CombatJobTests.Spider(new Vector3(12, 0, 3));
            // The position is captured now, to be compared with the spider the load recreates.
            Vector3 at = spider.transform.position;
            GameHost.PressKey(KeyCode.F5);
            Assert.Contains("Game saved.", TestHost.Messages());

            GameHost.PressKey(KeyCode.F9);
            Assert.True(GameHost.WaitForLevel());

            // After the reload exactly the saved creature is expected; Find picks it up by type.
            CreatureHP loaded = TestHost.Find<CreatureHP>();
            Assert.Equal(("Spider", at), (loaded.name, loaded.transform.position));
            // It must be recreated in the PrisonCells scene, not in BaseLevel or another scene.
            Assert.Equal("PrisonCells", loaded.gameObject.scene.name);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ASlotOfTheLoadListAndResumeOnTheMenuReloadASave()
        {
            // Companions of the NPC catalogue, as a level's recruits name them (the list of characters keeps its length).
            Assert.True(GameHost.NewGame("Maelis"));
            PartyJobTests.Recruit("Vesk");

            // Nine saves (the start save, the oldest by a second of the wall clock, a quick save, seven under a name), then a
            // tenth under a name typed into the new-save popup, each into a new file.
            System.Threading.Thread.Sleep(1100);
            GameHost.PressKey(KeyCode.F5);
            Options(true);
            // The SaveGame button opens the save list; it is kept so it can be clicked again after
            // the loop.
            Button save = ButtonOf<UIButtonSaveGameController>(b => b.startGameMode == UIButtonSaveGameController.StartGame.SaveGame);
            Assert.True(GameHost.Click(save));
            // Runs for i = 2 to 9, eight passes, each writing savegame{i}.sav described as "Save
            // {i}".
            for (int i = 2; i <= 9; i++)
            {
                Assert.True(GameHost.Click(ButtonOf<UIButtonSaveGameController>(b => b.startGameMode == UIButtonSaveGameController.StartGame.CreateNewSave)));
                TypeName("Save " + i);
                Assert.True(GameHost.Click(ButtonOf<UIButtonSaveNewFile>()));
                // Single throws on zero or several matches, so each pass proves one new header
                // with exactly that file name.
                Assert.Equal("Save " + i, SaveGameManager.CurrentSaveGameStats.Single(s => s.saveGameName == $"savegame{i}.sav").saveGameDesc);
            }
            Assert.True(GameHost.Click(save));

            // The start save's slot, the last of the Load list, is brought into its place by the wheel over the list.
            Assert.True(GameHost.Click(ButtonOf<UIButtonSaveGameController>(b => b.startGameMode == UIButtonSaveGameController.StartGame.LoadGame)));
            ScrollRect view = TestHost.Find<ScrollRect>();
            GameHost.MoveMouseTo((RectTransform)view.transform);
            // A negative y scroll delta is a wheel step down the list; the frame after it lets the
            // ScrollRect apply it.
            PlayerLoop.SetMouseScrollDelta(new Vector2(0, -5));
            PlayerLoop.RunFrame();
            // A save deleted there: the slots left fill the view from its bottom, the list's end, where a wheel step down
            // leaves them.
            Button Slot(string name) => ButtonOf<UISaveGameInstance>(s => s.SaveGameName == name && s.isActiveAndEnabled);
            // Slots come in child order of the list content; the second from the end is the one
            // deleted below.
            UISaveGameInstance[] slots = view.content.GetComponentsInChildren<UISaveGameInstance>();
            // The slot's delete button only opens a confirm popup; the deletion itself is the
            // popup's button below.
            Assert.True(GameHost.Click(slots[slots.Length - 2].GetComponentInChildren<UIConfirmPopupDeleteSaveGame>().GetComponent<Button>()));
            Assert.True(GameHost.Click(ButtonOf<UIButtonDeleteSaveFile>(b => b.isActiveAndEnabled)));
            GameHost.MoveMouseTo((RectTransform)view.transform);
            // World-space y of a rect's bottom edge: rect.yMin is the bottom in local space, and
            // TransformPoint takes it into world space.
            float Bottom(Component ui) => ui.transform.TransformPoint(new Vector3(0, ((RectTransform)ui.transform).rect.yMin, 0)).y;
            // After the deletion the start save's slot sits flush with the view's bottom edge.
            Assert.Equal(Bottom(view), Bottom(Slot("savegame1.sav")));
            Vector2 at = view.content.anchoredPosition;
            PlayerLoop.SetMouseScrollDelta(new Vector2(0, -1));
            PlayerLoop.RunFrame();
            // One more wheel step down leaves the content where it was, since the list already
            // shows its end.
            Assert.Equal(at, view.content.anchoredPosition);
            Assert.True(GameHost.Click(Slot("savegame1.sav")));
            Assert.True(GameHost.WaitForLevel());
            // The start save was made before Vesk joined, so only the player's character is in it.
            Assert.Equal(new[] { "Maelis" }, PlayerManager.Instance.ReturnAllCharacterInTeam().Select(p => p.attributes.name));

            // Recruited after the last save, so Resume below must not bring Joymanda back.
            PartyJobTests.Recruit("Joymanda");
            Options(true);
            // The first button asks for confirmation; the second, marked
            // isConfirmQuittingMainMenu, really returns to the menu.
            Assert.True(GameHost.Click(ButtonOf<UIButtonReturnMainMenu>(b => !b.isConfirmQuittingMainMenu)));
            Assert.True(GameHost.Click(ButtonOf<UIButtonReturnMainMenu>(b => b.isConfirmQuittingMainMenu)));
            Assert.True(GameHost.RunUntil(() => LevelManager.Instance.IsMainMenuAvailable, 6000, true));
            GameHost.ClickMenuProp(UIMainMenuSelector.MenuType.ResumeGame);
            Assert.True(GameHost.WaitForLevel());

            // The newest save, made with Vesk, without Joymanda recruited since.
            Assert.Equal(new[] { "Vesk", "Maelis" }, PlayerManager.Instance.ReturnAllCharacterInTeam().Select(p => p.attributes.name));
            Assert.Contains("PrisonCells", TestHost.LoadedScenes());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The first load after a start writes into the crafting slots (SaveGameManager.cs:1220) before the later records.
        [Fact]
        public void AQuestActiveInASaveIsActiveWhenResumedAfterARestart()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            // Waits until the quest is offered before talking, so the answer below has a quest to
            // accept.
            Assert.True(GameHost.RunUntil(() => QuestLog.GetQuestState("FindTheKey") == QuestState.Offered, 300));
            PuzzleQuestJobTests.Answer(PuzzleQuestJobTests.TalkToJoymanda(), "I will find it.");
            // The quick save waits for the conversation to end, so the dialogue state it writes
            // holds the accepted quest.
            Assert.True(GameHost.RunUntil(() => !DialogueManager.isConversationActive, 600));
            // Saves are ordered by the second of the wall clock they were played at: the player plays on.
            System.Threading.Thread.Sleep(1100);
            GameHost.PressKey(KeyCode.F5);

            // A restart between the save and the resume, so the load runs as the first one after a
            // start.
            TestHost.Restart();
            // Resume loads the newest save, here the quick save taken 1.1 s after the start save.
            GameHost.ClickMenuProp(UIMainMenuSelector.MenuType.ResumeGame);
            Assert.True(GameHost.WaitForLevel());

            // The dialogue records, loaded after the crafting slots, hold her quest active and its torch once.
            Assert.Equal(QuestState.Active, QuestLog.GetQuestState("FindTheKey"));
            GameHost.PressKey(KeyCode.I);
            // Exactly one item, the torch, in the quest slots, so loading did not add it twice.
            Assert.Equal(new[] { "Torch" }, ItemJobTests.Slots("Quests").GetComponentsInChildren<DragHandler>().Select(d => d.name));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void F9WithNoQuickSaveOnlyTellsThePlayer()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            int loads = 0;
            // Counts level loads starting, to prove F9 started none.
            LevelManager.StartLoadLevel count = () => loads++;
            LevelManager.LevelIsReadyToLoad += count;
            try
            {
                GameHost.PressKey(KeyCode.F9);
                // The condition never holds; this only gives a load that wrongly started enough
                // frames to show up.
                GameHost.RunUntil(() => false, 120);
            }
            finally
            {
                LevelManager.LevelIsReadyToLoad -= count;
            }

            Assert.Equal(0, loads);
            Assert.Contains("No quick save to load.", TestHost.Messages());
            // The game is still ready to play after the refused load.
            Assert.True(LevelManager.Instance.IsGameReady());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The player clicks into the new-save popup's name field and types there.
        static void TypeName(string typed)
        {
            // The field is clicked first so it is focused; text typed into an unfocused field
            // would not reach it.
            GameHost.PointerClick(GameHost.Get<TMP_InputField>(TestHost.Find<UIButtonSaveNewFile>(), "inputField").gameObject);
            PlayerLoop.TypeText(typed);
            // One frame is run so the typed characters reach the field before the caller reads or
            // clicks.
            PlayerLoop.RunFrame();
        }

        [Fact]
        public void QuickSavingSavingUnderANameOverwritingAndDeletingWriteFilesThatReadBack()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            // Recruit returns the recruited character; its name is kept to check the saves' team
            // order.
            string mate = PartyJobTests.Recruit("Bran").attributes.name;

            GameHost.PressKey(KeyCode.F5);
            // Reads the quick save's header from disk: the player first, then the companion.
            Assert.Equal(new[] { "Maelis", mate }, TeamIn("quicksave.sav"));
            Assert.Contains("Game saved.", TestHost.Messages());

            Options(true);
            Assert.True(GameHost.Click(ButtonOf<UIButtonSaveGameController>(b => b.startGameMode == UIButtonSaveGameController.StartGame.SaveGame)));
            Assert.True(GameHost.Click(ButtonOf<UIButtonSaveGameController>(b => b.startGameMode == UIButtonSaveGameController.StartGame.CreateNewSave)));
            TypeName("Before the guard");
            // Enter ends the editing; a click back into the field edits again.
            GameHost.PressKey(KeyCode.Return);
            // Clicking back in edits after the text already there: "Before the guard" plus "!"
            // gives "Before the guard!", which the assert below checks.
            TypeName("!");
            Assert.True(GameHost.Click(ButtonOf<UIButtonSaveNewFile>()));
            // The typed name became savegame2.sav, the next free number after the start save.
            Assert.Equal("Before the guard!", SaveGameManager.CurrentSaveGameStats.Single(s => s.saveGameName == "savegame2.sav").saveGameDesc);
            Assert.Equal(new[] { "Maelis", mate }, TeamIn("savegame2.sav"));

            // Overwrite the start save from its slot; it keeps its name and takes the party now.
            Assert.True(GameHost.Click(ButtonOf<UISaveGameInstance>(s => s.SaveGameName == "savegame1.sav" && s.isActiveAndEnabled)));
            // Overwriting keeps the file name and description but writes the current team into it.
            Assert.True(GameHost.Click(ButtonOf<UIButtonOverwriteSaveFile>()));
            Assert.Equal(new[] { "Maelis", mate }, TeamIn("savegame1.sav"));
            Assert.Equal("Prison Cells (Start)", SaveGameManager.CurrentSaveGameStats.Single(s => s.saveGameName == "savegame1.sav").saveGameDesc);

            // Delete the quick save from its slot's delete button and the popup.
            UISaveGameInstance quick = TestHost.Find<UISaveGameInstance>(s => s.SaveGameName == "quicksave.sav" && s.isActiveAndEnabled);
            Assert.True(GameHost.Click(quick.GetComponentInChildren<UIConfirmPopupDeleteSaveGame>().GetComponent<Button>()));
            Assert.True(GameHost.Click(ButtonOf<UIButtonDeleteSaveFile>()));
            // The file is removed from disk and, below, its header from the list the game keeps.
            Assert.False(File.Exists(saves + "quicksave.sav"));
            Assert.DoesNotContain("quicksave.sav", SaveGameManager.CurrentSaveGameStats.Select(s => s.saveGameName));

            // Back on the menu, the named save's slot of the Load list reads its name, area, date and play time.
            Assert.True(GameHost.Click(ButtonOf<UIButtonReturnMainMenu>(b => !b.isConfirmQuittingMainMenu)));
            Assert.True(GameHost.Click(ButtonOf<UIButtonReturnMainMenu>(b => b.isConfirmQuittingMainMenu)));
            Assert.True(GameHost.RunUntil(() => LevelManager.Instance.IsMainMenuAvailable, 6000, true));
            GameHost.ClickMenuProp(UIMainMenuSelector.MenuType.Options);
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "Load")));
            UISaveGameInstance named = TestHost.Find<UISaveGameInstance>(s => s.SaveGameName == "savegame2.sav" && s.isActiveAndEnabled);
            string texts = string.Join(" / ", named.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text));
            // Slot texts joined in child order: description, area, a date as yyyy-MM-dd HH:mm, and
            // a play time of 0:00.
            Assert.Matches(@"^Before the guard! / Prison Cells / \d{4}-\d\d-\d\d \d\d:\d\d / 0:00$", texts);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AnEmptyNameDisablesSave()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            Options(true);
            // These two clicks are not asserted; the test is about the Save New File button
            // further on.
            GameHost.Click(ButtonOf<UIButtonSaveGameController>(b => b.startGameMode == UIButtonSaveGameController.StartGame.SaveGame));
            GameHost.Click(ButtonOf<UIButtonSaveGameController>(b => b.startGameMode == UIButtonSaveGameController.StartGame.CreateNewSave));

            TypeName("Before the guard");
            // With a name typed the Save New File button is interactable.
            Assert.True(ButtonOf<UIButtonSaveNewFile>().interactable);
            // One backspace per typed character, sixteen here, erases the whole name.
            TypeName(new string('\b', "Before the guard".Length));

            Assert.False(GameHost.Click(ButtonOf<UIButtonSaveNewFile>()));
            // Single shows that only the start save exists, so nothing was written.
            Assert.Single(SaveGameManager.CurrentSaveGameStats);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void F5InCombatIsRefused()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            // A spider from a generator three tiles away comes at the party.
            GameHost.AddCreatureGenerator(LevelManager.AllLevels.PrisonCells, new Vector3(12, 0, 3), 1, 3, GameHost.CreaturePrefab("Spider"));
            // Waits up to the given limit for the spider to reach the party and start combat.
            Assert.True(GameHost.RunUntil(() => CombatManager.Instance.IsTeamInCombat, 1200));

            GameHost.PressKey(KeyCode.F5);

            // F5 in combat writes no quick save file at all.
            Assert.False(File.Exists(saves + "quicksave.sav"));
            Assert.Contains("You can't save during combat.", TestHost.Messages());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheOptionsPauseTheGameTheMenuButtonReturnsToTheMenuAndQuittingAsksFirst()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            // The options object is kept to check it is no longer shown once back on the menu.
            GameObject options = Options(true);
            Assert.True(PauseGame.GameIsPaused);
            Options(false);
            Assert.False(PauseGame.GameIsPaused);

            // The window loses the focus and gets it back: the ambiance mutes, then plays again.
            AudioSource ambiance = GameHost.Get<AudioSource>(AudioLevelAmbianceManager.Instance, "audioRandomAudioSource");
            PlayerLoop.SetFocus(false);
            // Muting happens at once when focus is lost; no frame is run before this check.
            Assert.True(ambiance.mute);
            PlayerLoop.SetFocus(true);
            // Regaining focus needs a frame before the ambiance plays again.
            PlayerLoop.RunFrame();
            Assert.False(ambiance.mute);

            // In game, closing the window asks in BaseLevel's popup; No closes it.
            Application.Quit();
            // The quit request is handled in the next frame, where the popup shows instead of
            // quitting.
            PlayerLoop.RunFrame();
            UIQuitGame inGame = TestHost.Find<UIQuitGame>(q => q.isActiveAndEnabled);
            Assert.Equal("BaseLevel", inGame.gameObject.scene.name);
            // The No button is found among the popup's siblings under its parent, not on the popup
            // itself.
            Assert.True(GameHost.Click(inGame.transform.parent.GetComponentInChildren<UICloseMenu>().GetComponent<Button>()));
            Assert.False(inGame.isActiveAndEnabled);

            Options(true);
            Assert.True(GameHost.Click(ButtonOf<UIButtonReturnMainMenu>(b => !b.isConfirmQuittingMainMenu)));
            Assert.True(GameHost.Click(ButtonOf<UIButtonReturnMainMenu>(b => b.isConfirmQuittingMainMenu)));
            Assert.True(GameHost.RunUntil(() => LevelManager.Instance.IsMainMenuAvailable, 6000, true));
            // Only BaseLevel and MainMenu stay loaded; the level scenes are unloaded.
            Assert.Equal(new[] { "BaseLevel", "MainMenu" }, TestHost.LoadedScenes());
            // The player object is switched off, while PlayerManager is still present.
            Assert.False(PlayerMovement.Instance.gameObject.activeSelf);
            Assert.NotNull(PlayerManager.Instance);
            Assert.False(options.activeInHierarchy);

            // Closing the window asks first; Yes in the menu's popup quits.
            int quitting = 0;
            // Counts Application.quitting to tell a held quit request from a real quit.
            Action quit = () => quitting++;
            Application.quitting += quit;
            Application.Quit();
            PlayerLoop.RunFrame();
            // Quit was asked for but not carried out: the menu's popup is waiting for an answer.
            Assert.Equal(0, quitting);
            UIQuitGame yes = TestHost.Find<UIQuitGame>(q => q.isActiveAndEnabled);
            Assert.Equal("MainMenu", yes.gameObject.scene.name);
            Assert.True(GameHost.Click(yes.GetComponent<Button>()));
            // Yes raises quitting exactly once.
            Assert.Equal(1, quitting);
            Assert.True(QuitGame.Instance.IsGameQuitting);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheEndOfTheGamePlaysTheOutroThenReturnsToTheMenuWithANewGamePlusSaveAndTheStartSaveKeepsItsBoss()
        {
            Assert.True(GameHost.NewGame("Maelis"));

            // Starts the end of the game; the outro and the return to the menu run over frames.
            PlayerEndGame.Instance.StartEndGame();
            // Waits for both the menu scene and the menu being usable, with a long limit for the
            // outro.
            Assert.True(GameHost.RunUntil(() => TestHost.LoadedScenes().Contains("MainMenu") && LevelManager.Instance.IsMainMenuAvailable, 20000, true));

            Assert.Equal(new[] { "BaseLevel", "MainMenu" }, TestHost.LoadedScenes());
            // Its last subtitle was shown, translated.
            Assert.Equal("But the road home is still long.", TestHost.Find<TextMeshProUGUI>(t => t.name == "OutroSubtitle02").text);
            // The end of the game wrote a second save, savegame2.sav, set up for a new game plus
            // with a value of 1.
            SaveGameManager.SaveGameStats plus = SaveGameManager.CurrentSaveGameStats.Single(s => s.saveGameName == "savegame2.sav");
            Assert.True(plus.isNewGamePlusReadyToStart);
            Assert.Equal(1, plus.currentNewGamePlusValue);

            // The start save, from before the boss, loaded from the menu's list: its cycle's boss is alive, the way past the
            // arena stays closed.
            GameHost.ClickMenuProp(UIMainMenuSelector.MenuType.Options);
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "Load")));
            Assert.True(GameHost.Click(ButtonOf<UISaveGameInstance>(s => s.SaveGameName == "savegame1.sav" && s.isActiveAndEnabled)));
            Assert.True(GameHost.WaitForLevel());
            // A boss arena is built in the loaded level only after the load.
            GameHost.AddBossArena(LevelManager.AllLevels.PrisonCells, new Vector3(12, 0, 3), 1);
            // The trigger's single object to activate stays inactive, so the way past the arena
            // stays closed.
            Assert.False(TestHost.Find<NewGameTrigger>().gameObjectsToActivate.Single().activeSelf);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void HoldingAKeySkipsTheIntro()
        {
            // A first start: the intro has never been seen.
            TestHost.Reset();
            // Reloads BaseLevel from the same folder.
            GameHost.LoadBaseLevel(folder);
            Assert.True(GameHost.RunUntil(() => LevelManager.Instance != null && LevelManager.Instance.IsSplashScreenDone, 3000, true));
            VideoPlayer video = TestHost.Find<VideoPlayer>();
            Assert.True(GameHost.RunUntil(() => video.isPlaying));
            // Unscaled time is used, so the skip is timed even while the time scale is changed.
            float introStart = Time.unscaledTime;
            // The subtitles follow the video: the first line at its start, the second at its time.
            TextMeshProUGUI first = TestHost.Find<TextMeshProUGUI>(t => t.name == "IntroSubtitle01"), second = TestHost.Find<TextMeshProUGUI>(t => t.name == "IntroSubtitle02");
            // The first subtitle shows within a few frames of the video starting.
            Assert.True(GameHost.RunUntil(() => first.isActiveAndEnabled, 10));
            Assert.Equal("They locked us in the cells beneath the castle.", first.text);
            Assert.True(GameHost.RunUntil(() => second.isActiveAndEnabled, 700));
            // When the second subtitle shows, the video is between 9.6 and 10 seconds in, and the
            // first line is hidden.
            Assert.InRange(video.time, 9.6, 10);
            Assert.False(first.isActiveAndEnabled);
            Assert.Equal("No one has ever walked out of them.", second.text);

            // Space is held for 90 frames, the hold the skip needs.
            GameHost.PressKey(KeyCode.Space, 90);
            Assert.True(GameHost.RunUntil(() => LevelManager.Instance.IsMainMenuAvailable, 20000));

            // The menu is reached between 1 and 30 seconds after the intro started, well before it
            // would play out.
            Assert.InRange(Time.unscaledTime - introStart, 1f, 30f);
            // Skipping writes cinematicIntro.set into the folder, the file that marks the intro as
            // seen.
            Assert.True(File.Exists(Path.Combine(folder, "cinematicIntro.set")));

            // Later in the same run, the end of the game: the outro starts from its own first line, the intro's last gone.
            GameHost.Wait(3);
            Assert.True(GameHost.NewGame("Maelis"));
            PlayerEndGame.Instance.StartEndGame();
            TextMeshProUGUI outro = TestHost.Find<TextMeshProUGUI>(t => t.name == "OutroSubtitle01");
            Assert.True(GameHost.RunUntil(() => outro.isActiveAndEnabled, 3000));
            // The intro's last subtitle is no longer shown while the outro's first one is.
            Assert.False(second.isActiveAndEnabled);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // An outro that has no subtitles plays to its end all the same, and the game returns to the menu.
        [Fact]
        public void AnOutroWithNoSubtitlesPlaysToItsEndAndReturnsToTheMenu()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            // Removes every subtitle entry of the outro before it starts.
            TestHost.Find<Cinematics>().cinematicPropertiesOutro.Clear();

            PlayerEndGame.Instance.StartEndGame();

            // The menu is reached without a subtitle ever showing, and no exception is recorded.
            Assert.True(GameHost.RunUntil(() => TestHost.LoadedScenes().Contains("MainMenu") && LevelManager.Instance.IsMainMenuAvailable, 20000, true));
            Assert.Empty(PlayerLoop.Exceptions);
        }
    

        [Fact]
        public void TheCreatorsTurnedModelAppearanceColoursAndPointsSpentByHandMakeTheNewCharacterOnlyOnceEveryPointIsSpent()
        {
            GameHost.EnterCreator();
            UIButtonsCustomization steps = TestHost.Find<UIButtonsCustomization>();
            Button next = GameHost.Get<GameObject>(steps, "buttonNext").GetComponent<Button>();
            Button back = GameHost.Get<GameObject>(steps, "buttonBack").GetComponent<Button>();
            Button startGame = GameHost.Get<GameObject>(steps, "buttonStartGame").GetComponent<Button>();
            // Local helpers find the plus or minus button of the points row for one ability.
            Button Plus(ResourcesEnum.AbilityType ability) => GameHost.Get<Button>(TestHost.Find<UICharacterDistributePoints>(r => r.characterPointType == ability), "buttonPlus");
            Button Minus(ResourcesEnum.AbilityType ability) => GameHost.Get<Button>(TestHost.Find<UICharacterDistributePoints>(r => r.characterPointType == ability), "buttonMinus");

            // A drag over the model, the left button held, turns it.
            UICharacterRotate preview = TestHost.Find<UICharacterRotate>();
            GameHost.MoveMouseTo(preview.transform.position);
            PlayerLoop.SetKey(KeyCode.Mouse0, true);
            PlayerLoop.SetMousePosition(Input.mousePosition + new Vector3(20, 0, 0));
            PlayerLoop.RunFrame();
            PlayerLoop.SetKey(KeyCode.Mouse0, false);
            // A 20-pixel drag to the right with the left button held leaves the pivot at 330
            // degrees, checked to one decimal place.
            Assert.Equal(330f, preview._pivot.localEulerAngles.y, 1);
            // Appearance: the female body, her second hair, coloured with the picker's orange preset.
            Assert.True(GameHost.Click(TestHost.Find<UICharacterSelectRace>().next));
            Assert.True(GameHost.Click(TestHost.Find<UICharacterSelectHair>().next));
            // Her eyes black from the picker, which the eyes' swatch shows; Escape hides it and leaves the creator, entered again.
            GameObject picker = TestHost.Find<CUIColorPicker>().gameObject;
            Assert.False(picker.activeSelf);
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "EyesColor")));
            Assert.True(picker.activeSelf);
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "Color0")));
            // Escape both hides the picker and leaves the creator.
            GameHost.PressKey(KeyCode.Escape);
            Assert.True(GameHost.RunUntil(() => !UIMainMenuNewGame.Instance.IsPlayerInCustomizationMode));
            Assert.False(picker.activeSelf || GameHost.Get<GameObject>(UIMainMenuNewGame.Instance, "custoScreen").activeSelf);
            PlayerLoop.RunFrame(); // the camera's orbit restarts after its zoom [CameraCinematic.ZoomCamera]
            // The eyes set black before leaving keep their colour on re-entry; the saved look
            // checks this.
            GameHost.EnterCreator();
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "HairColor")));
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "Color1")));
            Assert.Equal(("Female", "Hair 2"), (TestHost.Find<UICharacterSelectRace>().text.text, TestHost.Find<UICharacterSelectHair>().text.text));
            Assert.True(GameHost.Click(next));
            // Stats: 4 of the Ranger's 5 points spent by hand; Start Game stays refused.
            GameHost.Get<TMP_InputField>(UICharacterPointsManager.Instance, "characterNameText").text = "Maelis";
            // A class changed and changed back puts Strength back to the Ranger's minimum, below which "-" is off.
            Assert.True(GameHost.Click(Plus(ResourcesEnum.AbilityType.Strength)));
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "PreviousClass")) && GameHost.Click(TestHost.Find<Button>(b => b.name == "NextClass")));
            // After the class round trip Strength is at the Ranger's minimum, so minus refuses.
            Assert.False(GameHost.Click(Minus(ResourcesEnum.AbilityType.Strength)));
            // Three points to Strength and one to Luck: four of five spent.
            for (int i = 0; i < 3; i++) Assert.True(GameHost.Click(Plus(ResourcesEnum.AbilityType.Strength)));
            Assert.True(GameHost.Click(Plus(ResourcesEnum.AbilityType.Luck)));
            Assert.True(GameHost.Click(next));
            // With one point left Start Game is refused.
            Assert.False(GameHost.Click(startGame));
            Assert.True(GameHost.Click(back));
            // The fifth point goes to Dexterity; Wisdom's plus then refuses, since no points are
            // left.
            Assert.True(GameHost.Click(Plus(ResourcesEnum.AbilityType.Dexterity)));
            Assert.False(GameHost.Click(Plus(ResourcesEnum.AbilityType.Wisdom)));
            Assert.True(GameHost.Click(next));
            Assert.True(GameHost.Click(startGame) && GameHost.WaitForLevel());

            PlayerManager.Player maelis = PlayerManager.Instance.ReturnCharacterPlayer();
            // Strength, dexterity, constitution, wisdom and luck after three points to Strength,
            // one to Dexterity and one to Luck.
            Assert.Equal(new[] { 11, 11, 9, 7, 7 }, new[] { maelis.attributes.strength, maelis.attributes.dexterity, maelis.attributes.constitution, maelis.attributes.wisdom, maelis.attributes.luck });
            Assert.False(maelis.attributes.isCharacterMale);
            // The look is read back from the start save on disk, not from the live character.
            SaveGameManager.Instance.ReturnSaveGameInfo("savegame1.sav", out List<PlayerManager.Player> saved);
            var look = saved.Single(p => p.attributes.isCharacterPlayer).characterCustomization;
            // The second hair, shown as "Hair 2", is item Female_01, coloured (1, 0.5, 0) from the
            // Color1 preset.
            Assert.Equal(("Chr_Hairs_Female_01", new Vector3(1, 0.5f, 0)), (look[PlayerManager.PlayerBodyType.Hair].itemName, look[PlayerManager.PlayerBodyType.Hair].color.ToVector3()));
            Assert.Equal("Chr_Heads_Female_00", look[PlayerManager.PlayerBodyType.Head].itemName);
            // The eyes hold the black chosen before leaving the creator; the untouched beard
            // colour reads as (1,1,1).
            Assert.Equal((Vector3.zero, Vector3.one), (look[PlayerManager.PlayerBodyType.Eyes].color.ToVector3(), look[PlayerManager.PlayerBodyType.Beard].color.ToVector3()));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void BackOnTheMenuTheNewestSavesPartyAndAreaShowAfterASaveInTheCastleAndLoadOpensTheSaveList()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            // The party turns right to the travel point and travels to the castle, stands in the courtyard's area, then quick-saves
            // (saves are ordered by the second they were played at).
            GameHost.BuildTravelPoint(new Vector3(3, 0, 0), new[] { (LevelManager.AllLevels.CastleCourtyard, true) });
            WorldJobTests.Step(KeyCode.E);
            GameHost.ClickAt(new Vector3(3, 0, 0));
            Assert.True(GameHost.Click(ButtonOf<UITravelButtonInstance>()));
            // A short wait lets the travel list settle before the travel button is clicked.
            GameHost.Wait(0.3f);
            Assert.True(GameHost.Click(GameHost.Get<Button>(UITravelMenu.Instance, "travelButton")) && GameHost.WaitForLevel());
            // An area location is placed where the party stands, so the save records the courtyard
            // area.
            GameHost.BuildAreaLocation(PlayerMovement.Instance.transform.position, AreaLocation.AreaLocationName.CastleCourtyard, AreaLocation.AreaType.Exterior, LevelManager.AllLevels.CastleCourtyard);
            GameHost.Wait(1);
            // Just over a second, so this quick save is newer than the start save.
            System.Threading.Thread.Sleep(1100);
            GameHost.PressKey(KeyCode.F5);
            Options(true);
            Assert.True(GameHost.Click(ButtonOf<UIButtonReturnMainMenu>(b => !b.isConfirmQuittingMainMenu)));
            Assert.True(GameHost.Click(ButtonOf<UIButtonReturnMainMenu>(b => b.isConfirmQuittingMainMenu)));
            Assert.True(GameHost.RunUntil(() => LevelManager.Instance.IsMainMenuAvailable, 6000, true));

            UIMainMenuEnvManager environment = UIMainMenuEnvManager.Instance;
            Assert.False(environment.IsCharacterCreationEnabled);
            // The menu shows the castle environment of the newest save, not the creation one.
            Assert.Equal(new[] { "Castle" }, environment.GetComponentsInChildren<UIMainMenuEnvSelection>().Select(e => e.mainAreaName));
            PlayerCustomizationFireCamp[] seats = environment.GetComponentsInChildren<PlayerCustomizationFireCamp>();
            Assert.Equal("Maelis", seats[0].GetComponent<Player3DCustomization>().MyEditablePlayer.attributes.name);
            // Of four seats only the first shows a character, since the party is one character.
            Assert.Equal(new[] { true, false, false, false }, seats.Select(s => GameHost.Get<GameObject>(s, "character").activeSelf));

            // The options offer New Game and Load; Load opens the save list and closes it.
            GameHost.ClickMenuProp(UIMainMenuSelector.MenuType.Options);
            Assert.True(TestHost.Find<Button>(b => b.name == "NewGame").isActiveAndEnabled);
            GameObject saveGames = GameHost.Get<GameObject>(UIMainMenu.Instance, "saveGames");
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "Load")));
            Assert.True(saveGames.activeSelf);
            // Names are sorted before comparing, so the list's display order is not part of the
            // check.
            Assert.Equal(new[] { "quicksave.sav", "savegame1.sav" }, saveGames.GetComponentsInChildren<UISaveGameInstance>().Select(s => s.SaveGameName).OrderBy(n => n));
            // A second Load click closes the save list.
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "Load")));
            Assert.False(saveGames.activeSelf);

            // New Game sets the menu up for a new character: the creation's environment, the party gone.
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "NewGame")));
            // The menu switches to the creation environment over frames and must be usable again.
            Assert.True(GameHost.RunUntil(() => environment.IsCharacterCreationEnabled && LevelManager.Instance.IsMainMenuAvailable, 6000));
            Assert.Equal(new[] { "StartNewGame" }, environment.GetComponentsInChildren<UIMainMenuEnvSelection>().Select(e => e.mainAreaName));
            Assert.Empty(environment.GetComponentsInChildren<PlayerCustomizationFireCamp>());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A quick save cut short partway through its records: F9 fails with the read error, and the game does not go on
        // as if it had reloaded the save.
        [Fact]
        public void F9OnAQuickSaveCutShortFailsInsteadOfGoingOnAsReloaded()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            GameHost.PressKey(KeyCode.F5);
            // The quick save's full path, from the folder prefix and the quick save's file name.
            string file = saves + PathsList.ReturnQuickSaveGameFile();
            // Keeps the first three fifths of the file: the length is cast to int, times 3, then
            // divided by 5, so a 1000-byte file keeps 600 bytes.
            File.WriteAllBytes(file, File.ReadAllBytes(file).Take((int)new FileInfo(file).Length * 3 / 5).ToArray());
            int reloaded = 0;
            SaveGameManager.OnSaveGameIsReloaded count = () => reloaded++;
            SaveGameManager.SaveGameIsReloaded += count;
            try
            {
                GameHost.PressKey(KeyCode.F9);
                // Runs until the player loop records the load's exception, or until the limit.
                GameHost.RunUntil(() => PlayerLoop.Exceptions.Count > 0, 600);
            }
            finally
            {
                SaveGameManager.SaveGameIsReloaded -= count;
            }
            // The reload event never fired, so nothing went on as if the save had loaded.
            Assert.Equal(0, reloaded);
            // Exactly one exception, an EndOfStreamException, from reading past the end of the cut
            // file.
            Assert.IsType<EndOfStreamException>(Assert.Single(PlayerLoop.Exceptions));
        }
    }
}
