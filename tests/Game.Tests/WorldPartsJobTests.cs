using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The traps, navigation pieces, teleports and map parts of the levels, each from its entry in the level the
    /// player reaches through New Game (PrisonCells, the party at (3,0,3) facing +x): the part is added to the loaded
    /// level through its builder; the party walks, throws or clicks from where it stands.
    /// </summary>
    public class WorldPartsJobTests : IDisposable
    {
        public WorldPartsJobTests()
        {
            TestHost.Boot();
            Assert.True(GameHost.NewGame("Maelis"));
        }

        public void Dispose()
        {
            TestHost.Reset();
        }

        static Transform Party { get { return PlayerMovement.Instance.transform; } }

        static readonly Vector3 Ahead = new Vector3(6, 0, 3), TwoAhead = new Vector3(9, 0, 3);

        // A lever ahead on the left, on the screen and within reach of the party.
        internal static readonly Vector3 LeverInSight = new Vector3(4.5f, 1, 4);

        static bool Walkable(Vector3 tile)
        {
            return TileManager.instance.ReturnIfTileIsAvailable(tile);
        }

        // ---- traps ----

        // Two groups of spikes, on the next two tiles, rise one after the other.
        [Fact]
        public void MultiSpikesRaiseTheirGroupsInTurn()
        {
            GameHost.BuildSpikeTrapsMulti(2, LevelManager.AllLevels.PrisonCells, Ahead, TwoAhead);

            Assert.True(GameHost.RunUntil(() => !Walkable(Ahead)));
            Assert.True(Walkable(TwoAhead));
            Assert.True(GameHost.RunUntil(() => !Walkable(TwoAhead)));
            Assert.True(Walkable(Ahead));
            Assert.True(GameHost.RunUntil(() => !Walkable(Ahead)));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // Two open trap holes on the next two tiles: once their lever is pulled they close one after the other.
        [Fact]
        public void ALeverStartsMultiTrapHolesClosingInTurn()
        {
            Lever lever = GameHost.BuildTrapHolesMulti(1, new Vector3(4.5f, 1, 3), LevelManager.AllLevels.PrisonCells, Ahead, TwoAhead);
            TrapHoleSingle[] holes = UnityEngine.Object.FindObjectsByType<TrapHoleSingle>(FindObjectsSortMode.None).OrderBy(h => h.transform.position.x).ToArray();
            GameHost.Wait(1.5f);
            Assert.True(holes.All(h => h.IsTrapOpened));

            GameHost.ClickAt(lever.transform.position);

            Assert.True(GameHost.RunUntil(() => !holes[0].IsTrapOpened));
            Assert.True(holes[1].IsTrapOpened);
            Assert.True(GameHost.RunUntil(() => !holes[1].IsTrapOpened));
            Assert.True(holes[0].IsTrapOpened);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A hole in the wall left of the tile ahead shoots an arrow across it, away from the wall, every half second: each
        // flies that way, the pool's few and the ones made past them; the party is hurt once it stands in the arrows' line,
        // facing the hole (the member in front is hit).
        [Fact]
        public void AnArrowFromAWallHoleHurtsThePartyInItsLine()
        {
            PlayerManager.Player maelis = PlayerManager.Instance.ReturnCharacterPlayer();
            int health = maelis.attributes.currentHealth;
            GameHost.BuildProjectileHole(new Vector3(6, 1.5f, 4.5f), 180, 0.5f);
            GameHost.Wait(2.2f);
            Assert.Equal(health, maelis.attributes.currentHealth);
            Assert.All(UnityEngine.Object.FindObjectsByType<ProjectileOwner>(FindObjectsSortMode.None), a => Assert.True(a.transform.position.z < 4.5f));

            WorldJobTests.Step(KeyCode.W);
            WorldJobTests.Step(KeyCode.Q);

            Assert.True(GameHost.RunUntil(() => maelis.attributes.currentHealth < health, 200));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // Its lever pulled, a trap with two holes, beside the next two tiles, shoots through one, then the other.
        [Fact]
        public void AMultiHoleTrapShootsThroughItsHolesInTurn()
        {
            Lever lever = GameHost.BuildProjectileHolesMulti(0, 0.5f, new Vector3(4.5f, 1, 3), LevelManager.AllLevels.PrisonCells, new Vector3(6, 1.5f, 1.5f), new Vector3(9, 1.5f, 1.5f));
            Func<float[]> flying = () => UnityEngine.Object.FindObjectsByType<ProjectileOwner>(FindObjectsSortMode.None).Select(a => a.transform.position.x).ToArray();
            GameHost.Wait(1);
            Assert.Empty(flying());

            GameHost.ClickAt(lever.transform.position);

            Assert.True(GameHost.RunUntil(() => flying().Length == 1));
            Assert.Equal(6, flying()[0], 2);
            Assert.True(GameHost.RunUntil(() => flying().Length == 2));
            Assert.Equal(new[] { 6f, 9f }, flying().OrderBy(x => x));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A damage area, a snow cloud and a ladders' volume on the floor above the tile ahead leave the party there alone.
        [Fact]
        public void ADamageAreaHurtsThePartyEachSecondInsideAndNoMoreOnceItLeaves()
        {
            PlayerManager.Player maelis = PlayerManager.Instance.ReturnCharacterPlayer();
            int health = maelis.attributes.currentHealth;
            GameHost.BuildDamageArea(Ahead, 5, 1);
            GameHost.BuildDamageArea(Ahead + Vector3.up * 3, 5, 1);
            GameHost.BuildHazard(Ahead + Vector3.up * 3, WaterManager.HazardEnumType.Snow);
            GameHost.BuildNavigationSet(Ahead + Vector3.up * 3, NavigationManager.NavigationType.Ladders);

            WorldJobTests.Step(KeyCode.W);
            Assert.Equal(health - 5, maelis.attributes.currentHealth);
            GameHost.Wait(1.1f);
            Assert.Equal((health - 10, false, NavigationManager.NavigationType.None),
                (maelis.attributes.currentHealth, WaterManager.Instance.IsPlayerInHazard, NavigationManager.instance.CurrentNavigation));
            WorldJobTests.Step(KeyCode.S);
            GameHost.Wait(2);

            Assert.Equal(health - 10, maelis.attributes.currentHealth);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A lever switches a blade trap on (the blade turns) and off (it stops).
        [Fact]
        public void ALeverSwitchesABladeTrapOnAndOff()
        {
            Lever lever = GameHost.BuildTrapGeneric(new Vector3(6, 1, 1.5f), new Vector3(4.5f, 1, 3));
            Transform blade = UnityEngine.Object.FindAnyObjectByType<TrapRotate>().transform;
            GameHost.Wait(0.5f);
            Assert.Equal(Quaternion.identity, blade.localRotation);

            GameHost.ClickAt(lever.transform.position);
            GameHost.Wait(0.5f);
            Quaternion turned = blade.localRotation;
            Assert.NotEqual(Quaternion.identity, turned);
            GameHost.ClickAt(lever.transform.position);
            GameHost.Wait(0.5f);
            turned = blade.localRotation;
            GameHost.Wait(0.5f);

            Assert.Equal(turned, blade.localRotation);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // ---- navigation ----

        // In a corridor's volume, over its two tiles, a step toward its piece carries the party along the corridor.
        [Fact]
        public void ACorridorCarriesThePartyAlongItToTheTileBeyond()
        {
            GameHost.BuildNavigationSet(Ahead, NavigationManager.NavigationType.Corridor);
            GameHost.BuildNavigationSet(TwoAhead, NavigationManager.NavigationType.Corridor);
            GameHost.BuildNavigation<Corridor>(TwoAhead, 270, NavigationGameplay.DirectionNav.Front, 0);
            WorldJobTests.Step(KeyCode.W);

            WorldJobTests.Step(KeyCode.W);

            Assert.Equal(new Vector3(12, 0, 3), Party.position);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A slope from the second tile ahead up to the floor above the third: walked up, then back down.
        [Fact]
        public void ASlopeIsWalkedUpToTheFloorAboveAndBackDown()
        {
            GameHost.BuildSlope(TwoAhead, 90, 3);
            WorldJobTests.Step(KeyCode.W);
            WorldJobTests.Step(KeyCode.W);

            WorldJobTests.Step(KeyCode.W);
            Assert.Equal(new Vector3(12, 3, 3), Party.position);
            WorldJobTests.Step(KeyCode.S);

            Assert.Equal(TwoAhead, Party.position);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The landing before the elevator's foot is its transition area, which the party crosses onto the platform; from
        // there the lever takes it up.
        [Fact]
        public void ThePartyCrossesTheElevatorsTransitionAreaOntoItsPlatformAndRidesUp()
        {
            Elevator elevator = GameHost.BuildElevator(new Vector3(12, 0, 3), 3);
            WorldJobTests.Step(KeyCode.W);
            WorldJobTests.Step(KeyCode.W);
            Assert.True(NavigationManager.instance.IsinElevatorTransitionArea);
            WorldJobTests.Step(KeyCode.W);
            Assert.False(NavigationManager.instance.IsinElevatorTransitionArea);

            GameHost.ClickAt(elevator.transform.position);

            Assert.True(GameHost.RunUntil(() => Party.position == new Vector3(12, 3, 3) && !PlayerMovement.Instance.IsTeamDoingSomething()));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A lever turns a platform a quarter about its pivot: its tile leaves the one beside the tile ahead for the one
        // beyond the tile to the left, where the party then walks.
        [Fact]
        public void ALeverTurnsAPlatformWhoseTileThePartyThenWalksOnto()
        {
            Vector3 before = new Vector3(6, 0, 6), after = new Vector3(3, 0, 9);
            Lever lever = GameHost.BuildRotatingPlatform(new Vector3(6, 0, 9), before, new Vector3(4.5f, 1, 3), 1);
            GameHost.RunUntil(() => false, 10);
            Assert.True(Walkable(before));
            Assert.False(Walkable(after));

            GameHost.ClickAt(lever.transform.position);
            GameHost.Wait(1.5f);
            Assert.True(Walkable(after));
            Assert.False(Walkable(before));
            WorldJobTests.Step(KeyCode.A);
            WorldJobTests.Step(KeyCode.A);

            Assert.Equal(after, Party.position);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A stone dropped on a platform rides it to the other end, and lies there again in the saved game.
        [Fact]
        public void AnItemDroppedOnAMovingPlatformRidesItAndKeepsItsPlaceInTheSave()
        {
            Vector3 start = new Vector3(6, 0, 6), end = new Vector3(3, 0, 9);
            Lever lever = GameHost.BuildMovingPlatform(start, end, new Vector3(4.5f, 1, 3), 1);
            WorldJobTests.Step(KeyCode.W);
            WorldJobTests.Step(KeyCode.Q);
            Transform stone = TestHost.Drop("Stone", new Vector3(6, 0, 5)).transform;
            Vector3 ridden = stone.position + end - start;
            WorldJobTests.Step(KeyCode.E);
            WorldJobTests.Step(KeyCode.S);

            GameHost.ClickAt(lever.transform.position);
            GameHost.Wait(1.5f);
            Assert.InRange(Vector3.Distance(ridden, stone.position), 0, 0.01f);
            GameHost.PressKey(KeyCode.F5);
            GameHost.PressKey(KeyCode.F9);
            Assert.True(GameHost.WaitForLevel());

            stone = UnityEngine.Object.FindObjectsByType<LootRandomInstantiate>(FindObjectsSortMode.None).Single(d => d.name == "Stone").transform;
            Assert.InRange(Vector3.Distance(ridden, stone.position), 0, 0.01f);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The cart rolls along its track from its lever's pull, takes its junction's right branch and stops at the end of
        // the track, where its saved state holds it: quick-saved and loaded, the level's cart stands there.
        [Fact]
        public void ALeverSendsTheMineCartAlongItsTrackThroughTheJunctionsBranchAndALoadFindsItWhereItStopped()
        {
            Lever lever = GameHost.BuildMineCart(new Vector3(15, 0, 9), new Vector3(4.5f, 1, 3));
            MovableCartTrack cart = UnityEngine.Object.FindAnyObjectByType<MovableCartTrack>();
            Func<MovingItemManager.MovingItemProperties> saved = () => MovingItemManager.Instance.ReturnMovingItemProperties(cart.GetComponent<GUIDGenerator>()._id);
            GameHost.Wait(0.5f);

            GameHost.ClickAt(lever.transform.position);
            Assert.True(GameHost.RunUntil(() => cart.transform.position == new Vector3(12, 0, 9)));
            Assert.True(GameHost.RunUntil(() => !saved().isActivated));

            StoppedAtTheTracksEnd(cart);
            Assert.Equal(cart.transform.position, cart.GetComponentInChildren<Animation>().transform.position);
            Assert.Equal(cart.transform.position, saved().position);

            GameHost.PressKey(KeyCode.F5);
            GameHost.PressKey(KeyCode.F9);
            Assert.True(GameHost.WaitForLevel());
            GameHost.BuildMineCart(new Vector3(15, 0, 9), new Vector3(4.5f, 1, 3));
            cart = UnityEngine.Object.FindAnyObjectByType<MovableCartTrack>();
            GameHost.Wait(0.5f);
            StoppedAtTheTracksEnd(cart);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        static void StoppedAtTheTracksEnd(MovableCartTrack cart)
        {
            Assert.InRange(Vector3.Distance(new Vector3(6, 0, 15), cart.transform.position), 0, 0.01f);
            Assert.Equal(90f, Mathf.Round(cart.transform.eulerAngles.y));
        }

        // ---- teleports ----

        // A stone thrown from the hand along the row flies into a pad on the tile ahead, out of its exit two tiles on
        // toward a wall there, and falls on the exit's tile.
        [Fact]
        public void AStoneThrownIntoATeleportLandsAtItsExit()
        {
            TestHost.Carry("Stone");
            GameHost.PutInHand("Stone", true);
            GameHost.BuildTeleportPad(Ahead, new Vector3(12, 0, 3), 90);
            GameHost.BuildWall(new Vector3(13.5f, 1.5f, 3)).transform.eulerAngles = new Vector3(0, 90, 0);
            GameHost.Wait(1.5f);

            GameHost.PressKey(KeyCode.Alpha2);
            LootRandomInstantiate stone = UnityEngine.Object.FindObjectsByType<LootRandomInstantiate>(FindObjectsSortMode.None).Single(d => d.name == "Stone");
            Assert.True(GameHost.RunUntil(() => stone.transform.position.y == 0, 600));

            Assert.InRange(Vector3.Distance(new Vector3(12, 0, 3), stone.transform.position), 0, 1.5f);
            Assert.Equal(new Vector3(3, 0, 3), Party.position);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // Its lever pulled, a pad moves between the next two tiles.
        [Fact]
        public void ALeverStartsATeleportPadMovingBetweenItsPoints()
        {
            Lever lever = GameHost.BuildMovingTeleport(new[] { Ahead, TwoAhead }, new Vector3(3, 0, 6), 0, new Vector3(4.5f, 1, 3));
            TeleportTrigger pad = UnityEngine.Object.FindAnyObjectByType<TeleportTrigger>(FindObjectsInactive.Include);
            GameHost.Wait(0.5f);
            Assert.False(pad.gameObject.activeSelf);

            GameHost.ClickAt(lever.transform.position);

            Assert.True(GameHost.RunUntil(() => pad.gameObject.activeSelf && pad.transform.position == Ahead));
            Assert.True(GameHost.RunUntil(() => pad.transform.position == TwoAhead));
            Assert.True(GameHost.RunUntil(() => pad.transform.position == Ahead));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // Stepping into a volume whose event teleports the party: a white flash, and the party stands at the destination;
        // no error is logged on the way (its destination is set before it wakes).
        [Fact]
        public void AVolumesEventTeleportsThePartyThroughAFlash()
        {
            var log = new System.IO.StringWriter();
            System.IO.TextWriter console = Console.Error;
            Console.SetError(log);
            try
            {
                GameHost.BuildTeleportEvent(Ahead, new Vector3(3, 0, 6), 0);
                WorldJobTests.Step(KeyCode.W);
                Assert.True(GameHost.RunUntil(() => !PlayerMovement.Instance.IsTeleporting));
            }
            finally
            {
                Console.SetError(console);
            }
            Assert.DoesNotContain("Error", log.ToString());

            Assert.Equal((new Vector3(3, 0, 6), 0f), (Party.position, Mathf.Round(Party.eulerAngles.y)));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AClickOnATeleportTakesThePartyThroughAFadeToItsDestination()
        {
            TeleportGeneric teleport = GameHost.BuildTeleportGeneric(new Vector3(4.5f, 1, 3), new Vector3(3, 0, 6), 0);

            GameHost.ClickAt(teleport.transform.position);
            Assert.True(GameHost.RunUntil(() => TeleportManager.Instance.IsPlayerTeleporting));
            Assert.True(GameHost.RunUntil(() => !TeleportManager.Instance.IsPlayerTeleporting));

            Assert.Equal((new Vector3(3, 0, 6), 0f), (Party.position, Mathf.Round(Party.eulerAngles.y)));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // ---- fire camps ----

        // A camp kit used from the hand, facing a shut door on the tile ahead, is refused, and so is a step into it; once
        // its lever has opened it, the party walks into its area.
        [Fact]
        public void ACampKitOrAStepAtAShutDoorIsRefusedUntilItsLeverOpensIt()
        {
            Lever lever = GameHost.BuildLever(LeverInSight, GameHost.BuildDoor(Ahead), LevelManager.AllLevels.PrisonCells);
            CraftingJobTests.UseFireCampFromTheHand();
            Assert.Null(UnityEngine.Object.FindAnyObjectByType<FireCamp>());
            Assert.Contains("Something nearby keeps you from placing a fire camp.", TestHost.Messages());
            WorldJobTests.Step(KeyCode.W);
            Assert.Equal(new Vector3(3, 0, 3), Party.position);

            GameHost.ClickAt(lever.transform.position);
            GameHost.RunUntil(() => false, 10);
            WorldJobTests.Step(KeyCode.W);

            Assert.True(PlayerPositionManager.Instance.IsPlayerInsideDoorArea);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A camp kit used from the hand facing a door's side: a door two tiles ahead, turned along the row, so its side lies
        // on the tile ahead; refused there, and the kit stays in the hand.
        [Fact]
        public void ACampKitUsedFacingADoorsSideTileIsRefusedAndStaysInTheHand()
        {
            GameHost.BuildDoor(TwoAhead).transform.eulerAngles = new Vector3(0, 90, 0);
            CraftingJobTests.UseFireCampFromTheHand();

            Assert.Null(UnityEngine.Object.FindAnyObjectByType<FireCamp>());
            Assert.Contains("Something nearby keeps you from placing a fire camp.", TestHost.Messages());
            Assert.Equal("FireCamp", ItemJobTests.Portrait.RightHandItem?.resourcesItem.itemName);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // ---- world map ----

        // The icon the open map shows at a cell of the level's gameplay layer (or of another of its layers).
        internal static string MapIcon(int x, int y, string layer = "gameplayTileMap")
        {
            Sprite sprite = GameHost.Get<GameObject>(TileMapManager.Instance, layer).GetComponent<UnityEngine.Tilemaps.Tilemap>().GetSprite(new Vector3Int(x, y, 0));
            return sprite != null ? sprite.name : null;
        }

        // A ladder on the tile ahead and a door on the next (cells 2 and 3 of the map's row 1), opened by its lever: walked
        // over, the map shows their icons.
        [Fact]
        public void TheMapShowsALaddersAndADoorsIconOnceSeen()
        {
            GameHost.BuildNavigation<Ladder>(Ahead, 270, NavigationGameplay.DirectionNav.Up, 3);
            Lever lever = GameHost.BuildLever(LeverInSight, GameHost.BuildDoor(TwoAhead), LevelManager.AllLevels.PrisonCells);
            GameHost.ClickAt(lever.transform.position);
            GameHost.RunUntil(() => false, 10);
            Assert.Null(MapIcon(3, 1));

            WorldJobTests.Step(KeyCode.W);
            WorldJobTests.Step(KeyCode.W);
            GameHost.PressKey(KeyCode.Tab);

            Assert.Equal(("LadderUp", "DoorUpDown"), (MapIcon(2, 1), MapIcon(3, 1)));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // On the open map, the right button held while the mouse moves drags the map along.
        [Fact]
        public void ADragWithTheRightButtonPansTheOpenMap()
        {
            GameHost.PressKey(KeyCode.Tab);
            Transform grid = TileMapManager.Instance.GetComponentInChildren<Grid>().transform;
            PlayerLoop.SetMousePosition(new Vector3(400, 300, 0));
            PlayerLoop.RunFrame();
            Vector3 centred = grid.position;

            // A steady drag pans the map at a steady pace: 10 px a frame across is 1 on the mouse's axis, times the sensitivity.
            PlayerLoop.SetKey(KeyCode.Mouse1, true);
            float step = 0;
            for (int i = 1; i <= 20; i++)
            {
                float before = grid.position.x;
                PlayerLoop.SetMousePosition(new Vector3(400 + 10 * i, 300 + 5 * i, 0));
                PlayerLoop.RunFrame();
                step = grid.position.x - before;
            }
            PlayerLoop.SetKey(KeyCode.Mouse1, false);

            Assert.True(grid.position.x > centred.x && grid.position.y > centred.y);
            Assert.InRange(step, 3.4f, 3.6f);
            Assert.True(WorldMapDisplay.instance.IsMapOpened);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The cart sent off by its lever, quick-saved and loaded while still on its way: the level's cart rolls on from
        // where the save found it and stops at the end of the track.
        [Fact]
        public void AMineCartSavedOnItsWayRollsOnAfterALoadToTheTracksEnd()
        {
            Lever lever = GameHost.BuildMineCart(new Vector3(15, 0, 9), new Vector3(4.5f, 1, 3));
            MovableCartTrack cart = UnityEngine.Object.FindAnyObjectByType<MovableCartTrack>();
            GameHost.Wait(0.5f);

            GameHost.ClickAt(lever.transform.position);
            Assert.True(GameHost.RunUntil(() => cart.transform.position == new Vector3(12, 0, 9)));
            GameHost.PressKey(KeyCode.F5);
            GameHost.PressKey(KeyCode.F9);
            Assert.True(GameHost.WaitForLevel());
            GameHost.BuildMineCart(new Vector3(15, 0, 9), new Vector3(4.5f, 1, 3));
            cart = UnityEngine.Object.FindAnyObjectByType<MovableCartTrack>();

            Assert.True(GameHost.RunUntil(() => Vector3.Distance(new Vector3(6, 0, 15), cart.transform.position) < 0.01f));
            StoppedAtTheTracksEnd(cart);
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
