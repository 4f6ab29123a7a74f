using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in engine keeps its objects, scenes and time in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// The host's part for tests: a fresh engine with its own persistent-data folder, and setting the
    /// serialized fields that a scene would fill in.
    /// </summary>
    public static class TestHost
    {
        // PathsList caches the persistent-data path in static fields, so the whole run shares one
        // folder, emptied at each Reset.
        static readonly string s_Folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>Destroys every object, resets time and input, and empties the persistent-data folder (unless the
        /// saves are kept, as for a restart).</summary>
        public static string Reset(bool keepSaves = false)
        {
            PlayerLoop.Reset();
            // Statics the game keeps for the whole run: a fresh start has no characters yet, no save loaded and the
            // console closed, no crafting station entered yet, no crafting slots awake and nothing on the cursor.
            PlayerManager.AreCharactersCreated = false;
            PlayerCraftingLocation.instance = null;
            UICraftingManualSlots.Instance = null;
            SaveGameManager.CurrentSaveGameStats.Clear();
            SaveGameManager.CurrentSaveGameName = string.Empty;
            ConsoleCommandUI.IsConsoleCommandOpened = false;
            DragHandler.ResourcesInstanceItemDragged = null;
            DragHandler.ItemDraggedToSave = null;
            if (!keepSaves && Directory.Exists(s_Folder))
            {
                Directory.Delete(s_Folder, true);
            }
            Directory.CreateDirectory(s_Folder);
            PlayerLoop.PersistentDataPath = s_Folder;
            return s_Folder;
        }

        /// <summary>A fresh start (Reset) booted to the main menu, the intro counted as seen (cinematicIntro.set).
        /// Returns the persistent-data folder.</summary>
        public static string Boot()
        {
            string folder = Reset();
            File.WriteAllText(Path.Combine(folder, "cinematicIntro.set"), "");
            Assert.True(GameHost.Boot(folder, 20000));
            return folder;
        }

        /// <summary>The game quits and starts again on the same folder: a fresh engine and statics (Reset), the saves
        /// kept, booted to the main menu.</summary>
        public static void Restart()
        {
            Assert.True(GameHost.Boot(Reset(true), 20000));
        }

        /// <summary>From the main menu, a new game through the creator for Maelis (a Ranger); once PrisonCells is
        /// ready she carries the item named and puts it in her right hand through the inventory. Returns her.</summary>
        public static PlayerManager.Player NewGame(string rightHand)
        {
            Assert.True(GameHost.Click(GameHost.OpenCreator("Maelis")));
            PlayerManager.Player maelis = PlayerManager.Instance.ReturnCharacterPlayer();
            Assert.True(GameHost.WaitForLevel());
            if (rightHand != null)
            {
                Carry(rightHand);
                GameHost.PutInHand(rightHand, true);
            }
            return maelis;
        }

        /// <summary>The quote key opens the console (a click on its field gives the field back the focus that a click
        /// elsewhere took); each line is typed into its field and Enter runs it.</summary>
        public static ConsoleCommandUI Console(params string[] lines)
        {
            ConsoleCommandUI console = Find<ConsoleCommandUI>();
            var field = GameHost.Get<UnityEngine.UI.InputField>(console, "inputField");
            if (!GameHost.Get<GameObject>(console, "console").activeSelf) GameHost.PressKey(KeyCode.Quote);
            else if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != field.gameObject) GameHost.PointerClick(field.gameObject);
            foreach (string line in lines)
            {
                field.text = line;
                GameHost.PressKey(KeyCode.Return);
            }
            return console;
        }

        /// <summary>The selected character picks up the item (nb of them), as a pickup leaves it in the backpack.</summary>
        public static void Carry(string item, int nb = 1)
        {
            InventoryManager.Instance.UpdateInventory(ResourceManager.Instance.ReturnItemInstance(item), nb);
        }

        /// <summary>The selected character carries the item and drops it where the player clicks in the world (taken from
        /// the backpack onto the cursor, the inventory closed); returns the item lying there.</summary>
        public static LootRandomInstantiate Drop(string item, Vector3 at)
        {
            Carry(item);
            GameHost.TakeOnCursor(item);
            GameHost.PressKey(KeyCode.I);
            GameHost.ClickAt(at);
            GameHost.RunUntil(() => false, 10);
            return UnityEngine.Object.FindObjectsByType<LootRandomInstantiate>(FindObjectsSortMode.None).First(d => d.name == item);
        }

        /// <summary>The first object of the type (inactive ones too, after the active ones: the settings page of the menu
        /// shown before BaseLevel's hidden one) that matches.</summary>
        public static T Find<T>(Func<T, bool> match = null) where T : Component
        {
            return UnityEngine.Object.FindObjectsByType<T>(FindObjectsInactive.Include, FindObjectsSortMode.None).OrderBy(x => !x.gameObject.activeInHierarchy).First(x => match == null || match(x));
        }

        /// <summary>The debug panel's button or list entry with the label (the last, where the lists repeat it).</summary>
        public static UnityEngine.UI.Button DebugEntry(string label)
        {
            return Find<DebugMethods>().GetComponentsInChildren<UnityEngine.UI.Button>().Last(b => b.GetComponentInChildren<TextMeshProUGUI>().text == label);
        }

        /// <summary>The texts of the on-screen messages shown.</summary>
        public static string[] Messages()
        {
            return UnityEngine.Object.FindObjectsByType<UIMessage>(FindObjectsSortMode.None).Select(m => GameHost.Get<TextMeshProUGUI>(m, "text").text).ToArray();
        }

        /// <summary>The names of the loaded scenes.</summary>
        public static string[] LoadedScenes()
        {
            return Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).ToArray();
        }

        /// <summary>The party steps back onto a trap that deals the damage to each member [TrapDeathDamages], and
        /// forward again.</summary>
        public static void Hurt(int damage)
        {
            GameHost.BuildDeathTrap(PlayerMovement.Instance.transform.position - PlayerMovement.Instance.transform.forward * 3, damage);
            WorldJobTests.Step(KeyCode.S);
            WorldJobTests.Step(KeyCode.W);
        }

        /// <summary>A new active GameObject holding a component of type T.</summary>
        public static T Make<T>(string name = null) where T : Component
        {
            return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
        }
    }
}
