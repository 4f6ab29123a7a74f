using System;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Secrets, illusions, challenges and movable blocks in PrisonCells, reached by a new game (the party at (3,0,3)
    /// facing +x): each part is added to the loaded level through its GameHost builder, and the player reaches it by
    /// walking, clicking it from where the party stands or swinging a weapon.
    /// </summary>
    public class SecretPartsJobTests : IDisposable
    {
        public SecretPartsJobTests()
        {
            TestHost.Boot();
        }

        public void Dispose()
        {
            TestHost.Reset();
        }

        static Transform Party { get { return PlayerMovement.Instance.transform; } }

        // The player clicks the object from where the party stands.
        static void Click(Component target)
        {
            GameHost.ClickAt(target.GetComponent<Collider>().bounds.center);
            GameHost.RunUntil(() => false, 10);
        }

        static Lever BuildSecretDoor()
        {
            return GameHost.BuildSecretDoor(WorldPartsJobTests.LeverInSight, new[] { new Vector3(9, 0, 3) });
        }

        [Fact]
        public void ASecretDoorOpenedByItsLeverShowsItsTileOnTheMapAfterALoadTooAndCountsTheSecret()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            Lever lever = BuildSecretDoor();
            GameHost.RunUntil(() => false, 5);

            // Its tile, two ahead, stays off the map while the secret is hidden.
            WorldJobTests.Step(KeyCode.W);
            WorldJobTests.Step(KeyCode.W);
            Assert.False(WorldJobTests.Visited(9, 0, 3));
            WorldJobTests.Step(KeyCode.S);
            WorldJobTests.Step(KeyCode.S);
            Click(lever);

            Assert.True(PuzzleQuestJobTests.IsOpen("DoorSecret"));
            Assert.Equal(1, SteamUserStats.GetStatInt("STA_CompleteSecret01"));
            Assert.Equal(1, SteamUserStats.GetStatInt("STA_CompleteSecret10"));
            // Found, quick-saved and loaded, the level building its secret door again: the tile stays found.
            GameHost.PressKey(KeyCode.F5);
            UnityAction<Scene, LoadSceneMode> rebuild = (scene, mode) => { if (scene.name == "PrisonCells") BuildSecretDoor(); };
            SceneManager.sceneLoaded += rebuild;
            GameHost.PressKey(KeyCode.F9);
            Assert.True(GameHost.WaitForLevel());
            SceneManager.sceneLoaded -= rebuild;
            WorldJobTests.Step(KeyCode.W);
            WorldJobTests.Step(KeyCode.W);
            Assert.True(WorldJobTests.Visited(9, 0, 3));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ASwordSwungAtAnIllusoryWallFromItsTileOpensTheWay()
        {
            TestHost.NewGame("Sword");
            IllusionaryWall wall = GameHost.BuildIllusionaryWall(new Vector3(7.5f, 1.5f, 3), 90, new[] { new Vector3(9, 0, 3) });
            WorldJobTests.Step(KeyCode.W);
            WorldJobTests.Step(KeyCode.W);
            Assert.Equal(new Vector3(6, 0, 3), Party.position);

            CombatJobTests.Swing();
            WorldJobTests.Step(KeyCode.W);

            Assert.False(GameHost.Get<GameObject>(wall, "wallToDisable").activeSelf);
            Assert.Equal(new Vector3(9, 0, 3), Party.position);
            Assert.True(WorldJobTests.Visited(9, 0, 3));
            Assert.Equal(1, SteamUserStats.GetStatInt("STA_CompleteSecret01"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AClickOnAFakeItemFadesItAway()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            IllusionItem item = GameHost.BuildIllusionItem(new Vector3(4, 1, 4.2f));
            GameHost.RunUntil(() => false, 5);
            Assert.Equal(1f, item.GetComponentInChildren<MeshRenderer>().material.color.a);

            Click(item);
            GameHost.Wait(1);

            Assert.Equal(0f, item.GetComponentInChildren<MeshRenderer>().material.color.a);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ANakedChallengeTakesTheTeamsInventoriesAndItsLeverGivesThemBack()
        {
            PlayerManager.Player maelis = TestHost.NewGame("Sword");
            int carried = maelis.inventory.Count;
            GameHost.BuildNakedChallenge(new Vector3(6, 0, 3), new Vector3(7.5f, 1, 4));

            WorldJobTests.Step(KeyCode.W);
            Assert.Empty(maelis.inventory);
            Click(TestHost.Find<Lever>(x => x.name == "NakedLever"));

            Assert.Equal(carried, maelis.inventory.Count);
            Assert.Equal("Sword", InventoryManager.Instance.ReturnItemFromHandPosition(maelis, InventoryManager.InventorySection.RightHand).itemName);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TakingTheItemOffItsPedestalOpensItsDoor()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            GameHost.BuildPickUpItem(new Vector3(4.5f, 0.5f, 4), new ResourcesEnum.LootableItems { keyType = ResourcesEnum.KeyType.GoldKey });
            GameHost.Wait(0.5f);
            Assert.False(PuzzleQuestJobTests.IsOpen("DoorPedestal"));

            GameHost.ClickAt(new Vector3(4.5f, 0.5f, 4));
            GameHost.RunUntil(() => false, 10);

            Assert.Equal("GoldKey", DragHandler.ItemBeingDragged.name);
            Assert.True(PuzzleQuestJobTests.IsOpen("DoorPedestal"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The player clicks a handle of the block, on the face before the party, and the party finishes the move.
        static void Handle(Movable block, string name)
        {
            Click(UnityEngine.Object.FindObjectsByType<MovableState>(FindObjectsSortMode.None).Where(x => x.name == name && x.movableScript == block).OrderBy(x => Vector3.Distance(x.transform.position, Party.position)).First());
            GameHost.RunUntil(() => !PlayerMovement.Instance.IsMoving);
            GameHost.RunUntil(() => false, 5);
        }

        static Movable BuildBlock()
        {
            return GameHost.BuildMovableBlock(new Vector3(6, 0, 3), 90, new Vector3(9, 0, 3));
        }

        [Fact]
        public void ABlockPushedOntoItsReceptacleOpensItsDoorAndKeepsItsPlaceThroughASaveAndALoad()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            Movable block = BuildBlock();
            GameHost.RunUntil(() => false, 5);

            Handle(block, "Push");
            Assert.Equal((new Vector3Int(6, 0, 3), new Vector3Int(9, 0, 3)), (Utils.RoundPositionInt(Party.position), Utils.RoundPositionInt(block.transform.position)));
            Assert.True(PuzzleQuestJobTests.IsOpen("DoorReceptacle"));
            // On the receptacle its rotate handle turns it.
            Handle(block, "Rotate");
            Assert.Equal(180f, Mathf.Round(block.transform.eulerAngles.y));

            // The level scene holds the block: the load builds it again with PrisonCells, at its first place.
            GameHost.PressKey(KeyCode.F5);
            UnityAction<Scene, LoadSceneMode> rebuild = (scene, mode) => { if (scene.name == "PrisonCells") block = BuildBlock(); };
            SceneManager.sceneLoaded += rebuild;
            GameHost.PressKey(KeyCode.F9);
            Assert.True(GameHost.WaitForLevel());
            SceneManager.sceneLoaded -= rebuild;
            GameHost.RunUntil(() => false, 10);

            Assert.Equal(new Vector3Int(9, 0, 3), Utils.RoundPositionInt(block.transform.position));
            Assert.Equal(180f, Mathf.Round(block.transform.eulerAngles.y));
            Assert.True(PuzzleQuestJobTests.IsOpen("DoorReceptacle"));

            // Turned, it shows the party another face, whose pull handle pulls it back a tile.
            Handle(block, "Pull");
            Assert.Equal((new Vector3Int(3, 0, 3), new Vector3Int(6, 0, 3)), (Utils.RoundPositionInt(Party.position), Utils.RoundPositionInt(block.transform.position)));
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
