using System;
using System.IO;
using System.Linq;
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

        public PuzzleQuestJobTests()
        {
            SaveGameManager.CurrentSaveGameStats.Clear();
            SaveGameManager.CurrentSaveGameName = string.Empty;
            folder = TestHost.Reset();
            File.WriteAllText(Path.Combine(folder, "cinematicIntro.set"), "");
            Assert.True(GameHost.Boot(folder, 20000));
            Assert.True(GameHost.NewGame("Maelis"));
            // TEMP until the hud branch builds it
            var audio = new GameObject("Audio");
            audio.SetActive(false);
            TestHost.Set(audio.AddComponent<UIAudioManager>(), "defaultAudioSource", audio.AddComponent<AudioSource>());
            audio.SetActive(true);
        }

        public void Dispose()
        {
            SaveGameManager.CurrentSaveGameStats.Clear();
            TestHost.Reset();
        }

        static T Find<T>(string name = null) where T : Component
        {
            return UnityEngine.Object.FindObjectsByType<T>(FindObjectsInactive.Include, FindObjectsSortMode.None).First(x => name == null || x.name == name);
        }

        static bool IsOpen(string door)
        {
            return !Find<Door>(door).gateCollider.gameObject.activeSelf;
        }

        // The player clicks a level object (Unity sends OnMouseDown to the collider under the mouse).
        static void ClickObject(string name)
        {
            PlayerLoop.SendMessage(Find<Transform>(name).gameObject, "OnMouseDown");
            GameHost.RunUntil(() => false, 10);
        }

        // The item on the mouse, as the inventory leaves it when the player picks it from a slot: its
        // icon, named like the item, with its DragHandler holding it and its count label.
        static GameObject Carry(string itemName, int count)
        {
            ResourcesItem item = ResourceManager.Instance.ReturnResourcesItemNewSerialized(ResourceManager.Instance.ReturnItemInstance(itemName));
            item.currentStackable = count;
            var icon = new GameObject(itemName, typeof(RectTransform));
            new GameObject("Count", typeof(TextMeshProUGUI)).transform.SetParent(icon.transform, false);
            icon.AddComponent<DragHandler>().Item = new InventoryManager.Item { resourcesItem = item };
            DragHandler.ItemBeingDragged = icon;
            PlayerLoop.RunFrame();
            return icon;
        }

        [Fact]
        public void PuzzlesOpenTheirDoorsAndAReloadRebuildsTheLevelWithTheSavedState()
        {
            Assert.Empty(PlayerLoop.Exceptions);
            Assert.False(IsOpen("DoorLever") || IsOpen("DoorKeyHole") || IsOpen("DoorPlate") || IsOpen("DoorSockets"));

            ClickObject("Lever");
            Assert.True(IsOpen("DoorLever"));

            Carry("IronKey", 2);
            ClickObject("KeyHole");
            Assert.True(IsOpen("DoorKeyHole"));
            Assert.Equal(1, DragHandler.ItemBeingDragged.GetComponent<DragHandler>().Item.resourcesItem.currentStackable);
            DragHandler.ItemBeingDragged = null;

            GameObject stone = new GameObject("Stone") { tag = TagsList.ReturnSelectedTag(TagsList.TagsLists.Projectiles) };
            PlayerLoop.SendMessage(Find<PressurePlate>().gameObject, "OnTriggerEnter", stone.AddComponent<BoxCollider>());
            GameHost.RunUntil(() => false, 10);
            Assert.True(IsOpen("DoorPlate"));

            Carry("SilverKey", 1);
            ClickObject("SocketSilverKey");
            Assert.False(IsOpen("DoorSockets"));
            Carry("CopperKey", 1);
            ClickObject("SocketCopperKey");
            Assert.True(IsOpen("DoorSockets"));

            GameHost.PressKey(KeyCode.F5);
            ClickObject("Lever");
            Assert.False(IsOpen("DoorLever"));
            GameHost.PressKey(KeyCode.F9);
            Assert.True(GameHost.WaitForLevel());
            GameHost.RunUntil(() => false, 10);

            Assert.True(IsOpen("DoorLever") && IsOpen("DoorKeyHole") && IsOpen("DoorSockets"));
            Assert.False(Find<KeyHole>().isLocked);
            Assert.False(Find<Lever>().isLeverUp);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheWrongKeyLeavesTheKeyHoleLockedAndTheKeyOnTheMouse()
        {
            Carry("GoldKey", 1);
            ClickObject("KeyHole");

            Assert.True(Find<KeyHole>().isLocked);
            Assert.False(IsOpen("DoorKeyHole"));
            Assert.Equal("GoldKey", DragHandler.ItemBeingDragged.name);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AKeyHoleThatAnNpcOpensOpensWhenTheNpcFollowsThePlayerCharacter()
        {
            KeyHole keyHole = Find<KeyHole>();
            keyHole.requireNPCToUnlock = true;
            keyHole.nPCsSO = ScriptableObject.CreateInstance<NPCsSO>();
            keyHole.nPCsSO.name = "Joymanda";
            PlayerManager.Instance.CreateRandomCharacter("Joymanda", true, true);

            Carry("GoldKey", 1);
            ClickObject("KeyHole");

            Assert.False(keyHole.isLocked);
            Assert.True(IsOpen("DoorKeyHole"));
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
