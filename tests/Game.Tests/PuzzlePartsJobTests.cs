/*
 * Each test builds one puzzle part into PrisonCells through a GameHost builder, lets it settle
 * with a short wait, then drives it only through player-like input: clicks from where the party
 * stands, steps, a cast, or items carried. Results are read from the level's objects, mostly a
 * named door through IsOpen, which the static using brings in from PuzzleQuestJobTests along with
 * Carry. The constructor boots the host and starts a new game, and Dispose resets it, so every
 * test begins from its own game. Each test ends by checking that PlayerLoop recorded no exception.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.PuzzleQuestJobTests;

namespace Game.Tests
{
    /// <summary>
    /// The puzzle parts that GameHost's builders add to PrisonCells (a button sequence, buttons and chains, a spell
    /// receptacle, weight and creature volumes, a validator, sockets tried at once, a spawner, scene events and a floor
    /// that gives way), each reached the player's way in a new game (the party at (3,0,3) facing +x): a click from
    /// where the party stands, a step, a cast, what the party carries; each asserts its target's result.
    /// </summary>
    public class PuzzlePartsJobTests : IDisposable
    {
        // Props on the wall left of the spawn point, within reach, clear of one another's clicks.
        static readonly Vector3[] LeftWall = { new Vector3(3.5f, 0.5f, 4), new Vector3(4, 0.5f, 4), new Vector3(4.5f, 0.5f, 4) };
        /// <summary>
        /// Three units along +x from the spawn at (3,0,3): the tile that one W step puts the party
        /// on, as the crumbling-tile test asserts.
        /// </summary>
        static readonly Vector3 Ahead = new Vector3(6, 0, 3);

        /// <summary>
        /// xUnit creates a new instance for each test, so this boot and new game run once per test;
        /// a failed NewGame fails the test before its body runs.
        /// </summary>
        public PuzzlePartsJobTests()
        {
            TestHost.Boot();
            Assert.True(GameHost.NewGame("Maelis"));
        }

        public void Dispose()
        {
            // Pairs with the constructor's Boot; xUnit calls it after each test, whether the test
            // passed or failed.
            TestHost.Reset();
        }

        // The player clicks a place of the world, and what the click starts plays out.
        static void Click(Vector3 at)
        {
            GameHost.ClickAt(at);
            // The half-second wait lets what the click started, such as a door opening or a
            // cloud's damage, play out before the caller asserts.
            GameHost.Wait(0.5f);
        }

        [Fact]
        public void TheButtonsInTheirOrderOpenTheDoorAndAWrongOrderCastsAPoisonCloudOnTheParty()
        {
            // The trailing numbers are indices into LeftWall giving the solving order: the prop at
            // index 2, then 0, then 1.
            GameHost.BuildPuzzleSequence(LeftWall, 2, 0, 1);
            GameHost.Wait(0.5f);
            var maelis = PlayerManager.Instance.ReturnCharacterPlayer();
            int health = maelis.attributes.currentHealth;

            // Pressing 0, 1, 2 already differs from the order 2, 0, 1 at its first press, so this
            // pass fails the sequence.
            foreach (int i in new[] { 0, 1, 2 }) Click(LeftWall[i]);
            // The extra second lets the poison cloud hurt the party before its health is compared
            // with the value read above.
            GameHost.Wait(1f);
            Assert.True(maelis.attributes.currentHealth < health);
            Assert.False(IsOpen("DoorSequence"));

            // The right order then opens the door, so a failed attempt leaves the sequence able to
            // take a new one.
            foreach (int i in new[] { 2, 0, 1 }) Click(LeftWall[i]);
            Assert.True(IsOpen("DoorSequence"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AButtonAndAChainEachOpenTheirDoor()
        {
            GameHost.BuildButton(LeftWall[0], "DoorButton");
            GameHost.BuildChain(LeftWall[2], "DoorChain");
            GameHost.Wait(0.5f);

            Click(LeftWall[0]);
            Assert.True(IsOpen("DoorButton"));
            // The button's click leaves the chain's door shut: each part drives only its own door.
            Assert.False(IsOpen("DoorChain"));
            Click(LeftWall[2]);
            Assert.True(IsOpen("DoorChain"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AFireboltOpensTheFireReceptacleItFliesThroughButNotTheIceOne()
        {
            // Both receptacles lie on the line the party faces (z 3, height 1.5), the ice one
            // nearer at x 7.5 and the fire one at x 10.5, so a bolt cast straight ahead passes the
            // ice one first.
            GameHost.BuildSpellReceptacle(new Vector3(7.5f, 1.5f, 3), ResourcesEnum.SpellType.IceArcane);
            GameHost.BuildSpellReceptacle(new Vector3(10.5f, 1.5f, 3), ResourcesEnum.SpellType.FireArcane);
            GameHost.Wait(0.5f);

            // The rune pair is the cast this test's name calls a firebolt.
            CombatJobTests.Cast(CombatJobTests.OpenSpellPanel(), "PowerRune0", "ElementRune0");

            // RunUntil returns false if the fire door is still shut when its limit of 120 runs
            // out, failing the assertion.
            Assert.True(GameHost.RunUntil(() => IsOpen("DoorReceptacleFireArcane"), 120));
            Assert.False(IsOpen("DoorReceptacleIceArcane"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheWeightPlateFiresOnlyWhileThePartyCarriesAWeightInItsRange()
        {
            // The plate's range is set from the party's own weight: for a party weighing 20 it
            // fires between 21 and 23, so the party starts below it.
            float weight = PlayerManager.Instance.ReturnAllCharactersWeightInTeam();
            GameHost.BuildWeightPlate(Ahead, weight + 1, weight + 3);
            WorldJobTests.Step(KeyCode.W);
            // A sword dropped on the plate, ahead of the party.
            LootRandomInstantiate sword = TestHost.Drop("Sword", Ahead + new Vector3(1, 0, 0));
            GameHost.Wait(1);
            Assert.False(IsOpen("DoorWeight"));

            // TestHost.Carry only adds the four stones to the inventory; the door opening shows
            // they bring the party into the range.
            TestHost.Carry("Stone", 4);
            Assert.True(GameHost.RunUntil(() => IsOpen("DoorWeight"), 60));
            // The sword picked up again from the plate: the plate goes on checking the party's weight.
            GameHost.ClickAt(sword.transform.position);
            // The predicate never holds, so this just runs RunUntil's whole limit of 10, letting
            // the pickup finish.
            GameHost.RunUntil(() => false, 10);
            Assert.Equal("Sword", DragHandler.ItemBeingDragged.name);
            // The one-argument TestHost.Carry adds the sword to the party; the door shutting again
            // shows it takes the total past the range's top.
            TestHost.Carry("Sword");
            Assert.True(GameHost.RunUntil(() => !IsOpen("DoorWeight"), 30));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ASpiderWalkingOntoItsTriggerOpensTheDoor()
        {
            GameHost.BuildCreatureTrigger(Ahead, Creatures.CreatureType.Spider);
            // The generator sits at (9,0,3), one tile past the trigger on the same row, so the
            // spider has to walk onto Ahead itself.
            GameHost.AddCreatureGenerator(LevelManager.AllLevels.PrisonCells, new Vector3(9, 0, 3), 1, 1, GameHost.CreaturePrefab("Spider"));

            Assert.True(GameHost.RunUntil(() => IsOpen("DoorCreature"), 1200));
            Assert.Equal(Ahead, UnityEngine.Object.FindAnyObjectByType<CreatureHP>().transform.position);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheValidatedButtonOpensOnlyOnceEverySourceIsOn()
        {
            // Going by the clicks below, LeftWall[0] is the validated button and the other two are
            // its sources, each switched on by a click.
            GameHost.BuildGameplayValidator(LeftWall[0], LeftWall[1], LeftWall[2]);
            GameHost.Wait(0.5f);

            Click(LeftWall[1]);
            // With one source on, the button's press leaves the door shut.
            Click(LeftWall[0]);
            Assert.False(IsOpen("DoorValidator"));
            Click(LeftWall[2]);
            Click(LeftWall[0]);
            Assert.True(IsOpen("DoorValidator"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void OneClickOnTheSocketsTriesTheKeyOnEachAndTheLastKeyOpensTheDoor()
        {
            // Three sockets wanting silver, copper and silver, in that order, behind one frame.
            SocketItemMultiple sockets = GameHost.BuildSocketsMultiple(LeftWall[0], ResourcesEnum.KeyType.SilverKey, ResourcesEnum.KeyType.CopperKey, ResourcesEnum.KeyType.SilverKey);
            GameHost.Wait(0.5f);
            // The frame's collider centre is the single point clicked for all three sockets.
            Vector3 frame = sockets.GetComponent<Collider>().bounds.center;

            // This Carry is PuzzleQuestJobTests.Carry: it adds the key, takes it onto the cursor
            // and closes the inventory, ready for the click.
            Carry("CopperKey", 1);
            Click(frame);
            // The copper key goes into the one copper socket, index 1, and both silver sockets
            // stay empty.
            Assert.Equal(new[] { false, true, false }, sockets.socketItems.Select(s => s.IsSocketAdded));
            Assert.False(IsOpen("DoorSocketsMultiple"));
            Carry("SilverKey", 1);
            Click(frame);
            // The silver key fills the first free silver socket, index 0; the next one fills index
            // 2 and opens the door.
            Assert.Equal(new[] { true, true, false }, sockets.socketItems.Select(s => s.IsSocketAdded));
            Assert.False(IsOpen("DoorSocketsMultiple"));
            Carry("SilverKey", 1);
            Click(frame);
            Assert.True(IsOpen("DoorSocketsMultiple"));

            // A stack of keys tried on the full sockets is refused and stays on the cursor, against the wall behind them.
            Carry("SilverKey", 3);
            Click(frame);
            // The refused stack stays on the cursor, and no loot object exists, so nothing was
            // dropped into the world.
            Assert.Equal("SilverKey", DragHandler.ItemBeingDragged.name);
            Assert.Empty(UnityEngine.Object.FindObjectsByType<LootRandomInstantiate>(FindObjectsSortMode.None));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AButtonSpawnsAStoneWhereItsSpawnerPutsIt()
        {
            GameHost.BuildSpawnItems(LeftWall[0], Ahead, new ResourcesEnum.LootableItems { ThrowingWeaponType = ResourcesEnum.ThrowingWeaponType.Stone });
            GameHost.Wait(0.5f);

            Click(LeftWall[0]);

            // Single fails unless exactly one loot object named Stone exists, so one click spawned
            // one stone.
            LootRandomInstantiate stone = UnityEngine.Object.FindObjectsByType<LootRandomInstantiate>(FindObjectsSortMode.None).Single(l => l.name == "Stone");
            Assert.Equal(Ahead, stone.transform.position);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void EachPullRunsTheEventActivationAndTheToggleShowsWhileTheChainIsOnAndHidesWhenOff()
        {
            GameHost.BuildEventActivations(LeftWall[0]);
            GameHost.Wait(0.5f);
            // Each part's first child is what it shows: the activation's revealed object and the
            // toggle's lit one.
            GameObject revealed = TestHost.Find<EventActivation>().transform.GetChild(0).gameObject;
            GameObject lit = TestHost.Find<EventActivationToggle>(t => t.name == "EventActivationToggle").transform.GetChild(0).gameObject;

            Click(LeftWall[0]);
            Assert.True(revealed.activeSelf && lit.activeSelf);
            Click(LeftWall[0]);
            Assert.True(revealed.activeSelf);
            // The second pull turns the chain off: the toggle's child hides while the activation's
            // child stays shown.
            Assert.False(lit.activeSelf);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AFloorTileGivesWayUnderThePartyThatStepsOnItAndItFalls()
        {
            GameHost.BuildCrumblingTile(Ahead, 3, 0.5f);
            GameHost.Wait(0.5f);
            // Before the party steps on it, the tile still counts as available.
            Assert.True(TileManager.instance.ReturnIfTileIsAvailable(Ahead));

            WorldJobTests.Step(KeyCode.W);
            Assert.Equal(Ahead, PlayerMovement.Instance.transform.position);

            // The party ends three units below the tile, at (6,-3,3), and idle; the limit of 600
            // covers the crumble and the fall.
            Assert.True(GameHost.RunUntil(() => PlayerMovement.Instance.transform.position == new Vector3(6, -3, 3) && !PlayerMovement.Instance.IsTeamDoingSomething(), 600));
            Assert.False(TileManager.instance.ReturnIfTileIsAvailable(Ahead));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // Buttons that stay ready after a push: the order pushes the middle one twice and opens the door.
        [Fact]
        public void ASequenceWhoseButtonsStayReadyTakesAButtonTwice()
        {
            // The false argument keeps each button ready after a push, so index 1 can appear twice
            // in the order 1, 0, 1.
            GameHost.BuildPuzzleSequence(LeftWall, false, 1, 0, 1);
            GameHost.Wait(0.5f);

            foreach (int i in new[] { 1, 0, 1 }) Click(LeftWall[i]);
            Assert.True(IsOpen("DoorSequence"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ABarrierHiddenWhileItsChainIsOnShowsAgainWhenTheChainTurnsOff()
        {
            GameObject barrier = GameHost.BuildBarrierToggle(LeftWall[0]);
            GameHost.Wait(0.5f);

            Click(LeftWall[0]);
            // The chain's first click hides the barrier and its second shows it again.
            Assert.False(barrier.activeSelf);
            Click(LeftWall[0]);
            Assert.True(barrier.activeSelf);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ASolutionFoundWhileTheTrapRunsOpensTheDoorOnceTheTrapIsStopped()
        {
            // The lever's first click starts the trap and its second stops it; LeftWall[0] holds
            // the part whose click solves the puzzle.
            Lever lever = GameHost.BuildActionMonitoring(new Vector3(6, 1, 1.5f), new Vector3(4.5f, 1, 3), LeftWall[0]);
            GameHost.Wait(0.5f);

            Click(lever.transform.position);
            Click(LeftWall[0]);
            Assert.False(IsOpen("DoorMonitoring"));
            Click(lever.transform.position);
            // Only once the trap is stopped does the solution found meanwhile open the door.
            Assert.True(IsOpen("DoorMonitoring"));
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
