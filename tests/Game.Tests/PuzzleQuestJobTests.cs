/*
 * Exercises puzzles, the word and grid mini-puzzles, a quest and its dialogue, the debug console
 * and panel, and developer tools, each through the input a player or developer would use. The
 * constructor only boots the host: most tests call Play for a new game in PrisonCells, a few open
 * the character creator instead, and the level-editor tests need neither. IsOpen, Carry,
 * TalkToJoymanda and Answer are internal static so other test classes can reuse them. Tests that
 * hook a static event (PuzzleCompleted, sceneLoaded) unhook it in a finally, so the handler does
 * not outlive the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Puzzles, mini-puzzles, quests and dialogue, the debug console and panel and the developer tools,
    /// each from the entry the player (or the developer) uses, on the game the start builds: a new game
    /// through the creator lands in PrisonCells, whose level objects GameHost builds.
    /// </summary>
    public class PuzzleQuestJobTests : IDisposable
    {
        readonly string folder;

        /// <summary>
        /// Unlike PuzzlePartsJobTests, no game is started here, since some tests start from the
        /// creator or need no game at all.
        /// </summary>
        public PuzzleQuestJobTests()
        {
            folder = TestHost.Boot();
        }

        // A new game through the creator, in PrisonCells.
        static void Play()
        {
            Assert.True(GameHost.NewGame("Maelis"));
        }

        public void Dispose()
        {
            TestHost.Reset();
        }

        /// <summary>
        /// A door counts as open when its gate collider's GameObject is inactive; the door is
        /// looked up by its exact name.
        /// </summary>
        internal static bool IsOpen(string door)
        {
            return !TestHost.Find<Door>(x => x.name == door).gateCollider.gameObject.activeSelf;
        }

        // The player clicks a level object from where the party stands (GameHost.ClickAt: the collider under the
        // mouse hears OnMouseDown).
        static void ClickObject(string name)
        {
            // The click aims at the centre of the object's collider bounds, and the RunUntil whose
            // predicate never holds then runs its full limit of 10 so the click's effects play
            // out.
            GameHost.ClickAt(TestHost.Find<Transform>(x => x.name == name).GetComponent<Collider>().bounds.center);
            GameHost.RunUntil(() => false, 10);
        }

        // The party carries the item (nb of them) and the player takes it from the backpack onto the cursor (the real
        // icon, with its Throw), then closes the inventory.
        internal static void Carry(string itemName, int count)
        {
            TestHost.Carry(itemName, count);
            GameHost.TakeOnCursor(itemName);
            GameHost.PressKey(KeyCode.I);
        }

        // A fire camp placed on (9,0,3), the row's tile beside the cell the puzzles' doors stand in, keeps its tile blocked
        // when the lever opens its door: back at the spawn point after the lever's click, the party steps up to the camp and
        // no further.
        [Fact]
        public void APuzzleDoorOpeningLeavesACampOnTheRowBesideItsCellBlockingItsTile()
        {
            Play();
            // One W step takes the party from (3,0,3) to (6,0,3), where the camp is used from the
            // hand.
            WorldJobTests.Step(KeyCode.W);
            CraftingJobTests.UseFireCampFromTheHand();
            // S steps back to the spawn point, from which the lever is within reach.
            WorldJobTests.Step(KeyCode.S);
            ClickObject("Lever");
            Assert.True(IsOpen("DoorLever"));

            // The first W step returns to (6,0,3); the second would reach (9,0,3), but the camp
            // keeps that tile blocked after the door opened, so the party stays at (6,0,3).
            WorldJobTests.Step(KeyCode.W);
            WorldJobTests.Step(KeyCode.W);
            Assert.Equal(new Vector3(6, 0, 3), PlayerMovement.Instance.transform.position);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void PuzzlesOpenTheirDoorsAndAReloadRebuildsTheLevelWithTheSavedState()
        {
            Play();
            Assert.Empty(PlayerLoop.Exceptions);
            // At the start all four puzzle doors are shut.
            Assert.False(IsOpen("DoorLever") || IsOpen("DoorKeyHole") || IsOpen("DoorPlate") || IsOpen("DoorSockets"));

            ClickObject("Lever");
            Assert.True(IsOpen("DoorLever"));

            // Ten keys go on the cursor and the key hole takes one of them, leaving the nine
            // checked below.
            Carry("IronKey", 10);
            ClickObject("KeyHole");
            Assert.True(IsOpen("DoorKeyHole"));
            // The rest of the stack stays on the cursor, named on the screen with its count, and the player puts it back in
            // the backpack.
            Assert.Equal(9, DragHandler.ItemBeingDragged.GetComponent<DragHandler>().Item.resourcesItem.currentStackable);
            // The on-screen name label shows the stack's remaining count.
            Assert.Equal("Iron key (9)", TestHost.Find<UINameInfoItem>().GetComponent<TextMeshProUGUI>().text);
            Assert.Empty(SerializationManager.Instance.itemsDroppedList);
            GameHost.PressKey(KeyCode.I);
            GameHost.PointerClick(ItemJobTests.Slots("BackPack").GetChild(0).GetChild(0).gameObject);
            GameHost.PressKey(KeyCode.I);
            Assert.Null(DragHandler.ItemBeingDragged);

            // Turned to the plate, on the tile to the left, the party drops a stone on it.
            WorldJobTests.Step(KeyCode.Q);
            // Facing left after Q, the stone is dropped straight onto the plate; E turns the party
            // back.
            TestHost.Drop("Stone", PlatePosition);
            Assert.True(IsOpen("DoorPlate"));
            WorldJobTests.Step(KeyCode.E);

            Carry("SilverKey", 1);
            ClickObject("SocketSilverKey");
            // One filled socket of the two leaves the door shut.
            Assert.False(IsOpen("DoorSockets"));
            Carry("CopperKey", 1);
            ClickObject("SocketCopperKey");
            Assert.True(IsOpen("DoorSockets"));

            // F5 quick-saves with the lever, key-hole, plate and sockets doors open.
            GameHost.PressKey(KeyCode.F5);
            // After the save a second lever click shuts its door again, so only the load can
            // reopen it.
            ClickObject("Lever");
            Assert.False(IsOpen("DoorLever"));
            // F9 loads the quick save; WaitForLevel waits for the rebuilt level and the RunUntil
            // then runs 10 more.
            GameHost.PressKey(KeyCode.F9);
            Assert.True(GameHost.WaitForLevel());
            GameHost.RunUntil(() => false, 10);

            // The rebuilt level carries the saved state: the three doors open, the key hole
            // unlocked and the lever not up.
            Assert.True(IsOpen("DoorLever") && IsOpen("DoorKeyHole") && IsOpen("DoorSockets"));
            Assert.False(TestHost.Find<KeyHole>().isLocked);
            Assert.False(TestHost.Find<Lever>().isLeverUp);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AnEmptyHandOrTheWrongKeyLeavesTheKeyHoleLockedAndTheKeyOnTheMouse()
        {
            Play();
            ClickObject("KeyHole");
            Carry("GoldKey", 1);
            // The first click came with an empty cursor; the gold key is not this hole's key, so
            // the hole stays locked.
            ClickObject("KeyHole");

            Assert.True(TestHost.Find<KeyHole>().isLocked);
            Assert.False(IsOpen("DoorKeyHole"));
            // The refused key stays on the cursor and nothing was dropped on the ground.
            Assert.Equal("GoldKey", DragHandler.ItemBeingDragged.name);
            Assert.Empty(SerializationManager.Instance.itemsDroppedList);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AKeyHoleThatAnNpcOpensOpensWhenTheNpcFollowsThePlayerCharacter()
        {
            Play();
            KeyHole keyHole = TestHost.Find<KeyHole>();
            // The hole is set to want an NPC, matched by the name given to a new NPCsSO, and a
            // character of that name is then created for the party.
            keyHole.requireNPCToUnlock = true;
            keyHole.nPCsSO = ScriptableObject.CreateInstance<NPCsSO>();
            keyHole.nPCsSO.name = "Joymanda";
            PlayerManager.Instance.CreateRandomCharacter("Joymanda", true, true);

            Carry("GoldKey", 1);
            // The gold key, refused in the test above without these settings, now unlocks the
            // hole.
            ClickObject("KeyHole");

            Assert.False(keyHole.isLocked);
            Assert.True(IsOpen("DoorKeyHole"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        /// <summary>
        /// One tile left of the spawn at (3,0,3): three units along +z, which is to the left of a
        /// party facing +x.
        /// </summary>
        static readonly Vector3 PlatePosition = new Vector3(3, 0, 6);

        [Fact]
        public void ALeverOutOfReachDoesNothingAndThePlateHoldsItsDoorWhileAnythingIsOnIt()
        {
            Play();
            // A stone dropped on the plate (turned to it), the party steps on and off it: the door holds while the
            // stone lies there, and closes once the stone is picked up.
            WorldJobTests.Step(KeyCode.Q);
            LootRandomInstantiate stone = TestHost.Drop("Stone", PlatePosition);
            WorldJobTests.Step(KeyCode.E);
            // A steps sideways onto the plate and D steps back off it, leaving only the stone
            // there, which keeps the door open.
            WorldJobTests.Step(KeyCode.A);
            Assert.Equal(PlatePosition, PlayerMovement.Instance.transform.position);
            WorldJobTests.Step(KeyCode.D);
            Assert.True(IsOpen("DoorPlate"));
            // Turned to the plate again, the player clicks the stone lying on it.
            WorldJobTests.Step(KeyCode.Q);
            // Before the click, the test waits up to 60 for the stone's TriggerCallParent to
            // report ItemIsThrown.
            GameHost.RunUntil(() => stone.GetComponentInChildren<TriggerCallParent>().ItemIsThrown, 60);
            GameHost.ClickAt(stone.transform.position);
            GameHost.RunUntil(() => false, 10);
            // Clicking the stone takes it onto the cursor, and with the plate empty the door
            // shuts.
            Assert.Equal("Stone", DragHandler.ItemBeingDragged.name);
            Assert.False(IsOpen("DoorPlate"));

            // A step back from the spawn tile, the lever is in sight but out of reach.
            DragHandler.ItemBeingDragged = null;
            // The cursor was cleared directly just above so the lever is clicked with an empty
            // hand; E turns the party back to face +x.
            WorldJobTests.Step(KeyCode.E);
            WorldJobTests.Step(KeyCode.S);
            ClickObject("Lever");
            // From one tile behind the spawn, the lever's click leaves its door shut.
            Assert.False(IsOpen("DoorLever"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // ---- mini-puzzles ----

        static FindWord OpenFindWord(List<Puzzles.PuzzleState> states)
        {
            // The list's Add is hooked to the static PuzzleCompleted event, so each caller must
            // unhook it, as both do in a finally.
            Puzzles.PuzzleCompleted += states.Add;
            ClickObject("FindWordTerminal");
            return TestHost.Find<FindWord>();
        }

        // A right click on a letter, the mouse over it (moving a little while the button is held): the event system
        // sends OnPointerDown to what is drawn there in the frame the button goes down.
        static void RightClick(QuickSetLetterPosition letter)
        {
            // Moves the mouse over the letter, holds the right button for a frame, moves it by
            // (10,5) pixels with the button still held for another frame, then releases.
            GameHost.MoveMouseTo((RectTransform)letter.transform);
            PlayerLoop.SetKey(KeyCode.Mouse1, true);
            PlayerLoop.RunFrame();
            PlayerLoop.SetMousePosition(Input.mousePosition + new Vector3(10, 5, 0));
            PlayerLoop.RunFrame();
            PlayerLoop.SetKey(KeyCode.Mouse1, false);
            PlayerLoop.RunFrame();
        }

        static QuickSetLetterPosition[] Pool(FindWord puzzle)
        {
            // The letters still in the pool are those under the puzzle's parentLetter object, read
            // through GameHost.Get; a letter placed in a slot leaves this list and rejoins it when
            // taken out.
            return GameHost.Get<GameObject>(puzzle, "parentLetter").GetComponentsInChildren<QuickSetLetterPosition>();
        }

        static string Text(Component c) { return c.GetComponent<TextMeshProUGUI>().text; }

        // The letter of the word that an empty slot (named with its index) waits for.
        static string Needed(FindWord puzzle, GameObject slot)
        {
            // A slot's name is its prefab name followed by its index: for "WordSlot(Clone)2" the
            // text after the prefix is 2, and the third letter of selectedWord is returned.
            return GameHost.Get<string>(puzzle, "selectedWord")[int.Parse(slot.name.Substring("WordSlot(Clone)".Length))].ToString();
        }

        [Fact]
        public void FindWordFromItsTerminalIsCompletedWithTheRightLettersInOrder()
        {
            Play();
            // The Sudoku's terminal clicked first, its grid stays open beside the letters.
            ClickObject("SudokuTerminal");
            var states = new List<Puzzles.PuzzleState>();
            FindWord puzzle = OpenFindWord(states);
            // The camera's rotation is kept to check afterwards that the right clicks on the UI
            // turned no view.
            Quaternion view = Camera.main.transform.rotation;
            try
            {
                // Empty slots are those whose value is 0; ToList copies them first, so the loop
                // does not walk WordToComplete itself while the clicks run.
                foreach (var slot in puzzle.WordToComplete.Where(s => s.Value == 0).Select(s => s.Key).ToList())
                {
                    // For each empty slot, the first pool letter whose text equals the letter that
                    // slot needs is right-clicked.
                    RightClick(Pool(puzzle).First(l => Text(l) == Needed(puzzle, slot)));
                }
            }
            finally
            {
                Puzzles.PuzzleCompleted -= states.Add;
            }

            // Exactly one Completed state was reported, with nothing before it.
            Assert.Equal(new[] { Puzzles.PuzzleState.Completed }, states);
            Assert.Equal("Access Granted!", Text(GameHost.Get<TextMeshProUGUI>(puzzle, "accessCode")));
            // The right clicks over the panel's letters, on the UI, turned no camera.
            Assert.Equal(0f, Quaternion.Angle(view, Camera.main.transform.rotation), 2);
            Assert.False(PlayerMovement.Instance.GetComponentInChildren<SimpleSmoothMouseLook>().isCameraMovingBack);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AWrongLetterIsNotAcceptedAndGoesBackOnAnotherRightClickTheTimerFailsThePuzzleAndExitCancelsIt()
        {
            Play();
            var states = new List<Puzzles.PuzzleState>();
            FindWord puzzle = OpenFindWord(states);
            try
            {
                GameObject slot = puzzle.WordToComplete.First(s => s.Value == 0).Key;
                // Any pool letter other than the slot's own letter serves as the wrong one.
                QuickSetLetterPosition wrong = Pool(puzzle).First(l => Text(l) != Needed(puzzle, slot));
                RightClick(wrong);
                // The first right click still puts the wrong letter into the slot, as its new
                // parent shows.
                Assert.Same(slot.transform, wrong.transform.parent);
                RightClick(wrong);
                // The second right click returns it to the pool, and no state has been reported
                // yet.
                Assert.Contains(wrong, Pool(puzzle));
                Assert.Empty(states);

                // Waits up to 5000 for the timer to report its state.
                GameHost.RunUntil(() => states.Count > 0, 5000);
                Assert.Equal("Access Refused!", Text(GameHost.Get<TextMeshProUGUI>(puzzle, "accessCode")));
                // The exit button adds Cancelled after the timer's Failed, giving the order
                // asserted below.
                Assert.True(GameHost.Click(GameHost.Get<Button>(puzzle, "exitButton")));
            }
            finally
            {
                Puzzles.PuzzleCompleted -= states.Add;
            }

            Assert.Equal(new[] { Puzzles.PuzzleState.Failed, Puzzles.PuzzleState.Cancelled }, states);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void SudokuSolvesTheGridAroundTheTypedCellsAndClearEmptiesIt()
        {
            Play();
            ClickObject("SudokuTerminal");
            Sudoku sudoku = TestHost.Find<Sudoku>();
            InputField[] cells = sudoku.GetComponentsInChildren<InputField>();
            // Sixteen input cells make a 4 by 4 grid, read row by row.
            Assert.Equal(16, cells.Length);
            cells[0].text = "4";
            // Cell 6 is row 1, column 2 (6 / 4 = 1, 6 % 4 = 2), which is why the check below reads
            // grid[1, 2] for the 1 typed here.
            cells[6].text = "1";
            // A cell takes integers only: a letter typed in it is refused.
            cells[1].text = "a";
            Assert.Equal("", cells[1].text);

            // The Solve, Clear and Exit buttons are found by name among the children of the
            // sudoku's parent.
            Button[] buttons = sudoku.transform.parent.GetComponentsInChildren<Button>();
            Assert.True(GameHost.Click(buttons.First(b => b.name == "Solve")));
            // The predicate never holds, so all 600 run to let the solver finish.
            GameHost.RunUntil(() => false, 600);

            int[,] grid = new int[4, 4];
            for (int i = 0; i < 16; i++) grid[i / 4, i % 4] = int.Parse(cells[i].text);
            // The two typed cells keep their values in the solved grid.
            Assert.Equal((4, 1), (grid[0, 0], grid[1, 2]));
            for (int i = 0; i < 4; i++)
            {
                // Row i and column i must each hold four distinct values, all from 1 to 4.
                Assert.Equal(4, Enumerable.Range(0, 4).Select(j => grid[i, j]).Distinct().Count(n => n >= 1 && n <= 4));
                Assert.Equal(4, Enumerable.Range(0, 4).Select(j => grid[j, i]).Distinct().Count(n => n >= 1 && n <= 4));
                // Box i covers rows i / 2 * 2 and the next, and columns i % 2 * 2 and the next:
                // box 3 spans rows 2 and 3, columns 2 and 3, and its four values must differ.
                Assert.Equal(4, Enumerable.Range(0, 4).Select(j => grid[i / 2 * 2 + j / 2, i % 2 * 2 + j % 2]).Distinct().Count());
            }

            Assert.True(GameHost.Click(buttons.First(b => b.name == "Clear")));
            Assert.All(cells, c => Assert.True(string.IsNullOrEmpty(c.text)));
            Assert.True(GameHost.Click(buttons.First(b => b.name == "Exit")));
            // Exit hides the panel that holds the grid.
            Assert.False(sudoku.transform.parent.gameObject.activeSelf);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // ---- quests and dialogue ----

        // The player points at Joymanda (beside the tile ahead) and clicks: the Selector uses her.
        internal static StandardDialogueUI TalkToJoymanda()
        {
            // The NPC is found by name among the direct children of PrisonCells' level root, and
            // the click aims one unit above her position; a conversation must then be active.
            GameHost.ClickAt(GameHost.LevelRoot(LevelManager.AllLevels.PrisonCells).Cast<Transform>().First(t => t.name == "Joymanda").position + Vector3.up);
            Assert.True(DialogueManager.isConversationActive);
            return TestHost.Find<StandardDialogueUI>();
        }

        // Waits for the responses, then clicks the one with that text.
        internal static void Answer(StandardDialogueUI dialogueUI, string text)
        {
            // Waits up to 600 for at least one response to appear before clicking.
            Assert.True(GameHost.RunUntil(() => dialogueUI.responses.Length > 0, 600));
            // The label must match the text exactly; First throws when no button has it.
            Assert.True(GameHost.Click(dialogueUI.responseButtons.First(b => b.label.text == text).GetComponent<Button>()));
        }

        static InventoryManager.Item Carried(string itemName)
        {
            // The first inventory item with that name, or null when the party carries none.
            return Hero.inventory.FirstOrDefault(i => i.resourcesItem.itemName == itemName);
        }

        [Fact]
        public void JoymandaOffersHerQuestTheVolumesCompleteItAndReturningToHerGivesTheRewardsAndTheLogListsIt()
        {
            Play();
            // The quest becomes Offered some time after the game starts, so the test waits up to
            // 300 for it.
            Assert.True(GameHost.RunUntil(() => QuestLog.GetQuestState("FindTheKey") == QuestState.Offered, 300));
            StandardDialogueUI dialogueUI = TalkToJoymanda();
            Assert.Equal("I lost the key to the old cells. Will you find it for me?", dialogueUI.subtitlePanel.subtitleText.text);

            Answer(dialogueUI, "I will find it.");
            Assert.Equal(QuestState.Active, QuestLog.GetQuestState("FindTheKey"));
            // Accepting hands over a torch, filed in the inventory's Quests section.
            Assert.Equal(InventoryManager.InventorySection.Quests, Carried("Torch").inventorySection);
            Assert.True(GameHost.RunUntil(() => !DialogueManager.isConversationActive, 600));
            Assert.StartsWith("New quest", DialogueManager.instance.alertMessage);
            // L opens the quest log and the second L closes it.
            GameHost.PressKey(KeyCode.L);
            Assert.Equal("The lost key", TestHost.Find<StandardUIQuestLogWindowOverride>().quests.Single().Heading.text);
            GameHost.PressKey(KeyCode.L);

            // The party walks into the old cells, where the key lies, and back to Joymanda.
            WorldJobTests.Step(KeyCode.W);
            // The W step entered the old cells and this S step comes back to the spawn point.
            WorldJobTests.Step(KeyCode.S);
            // XP is read here so the reward can be measured on its own.
            int xp = Hero.attributes.currentXp;
            TalkToJoymanda();
            // The iron key arriving in the inventory marks the handover; the limit of 1200 covers
            // the conversation.
            Assert.True(GameHost.RunUntil(() => Carried("IronKey") != null, 1200));

            Assert.Equal(QuestState.Success, QuestLog.GetQuestState("FindTheKey"));
            // Handing the quest in adds exactly 92 XP to the value read before talking.
            Assert.Equal(xp + 92, Hero.attributes.currentXp);
            GameHost.PressKey(KeyCode.L);
            StandardUIQuestLogWindowOverride log = TestHost.Find<StandardUIQuestLogWindowOverride>();
            Assert.True(log.isOpen);
            // The completed-quests view is switched on before the heading is read; the finished
            // quest is then the log's only entry.
            log.ClickShowCompletedQuests();
            Assert.Equal("The lost key", log.quests.Single().Heading.text);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void NotNowLeavesTheQuestOfferedAndAStoneDroppedInAVolumeChangesNothing()
        {
            Play();
            Assert.True(GameHost.RunUntil(() => QuestLog.GetQuestState("FindTheKey") == QuestState.Offered, 300));
            Answer(TalkToJoymanda(), "Not now.");
            GameHost.RunUntil(() => !DialogueManager.isConversationActive, 600);
            // The stone lands inside the OldCells volume, which the party walked into in the test
            // above.
            TestHost.Drop("Stone", TestHost.Find<ColliderEvent>(x => x.name == "OldCells").transform.position);

            Assert.Equal(QuestState.Offered, QuestLog.GetQuestState("FindTheKey"));
            // Entry 1 stays Active, so a dropped item does not count as the party entering the
            // volume, and no torch is given since the quest was never accepted.
            Assert.Equal(QuestState.Active, QuestLog.GetQuestEntryState("FindTheKey", 1));
            Assert.Null(Carried("Torch"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheHintVolumeWhereThePartyStandsBarksOnceHerQuestIsAccepted()
        {
            Play();
            TextMeshProUGUI bark = TestHost.Find<StandardBarkUI>(x => x.name == "HintActor").barkText;
            Assert.True(GameHost.RunUntil(() => QuestLog.GetQuestState("FindTheKey") == QuestState.Offered, 300));
            // Even 1.5 seconds after the offer, with the party standing in the volume, the bark
            // stays empty while the quest is not accepted.
            GameHost.Wait(1.5f);
            Assert.Equal("", bark.text);

            Answer(TalkToJoymanda(), "I will find it.");
            // After accepting, the bark fills within 300.
            Assert.True(GameHost.RunUntil(() => bark.text != "", 300));

            Assert.Equal("The key must be in one of these cells.", bark.text);
            // The Lua variable KeyHintPlayed records that the hint has played.
            Assert.True(DialogueLua.GetVariable("KeyHintPlayed").asBool);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // ---- debug console and panel ----

        static PlayerManager.Player Hero { get { return PlayerManager.Instance.ReturnCharacterPlayer(); } }

        [Fact]
        public void TheQuoteKeyOpensTheConsoleTabCompletesAndEnterRunsTheCommand()
        {
            Play();
            ConsoleCommandUI console = TestHost.Console();
            Assert.True(ConsoleCommandUI.IsConsoleCommandOpened);
            InputField field = GameHost.Get<InputField>(console, "inputField");
            field.text = "XP";
            // Tab completes the typed "XP" to the command XPAdd.
            GameHost.PressKey(KeyCode.Tab);
            Assert.Empty(PlayerLoop.Exceptions);
            Assert.Equal("XPAdd", field.text);
            int xp = Hero.attributes.currentXp;

            field.text = "XPAdd 50";
            // Return runs the typed command: 50 XP is added, the field is cleared and the command
            // is kept in usedWords.
            GameHost.PressKey(KeyCode.Return);

            Assert.Equal(xp + 50, Hero.attributes.currentXp);
            Assert.Equal("", field.text);
            Assert.Contains("XPAdd", console.usedWords);
            // The quote key closes the console again.
            GameHost.PressKey(KeyCode.Quote);
            Assert.False(ConsoleCommandUI.IsConsoleCommandOpened);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AnUnknownCommandDoesNothingAWrongArgumentIsReportedAndAfterOneThatThrowsAClickIntoTheFieldTypesAgain()
        {
            Play();
            int xp = Hero.attributes.currentXp;
            // TestHost.Console runs each string in turn: the unknown command changes nothing and
            // raises nothing, and "XPAdd lots" is reported in the info text instead of being run.
            ConsoleCommandUI console = TestHost.Console("NoSuchCommand 3", "XPAdd lots");

            Assert.Equal(xp, Hero.attributes.currentXp);
            Assert.Equal("Invalid XP Format!", console.textMeshInfoList.text);
            Assert.Empty(PlayerLoop.Exceptions);

            // A count that is no number throws: the field loses its focus and a typed command runs only after a click into it.
            TestHost.Console("InventoryRemoveItem IronKey some", "XPAdd 50");
            // The count that is no number makes the remove command throw a FormatException, and
            // the XPAdd typed after it in the same call does not run, so XP is unchanged.
            Assert.IsType<FormatException>(Assert.Single(PlayerLoop.Exceptions));
            Assert.Equal(xp, Hero.attributes.currentXp);
            // A pointer click into the field gives it focus back, after which XPAdd 50 adds its
            // 50.
            GameHost.PointerClick(GameHost.Get<InputField>(console, "inputField").gameObject);
            TestHost.Console("XPAdd 50");
            Assert.Equal(xp + 50, Hero.attributes.currentXp);
            // The exception recorded earlier is still the only one.
            Assert.Single(PlayerLoop.Exceptions);
        }

        [Fact]
        public void CommandsTakeTypedIntAndBoolArgumentsOptionalOnesAndTheOverloadOfTheirCount()
        {
            Play();
            // InventoryAddItem with no count followed by a remove of 4 leaves an iron key stack of
            // 6; the other two commands take a single item name and a name with a bool.
            TestHost.Console("InventoryAddItem IronKey", "InventoryRemoveItem IronKey 4", "QuestGiveItem GoldKey", "DebugPrintManagerState enableQuestsDebug true");
            Assert.Equal(6, Hero.inventory.Single(i => i.resourcesItem.itemName == "IronKey").resourcesItem.currentStackable);
            Assert.Contains(Hero.inventory, i => i.resourcesItem.itemName == "GoldKey");
            Assert.True(DebugPrintManager.Instance.enableQuestsDebug);

            // A GameObject carrying the TeleportDebug tag serves as a teleport point; this one
            // stands at (6,0,3) and is named Gate for its list entry.
            var point = new GameObject("Gate") { tag = TagsList.ReturnSelectedTag(TagsList.TagsLists.TeleportDebug) };
            point.transform.position = new Vector3(6, 0, 3);
            DebugMethods debug = TestHost.Find<DebugMethods>();
            Assert.True(GameHost.Click(debug.openPanel));
            // The Teleport command lists the points, and clicking Gate's entry moves the party
            // onto it.
            TestHost.Console("Teleport");
            Assert.True(GameHost.Click(TestHost.DebugEntry("Gate")));
            Assert.Equal(new Vector3(6, 0, 3), PlayerMovement.Instance.transform.position);

            // An enum argument: the level to load, the party at its spawn point, on its floor.
            foreach (var (level, spawn) in new[] { (LevelManager.AllLevels.GuardWards, new Vector3(3, 0, 15)), (LevelManager.AllLevels.PrisonCave, new Vector3(3, 0, 27)),
                         (LevelManager.AllLevels.Dungeon01, new Vector3(60, 0, 60)), (LevelManager.AllLevels.DungeonRift01, new Vector3(90, 0, 90)) })
            {
                // The enum value's name is the command's argument, as in "LoadLevel GuardWards",
                // and each pair gives the spawn point the party must then stand on.
                TestHost.Console("LoadLevel " + level);
                Assert.True(GameHost.WaitForLevel());
                GameHost.Wait(1);
                // Position and current level are compared together as one tuple.
                Assert.Equal((spawn, level), (PlayerMovement.Instance.transform.position, ScenesManager.Instance.ReturnPlayerCurrentLevel()));
                // The party stands in the level's area: its banner names it, and F5 there records it.
                TextMeshProUGUI banner = NewAreaDiscovered.Instance.GetComponentInChildren<TextMeshProUGUI>();
                // The banner must be shown with the localized name found under "Areas/" followed
                // by the level's name.
                Assert.True(GameHost.RunUntil(() => NewAreaDiscovered.Instance.gameObject.activeSelf && banner.text == I2.Loc.LocalizationManager.GetTranslation("Areas/" + level)));
                GameHost.PressKey(KeyCode.F5);
                // The single quick-save entry records the level as its area name.
                Assert.Equal(level.ToString(), SaveGameManager.CurrentSaveGameStats.Single(s => s.isQuickSave).currentAreaName.ToString());
            }
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ThePanelButtonsAndTheDebugKeysRunTheirMethods()
        {
            Play();
            DebugMethods debug = TestHost.Find<DebugMethods>();
            Assert.True(GameHost.Click(debug.openPanel));
            Assert.True(debug.panelsToSwitch[0].activeSelf);
            // Health is dropped to 1 so the maxHealth entry's effect shows.
            Hero.attributes.currentHealth = 1;
            int points = Hero.attributes.availableSkillPoints;
            Assert.True(GameHost.Click(TestHost.DebugEntry("maxHealth")));
            Assert.True(GameHost.Click(TestHost.DebugEntry("addSkillPoint")));
            Assert.Equal(Hero.attributes.maxHealth, Hero.attributes.currentHealth);
            Assert.Equal(points + 1, Hero.attributes.availableSkillPoints);

            GameHost.PressKey(KeyCode.T);
            // T makes the party ignore tiles.
            Assert.True(PlayerMovement.Instance.IgnoreTiles);
            GameHost.AddCreatureGenerator(LevelManager.AllLevels.PrisonCells, new Vector3(5, 0, 3), 1, 3, GameHost.CreaturePrefab("Spider"));
            // Waits until a creature exists and its ability has its creature assigned; the ?.
            // chain reads a missing creature or ability as not yet.
            Assert.True(GameHost.RunUntil(() => UnityEngine.Object.FindAnyObjectByType<CreatureHP>()?.CreatureAbility?.MyCreatureIsAssigned == true, 600));
            CreatureHP spider = UnityEngine.Object.FindAnyObjectByType<CreatureHP>();
            GameHost.PressKey(KeyCode.K);
            GameHost.Wait(1f);
            // K kills it: the spider is either destroyed, which Unity's null comparison reports as
            // null, or left with no hp.
            Assert.True(spider == null || spider.MyCreature.hp <= 0);
            // The lists: the spells' last entry casts its poison cloud ahead of the party, which it hurts; the wheel over the
            // panel brings Spider, far down the creatures, into view, and its entry spawns one.
            var health = Hero.attributes.currentHealth;
            // The && chain stops at the first click that fails: show all spells, the
            // PoisonExplosion_AOE entry, then the creatures button.
            Assert.True(GameHost.Click(debug.showAllSpells) && GameHost.Click(TestHost.DebugEntry("PoisonExplosion_AOE")) && GameHost.Click(debug.creaturesButton));
            Assert.True(Hero.attributes.currentHealth < health);
            GameHost.MoveMouseTo((RectTransform)debug.creaturesButton.transform);
            // Each of 30 frames gets a scroll delta of -1 set before it runs, scrolling the list
            // down to the Spider entry.
            for (int step = 0; step < 30; step++, PlayerLoop.RunFrame()) PlayerLoop.SetMouseScrollDelta(new Vector2(0, -1));
            int creatures = UnityEngine.Object.FindObjectsOfType<CreatureHP>().Length;
            Assert.True(GameHost.Click(TestHost.DebugEntry("Spider")));
            // The Spider entry adds exactly one creature.
            Assert.Equal(creatures + 1, UnityEngine.Object.FindObjectsOfType<CreatureHP>().Length);
            bool cursor = Cursor.visible;
            GameHost.PressKey(KeyCode.Alpha0);
            GameHost.PressKey(KeyCode.H);
            // After 0, H and F12 the test expects the cursor's visibility flipped, the UI canvas
            // disabled, the free camera active with the team invisible and the party's camera off.
            GameHost.PressKey(KeyCode.F12);
            Assert.Equal(!cursor, Cursor.visible);
            Assert.False(UICanvasManager.instance.GetComponent<Canvas>().enabled);
            Assert.True(TestHost.Find<Camera>(x => x.name == "FreeCamera").gameObject.activeSelf && CombatManager.Instance.IsTeamInvisible);
            Assert.False(PlayerMovement.Instance.cameraTr.GetComponent<Camera>().enabled);
            GameHost.PressKey(KeyCode.F12);
            // After F12 again and F11, the party's camera is back on and the debug panel is
            // hidden.
            GameHost.PressKey(KeyCode.F11);
            Assert.True(PlayerMovement.Instance.cameraTr.GetComponent<Camera>().enabled);
            Assert.False(debug.gameObject.activeSelf);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheDummyButtonSpawnsACreatureAheadOfThePartyThatTheConsoleRemovesAndAddsAgain()
        {
            Play();
            DebugMethods debug = TestHost.Find<DebugMethods>();
            Assert.True(GameHost.Click(debug.openPanel));
            // Dummies are Enemy-tagged objects whose name contains CreatureDummy.
            GameObject[] Dummies() => GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Enemy)).Where(x => x.name.Contains("CreatureDummy")).ToArray();
            Transform party = PlayerMovement.Instance.playerTr;
            // Its 3 ahead, doubled by ReturnPlayerPosition.
            Vector3 ahead = party.position + party.forward * 6;
            // The dummy button is found by its label text.
            Assert.True(GameHost.Click(debug.GetComponentsInChildren<Button>().Single(b => b.GetComponentInChildren<TextMeshProUGUI>().text == "dummyCreatureButton")));
            GameHost.Wait(1);
            Assert.Equal(ahead, Dummies().Single().GetComponent<CreatureHP>().transform.position);

            TestHost.Console("CreatureDummyUpdate true false");
            // "CreatureDummyUpdate true false" removes the dummy and "true true" adds it back on
            // the same spot ahead.
            Assert.Empty(Dummies());
            TestHost.Console("CreatureDummyUpdate true true");
            Assert.Equal(ahead, Dummies().Single().transform.position);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // ---- developer tools ----

        [Fact]
        public void TheCreatorsCaptureButtonsWriteTheScreenshotAndTheNamedDebugSprite()
        {
            GameHost.OpenCreator("Maelis");
            // A relative path, so the sprite is written under the working directory's Assets
            // folder.
            string sprite = Path.Combine("Assets", "Art", "DebugSpritesItems", "Maelis.png");
            try
            {
                Assert.True(GameHost.Click(TestHost.Find<Button>(x => x.name == "Screenshot")));
                // The trigger's label holds the name the sprite file takes.
                TestHost.Find<CapturePNGTrigger>().GetComponentInChildren<TextMeshProUGUI>().text = "Maelis";
                Assert.True(GameHost.Click(TestHost.Find<CapturePNGTrigger>().GetComponent<Button>()));
                // The predicate never holds, so all 5 run to let both captures be written.
                GameHost.RunUntil(() => false, 5);

                Assert.Empty(PlayerLoop.Exceptions);
                Assert.True(File.Exists(PathsList.ReturnPortraitName() + ".png"));
                Assert.True(File.Exists(sprite));
            }
            finally
            {
                // Removes the whole Assets folder under the working directory, even when an
                // assertion above failed.
                if (Directory.Exists("Assets")) Directory.Delete("Assets", true);
            }
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void OpeningTheThumbnailsGeneratorWritesAPictureOfEachItem()
        {
            // An earlier picture is deleted so the check below shows this run wrote it.
            string picture = PathsList.ReturnGeneratedItems() + "Lights/Torch.png";
            if (File.Exists(picture)) File.Delete(picture);

            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("ThumbnailsGenerator", UnityEngine.SceneManagement.LoadSceneMode.Additive);
            // The additive load takes some frames; the test waits up to 10 for the generator to
            // appear.
            Assert.True(GameHost.RunUntil(() => UnityEngine.Object.FindAnyObjectByType<GenerateThumbnails>() != null, 10));
            GameObject props = TestHost.Find<Transform>(x => x.name == "Props").gameObject;
            // Props starts inactive, and the test waits up to 300 for it to turn active, after
            // which the torch's picture must exist.
            Assert.False(props.activeSelf);
            Assert.True(GameHost.RunUntil(() => props.activeSelf, 300));

            Assert.True(File.Exists(picture));
            File.Delete(picture);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheDebugPanelsSaveCustoWritesTheCreatorsCharacterWithItsColours()
        {
            GameHost.OpenCreator("Maelis");
            DebugMethods debug = TestHost.Find<DebugMethods>();
            Assert.True(GameHost.Click(debug.openPanel));
            // Back to the appearance step: the second hair, coloured with the picker's orange preset; Next commits it.
            UIButtonsCustomization steps = TestHost.Find<UIButtonsCustomization>();
            // Back is pressed twice to return to the appearance step, and Next later commits the
            // choice.
            Button back = GameHost.Get<GameObject>(steps, "buttonBack").GetComponent<Button>();
            Assert.True(GameHost.Click(back) && GameHost.Click(back));
            Assert.True(GameHost.Click(TestHost.Find<UICharacterSelectHair>().next));
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "HairColor")));
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "Color1")));
            Assert.True(GameHost.Click(GameHost.Get<GameObject>(steps, "buttonNext").GetComponent<Button>()));
            // File.Delete does nothing when the file is missing, so the read below sees only what
            // saveCusto writes.
            File.Delete("Male_Customization.txt");
            try
            {
                Assert.True(GameHost.Click(debug.saveCusto));

                // lines[1] holds the name, lines[2] the tab-separated part names and lines[3] the
                // tab-separated colours, each colour in the same column as its part.
                string[] lines = File.ReadAllLines("Male_Customization.txt");
                Assert.Equal("Character Name: Maelis", lines[1]);
                string[] parts = lines[2].Split('\t');
                Assert.Equal(22, parts.Count(p => p.StartsWith("Chr_")));
                // The hair's column in the names row picks its colour in the next row: the orange
                // preset reads "1.00, 0.50, 0.00".
                Assert.Equal("1.00, 0.50, 0.00", lines[3].Split('\t')[Array.IndexOf(parts, "Chr_Hairs_Male_01")]);
            }
            finally
            {
                File.Delete("Male_Customization.txt");
            }
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ALevelEditorConfigSavedThenLoadedGivesEveryTileOfEveryKeyBack()
        {
            var config = new LevelEditorConfig();
            config.CreateFolderConfigs();
            for (int key = 0; key < 2; key++)
            {
                // Two keys of two tiles each: positions 7 and 8 for key 0, 17 and 18 for key 1,
                // IDs T00, T01, T10 and T11, and only the second tile of each key has a chest.
                config.dictTileProperties[key] = Enumerable.Range(0, 2).Select(i => new LevelEditorConfig.TileProperties
                    { position = 7 + key * 10 + i, iD = "T" + key + i, tileShape = "Stairs", hasChest = i == 1, posTileX = key }).ToList();
            }

            config.SaveGame("jobs.xml");
            config.LoadGame("jobs.xml");

            // Comparing the JSON text of both dictionaries checks every field of every tile by
            // value.
            Assert.Equal(Newtonsoft.Json.JsonConvert.SerializeObject(config.dictTileProperties), Newtonsoft.Json.JsonConvert.SerializeObject(config.restoredDictTileProperties));
            // The saved file lies under Application.dataPath followed by saveConfigPath.
            File.Delete(Application.dataPath + config.saveConfigPath + "/jobs.xml");
        }

        [Fact]
        public void LoadingALevelEditorConfigThatWasNeverSavedThrows()
        {
            Assert.Throws<FileNotFoundException>(() => new LevelEditorConfig().LoadGame("missing.xml"));
        }

        // The quote key shows the console's suggestions for its field's text, and typing narrows them to the commands
        // starting with what is typed: the labels shown before are gone.
        [Fact]
        public void TheConsolesSuggestionsAreTheCommandsStartingWithTheTypedText()
        {
            Play();
            ConsoleCommandUI console = TestHost.Console();
            InputField field = GameHost.Get<InputField>(console, "inputField");

            field.text = "XP";
            // The predicate never holds, so both runs go by to let the list update.
            GameHost.RunUntil(() => false, 2);

            Transform list = GameHost.Get<GameObject>(console, "contentList").transform;
            // Assert.Equal compares in order, so the labels must be the commands starting with XP,
            // ignoring case, in the order of console.words.
            Assert.Equal(console.words.Where(w => w.StartsWith("XP", StringComparison.OrdinalIgnoreCase)),
                list.Cast<Transform>().Select(t => t.GetComponent<TextMeshProUGUI>().text));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The debug panel's streaming list: a click on PrisonCave, loaded hidden beside PrisonCells, shows its root
        // without a second copy, and a click on CastleCourtyard, not loaded, loads it with its root shown.
        [Fact]
        public void TheStreamingListShowsAHiddenLevelInPlaceAndLoadsAMissingOneShown()
        {
            Play();
            DebugMethods debug = TestHost.Find<DebugMethods>();
            Assert.True(GameHost.Click(debug.openPanel) && GameHost.Click(debug.streamingLevels));
            // A level counts as shown when its SceneContainer object, named after the level, is
            // active.
            bool Shown(string level) => TestHost.Find<SceneContainer>(x => x.name == level).gameObject.activeSelf;
            Assert.False(Shown("PrisonCave"));

            Assert.True(GameHost.Click(TestHost.DebugEntry("PrisonCave")) && GameHost.Click(TestHost.DebugEntry("CastleCourtyard")));
            GameHost.RunUntil(() => false, 10);

            // This Assert.Single counts the entries equal to PrisonCave: there must be exactly
            // one, so showing it loaded no second copy.
            Assert.Single(TestHost.LoadedScenes(), "PrisonCave");
            Assert.True(Shown("PrisonCave") && Shown("CastleCourtyard"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The thumbnails generator's Lights category (neither rotating first nor using its custom rotation) given a forced
        // rotation for the torch as it opens: the torch's picture is taken in that pose.
        [Fact]
        public void TheThumbnailsGeneratorTakesAnItemOfAForcedRotationInThatPose()
        {
            string picture = PathsList.ReturnGeneratedItems() + "Lights/Torch.png";
            if (File.Exists(picture)) File.Delete(picture);
            // The Torch entry forces a rotation of 90 degrees about y.
            var forced = new GenerateThumbnails.ForceRotationItem { itemName = "Torch", forcedRotation = new Vector3(0, 90, 0) };
            // The handler runs on each scene load; ?. skips it while no generator exists, and
            // otherwise the entry joins the first category's list.
            UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> opened =
                (scene, mode) => UnityEngine.Object.FindAnyObjectByType<GenerateThumbnails>()?.categories[0].forceRotationItems.Add(forced);
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += opened;
            try
            {
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("ThumbnailsGenerator", UnityEngine.SceneManagement.LoadSceneMode.Additive);
                // Waits up to 300 for the picture.
                Assert.True(GameHost.RunUntil(() => File.Exists(picture), 300));
            }
            finally
            {
                UnityEngine.SceneManagement.SceneManager.sceneLoaded -= opened;
            }

            // The torch clone's Euler angles must lie within 3 degrees of the forced rotation.
            Assert.Equal(0f, Vector3.Distance(forced.forcedRotation, TestHost.Find<Transform>(x => x.name == "Torch(Clone)").eulerAngles), 3);
            File.Delete(picture);
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
