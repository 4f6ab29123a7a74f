/*
 * Tests of InventoryManager's rules on a bare world instead of the booted game. World resets the
 * host, fills ResourceManager's item database with ScriptableObjects that wrap the given items,
 * creates the managers the inventory reaches and waits for the resource dictionary. Join then adds
 * characters through AddCharacterToGroup, and Get fetches item instances by name from that
 * database. Each test therefore calls World with its items, then Join, then the InventoryManager
 * call it checks, and reads the players' inventory lists.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Section = InventoryManager.InventorySection;

namespace Game.Tests
{
    /// <summary>
    /// Inventory rules: placing items (stack, free slot, pockets, team mate, ground), taking them
    /// out, drinking a potion, quest items and the second chance on a lethal hit.
    /// </summary>
    public class InventoryTests
    {
        /// <summary>
        /// A fresh game with the managers the inventory jobs reach, and an item database holding
        /// the given items, built by ResourceManager from ScriptableObjects as a scene gives them.
        /// </summary>
        internal static PlayerManager World(params ResourcesItem[] items)
        {
            TestHost.Reset();
            // These PlayerManager fields are static, so they are set back by hand rather than by a
            // new instance.
            PlayerManager.CurrentSelectedPlayer = 0;
            PlayerManager.PlayerCurrentLocation = PlayerLocation.PlayerLocationEnum.None;
            PlayerManager.CraftingToolRequiredForPlayer = ResourcesEnum.CraftingToolRequirement.None;

            var resources = TestHost.Make<ResourceManager>();
            // One database row is added for each ResourcesItem subclass the manager reports, even
            // if it has no item, so every category exists.
            foreach (Type type in resources.ReturnResourcesItemChildrenClass())
            {
                var row = new ResourceManager.myItemDatabase { itemCategory = type.Name };
                // The types must match exactly, so an item goes only into the row of its own
                // class.
                foreach (ResourcesItem item in items.Where(x => x.GetType() == type))
                {
                    // The asset type's name is the item class name plus SO, and its myItem field
                    // is set by reflection; a class with no such type or field fails here.
                    ScriptableObject asset = ScriptableObject.CreateInstance(type.Name + "SO");
                    asset.GetType().GetField("myItem").SetValue(asset, item);
                    row.myScriptableObjects.Add(asset);
                }
                resources.myItemsDatabase.Add(row);
            }

            TestHost.Make<DebugPrintManager>();
            TestHost.Make<CombatManager>();
            TestHost.Make<TraitsManager>();
            var audio = new GameObject("Audio");
            // While the object is inactive, its new component does not start, so it sees
            // defaultAudioSource already set once the object is activated.
            audio.SetActive(false);
            GameHost.Set(audio.AddComponent<UIAudioManager>(), "defaultAudioSource", audio.AddComponent<AudioSource>());
            audio.SetActive(true);
            var tutorial = new GameObject("Tutorial");
            // The same order as the audio object: skipTutorial and the window are set before the
            // TutorialManager starts.
            tutorial.SetActive(false);
            GameHost.Set(tutorial.AddComponent<TutorialManager>(), "skipTutorial", true);
            GameHost.Set(tutorial.GetComponent<TutorialManager>(), "tutorialWindowTemplate", new GameObject("Window").AddComponent<Canvas>());
            tutorial.SetActive(true);

            // PlayerManager and InventoryManager are made last, after the managers they reach.
            var players = TestHost.Make<PlayerManager>();
            TestHost.Make<InventoryManager>();
            // Get reads the built dictionary, so the world is returned only after it is ready,
            // within five frames.
            Assert.True(PlayerLoop.RunUntil(() => resources.IsDictOfResourcesBuilt, 5));
            return players;
        }

        /// <summary>A character joining the team through PlayerManager.AddCharacterToGroup.</summary>
        internal static PlayerManager.Player Join(PlayerManager players, bool isCharacterPlayer = false, int backPack = 12, int pockets = 4)
        {
            // A new GUID per player keeps the ids of members apart.
            var player = new PlayerManager.Player { _Id = Guid.NewGuid().ToString() };
            player.attributes.isCharacterPlayer = isCharacterPlayer;
            player.attributes.maxHealth = 100;
            player.attributes.currentHealth = 100;
            // The defaults of 12 backpack and 4 pocket slots let a test shrink them to force an
            // overflow.
            player.attributes.maxBackPackSlot = backPack;
            player.attributes.maxPocketSlots = pockets;
            players.AddCharacterToGroup(player);
            return player;
        }

        internal static ResourcesItem Get(string name)
        {
            return ResourceManager.Instance.ReturnItemInstance(name);
        }

        /// <summary>
        /// A new object on each read, so each World call gets its own Wood.
        /// </summary>
        static Raw Wood => new Raw { itemName = "Wood", stackable = true, maxStackable = 20 };
        static Raw Stone => new Raw { itemName = "Stone" };

        [Fact]
        public void AddedUnitsFillThePartialStackAndTheOverflowTakesTheFirstFreeBackpackSlot()
        {
            PlayerManager players = World(Wood, Stone);
            PlayerManager.Player player = Join(players, true);

            // The 18 wood take slot 0 and the stone takes slot 1; adding 5 tops the stack up to
            // 20, and the 3 left over go to slot 2, the first free one.
            InventoryManager.Instance.UpdateInventory(Get("Wood"), 18);
            InventoryManager.Instance.UpdateInventory(Get("Stone"), 1);
            Assert.True(InventoryManager.Instance.UpdateInventory(Get("Wood"), 5));

            var wood = player.inventory.Where(x => x.resourcesItem.itemName == "Wood").ToList();
            Assert.Equal(new[] { 20, 3 }, wood.Select(x => x.resourcesItem.currentStackable));
            Assert.Equal(new[] { 0, 2 }, wood.Select(x => x.slotIndex));
            Assert.All(player.inventory, x => Assert.Equal(Section.BackPack, x.inventorySection));
            // Adding units leaves the database's own instance at a stack of 1.
            Assert.Equal(1, Get("Wood").currentStackable);
        }

        [Fact]
        public void AFullBackpackSpillsIntoPocketsThenATeamMateThenOnTheGround()
        {
            PlayerManager players = World(Stone);
            // The hero has one backpack slot and one pocket slot, and the mate has one backpack
            // slot only.
            PlayerManager.Player first = Join(players, true, 1, 1);
            PlayerManager.Player second = Join(players, false, 1, 0);
            // A main camera, a PlayerMovement and the loot prefab set on InventoryManager are in
            // place for the fourth stone, which goes to the ground.
            var camera = new GameObject("Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.AddComponent<CameraSetup>();
            new GameObject("Player").AddComponent<PlayerMovement>();
            GameObject loot = PlayerLoop.CreatePrefab("Loot");
            loot.AddComponent<Dravivan.Items.ProjectileThrow>();
            loot.AddComponent<LootRandomInstantiate>();
            GameHost.Set(InventoryManager.Instance, "playerDropLootPrefab", loot);

            // The stones go first to the hero's backpack, then to his pocket, then to the mate;
            // the fourth finds no slot, so UpdateInventory returns false and drops it.
            Assert.True(InventoryManager.Instance.UpdateInventory(Get("Stone"), 1));
            Assert.True(InventoryManager.Instance.UpdateInventory(Get("Stone"), 1));
            Assert.True(InventoryManager.Instance.UpdateInventory(Get("Stone"), 1));
            Assert.False(InventoryManager.Instance.UpdateInventory(Get("Stone"), 1));

            Assert.Equal(new[] { Section.BackPack, Section.Pockets }, first.inventory.Select(x => x.inventorySection));
            Assert.Equal(Section.BackPack, Assert.Single(second.inventory).inventorySection);
            LootRandomInstantiate dropped = Assert.Single(UnityEngine.Object.FindObjectsOfType<LootRandomInstantiate>());
            Assert.Equal("Stone", dropped.ResourceItemAssigned.itemName);
        }

        [Fact]
        public void RemovingUnitsShrinksTheStackAndAnEmptiedStackLeavesTheInventory()
        {
            PlayerManager players = World(Wood);
            PlayerManager.Player player = Join(players, true);
            InventoryManager.Instance.UpdateInventory(Get("Wood"), 5);

            // 5 minus 2 leaves 3, and taking those 3 removes the entry itself.
            InventoryManager.Instance.RemoveItemFromPlayerInventory(player, "Wood", 2);
            Assert.Equal(3, Assert.Single(player.inventory).resourcesItem.currentStackable);

            InventoryManager.Instance.RemoveItemFromPlayerInventory(player, "Wood", 3);
            Assert.Empty(player.inventory);
        }

        [Fact]
        public void UnstackingFromABackpackSlotLeavesThePocketStackInTheSameSlotIndexAlone()
        {
            PlayerManager players = World(Wood);
            PlayerManager.Player player = Join(players, true, 1, 1);
            InventoryManager.Instance.UpdateInventory(Get("Wood"), 20);
            // The backpack's single slot is full at 20, so these 5 start a stack at pocket slot 0,
            // the same index in another section.
            InventoryManager.Instance.UpdateInventory(Get("Wood"), 5);
            Assert.Equal(new[] { (Section.BackPack, 0, 20), (Section.Pockets, 0, 5) },
                player.inventory.Select(x => (x.inventorySection, x.slotIndex, x.resourcesItem.currentStackable)));

            // Taking 8 from backpack slot 0 leaves 12, and the pocket stack at index 0 is left
            // alone, so the match goes by section as well as index.
            InventoryManager.Instance.UpdateInventoryFromUnstackingItem(player, 0, Section.BackPack, -8);

            Assert.Equal(new[] { (Section.BackPack, 0, 12), (Section.Pockets, 0, 5) },
                player.inventory.Select(x => (x.inventorySection, x.slotIndex, x.resourcesItem.currentStackable)));
        }

        [Fact]
        public void DrinkingAHealthPotionHealsUpToMaximumAndLeavesAnEmptyFlaskInItsSlot()
        {
            PlayerManager players = World(new Potion { itemName = "HealthPotion", affectedStat = "Healing", bonusStat = 30 }, new Refined { itemName = "PotionEmpty" });
            PlayerManager.Player player = Join(players, true);
            // From 50, the first potion gives 80 and the second is capped at the maximum of 100.
            player.attributes.currentHealth = 50;
            InventoryManager.Instance.UpdateInventory(Get("HealthPotion"), 1);
            InventoryManager.Instance.UpdateInventory(Get("HealthPotion"), 1);

            InventoryManager.Instance.ConsumeItem(player.inventory[0], 0, Section.BackPack, player);
            Assert.Equal(80, player.attributes.currentHealth);
            // The slot is looked up by index, because after the first drink inventory[0] may be
            // the flask.
            InventoryManager.Instance.ConsumeItem(player.inventory.First(x => x.slotIndex == 1), 1, Section.BackPack, player);
            Assert.Equal(100, player.attributes.currentHealth);

            Assert.Equal(new[] { "PotionEmpty", "PotionEmpty" }, player.inventory.OrderBy(x => x.slotIndex).Select(x => x.resourcesItem.itemName));
            Assert.Equal(new[] { 0, 1 }, player.inventory.Select(x => x.slotIndex).OrderBy(x => x));
        }

        [Fact]
        public void QuestItemsGoToTheCharacterPlayerAndQuestCompletionTakesThemAcrossStacks()
        {
            PlayerManager players = World(new Quest { itemName = "Amulet", isQuestItem = true, stackable = true, maxStackable = 5 });
            PlayerManager.Player hero = Join(players, true);
            Join(players);
            // The selected player is the mate, yet the quest items below go to the character
            // player.
            PlayerManager.CurrentSelectedPlayer = 1;

            InventoryManager.Instance.UpdateInventory(Get("Amulet"), 3, Section.Quests);
            // With a stack of at most 5, 3 and then 4 make stacks of 5 and 2.
            InventoryManager.Instance.UpdateInventory(Get("Amulet"), 4, Section.Quests);
            Assert.Equal(new[] { 5, 2 }, hero.inventory.Select(x => x.resourcesItem.currentStackable));
            Assert.All(hero.inventory, x => Assert.Equal(Section.Quests, x.inventorySection));

            // Removing 6 of the 7 empties the stack of 5 and takes 1 from the other, leaving 1.
            InventoryManager.Instance.RemoveItemQuestComplete("Amulet", 6);
            Assert.Equal(1, Assert.Single(hero.inventory).resourcesItem.currentStackable);
        }

        [Fact]
        public void ALethalHitUsesUpATeamSecondChanceItemAndRestoresFullHealthOtherwiseKills()
        {
            PlayerManager players = World(new Raw { itemName = "Feather", isSecondChance = true, stackable = true, maxStackable = 5 });
            PlayerManager.Player hero = Join(players, true);
            PlayerManager.Player mate = Join(players);
            // The feather is placed in the mate's inventory, so the team's items are checked, not
            // only the hero's.
            InventoryManager.Instance.UpdateInventory(Get("Feather"), 1, Section.BackPack, mate);

            // A hit of 150 on 100 health would kill, so the feather is used up and health goes
            // back to 100.
            PlayerFormulas.UpdatePlayerHealth(hero, -150);
            Assert.Equal(100, hero.attributes.currentHealth);
            Assert.False(hero.IsPlayerDead);
            Assert.Empty(mate.inventory);

            // With no feather left, the same hit brings health to 0 and the hero dies.
            PlayerFormulas.UpdatePlayerHealth(hero, -150);
            Assert.Equal(0, hero.attributes.currentHealth);
            Assert.True(hero.IsPlayerDead);
        }
    }
}
