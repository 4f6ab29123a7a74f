using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Moving through the world, each job from its entry in the level the player reaches through New
    /// Game (PrisonCells, the party at (3,0,3) facing +x): the level objects a job acts on are added
    /// to the loaded level through GameHost's level builders; the party walks into their volumes, whose
    /// trigger contacts the engine sends, and a click on one sends it OnMouseDown.
    /// </summary>
    public class WorldJobTests : IDisposable
    {
        public WorldJobTests()
        {
            TestHost.Boot();
            Assert.True(GameHost.NewGame("Maelis"));
        }

        public void Dispose()
        {
            TestHost.Reset();
        }

        static Transform Party { get { return PlayerMovement.Instance.transform; } }

        static bool Loaded(LevelManager.AllLevels level)
        {
            return TestHost.LoadedScenes().Contains(level.ToString());
        }

        // The player taps a key and the party finishes its step or turn.
        internal static void Step(KeyCode key)
        {
            GameHost.PressKey(key);
            GameHost.RunUntil(() => !PlayerMovement.Instance.IsTeamDoingSomething());
        }

        internal static bool Visited(int x, int y, int z)
        {
            return WorldMapManager.Instance.visitedTilesAttributes[new Vector3Int(x, y, z)].hasBeenVisited;
        }

        // ---- 1. Grid movement and camera ----

        [Fact]
        public void TheKeysMoveThePartyATileAStepAndTurnItAQuarterAndTheMouseLooksAround()
        {
            int moves = 0;
            PlayerMovement.OnPlayerMoved count = () => moves++;
            PlayerMovement.PlayerMoved += count;
            try
            {
                Step(KeyCode.W);
                Assert.Equal(new Vector3(6, 0, 3), Party.position);
                Step(KeyCode.S);
                Step(KeyCode.A);
                Assert.Equal(new Vector3(3, 0, 6), Party.position);
                Step(KeyCode.D);
                Assert.Equal(new Vector3(3, 0, 3), Party.position);
                Step(KeyCode.E);
                Assert.Equal(180f, Party.eulerAngles.y, 3);
                Step(KeyCode.Q);
            }
            finally
            {
                PlayerMovement.PlayerMoved -= count;
            }

            Assert.Equal(6, moves);
            Assert.Equal((new Vector3(3, 0, 3), 90f), (Party.position, Mathf.Round(Party.eulerAngles.y)));
            Assert.True(Visited(6, 0, 3) && Visited(3, 0, 6));
            Assert.False(Visited(9, 0, 3));

            // Holding the right button and moving the mouse turns the camera; letting go brings it back, at the eye's height.
            SimpleSmoothMouseLook look = Party.GetComponentInChildren<SimpleSmoothMouseLook>();
            GameHost.MoveMouseAway(); // from where the last click left it
            PlayerLoop.SetKey(KeyCode.Mouse1, true);
            for (int i = 1; i <= 10; i++)
            {
                PlayerLoop.SetMousePosition(new Vector3(20 * i, 0, 0));
                PlayerLoop.RunFrame();
            }
            Assert.InRange(look.transform.localEulerAngles.y, 30f, 180f);
            PlayerLoop.SetKey(KeyCode.Mouse1, false);
            Assert.True(GameHost.RunUntil(() => !look.isCameraMovingBack && Quaternion.Angle(look.transform.localRotation, Quaternion.identity) < 0.5f));
            Assert.Equal(1.5f, look.transform.position.y, 3);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AWallOrAMissingFloorTileRefusesTheStep()
        {
            GameHost.BuildWall(new Vector3(1.5f, 1.5f, 3)).transform.rotation = Quaternion.Euler(0, 90, 0);

            Step(KeyCode.S);
            Step(KeyCode.D);

            Assert.Equal(new Vector3(3, 0, 3), Party.position);
            Assert.False(PlayerMovement.Instance.IsMoving);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // ---- 2. Special navigation ----

        // Stairs and ladders going up (direction Up) end on the tile above and give the keys back: the
        // climb used to leave the party off the grid, between the two tiles, with every key locked.
        [Theory]
        [InlineData(NavigationManager.NavigationType.Stairs)]
        [InlineData(NavigationManager.NavigationType.Ladders)]
        public void StairsAndLaddersUpTakeThePartyATileForwardAndALevelUp(NavigationManager.NavigationType type)
        {
            GameHost.BuildNavigationSet(new Vector3(6, 0, 3), type);
            if (type == NavigationManager.NavigationType.Stairs)
                GameHost.BuildNavigation<Stairs>(new Vector3(9, 0, 3), 270, NavigationGameplay.DirectionNav.Up, 3);
            else
                GameHost.BuildNavigation<Ladder>(new Vector3(9, 0, 3), 270, NavigationGameplay.DirectionNav.Up, 3);
            Step(KeyCode.W);

            Step(KeyCode.W);
            GameHost.RunUntil(() => false, 300);

            Assert.Equal(new Vector3(12, 3, 3), Party.position);
            Assert.False(PlayerMovement.Instance.IsTeamDoingSomething());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AStepOffADeepLedgeDropsThePartyToTheFloorBelowAndHurtsIt()
        {
            // Facing the side of the spawn tile that has no floor, with a floor nine below and a poison cloud over the drop.
            GameHost.BuildGround(new Vector3(3, -9, 0));
            GameHost.BuildHazard(new Vector3(3, 0, 0), WaterManager.HazardEnumType.Poison);
            PlayerManager.Player maelis = PlayerManager.Instance.ReturnCharacterPlayer();
            int health = maelis.attributes.currentHealth;
            Step(KeyCode.E);

            Step(KeyCode.W);

            Assert.Equal(new Vector3(3, -9, 0), Party.position);
            // The ground below is still the level's.
            Assert.Equal(LevelManager.AllLevels.PrisonCells, ScenesManager.Instance.ReturnPlayerCurrentLevel());
            // Of the three tiles of the drop the first two are free: one tile's damage.
            Assert.Equal(Math.Max(0, health - (int)PlayerFormulas.ReturnFallDmgPerTile()), maelis.attributes.currentHealth);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AnElevatorLeverCarriesThePartyOnItsPlatformToTheFloorAboveButNotFromAfar()
        {
            Elevator elevator = GameHost.BuildElevator(new Vector3(12, 0, 3), 3);
            GameHost.RunUntil(() => false, 10);

            // Its lever, on the wall past the platform, is in sight from the spawn point but out of reach.
            GameHost.ClickAt(elevator.transform.position);
            GameHost.RunUntil(() => false, 120);
            Assert.Equal(new Vector3(12, 0, 3), elevator.elevatorPlatform.position);
            Assert.False(elevator.IsLeverOn);
            Assert.Equal(new Vector3(3, 0, 3), Party.position);

            Step(KeyCode.W);
            Step(KeyCode.W);
            Step(KeyCode.W);
            GameHost.ClickAt(elevator.transform.position);
            Assert.True(GameHost.RunUntil(() => Party.position == new Vector3(12, 3, 3) && !PlayerMovement.Instance.IsTeamDoingSomething()));

            Assert.Equal(new Vector3(12, 3, 3), elevator.elevatorPlatform.position);
            Assert.True(elevator.IsLeverOn);

            // At the top, the lever there rides the party back down.
            Elevator top = elevator.elevatorParent.GetComponentsInChildren<Elevator>().Single(e => !e.levelIsDown);
            GameHost.ClickAt(top.transform.position);
            Assert.True(GameHost.RunUntil(() => Party.position == new Vector3(12, 0, 3) && !PlayerMovement.Instance.IsTeamDoingSomething()));
            Assert.Equal(new Vector3(12, 0, 3), elevator.elevatorPlatform.position);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ALeverMovesItsPlatformWhereThePartyThenWalksOntoIt()
        {
            Lever lever = GameHost.BuildMovingPlatform(new Vector3(6, 0, 6), new Vector3(3, 0, 9), new Vector3(4.5f, 1, 3), 1);
            GameHost.RunUntil(() => false, 10);
            Assert.False(TileManager.instance.ReturnIfTileIsAvailable(new Vector3(3, 0, 9)));

            GameHost.ClickAt(lever.transform.position);
            GameHost.Wait(1.5f);
            Assert.True(TileManager.instance.ReturnIfTileIsAvailable(new Vector3(3, 0, 9)));
            Assert.False(TileManager.instance.ReturnIfTileIsAvailable(new Vector3(6, 0, 6)));
            Step(KeyCode.A);
            Step(KeyCode.A);

            Assert.Equal(new Vector3(3, 0, 9), Party.position);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ARopeUsedFromTheHandLowersThePartyDownTheHoleAheadButNotOnFlatGround()
        {
            // A new game again, Maelis holding the rope in her right hand.
            TestHost.Boot();
            TestHost.NewGame("Rope");

            GameHost.PressKey(KeyCode.Alpha2);
            GameHost.RunUntil(() => false, 60);
            Assert.Equal(new Vector3(3, 0, 3), Party.position);
            Assert.Contains("You can't use a rope here.", TestHost.Messages());

            // Facing the side of the spawn tile that has no floor, with a floor nine below.
            GameHost.BuildGround(new Vector3(3, -9, 0));
            Step(KeyCode.E);
            GameHost.PressKey(KeyCode.Alpha2);
            Assert.True(GameHost.RunUntil(() => PlayerMovement.Instance.IsUsingRope));
            Assert.True(GameHost.RunUntil(() => !PlayerMovement.Instance.IsUsingRope));
            Assert.InRange(Vector3.Distance(new Vector3(3, -9, 0), Party.position), 0f, 0.001f);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // ---- 3. Areas and streaming ----

        [Fact]
        public void EnteringAnAreaShowsItsBannerAndStreamingVolumesLoadThenUnloadALevel()
        {
            // The spawn point stands in the cells' area: its banner shows, and a save at the start records the area.
            NewAreaDiscovered banner = TestHost.Find<NewAreaDiscovered>();
            Assert.True(GameHost.RunUntil(() => banner.gameObject.activeSelf && banner.GetComponentInChildren<TextMeshProUGUI>().text == "Prison Cells"));
            GameHost.PressKey(KeyCode.F5);
            Assert.Equal(AreaLocation.AreaLocationName.PrisonCells, SaveGameManager.CurrentSaveGameStats.Single(s => s.isQuickSave).currentAreaName);
            Assert.True(GameHost.RunUntil(() => !banner.gameObject.activeSelf));
            GameHost.BuildAreaLocation(new Vector3(6, 0, 3), AreaLocation.AreaLocationName.GuardWards, AreaLocation.AreaType.Interior);
            int changes = 0;
            PlayerManager.OnLocationChange count = (tool, isLevelChange) => changes++;
            PlayerManager.LocationHasChanged += count;
            try
            {
                Step(KeyCode.W);
                Step(KeyCode.S);
                Step(KeyCode.W);
                GameHost.Wait(1);
            }
            finally
            {
                PlayerManager.LocationHasChanged -= count;
            }

            Assert.Equal(1, changes);
            Assert.Equal((AreaLocation.AreaLocationName.GuardWards, AreaLocation.AreaType.Interior), (PlayerManager.AreaLocationName, PlayerManager.AreaTypeName));
            Assert.True(AreaManager.Instance.ReturnIfAreaAlreadyVisited(AreaLocation.AreaLocationName.GuardWards));
            Assert.True(NewAreaDiscovered.Instance.gameObject.activeSelf);
            Assert.Equal("Guard Wards", NewAreaDiscovered.Instance.GetComponentInChildren<TextMeshProUGUI>().text);
            // An area built where the party stands holds it at once [AreaLocation.OnEnable].
            GameHost.BuildAreaLocation(Party.position, AreaLocation.AreaLocationName.PrisonCave, AreaLocation.AreaType.Interior);
            GameHost.Wait(1);
            Assert.Equal(AreaLocation.AreaLocationName.PrisonCave, PlayerManager.AreaLocationName);

            GameHost.BuildStreamingVolume(new Vector3(9, 0, 3), new[] { LevelManager.AllLevels.CastleCourtyard }, new LevelManager.AllLevels[0]);
            Step(KeyCode.W);
            Assert.True(GameHost.RunUntil(() => Loaded(LevelManager.AllLevels.CastleCourtyard)));
            GameHost.Wait(0.5f);
            Assert.False(GameHost.LevelRoot(LevelManager.AllLevels.CastleCourtyard).gameObject.activeSelf);
            StreamingVolume unload = GameHost.BuildStreamingVolume(new Vector3(12, 0, 3), new LevelManager.AllLevels[0], new[] { LevelManager.AllLevels.CastleCourtyard });
            Step(KeyCode.W);
            Assert.True(GameHost.RunUntil(() => !Loaded(LevelManager.AllLevels.CastleCourtyard)));
            Assert.Equal(unload, StreamingManager.Instance.CurrentStreamingVolume);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A volume set to force its levels loads them shown; one set to keep its levels only hides them.
        [Fact]
        public void AStreamingVolumeShowsALevelAndAnotherOnlyHidesIt()
        {
            StreamingVolume show = GameHost.BuildStreamingVolume(new Vector3(6, 0, 3), new[] { LevelManager.AllLevels.CastleCourtyard }, new LevelManager.AllLevels[0]);
            show.forceLoadLevels = true;
            StreamingVolume hide = GameHost.BuildStreamingVolume(new Vector3(9, 0, 3), new LevelManager.AllLevels[0], new[] { LevelManager.AllLevels.CastleCourtyard });
            hide.isUnloadedFromGame = false;

            Step(KeyCode.W);
            Assert.True(GameHost.RunUntil(() => Loaded(LevelManager.AllLevels.CastleCourtyard) && GameHost.LevelRoot(LevelManager.AllLevels.CastleCourtyard).gameObject.activeSelf));
            Step(KeyCode.W);
            Assert.True(GameHost.RunUntil(() => !GameHost.LevelRoot(LevelManager.AllLevels.CastleCourtyard).gameObject.activeSelf));

            Assert.True(Loaded(LevelManager.AllLevels.CastleCourtyard));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AHatchTakesThePartyThroughAFadeToADestinationWhereItsLevelIsShown()
        {
            TeleportStreaming hatch = GameHost.BuildTeleportHatch(new Vector3(6, 0, 3), new Vector3(3, 0, 6), 0, new[] { LevelManager.AllLevels.PrisonCave });
            Assert.False(GameHost.LevelRoot(LevelManager.AllLevels.PrisonCave).gameObject.activeSelf);

            GameHost.ClickAt(hatch.transform.position);
            Assert.True(GameHost.RunUntil(() => TeleportManager.Instance.IsPlayerTeleporting));
            Assert.True(GameHost.RunUntil(() => !TeleportManager.Instance.IsPlayerTeleporting));

            Assert.Equal((new Vector3(3, 0, 6), 0f), (Party.position, Mathf.Round(Party.eulerAngles.y)));
            Assert.True(GameHost.LevelRoot(LevelManager.AllLevels.PrisonCave).gameObject.activeSelf);
            Assert.False(PlayerMovement.Instance.IsTeamDoingSomething());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void SomethingElseThanThePartyEnteringAnAreaChangesNothing()
        {
            AreaLocation area = GameHost.BuildAreaLocation(new Vector3(6, 0, 3), AreaLocation.AreaLocationName.GuardWards, AreaLocation.AreaType.Interior);

            LootRandomInstantiate stone = TestHost.Drop("Stone", new Vector3(5, 0, 3));
            GameHost.Wait(1);

            Assert.True(area.GetComponent<Collider>().bounds.Contains(stone.transform.position));

            Assert.NotEqual(AreaLocation.AreaLocationName.GuardWards, PlayerManager.AreaLocationName);
            Assert.False(AreaManager.Instance.ReturnIfAreaAlreadyVisited(AreaLocation.AreaLocationName.GuardWards));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // ---- 4. World map and notes ----

        // The player clicks a cell of the open map: the mouse over it (through the map's camera), then
        // the left button.
        static void ClickMapCell(Vector3Int cell)
        {
            Camera camera = GameHost.Get<Camera>(TileMapManager.Instance, "CameraOrtho");
            Grid grid = TileMapManager.Instance.GetComponentInChildren<Grid>();
            PlayerLoop.SetMousePosition(camera.WorldToScreenPoint(grid.GetCellCenterWorld(cell)));
            GameHost.PressKey(KeyCode.Mouse0);
        }

        static UIMapNotesManager.Notes NoteAt(Vector3Int cell)
        {
            return UIMapNotesManager.Instance.ReturnIfNoteExists(MapGenerator.instance.CurrentMapGroupInt, cell);
        }

        // Walking over the plate, then the row from the tile behind the spawn to its last tile: the map shows each tile
        // walked, the cells' end wall on the last tile's side and the plate's icon, drawn again after a load.
        [Fact]
        public void TheMapShowsTheTilesWalkedThePlateAndTheCellsEndWallAlsoAfterALoad()
        {
            Step(KeyCode.A);
            Step(KeyCode.D);
            Step(KeyCode.S);
            for (int i = 0; i < 4; i++) Step(KeyCode.W);
            GameHost.PressKey(KeyCode.F5);
            GameHost.PressKey(KeyCode.F9);
            Assert.True(GameHost.WaitForLevel());
            GameHost.PressKey(KeyCode.Tab);

            Assert.True(Visited(0, 0, 3) && Visited(12, 0, 3));
            WorldMapManager.VisitedTilesAttributes last = WorldMapManager.Instance.visitedTilesAttributes[new Vector3Int(12, 0, 3)];
            Assert.Equal(TileVisibility.FenceType.Wall, last.fenceType);
            Assert.Equal(("PressurePlate", last.fenceTileType.ToString()), (WorldPartsJobTests.MapIcon(1, 2), WorldPartsJobTests.MapIcon(4, 1, "extraWallsTileMap")));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TabOpensTheMapAClickOnACellWritesANoteASecondClickRemovesIt()
        {
            Vector3Int cell = new Vector3Int(2, 1, 0);
            Step(KeyCode.W);

            GameHost.PressKey(KeyCode.Tab);
            Assert.True(WorldMapDisplay.instance.IsMapOpened);
            ClickMapCell(cell);
            UIPopupCreateNote popup = UnityEngine.Object.FindAnyObjectByType<UIPopupCreateNote>();
            Assert.True(PlayerMovement.Instance.IsInNoteCreation);
            ClickMapCell(cell + Vector3Int.right); // refused while the popup is open; the press deselects the field
            GameHost.PointerClick(popup.inputFieldDesc.gameObject);
            PlayerLoop.TypeText("Lever behind the wall");
            PlayerLoop.RunFrame();
            Assert.True(GameHost.Click(popup.buttonConfirmation));

            Assert.Equal(("Lever behind the wall", "NoteSkull"), (NoteAt(cell).noteMessage, NoteAt(cell).spriteName));
            Assert.False(PlayerMovement.Instance.IsInNoteCreation);

            // The note is saved with the game and read back.
            GameHost.PressKey(KeyCode.Tab);
            GameHost.PressKey(KeyCode.F5);
            UIMapNotesManager.Instance.notesDictPerMapSection.Clear();
            GameHost.PressKey(KeyCode.F9);
            Assert.True(GameHost.WaitForLevel());
            Assert.Equal("Lever behind the wall", NoteAt(cell).noteMessage);

            GameHost.PressKey(KeyCode.Tab);
            ClickMapCell(cell);
            Assert.True(GameHost.Click(UnityEngine.Object.FindAnyObjectByType<UIPopup>().buttonConfirmation));
            Assert.Null(NoteAt(cell));
            GameHost.PressKey(KeyCode.Tab);
            Assert.False(WorldMapDisplay.instance.IsMapOpened);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void WithTheMapDisabledInTheSettingsTabLeavesItClosed()
        {
            // A new start: the map turned off on the game page of the main menu's settings, then a new game.
            TestHost.Boot();
            GameHost.ClickMenuProp(UIMainMenuSelector.MenuType.GameSettings);
            Assert.True(SettingsJobTests.Category(SettingsManager.SettingCategory.Game));
            Assert.True(GameHost.Click(GameHost.Get<Toggle>(TestHost.Find<UISettingsGame>(), "disableMap")));
            Assert.True(GameHost.Click(GameHost.Get<Button>(TestHost.Find<UISettingsConfirm>(), "applyButton")));
            Assert.True(GameHost.Click(TestHost.Find<UICloseMenu>(c => c.name == "Close" && c.menuToClose.name == "Settings").GetComponent<Button>()));
            GameHost.PressKey(KeyCode.Escape);
            TestHost.NewGame(null);

            GameHost.PressKey(KeyCode.Tab);

            Assert.False(WorldMapDisplay.instance.IsMapOpened);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // ---- 5. Teleport and travel ----

        static Button StoneEntry(LevelManager.AllLevels level)
        {
            return UnityEngine.Object.FindObjectsByType<UIBindingStoneAssign>(FindObjectsSortMode.None).Single(a => a.BindingStoneProperties.levelLocationName == level).GetComponent<Button>();
        }

        static Button TeleportButton()
        {
            return GameHost.Get<Button>(UIBindingStoneWindow.Instance, "teleportButton");
        }

        // The party clicks the prison's stone, travels to the courtyard and clicks its stone there, picks
        // the prison in its list and teleports back.
        [Fact]
        public void ABindingStoneTakesThePartyToAnotherDiscoveredStonesLevel()
        {
            // Both stand on the tile to the left, the party turned to them.
            BindingStone prison = GameHost.BuildBindingStone(new Vector3(3, 0, 6), "BindingStonePrisonCells");
            Step(KeyCode.Q);
            GameHost.ClickAt(prison.transform.position);
            GameHost.Wait(0.3f);
            Assert.True(BindingStoneManager.Instance.ReturnIfBindingStoneAlreadyActivated("BindingStonePrisonCells"));
            Assert.True(GameHost.Click(GameHost.Get<Button>(UIBindingStoneWindow.Instance, "exitButton")));
            Assert.False(UIBindingStoneWindow.Instance.ReturnIfBindingStoneMenuIsOpened());
            TravelMenuActivation point = GameHost.BuildTravelPoint(new Vector3(2, 0, 6), new[] { (LevelManager.AllLevels.CastleCourtyard, true) });
            GameHost.ClickAt(point.transform.position);
            Assert.True(GameHost.Click(UnityEngine.Object.FindAnyObjectByType<UITravelButtonInstance>().GetComponent<Button>()));
            GameHost.Wait(0.3f);
            Assert.True(GameHost.Click(GameHost.Get<Button>(UITravelMenu.Instance, "travelButton")));
            Assert.True(GameHost.WaitForLevel());

            BindingStone courtyard = GameHost.BuildBindingStone(new Vector3(30, 0, 33), "BindingStoneCastleCourtyard", LevelManager.AllLevels.CastleCourtyard);
            GameHost.ClickAt(courtyard.transform.position);
            GameHost.Wait(0.3f);
            Assert.True(UIBindingStoneWindow.Instance.ReturnIfBindingStoneMenuIsOpened());
            Assert.True(BindingStoneManager.Instance.ReturnIfBindingStoneAlreadyActivated("BindingStoneCastleCourtyard"));
            Assert.False(TeleportButton().interactable);
            Assert.True(GameHost.Click(StoneEntry(LevelManager.AllLevels.PrisonCells)));
            GameHost.Wait(0.3f);
            Assert.True(GameHost.Click(TeleportButton()));
            Assert.True(GameHost.WaitForLevel());

            Assert.True(Loaded(LevelManager.AllLevels.PrisonCells));
            Assert.False(Loaded(LevelManager.AllLevels.CastleCourtyard) || Loaded(LevelManager.AllLevels.MainMenu));
            Assert.Equal(new Vector3(3, 0, 6), Party.position);
            Assert.Equal(0f, Party.eulerAngles.y, 3);
            Assert.Equal(LevelManager.AllLevels.PrisonCells, ScenesManager.Instance.ReturnPlayerCurrentLevel());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ATeleportPadSendsThePartyThatStopsOnItToItsDestination()
        {
            TeleportPlayer pad = GameHost.BuildTeleportPad(new Vector3(6, 0, 3), new Vector3(3, 0, 6), 0);
            GameHost.Wait(1.5f);

            Step(KeyCode.W);
            GameHost.RunUntil(() => false, 10);

            Assert.Equal((new Vector3(3, 0, 6), 0f), (Party.position, Mathf.Round(Party.eulerAngles.y)));
            Assert.True(Visited(3, 0, 6));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // Travel stays off until a destination is chosen; the party walking out of the point's reach closes the menu, and
        // the click that opens it again ends the choice. The choice also ends when the press on Travel deselects it: at the
        // courtyard's point, which lists only the guard wards and opens to no click from out of its reach, Travel is off again.
        [Fact]
        public void TheTravelMenuListsTheAvailableDestinationsAndTravelsToTheOneChosen()
        {
            TravelMenuActivation point = GameHost.BuildTravelPoint(new Vector3(3, 0, 6), new[] { (LevelManager.AllLevels.CastleCourtyard, true), (LevelManager.AllLevels.GuardWards, false) });
            Button travel = GameHost.Get<Button>(UITravelMenu.Instance, "travelButton");
            GameObject menu = GameHost.Get<UIFade>(UITravelMenu.Instance, "travelMenuUIFade").gameObject;

            Step(KeyCode.Q);
            GameHost.ClickAt(point.transform.position);
            GameHost.Wait(0.3f);
            Assert.False(GameHost.Click(travel));
            UITravelButtonInstance destination = Assert.Single(UnityEngine.Object.FindObjectsByType<UITravelButtonInstance>(FindObjectsSortMode.None));
            Assert.Equal("Castle Courtyard", GameHost.Get<TextMeshProUGUI>(destination, "text").text);
            Assert.True(GameHost.Click(destination.GetComponent<Button>()));
            GameHost.Wait(0.3f);
            Step(KeyCode.D);
            Step(KeyCode.D);
            Assert.True(GameHost.RunUntil(() => !menu.activeSelf));
            Step(KeyCode.A);
            Step(KeyCode.A);
            GameHost.ClickAt(point.transform.position);
            GameHost.Wait(0.3f);
            Assert.True(menu.activeSelf);
            Assert.False(GameHost.Click(travel));
            Assert.True(GameHost.Click(Assert.Single(UnityEngine.Object.FindObjectsByType<UITravelButtonInstance>(FindObjectsSortMode.None)).GetComponent<Button>()));
            GameHost.Wait(0.3f);
            Assert.True(GameHost.Click(travel));
            Assert.True(GameHost.WaitForLevel());

            Assert.True(Loaded(LevelManager.AllLevels.CastleCourtyard));
            Assert.Equal(new Vector3(30, 0, 30), Party.position);
            Assert.Equal(LevelManager.AllLevels.CastleCourtyard, ScenesManager.Instance.ReturnPlayerCurrentLevel());
            point = GameHost.BuildTravelPoint(new Vector3(30, 0, 36), new[] { (LevelManager.AllLevels.GuardWards, true) }, LevelManager.AllLevels.CastleCourtyard);
            GameHost.ClickAt(point.transform.position);
            GameHost.Wait(0.3f);
            Assert.False(menu.activeSelf); // out of its reach, a click opens nothing
            Step(KeyCode.W);
            GameHost.ClickAt(point.transform.position);
            GameHost.Wait(0.3f);
            Assert.Equal("GuardWards", Assert.Single(UnityEngine.Object.FindObjectsByType<UITravelButtonInstance>(FindObjectsSortMode.None)).name);
            Assert.False(GameHost.Click(travel));
            GameHost.Wait(0.3f);
            Assert.Equal(LevelManager.AllLevels.CastleCourtyard, ScenesManager.Instance.ReturnPlayerCurrentLevel());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The party, through the fade, at the spawn point of a level that was not loaded.
        void AssertArrivedAt(LevelManager.AllLevels level, Vector3 position, float yaw)
        {
            Assert.True(GameHost.RunUntil(() => TeleportManager.Instance.IsPlayerTeleporting));
            Assert.True(GameHost.RunUntil(() => !TeleportManager.Instance.IsPlayerTeleporting));
            Assert.True(GameHost.LevelRoot(level).gameObject.activeSelf);
            Assert.Equal((position, yaw), (Party.position, Mathf.Round(Party.eulerAngles.y)));
            Assert.Equal(level, ScenesManager.Instance.ReturnPlayerCurrentLevel());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ADungeonEntranceTakesThePartyToTheDungeonsSpawnPoint()
        {
            DungeonEntrance entrance = GameHost.BuildDungeonEntrance(new Vector3(4.5f, 1, 3), LevelManager.AllLevels.Dungeon01);
            GameHost.RunUntil(() => false, 5);
            Assert.False(Loaded(LevelManager.AllLevels.Dungeon01));

            GameHost.ClickAt(entrance.transform.position);

            AssertArrivedAt(LevelManager.AllLevels.Dungeon01, new Vector3(60, 0, 60), 180);
        }

        [Fact]
        public void ARiftStretchesUnderTheMouseShrinksWhenItLeavesAndItsClickTakesThePartyToItsLevel()
        {
            RiftTransition rift = GameHost.BuildRift(new Vector3(4.5f, 1, 3), new Vector3(90, 0, 90), 90, new[] { LevelManager.AllLevels.DungeonRift01 });
            Transform effect = GameHost.Get<System.Collections.Generic.List<GameObject>>(rift, "scalableItems")[0].transform;

            GameHost.MoveMouseTo(rift.transform.position);
            GameHost.Wait(0.5f);
            Assert.Equal(1.5f, effect.localScale.y, 3);
            GameHost.MoveMouseTo(rift.transform.position + Vector3.up * 2);
            GameHost.Wait(0.5f);
            Assert.Equal(1f, effect.localScale.y, 3);
            GameHost.ClickAt(rift.transform.position);

            AssertArrivedAt(LevelManager.AllLevels.DungeonRift01, new Vector3(90, 0, 90), 90);
        }

        [Fact]
        public void TheStoneThePartyStandsAtCannotBeChosen()
        {
            BindingStone stone = GameHost.BuildBindingStone(new Vector3(3, 0, 6), "BindingStonePrisonCells");

            Step(KeyCode.Q);
            GameHost.ClickAt(stone.transform.position);
            GameHost.Wait(0.3f);

            Assert.False(GameHost.Click(StoneEntry(LevelManager.AllLevels.PrisonCells)));
            Assert.False(TeleportButton().interactable);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // ---- 6. Traps ----

        [Fact]
        public void RaisedSpikesRefuseTheStepAndHurtThePartyOnThemButSunkSpikesDoNot()
        {
            TrapSpikes trap = GameHost.BuildSpikeTrap(new Vector3(6, 0, 3), 1, 1);
            PlayerManager.Player maelis = PlayerManager.Instance.ReturnCharacterPlayer();
            int health = maelis.attributes.currentHealth;
            Func<bool> walkable = () => TileManager.instance.ReturnIfTileIsAvailable(new Vector3(6, 0, 3));

            Assert.True(GameHost.RunUntil(() => !walkable()));
            Step(KeyCode.W);
            Assert.Equal(new Vector3(3, 0, 3), Party.position);

            Assert.True(GameHost.RunUntil(walkable));
            Step(KeyCode.W);
            Assert.Equal(new Vector3(6, 0, 3), Party.position);
            GameHost.RunUntil(() => false, 10);
            Assert.Equal(health, maelis.attributes.currentHealth);

            Assert.True(GameHost.RunUntil(() => !walkable()));
            GameHost.RunUntil(() => false, 10);
            Assert.Equal(Math.Max(0, health - 25), maelis.attributes.currentHealth);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AnOpenTrapHoleDropsThePartyThatStopsOnItToTheFloorBelow()
        {
            TrapHoleSingle trap = GameHost.BuildTrapHole(new Vector3(6, 0, 3), 3);
            GameHost.Wait(0.5f);

            Step(KeyCode.W);
            GameHost.RunUntil(() => !PlayerMovement.Instance.IsTeamDoingSomething());

            Assert.True(trap.IsTrapOpened);
            Assert.Equal(new Vector3(6, -3, 3), Party.position);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A grinder runs on its rail through the party's tile, back and forth: its trigger touches the party while it is
        // over the tile.
        [Fact]
        public void AGrinderHurtsThePartyOnceEachTimeItRunsOverItsTile()
        {
            TrapGrinder trap = GameHost.BuildGrinderTrap(new Vector3(6, 0, 3), 270, 5, 80);
            Collider grinder = trap.grinders.GetComponentInChildren<Collider>();
            Func<bool> touching = () => Mathf.Abs(grinder.transform.position.x - Party.position.x) < 1.5f;
            PlayerManager.Player maelis = PlayerManager.Instance.ReturnCharacterPlayer();
            int health = maelis.attributes.currentHealth;

            Assert.True(GameHost.RunUntil(touching));
            Assert.True(GameHost.RunUntil(() => !touching()));
            int hurt = maelis.attributes.currentHealth;
            GameHost.Wait(0.3f);
            Assert.Equal(Math.Max(0, health - 15), hurt);
            Assert.Equal(hurt, maelis.attributes.currentHealth);

            Assert.True(GameHost.RunUntil(touching));
            Assert.True(GameHost.RunUntil(() => !touching()));
            Assert.Equal(Math.Max(0, health - 30), maelis.attributes.currentHealth);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // ---- 7. Light, torches, water and hazards ----

        static Image Gauge()
        {
            return GameHost.Get<Image>(UnityEngine.Object.FindAnyObjectByType<WaterBreathingLevel>(), "waterLevel");
        }

        [Fact]
        public void APoisonCloudFillsTheGaugeThenHurtsUntilThePartyLeaves()
        {
            // The console's XP takes the party a few levels up, to outlast the poison's first blow.
            TestHost.Console("XPAdd 5000");
            GameHost.PressKey(KeyCode.Quote);
            PlayerManager.Player maelis = PlayerManager.Instance.ReturnCharacterPlayer();
            int health = maelis.attributes.currentHealth;
            GameHost.BuildHazard(new Vector3(6, 0, 3), WaterManager.HazardEnumType.Poison);

            Step(KeyCode.W);
            // The gauge, empty at first, fills a step at a time; the harm comes only once it is full.
            GameHost.Wait(2);
            Assert.InRange(Gauge().fillAmount, 0.01f, 0.2f);
            Assert.True(GameHost.RunUntil(() => Gauge().fillAmount >= 1, 5000));
            Assert.Equal((WaterManager.HazardEnumType.Poison, true), (WaterManager.Instance.HazardType, WaterManager.Instance.IsPlayerInHazard));
            Assert.Equal(health, maelis.attributes.currentHealth);
            GameHost.Wait(2);
            Assert.Equal(health - WaterManager.Instance.dmgOverTime, maelis.attributes.currentHealth);

            Step(KeyCode.S);
            Assert.True(GameHost.RunUntil(() => Gauge().fillAmount <= 0));
            Assert.Equal((WaterManager.HazardEnumType.None, false), (WaterManager.Instance.HazardType, WaterManager.Instance.IsPlayerInHazard));

            // A log dropped by a click into the cloud on the next tile is clicked up from here, through the cloud.
            TestHost.Carry("WoodLog");
            GameHost.TakeOnCursor("WoodLog");
            GameHost.PressKey(KeyCode.I);
            GameHost.ClickAt(new Vector3(6, 0, 3));
            ItemJobTests.ClickOn(UnityEngine.Object.FindAnyObjectByType<LootRandomInstantiate>());
            Assert.Equal("WoodLog", DragHandler.ItemBeingDragged?.name);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void LeavingTheCloudBeforeTheGaugeIsFullDoesNoHarm()
        {
            PlayerManager.Player maelis = PlayerManager.Instance.ReturnCharacterPlayer();
            int health = maelis.attributes.currentHealth;
            GameHost.BuildHazard(new Vector3(6, 0, 3), WaterManager.HazardEnumType.Poison);

            Step(KeyCode.W);
            Assert.True(GameHost.RunUntil(() => Gauge().fillAmount > 0.1f));
            Step(KeyCode.S);
            GameHost.Wait(3);

            Assert.Equal(0f, Gauge().fillAmount);
            Assert.Equal(health, maelis.attributes.currentHealth);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ADarkAreaDimsThePartysLightUntilThePartyLeaves()
        {
            GameHost.BuildDarkArea(new Vector3(6, 0, 3));
            Light light = Party.GetComponentInChildren<CharacterLight>().GetComponent<Light>();

            Step(KeyCode.W);
            GameHost.Wait(1.5f);
            Assert.Equal(0.5f, light.intensity, 2);
            Assert.True(CharacterLight.Instance.IsTeamInDarkArea);

            Step(KeyCode.S);
            GameHost.Wait(1.5f);
            Assert.Equal(1f, light.intensity, 2);
            Assert.False(CharacterLight.Instance.IsTeamInDarkArea);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void UnderWaterTheGaugeFillsAndAnAirPocketEmptiesIt()
        {
            // Water over the next two tiles, an air pocket on the second.
            GameHost.BuildWater(new Vector3(7.5f, 0, 3));
            GameHost.BuildAirPocket(new Vector3(9, 0, 3));
            // The console's XP takes the party a few levels up, to outlast the water's first blow.
            TestHost.Console("XPAdd 5000");
            GameHost.PressKey(KeyCode.Quote);

            PlayerManager.Player maelis = PlayerManager.Instance.ReturnCharacterPlayer();
            int health = maelis.attributes.currentHealth;

            Step(KeyCode.W);
            GameHost.Wait(2);
            Assert.InRange(Gauge().fillAmount, 0.01f, 0.2f);
            Assert.True(WaterManager.Instance.IsPlayerInWater);
            // Long under water (the party breathes out bubbles meanwhile): hurt only once the gauge is full.
            Assert.True(GameHost.RunUntil(() => Gauge().fillAmount >= 1, 5000));
            Assert.Equal(health, maelis.attributes.currentHealth);
            GameHost.Wait(2);
            Assert.Equal(health - WaterManager.Instance.dmgOverTime, maelis.attributes.currentHealth);
            Step(KeyCode.W);
            Assert.True(GameHost.RunUntil(() => Gauge().fillAmount <= 0));

            Step(KeyCode.S);
            Step(KeyCode.S);
            GameHost.RunUntil(() => false, 30);
            Assert.Equal(WaterManager.HazardEnumType.None, WaterManager.Instance.HazardType);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void APartyThatDroppedARopeIntoTheWaterIsOutOfItOnceItWalksOut()
        {
            GameHost.BuildWater(new Vector3(6, 0, 3));
            TestHost.Carry("Rope");
            Step(KeyCode.W);
            Assert.True(WaterManager.Instance.IsPlayerInWater);

            // The rope, dropped by a click on the floor of the party's tile, falls into the water: the water meets only the
            // party's water trigger.
            GameHost.TakeOnCursor("Rope");
            GameHost.PressKey(KeyCode.I);
            GameHost.ClickAt(new Vector3(7, 0, 3));
            GameHost.RunUntil(() => false, 30);
            Step(KeyCode.S);
            GameHost.Wait(2);

            Assert.False(WaterManager.Instance.IsPlayerInWater);
            Assert.Equal(0f, Gauge().fillAmount);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ATorchInAHandBurnsASecondAtATimeAndLightsThePartyFullThenHalf()
        {
            TestHost.Carry("Torch");
            Light light = Party.GetComponentInChildren<CharacterLight>().GetComponent<Light>();

            ResourcesItem torch = GameHost.PutInHand("Torch", true).GetComponentInParent<UICharacterInGameUpdate>().RightHandItem.resourcesItem;
            Assert.True(GameHost.RunUntil(() => torch.currentDurability == 2));
            GameHost.Wait(0.5f);
            Assert.Equal(5f, light.range, 2);
            Assert.True(GameHost.Get<GameObject>(TorchPlayer.Instance, "torch").activeSelf);
            Assert.True(GameHost.RunUntil(() => torch.currentDurability == 1));
            GameHost.Wait(0.8f);

            Assert.Equal(2.5f, light.range, 2);
            Assert.Equal(1f, torch.currentDurability);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ATorchIsTakenFromItsWallHolderOntoTheCursorPutBackAndBurnsInAHand()
        {
            TorchWall holder = GameHost.BuildTorchWall(new Vector3(4.5f, 1, 3), "TorchWallCells");
            holder.transform.eulerAngles = new Vector3(0, 90, 0);
            GameHost.RunUntil(() => false, 5);
            Assert.True(holder.HasTorch);

            // A rope tried on it is refused and dropped on the floor; the holder keeps its torch.
            TestHost.Carry("Rope");
            GameHost.TakeOnCursor("Rope");
            GameHost.PressKey(KeyCode.I);
            GameHost.ClickAt(holder.transform.position);
            GameHost.RunUntil(() => false, 5);
            Assert.Equal("Rope", DragHandler.ItemBeingDragged.name);
            GameHost.ClickAt(new Vector3(3, 0, 4));
            GameHost.RunUntil(() => false, 10);
            Assert.Null(DragHandler.ItemBeingDragged);

            GameHost.ClickAt(holder.transform.position);
            GameHost.RunUntil(() => false, 5);
            Assert.False(holder.HasTorch);
            Assert.Null(TorchWallManager.Instance.DictOfTorchesOnHolders["TorchWallCells"]);
            Assert.Equal("Torch", DragHandler.ItemBeingDragged.name);
            Assert.False(GameHost.Get<GameObject>(holder, "torchVFX").activeSelf);

            GameHost.ClickAt(holder.transform.position);
            GameHost.RunUntil(() => false, 5);
            Assert.True(holder.HasTorch);
            Assert.Equal("Torch", TorchWallManager.Instance.DictOfTorchesOnHolders["TorchWallCells"].itemName);
            Assert.Null(DragHandler.ItemBeingDragged);
            Assert.Equal("Rope", SerializationManager.Instance.itemsDroppedList.Single().ResourceItemDropped.itemName);
            Assert.True(GameHost.Get<GameObject>(holder, "torchVFX").activeSelf);

            // Taken again and put straight into the portrait's hand, the inventory closed: it burns.
            GameHost.ClickAt(holder.transform.position);
            GameHost.RunUntil(() => false, 5);
            GameHost.PointerClick(GameHost.Hand(true).gameObject);
            Assert.True(GameHost.RunUntil(() => GameHost.Get<GameObject>(TorchPlayer.Instance, "torch").activeSelf, 200));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // Two heat zones overlap on the next tile, the outer one reaching the tile after: the view stays distorted
        // until the party has left both.
        [Fact]
        public void AHeatZoneDistortsTheViewWhileThePartyIsInsideOne()
        {
            GameHost.BuildHeatZone(new Vector3(7.5f, 0, 3));
            GameHost.BuildHeatZone(new Vector3(6, 0, 3));
            GameObject distortion = GameHost.Get<GameObject>(CameraEffects.Instance, "distortionPlane");

            Step(KeyCode.W);
            Assert.True(distortion.activeSelf);
            Step(KeyCode.W);
            Assert.True(distortion.activeSelf);
            Step(KeyCode.W);

            Assert.False(distortion.activeSelf);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // An area of the one the party holds, shown around the party (a subarea of the cells), takes it back when the
        // party leaves it for another area and returns.
        [Fact]
        public void AnAreaShownAroundThePartyInTheAreaItHoldsTakesThePartyBackWhenItReturns()
        {
            Assert.True(GameHost.RunUntil(() => PlayerManager.AreaLocationName == AreaLocation.AreaLocationName.PrisonCells &&
                AreaManager.Instance.ReturnIfAreaAlreadyVisited(AreaLocation.AreaLocationName.PrisonCells)));
            GameHost.BuildAreaLocation(Party.position, AreaLocation.AreaLocationName.PrisonCells, AreaLocation.AreaType.Interior);
            GameHost.BuildAreaLocation(new Vector3(6, 0, 3), AreaLocation.AreaLocationName.GuardWards, AreaLocation.AreaType.Interior);
            GameHost.Wait(1);

            Step(KeyCode.W);
            Assert.True(GameHost.RunUntil(() => PlayerManager.AreaLocationName == AreaLocation.AreaLocationName.GuardWards));
            Step(KeyCode.S);

            Assert.True(GameHost.RunUntil(() => PlayerManager.AreaLocationName == AreaLocation.AreaLocationName.PrisonCells));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A cloud that takes hold only two seconds after the party enters, left at once: the party stays out of the
        // hazard, its gauge empty and its health whole.
        [Fact]
        public void LeavingADelayedCloudBeforeItTakesHoldKeepsThePartyOutOfTheHazard()
        {
            PlayerManager.Player maelis = PlayerManager.Instance.ReturnCharacterPlayer();
            int health = maelis.attributes.currentHealth;
            GameHost.BuildHazard(new Vector3(6, 0, 3), WaterManager.HazardEnumType.Poison, delay: 2);

            Step(KeyCode.W);
            Step(KeyCode.S);
            GameHost.Wait(5);

            Assert.Equal((WaterManager.HazardEnumType.None, false), (WaterManager.Instance.HazardType, WaterManager.Instance.IsPlayerInHazard));
            Assert.Equal(0f, Gauge().fillAmount);
            Assert.Equal(health, maelis.attributes.currentHealth);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The lever pulled again while its platform is still on its way: the platform goes on to its end, whose tile is
        // then walkable, rather than stopping halfway with no tile under it.
        [Fact]
        public void ALeverPulledAgainWhileItsPlatformMovesLeavesThePlatformGoingOnToItsEnd()
        {
            Lever lever = GameHost.BuildMovingPlatform(new Vector3(6, 0, 6), new Vector3(3, 0, 9), new Vector3(4.5f, 1, 3), 4);
            GameHost.RunUntil(() => false, 10);

            GameHost.ClickAt(lever.transform.position);
            GameHost.Wait(1);
            GameHost.ClickAt(lever.transform.position);
            GameHost.Wait(4);

            Assert.True(TileManager.instance.ReturnIfTileIsAvailable(new Vector3(3, 0, 9)));
            Assert.False(TileManager.instance.ReturnIfTileIsAvailable(new Vector3(6, 0, 6)));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A saw, its grinder found among its children, sets off after its delay and runs over the party's tile, hurting it.
        [Fact]
        public void ASawSetsOffAfterItsDelayAndHurtsThePartyWhenItRunsOverItsTile()
        {
            TrapGrinder trap = GameHost.BuildGrinderTrap(new Vector3(6, 0, 3), 270, 5, 80, sawDelays: new[] { 0.5f });
            Collider saw = trap.grinders.GetComponentInChildren<Collider>();
            PlayerManager.Player maelis = PlayerManager.Instance.ReturnCharacterPlayer();
            int health = maelis.attributes.currentHealth;

            Assert.True(GameHost.RunUntil(() => Mathf.Abs(saw.transform.position.x - Party.position.x) < 1.5f, 600));
            Assert.True(GameHost.RunUntil(() => maelis.attributes.currentHealth < health, 60));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The party steps out of a poison cloud and straight back in: its gauge goes on from where the step out left it,
        // not emptied by the drain that the step out began.
        [Fact]
        public void APartyBackInAPoisonCloudAtOnceKeepsItsGaugeWhereItWas()
        {
            GameHost.BuildHazard(new Vector3(6, 0, 3), WaterManager.HazardEnumType.Poison);
            Step(KeyCode.W);
            Assert.True(GameHost.RunUntil(() => Gauge().fillAmount >= 0.3f, 5000));

            Step(KeyCode.S);
            Step(KeyCode.W);
            GameHost.Wait(0.5f);

            Assert.InRange(Gauge().fillAmount, 0.1f, 0.3f);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A delayed cloud left before it takes hold, then entered again: this time it takes hold.
        [Fact]
        public void ADelayedCloudLeftBeforeItTakesHoldTakesHoldWhenThePartyComesBack()
        {
            GameHost.BuildHazard(new Vector3(6, 0, 3), WaterManager.HazardEnumType.Poison, delay: 2);
            Step(KeyCode.W);
            Step(KeyCode.S);
            Step(KeyCode.W);
            GameHost.Wait(3);

            Assert.Equal((WaterManager.HazardEnumType.Poison, true), (WaterManager.Instance.HazardType, WaterManager.Instance.IsPlayerInHazard));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A flickering lamp beyond its distance from the party lights per vertex with no shadows; a step brings the
        // party within it, and the lamp lights per pixel, casting its soft shadows.
        [Fact]
        public void AFlickeringLampCastsItsSoftShadowsPerPixelOnceThePartyComesNear()
        {
            Light lamp = GameHost.BuildFlickeringLamp(new Vector3(16, 1.5f, 3)).GetComponent<Light>();
            PlayerLoop.RunFrame();
            Assert.Equal((LightShadows.None, LightRenderMode.ForceVertex), (lamp.shadows, lamp.renderMode));

            Step(KeyCode.W);
            Assert.Equal((LightShadows.Soft, LightRenderMode.ForcePixel), (lamp.shadows, lamp.renderMode));
            Assert.Empty(PlayerLoop.Exceptions);
        }
}
}
