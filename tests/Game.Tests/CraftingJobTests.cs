using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CraftingJobTests : IDisposable
    {
        public CraftingJobTests()
        {
            SaveGameManager.CurrentSaveGameStats.Clear();
            SaveGameManager.CurrentSaveGameName = string.Empty;
            string folder = TestHost.Reset();
            File.WriteAllText(Path.Combine(folder, "cinematicIntro.set"), "");
            Assert.True(GameHost.Boot(folder, 20000));
            bool ok = GameHost.NewGame("Maelis");
            Dump();
            Assert.True(ok);
        }

        public void Dispose()
        {
            PlayerLoop.Reset();
        }

        static void Dump() { if (PlayerLoop.Exceptions.Count > 0) throw new Exception(string.Join("\n----\n", PlayerLoop.Exceptions.Select(e => e.ToString()))); }

        static InventoryManager.Item Give(PlayerManager.Player player, string name, int count, InventoryManager.InventorySection section = InventoryManager.InventorySection.BackPack, int? slot = null)
        {
            var item = InventoryManager.Instance.ReturnNewItemWithSerializedResource(ResourceManager.Instance.ReturnItemInstance(name));
            InventoryManager.Instance.AddItemToInventoryAtSpecificSlot(slot, item, count, section, player);
            return item;
        }

        static T Find<T>(Func<T, bool> match = null) where T : Component
        {
            return UnityEngine.Object.FindObjectsByType<T>(FindObjectsInactive.Include, FindObjectsSortMode.None).First(x => match == null || match(x));
        }

        [Fact]
        public void ScratchCamp()
        {
            var hero = PlayerManager.Instance.ReturnCharacterPlayer();
            Give(hero, "FireCamp", 1, InventoryManager.InventorySection.RightHand, 7);
            GameHost.PressKey(KeyCode.F5);
            GameHost.PressKey(KeyCode.F9);
            Assert.True(GameHost.WaitForLevel());
            hero = PlayerManager.Instance.ReturnCharacterPlayer();
            hero.attributes.currentHealth = 1; hero.attributes.currentMana = 0;
            var slot = UICharacterInGamePosition.Instance.charactersPlayerOrder.Single();
            var rightHand = slot.uICharacterInGame.GetComponentsInChildren<UICharacterOnClick>().Single(h => h.isRightHandSlot);
            PlayerLoop.SendMessage(rightHand.gameObject, "OnPointerClick", new UnityEngine.EventSystems.PointerEventData(null) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Right });
            GameHost.RunUntil(() => false, 10);
            Dump();
            var camp = UnityEngine.Object.FindAnyObjectByType<FireCamp>();
            Assert.NotNull(camp);
            PlayerLoop.SendMessage(camp.GetComponentInChildren<PlayerLocation>().gameObject, "OnTriggerEnter", PlayerMovement.Instance.GetComponent<Collider>());
            PlayerLoop.SendMessage(camp.GetComponentInChildren<BuildingClass>().gameObject, "OnMouseDown");
            GameHost.RunUntil(() => false, 10);
            var rest = Find<UIFireCampButtons>(b => b.name == "Rest");
            Assert.True(GameHost.Click(rest.GetComponent<UnityEngine.UI.Button>()));
            GameHost.RunUntil(() => false, 600);
            Dump();
            Assert.Equal(hero.attributes.maxHealth, hero.attributes.currentHealth);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ScratchNightmare()
        {
            var pas = UnityEngine.Object.FindObjectsByType<PlayerAudio>(FindObjectsInactive.Include, FindObjectsSortMode.None);
            Assert.True(GameHost.Get<AudioSource>(PlayerAudio.Instance, "myPlayerNightmareAudioSource") != null, "src0 " + pas.Length + " " + PlayerAudio.Instance.name + " " + (PlayerAudio.Instance == pas[0]) + string.Join(",", PlayerAudio.Instance.GetComponentsInChildren<AudioSource>(true).Select(a => a.name)));
            var hero = PlayerManager.Instance.ReturnCharacterPlayer();
            Give(hero, "FireCamp", 1, InventoryManager.InventorySection.RightHand, 7);
            GameHost.PressKey(KeyCode.F5);
            GameHost.PressKey(KeyCode.F9);
            Assert.True(GameHost.WaitForLevel());
            hero = PlayerManager.Instance.ReturnCharacterPlayer();
            Assert.True(GameHost.Get<AudioSource>(PlayerAudio.Instance, "myPlayerNightmareAudioSource") != null, "src1");
            var slot = UICharacterInGamePosition.Instance.charactersPlayerOrder.Single();
            var rightHand = slot.uICharacterInGame.GetComponentsInChildren<UICharacterOnClick>().Single(h => h.isRightHandSlot);
            PlayerLoop.SendMessage(rightHand.gameObject, "OnPointerClick", new UnityEngine.EventSystems.PointerEventData(null) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Right });
            GameHost.RunUntil(() => false, 10);
            Assert.True(GameHost.Get<AudioSource>(PlayerAudio.Instance, "myPlayerNightmareAudioSource") != null, "src2");
            Give(hero, "BoneShard", 1, InventoryManager.InventorySection.LeftHand, 2);
            var camp = UnityEngine.Object.FindAnyObjectByType<FireCamp>();
            PlayerLoop.SendMessage(camp.GetComponentInChildren<PlayerLocation>().gameObject, "OnTriggerEnter", PlayerMovement.Instance.GetComponent<Collider>());
            PlayerLoop.SendMessage(camp.GetComponentInChildren<BuildingClass>().gameObject, "OnMouseDown");
            GameHost.RunUntil(() => false, 10);
            var rest = Find<UIFireCampButtons>(b => b.name == "Rest");
            var at = PlayerMovement.Instance.transform.position;
            Assert.True(GameHost.Click(rest.GetComponent<UnityEngine.UI.Button>()));
            GameHost.RunUntil(() => !PlayerMovement.Instance.IsLoadingScreen, 3000);
            Dump();
            Assert.True(PlayerMovement.Instance.IsTeamNightMare);
            Assert.Equal(new Vector3(30, 0, 30), PlayerMovement.Instance.transform.position);
            Assert.True(PlayerAudio.Instance != null, "pa");
            Assert.True(GameHost.Get<AudioSource>(PlayerAudio.Instance, "myPlayerNightmareAudioSource") != null, "src");
            Assert.True(NightmareManager.Instance != null, "nm");
            var exit = Find<NightmareEndLevel>();
            Assert.True(exit.gameObject.activeInHierarchy);
            PlayerLoop.SendMessage(exit.gameObject, "OnTriggerEnter", PlayerMovement.Instance.GetComponent<Collider>());
            Assert.True(GameHost.RunUntil(() => PlayerMovement.Instance.transform.position == at, 3000));
            GameHost.RunUntil(() => false, 300);
            Dump();
            Assert.Equal(at, PlayerMovement.Instance.transform.position);
        }

        static int Count(PlayerManager.Player player, string name)
        {
            return player.inventory.Where(i => i.resourcesItem.itemName == name).Sum(i => i.resourcesItem.currentStackable);
        }

        static PlayerCraftingLocation EnterStation(BuildingClass.BuildingType type, BuildingClass.BuildingLevel max = BuildingClass.BuildingLevel.Tier1)
        {
            var station = GameHost.AddStation(type, BuildingClass.BuildingLevel.Tier1, max, new Vector3(6, 0, 3));
            GameHost.RunUntil(() => false, 2);
            PlayerLoop.SendMessage(station.gameObject, "OnTriggerEnter", PlayerMovement.Instance.GetComponent<Collider>());
            return station;
        }

        // A click on the station's building opens its menu; its crafting button opens the station's recipes.
        static void OpenRecipes(PlayerCraftingLocation station)
        {
            PlayerLoop.SendMessage(station.GetComponentInParent<BuildingClass>().gameObject, "OnMouseDown");
            GameHost.RunUntil(() => false, 2);
            Assert.True(GameHost.Click(UICraftingBuilding.Instance.craftMenuButton));
            GameHost.RunUntil(() => false, 2);
        }

        static UnityEngine.UI.Button CraftButton { get { return GameHost.Get<UnityEngine.UI.Button>(UICraftingItemCreation.Instance, "myCraftingButton"); } }

        [Fact]
        public void ScratchCraft()
        {
            var hero = PlayerManager.Instance.ReturnCharacterPlayer();
            var mate = PlayerManager.Instance.CreateRandomCharacter("Wynne", true, true);
            Give(hero, "Wood", 6);
            Give(hero, "Stone", 1);
            Give(mate, "Stone", 1);
            var station = EnterStation(BuildingClass.BuildingType.Woodworking, BuildingClass.BuildingLevel.Tier2);
            OpenRecipes(station);
            Dump();
            var entry = Find<UICraftingButtonUpdateIngredients>(b => b.name == "Plank");
            Assert.True(entry.gameObject.activeInHierarchy);
            Assert.True(GameHost.Click(entry.GetComponent<UnityEngine.UI.Button>()));
            GameHost.RunUntil(() => false, 3);
            Dump();
            Assert.True(GameHost.Click(CraftButton));
            Assert.Equal(1, Count(hero, "Wood"));
            Assert.Equal(0, Count(mate, "Stone"));
            int frames = Time.frameCount;
            Assert.True(GameHost.RunUntil(() => !ResourceInProgress.IsResourceInProgress, 5000));
            Dump();
            Assert.Equal(1, Count(hero, "Plank"));
            Assert.True(false, "frames " + (Time.frameCount - frames));
        }

        [Fact]
        public void ScratchBuilding()
        {
            var hero = PlayerManager.Instance.ReturnCharacterPlayer();
            Give(hero, "Wood", 4);
            var station = EnterStation(BuildingClass.BuildingType.Woodworking, BuildingClass.BuildingLevel.Tier2);
            var building = station.GetComponentInParent<BuildingClass>();
            PlayerLoop.SendMessage(building.gameObject, "OnMouseDown");
            GameHost.RunUntil(() => false, 2);
            Dump();
            Assert.False(UICraftingBuilding.Instance.craftButton.interactable);
            Give(hero, "Stone", 2);
            GameHost.RunUntil(() => false, 2);
            Assert.True(GameHost.Click(UICraftingBuilding.Instance.craftButton));
            Time.timeScale = 60;
            Assert.True(GameHost.RunUntil(() => !ResourceInProgress.IsResourceInProgress, 500));
            Time.timeScale = 1;
            GameHost.RunUntil(() => false, 3);
            Dump();
            Assert.Equal(BuildingClass.BuildingLevel.Tier2, building.buildingLevel);
            Assert.Equal(1, Count(hero, "Wood"));
        }

        [Fact]
        public void ScratchRepair()
        {
            var hero = PlayerManager.Instance.ReturnCharacterPlayer();
            var sword = Give(hero, "IronSword", 1);
            sword.resourcesItem.currentDurability = 40;
            sword.resourcesItem.isWeaponDamaged = true;
            Give(hero, "Wood", 3);
            var station = EnterStation(BuildingClass.BuildingType.Blacksmith);
            OpenRecipes(station);
            Dump();
            var tabs = UICraftingRecipeTabs.Instance;
            tabs.repair.isOn = true;
            GameHost.RunUntil(() => false, 3);
            Dump();
            var entry = Find<UICraftingButtonUpdateIngredients>(b => b.name == "IronSword");
            Assert.True(entry.gameObject.activeInHierarchy);
            Assert.True(GameHost.Click(entry.GetComponent<UnityEngine.UI.Button>()));
            GameHost.RunUntil(() => false, 3);
            Dump();
            Assert.True(GameHost.Click(CraftButton));
            Assert.Equal(1, Count(hero, "Wood"));
            Time.timeScale = 60;
            Assert.True(GameHost.RunUntil(() => !ResourceInProgress.IsResourceInProgress, 500));
            Time.timeScale = 1;
            Dump();
            Assert.Equal(100, sword.resourcesItem.currentDurability);
        }

        static void Click(Component target)
        {
            PlayerLoop.SendMessage(target.gameObject, "OnPointerClick", new UnityEngine.EventSystems.PointerEventData(null) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Left });
            GameHost.RunUntil(() => false, 2);
        }

        static GameObject ManualSlot(int index) { return UICraftingManualSlots.Instance.transform.GetChild(index).gameObject; }

        [Fact]
        public void ScratchEnchant()
        {
            var hero = PlayerManager.Instance.ReturnCharacterPlayer();
            hero.attributes.playerClass = Classes.Class.Enchanter;
            var embedding = JsonUtility.FromJson<Skills>(JsonUtility.ToJson(SkillsManager.instance.ReturnSelectedSkillReference("RuneEmbedding")));
            embedding.currentLevel = 2;
            hero.playerSkills.Add(embedding);
            Give(hero, "IronSword", 1);
            Give(hero, "RuneOfFire", 2);
            var station = EnterStation(BuildingClass.BuildingType.Enchanting);
            OpenRecipes(station);
            Dump();
            Assert.True(UIEnchantCrafting.IsRecipeEnchanting);
            Click(Find<DragHandler>(d => d.name == "IronSword" && d.GetComponentInParent<UICraftingPlayersInventory>() != null));
            PlayerLoop.SendMessage(ManualSlot(0), "OnPointerClick", new UnityEngine.EventSystems.PointerEventData(null) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Left });
            GameHost.RunUntil(() => false, 2);
            Dump();
            Click(Find<DragHandler>(d => d.name == "RuneOfFire" && d.GetComponentInParent<UICraftingPlayersInventory>() != null));
            PlayerLoop.SendMessage(ManualSlot(1), "OnPointerClick", new UnityEngine.EventSystems.PointerEventData(null) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Left });
            GameHost.RunUntil(() => false, 3);
            Dump();
            Assert.Equal(2, UICraftingManualSlots.Instance.itemsInManualSlots.Count);
            Assert.True(GameHost.Click(CraftButton));
            Time.timeScale = 60;
            Assert.True(GameHost.RunUntil(() => !ResourceInProgress.IsResourceInProgress, 500));
            Time.timeScale = 1;
            Dump();
            var sword = hero.inventory.Single(i => i.resourcesItem.itemName == "IronSword").resourcesItem;
            Assert.Equal(EnchantingTables.RuneSuffixQuality.RuneOfFire, sword.suffixItemName);
            Assert.Equal(0, Count(hero, "RuneOfFire"));
        }

        [Fact]
        public void Scratch()
        {
            var plank = ResourceManager.Instance.ReturnItemInstance("Plank");
            Assert.NotNull(plank);
            Assert.Equal(ResourcesEnum.CraftingToolRequirement.Woodworking, plank.craftingToolEnum);
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
