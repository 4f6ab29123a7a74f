using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Level = BuildingClass.BuildingLevel;
using Station = BuildingClass.BuildingType;

namespace Game.Tests
{
    /// <summary>
    /// The crafting family from its entries, in PrisonCells reached through New Game: crafting at a
    /// station, enchanting, repair, building upgrades, fire camps and nightmares.
    /// </summary>
    public class CraftingJobTests : IDisposable
    {
        readonly PlayerManager.Player hero;

        public CraftingJobTests()
        {
            TestHost.Boot();
            Assert.True(GameHost.NewGame("Maelis"));
            hero = PlayerManager.Instance.ReturnCharacterPlayer();
        }

        public void Dispose()
        {
            TestHost.Reset();
        }

        static int Count(PlayerManager.Player player, string name)
        {
            return player.inventory.Where(i => i.resourcesItem.itemName == name).Sum(i => i.resourcesItem.currentStackable);
        }

        static void LeftClick(GameObject target)
        {
            GameHost.PointerClick(target);
            GameHost.RunUntil(() => false, 2);
        }

        // A craft takes a minute of game time: the clock runs fast while it progresses.
        static void WaitForTheCraft()
        {
            Time.timeScale = 60;
            Assert.True(GameHost.RunUntil(() => !ResourceInProgress.IsResourceInProgress, 200));
            Time.timeScale = 1;
            GameHost.RunUntil(() => false, 3);
        }

        // The party walks into the area of a station of the level, the tile before it, then clicks its building.
        internal static BuildingClass EnterStation(Station type, Level max = Level.Tier1)
        {
            var station = GameHost.AddStation(type, Level.Tier1, max, new Vector3(9, 0, 3));
            WorldJobTests.Step(KeyCode.W);
            var building = station.GetComponentInParent<BuildingClass>();
            GameHost.ClickAt(building.transform.position + Vector3.up);
            GameHost.RunUntil(() => false, 2);
            return building;
        }

        // The building menu's crafting button opens the station's recipes in the crafting panel.
        internal static void OpenRecipes()
        {
            Assert.True(GameHost.Click(UICraftingBuilding.Instance.craftMenuButton));
            GameHost.RunUntil(() => false, 2);
        }

        // A click on the recipe list's entry shows its ingredients and enables Craft when they are there.
        static void Select(string entry)
        {
            Assert.True(GameHost.Click(TestHost.Find<UICraftingButtonUpdateIngredients>(b => b.name == entry && b.gameObject.activeInHierarchy).GetComponent<Button>()));
            GameHost.RunUntil(() => false, 3);
        }

        // The debug panel's button wears every item the party carries.
        internal static void WearTheParty()
        {
            var debug = TestHost.Find<DebugMethods>();
            Assert.True(GameHost.Click(debug.openPanel) && GameHost.Click(debug.decreaseDurability) && GameHost.Click(debug.openPanel));
        }

        static Button CraftButton { get { return GameHost.Get<Button>(UICraftingItemCreation.Instance, "myCraftingButton"); } }

        // Picks up the item's icon in the crafting panel's inventory and drops it in a manual slot.
        static void DropInSlot(string item, int slot)
        {
            LeftClick(TestHost.Find<DragHandler>(d => d.name == item && d.GetComponentInParent<UICraftingPlayersInventory>() != null).gameObject);
            LeftClick(UICraftingManualSlots.Instance.transform.GetChild(slot).gameObject);
        }

        // The camp kit picked up, put in the right hand through the inventory and used from it.
        internal static void UseFireCampFromTheHand()
        {
            TestHost.Carry("FireCamp");
            GameHost.RunUntil(() => false, 3);
            GameHost.PointerClick(GameHost.PutInHand("FireCamp", true).gameObject, PointerEventData.InputButton.Right);
            GameHost.RunUntil(() => false, 3);
        }

        // The party stands in the camp's area (placed ahead, around it), clicks it and presses a button of its menu
        // (Rest or Remove).
        static FireCamp CampMenu(string button = "Rest")
        {
            var camp = UnityEngine.Object.FindAnyObjectByType<FireCamp>();
            GameHost.ClickAt(camp.transform.position + Vector3.up);
            GameHost.RunUntil(() => false, 2);
            Assert.True(GameHost.Click(TestHost.Find<UIFireCampButtons>(b => b.name == button).GetComponent<Button>()));
            return camp;
        }

        [Fact]
        public void CraftingAPlankAtTheWoodworkingStationTakesTheIngredientsAcrossTheTeamAndGivesThePlank()
        {
            var mate = PartyJobTests.Recruit("Wynne");
            TestHost.Carry("Wood", 6);
            TestHost.Carry("Rock");
            // F2 selects the mate, who picks up the other rock; F1 selects the hero again.
            GameHost.PressKey(KeyCode.F2);
            TestHost.Carry("Rock");
            GameHost.PressKey(KeyCode.F1);
            GameHost.PressKey(KeyCode.I);
            Assert.Equal((1, 1), (Count(hero, "Rock"), Count(mate, "Rock")));
            EnterStation(Station.Woodworking, Level.Tier2);
            OpenRecipes();

            Select("Plank");
            Assert.True(GameHost.Click(CraftButton));
            Assert.True(ResourceInProgress.IsResourceInProgress);
            Assert.Equal((1, 0, 0), (Count(hero, "Wood"), Count(hero, "Rock"), Count(mate, "Rock")));
            WaitForTheCraft();

            Assert.Equal(1, Count(hero, "Plank"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TooFewIngredientsKeepCraftDisabled()
        {
            TestHost.Carry("Wood", 4);
            TestHost.Carry("Rock", 2);
            EnterStation(Station.Woodworking, Level.Tier2);
            // In the tier-2 station the recipe's tier is met and crafting slots open for the tier.
            Assert.Equal(ResourcesEnum.CraftingToolRequirement.Woodworking, PlayerManager.CraftingToolRequiredForPlayer);
            Assert.True(PlayerManager.Instance.ReturnIfRecipeCanBeCrafted("Plank"));
            Assert.Equal(4, PlayerManager.Instance.ReturnAvailableSlotsForCrafting());
            OpenRecipes();

            Select("Plank");

            Assert.False(GameHost.Click(CraftButton));
            Assert.Equal((4, 0), (Count(hero, "Wood"), Count(hero, "Plank")));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void EnchantingASwordWithTwoRunesOfFireGivesItTheirPrefixSuffixAndBonus()
        {
            // The new character's two skill points go to rune embedding in the skills panel (K).
            GameHost.PressKey(KeyCode.K);
            var upgrade = GameHost.Get<Button>(TestHost.Find<UISetCurrentSkill>(s => s.name == "RuneEmbedding"), "UpgradeButton");
            Assert.True(GameHost.Click(upgrade) && GameHost.Click(upgrade));
            Assert.True(GameHost.Click(TestHost.Find<UISkillValidation>().GetComponent<Button>()));
            GameHost.PressKey(KeyCode.K);
            TestHost.Carry("IronSword");
            TestHost.Carry("RuneOfFire", 2);
            EnterStation(Station.Enchanting);
            OpenRecipes();
            Assert.True(UIEnchantCrafting.IsRecipeEnchanting);

            DropInSlot("IronSword", 0);
            DropInSlot("RuneOfFire", 1);
            GameHost.RunUntil(() => false, 2);
            Assert.True(GameHost.Click(CraftButton));
            WaitForTheCraft();

            var sword = hero.inventory.Single(i => i.resourcesItem.itemName == "IronSword").resourcesItem;
            Assert.Equal((EnchantingTables.RunePrefixQuality.RuneALvl2, EnchantingTables.RuneSuffixQuality.RuneOfFire), (sword.prefixItemName, sword.suffixItemName));
            Assert.Equal(("FireDamage", 6f), (sword.bonusTypes.Single(), sword.bonuses.Single()));
            Assert.Equal("Maelis", sword.playerName);
            Assert.Equal(0, Count(hero, "RuneOfFire"));
            Assert.Contains("An item has been enchanted!", TestHost.Messages());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void RepairingAWornSwordAtTheForgeRestoresItsDurabilityForItsIngredients()
        {
            TestHost.Carry("IronSword");
            var sword = hero.inventory.Single(i => i.resourcesItem.itemName == "IronSword").resourcesItem;
            WearTheParty();
            Assert.True(sword.currentDurability < 100);
            TestHost.Carry("Wood", 3);
            EnterStation(Station.Blacksmith);
            OpenRecipes();

            Assert.True(GameHost.Click(UICraftingRecipeTabs.Instance.repair));
            GameHost.RunUntil(() => false, 3);
            Select("IronSword");
            Assert.True(GameHost.Click(CraftButton));
            Assert.Equal(1, Count(hero, "Wood"));
            WaitForTheCraft();

            Assert.Equal(100f, sword.currentDurability);
            Assert.False(sword.isWeaponDamaged);
            Assert.Contains("An item has been repaired!", TestHost.Messages());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AwayFromAForgeTheWornSwordCannotBeRepaired()
        {
            TestHost.Carry("IronSword");
            WearTheParty();
            TestHost.Carry("Wood", 3);

            GameHost.PressKey(KeyCode.C);
            Assert.True(GameHost.Click(UICraftingRecipeTabs.Instance.repair));
            GameHost.RunUntil(() => false, 3);
            Select("IronSword");

            Assert.False(GameHost.Click(CraftButton));
            Assert.Equal(3, Count(hero, "Wood"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ASwordOnTheCursorClickedOnThePlankOfTheCraftingInventoryTakesItsSlotAndThePlankIsCarried()
        {
            TestHost.Carry("Plank", 2);
            TestHost.Carry("Sword");
            GameHost.PressKey(KeyCode.C);
            GameObject Icon(string item) => TestHost.Find<DragHandler>(d => d.name == item && d.GetComponentInParent<UICraftingPlayersInventory>() != null).gameObject;
            LeftClick(Icon("Sword"));
            LeftClick(Icon("Plank"));

            Assert.Equal(("Plank", "2"), (DragHandler.ItemBeingDragged.name, DragHandler.ItemBeingDragged.GetComponentInChildren<TMPro.TextMeshProUGUI>().text));
            InventoryManager.Item sword = Assert.Single(hero.inventory);
            Assert.Equal(("Sword", 0), (sword.resourcesItem.itemName, sword.slotIndex));
            Assert.Same(sword, Icon("Sword").GetComponent<DragHandler>().Item);
            // Pressed on an empty cell, the plank is put down there.
            Slot empty = TestHost.Find<Slot>(s => s.GetComponentInParent<UICraftingPlayersInventory>() != null && s.GetComponentInChildren<DragHandler>() == null);
            LeftClick(empty.gameObject);
            Assert.Null(DragHandler.ItemBeingDragged);
            Assert.Same(Icon("Plank").transform.parent, empty.transform);
            Assert.Equal(empty.transform.parent.parent.GetSiblingIndex(), hero.inventory.Single(i => i.resourcesItem.itemName == "Plank").slotIndex);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // Taken from its cell of the crafting panel (C) and carried with the panel closed, a plank clicked on the world is thrown.
        [Fact]
        public void APlankTakenFromTheCraftingInventoryAndClickedOnTheWorldIsThrown()
        {
            TestHost.Carry("Plank");
            GameHost.PressKey(KeyCode.C);
            LeftClick(TestHost.Find<DragHandler>(d => d.name == "Plank" && d.GetComponentInParent<UICraftingPlayersInventory>() != null).gameObject);
            GameHost.PressKey(KeyCode.C);

            GameHost.ClickAt(Camera.main.transform.position + Camera.main.transform.forward * 3);

            Assert.Null(DragHandler.ItemBeingDragged);
            Assert.Empty(hero.inventory);
            Assert.Equal("Plank", UnityEngine.Object.FindAnyObjectByType<LootRandomInstantiate>().name);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void SalvagingAPlankInTheManualTabGivesBackHalfItsIngredients()
        {
            TestHost.Carry("Plank");
            EnterStation(Station.Woodworking, Level.Tier2);
            OpenRecipes();

            Assert.True(GameHost.Click(UICraftingRecipeTabs.Instance.customCrafting));
            GameHost.RunUntil(() => false, 3);
            // Clear takes the plank out of its slot, back to the inventory; put in again, it is salvaged.
            DropInSlot("Plank", 0);
            Assert.Equal(0, Count(hero, "Plank"));
            Assert.True(GameHost.Click(GameHost.Get<Button>(UICraftingItemCreation.Instance, "myClearButton")));
            GameHost.RunUntil(() => false, 3);
            Assert.Null(UICraftingManualSlots.Instance.ReturnItemFromCraftingSlotIndex(0));
            Assert.Empty(UICraftingManualSlots.Instance.transform.GetChild(0).GetComponentsInChildren<DragHandler>());
            Assert.Equal(1, Count(hero, "Plank"));
            DropInSlot("Plank", 0);
            GameHost.RunUntil(() => false, 2);
            Assert.Equal(UIManualCrafting.ManualCraftingEnumState.Uncrafting, UIManualCrafting.ManualCraftingState);
            Assert.True(GameHost.Click(CraftButton));
            WaitForTheCraft();

            Assert.Equal((0, 2, 1), (Count(hero, "Plank"), Count(hero, "Wood"), Count(hero, "Rock")));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AfterTheManualTabAClickOnTheAllTabBringsBackTheRecipeListWhosePlankIsCrafted()
        {
            TestHost.Carry("Wood", 5);
            TestHost.Carry("Rock", 2);
            EnterStation(Station.Woodworking, Level.Tier2);
            OpenRecipes();
            InManualSlots();

            // A click on the "all" tab of the recipe list leaves the manual mode: the plank's recipe is picked and crafted.
            LeftClick(UICraftingRecipeTabs.Instance.reset.gameObject);
            Assert.False(UIManualCrafting.IsOneOfManualRecipeMode);
            Select("Plank");
            Assert.True(GameHost.Click(CraftButton));
            WaitForTheCraft();
            Assert.Equal(1, Count(hero, "Plank"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The manual tab, open with the items dropped in its slots one after the other.
        static void InManualSlots(params string[] items)
        {
            Assert.True(GameHost.Click(UICraftingRecipeTabs.Instance.customCrafting));
            GameHost.RunUntil(() => false, 3);
            for (int i = 0; i < items.Length; i++) DropInSlot(items[i], i);
            GameHost.RunUntil(() => false, 2);
        }

        [Fact]
        public void ThePlanksIngredientsInTheManualSlotsAtTheWoodworkingStationBlindCraftItsRecipe()
        {
            TestHost.Carry("Wood", 5);
            TestHost.Carry("Rock", 2);
            EnterStation(Station.Woodworking, Level.Tier2);
            OpenRecipes();
            // Hovered in the panel's inventory, the wood's icon shows its own card, not the rock's drawn after it.
            GameHost.MoveMouseTo((RectTransform)TestHost.Find<DragHandler>(d => d.name == "Wood" && d.GetComponentInParent<UICraftingPlayersInventory>() != null).transform);
            GameHost.RunUntil(() => false, 3);
            Assert.Equal(new[] { "Wood|Missing Description|Weight: 0kg" }, ItemJobTests.Cards());
            GameHost.MoveMouseAway();
            InManualSlots("Wood", "Rock");

            Assert.Equal("Craft", CraftButton.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
            Assert.True(GameHost.Click(CraftButton));
            WaitForTheCraft();

            Assert.Contains(ResourceManager.Instance.resourcesItemsFoundRecipe, r => r.itemName == "Plank");
            Assert.Equal((0, 0, 0), (Count(hero, "Wood"), Count(hero, "Rock"), Count(hero, "Plank")));
            Assert.False(ResourceInProgress.IsResourceInProgress);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // Before any station was entered, C opens the crafting panel: a pair that makes no recipe fizzles.
        [Fact]
        public void APairThatMakesNoRecipeFizzlesInTheManualSlotsBeforeAnyStation()
        {
            TestHost.Carry("Wood");
            TestHost.Carry("BoneShard");
            GameHost.PressKey(KeyCode.C);
            InManualSlots("Wood", "BoneShard");

            Assert.True(GameHost.Click(CraftButton));
            WaitForTheCraft();

            Assert.Contains("The recipe fizzled: nothing was made.", TestHost.Messages());
            Assert.Equal((0, 0), (Count(hero, "Wood"), Count(hero, "BoneShard")));
            Assert.False(ResourceInProgress.IsResourceInProgress);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AnIronSwordAloneInTheManualSlotsAtTheForgeIsSalvagedIntoItsParts()
        {
            TestHost.Carry("IronSword");
            EnterStation(Station.Blacksmith);
            OpenRecipes();
            InManualSlots("IronSword");

            Assert.True(GameHost.Click(CraftButton));
            WaitForTheCraft();

            Assert.Equal((0, 2, 1), (Count(hero, "IronSword"), Count(hero, "FragmentIronSmall"), Count(hero, "Wood")));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ABoneShardOnTheCursorMendsTheBrokenObjectThatNeedsIt()
        {
            TestHost.Carry("BoneShard", 2);
            var broken = GameHost.AddBrokenItem(ResourcesEnum.RawType.BoneShard, new Vector3(5, 0, 3));
            GameHost.PressKey(KeyCode.C);
            LeftClick(TestHost.Find<DragHandler>(d => d.name == "BoneShard" && d.GetComponentInParent<UICraftingPlayersInventory>() != null).gameObject);

            GameHost.ClickAt(broken.transform.position);
            GameHost.RunUntil(() => false, 3);

            Assert.False(broken.isBroken);
            Assert.False(broken.GetComponent<BoxCollider>().enabled);
            Assert.Equal(1, DragHandler.ItemBeingDragged.GetComponent<DragHandler>().Item.resourcesItem.currentStackable);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void UpgradingTheWoodworkingStationRaisesItToTier2WhenTheMaterialsAreThere()
        {
            TestHost.Carry("Wood", 4);
            var building = EnterStation(Station.Woodworking, Level.Tier2);
            // The click on the building opened its upgrade menu. One rock short: Craft stays disabled.
            Assert.True(GameHost.Get<GameObject>(UICraftingBuilding.Instance, "craftingUpgradePanel").activeInHierarchy);
            Assert.False(GameHost.Click(UICraftingBuilding.Instance.craftButton));

            TestHost.Carry("Rock", 2);
            Assert.True(GameHost.Click(UICraftingBuilding.Instance.craftButton));
            WaitForTheCraft();

            Assert.Equal(Level.Tier2, building.buildingLevel);
            Assert.Equal(Level.Tier2, BuildingManager.Instance.ReturnBuildingStatus(building.GetComponent<GUIDGenerator>()._id, out _));
            Assert.Equal(Level.Tier2, PlayerCraftingLocation.instance.CurrentBuildingTier);
            Assert.True(GameHost.Get<GameObject>(building, "StateGroup").transform.GetChild(1).gameObject.activeSelf);
            Assert.Equal((1, 1), (Count(hero, "Wood"), Count(hero, "Rock")));
            Assert.Contains("The building has been upgraded!", TestHost.Messages());
            // Its Exit leaves the menu.
            Assert.True(GameHost.Click(UICraftingBuilding.Instance.exitButton));
            GameHost.RunUntil(() => false, 2);
            Assert.False(GameHost.Get<GameObject>(UICraftingBuilding.Instance, "craftingUpgradePanel").activeInHierarchy);
            Assert.False(building.IsPlayerCrafting);

            // Saved and loaded, the level holds its station again, at Tier2.
            GameHost.PressKey(KeyCode.F5);
            GameHost.PressKey(KeyCode.F9);
            Assert.True(GameHost.WaitForLevel());
            building = EnterStation(Station.Woodworking, Level.Tier2);
            Assert.Equal((Level.Tier2, Level.Tier2), (building.buildingLevel, PlayerCraftingLocation.instance.CurrentBuildingTier));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AFireCampFromTheHandLetsThePartyRestBackToFullHealthAndMana()
        {
            UseFireCampFromTheHand();
            var camp = UnityEngine.Object.FindAnyObjectByType<FireCamp>();
            var party = PlayerManager.Instance.ReturnCharacterPlayer();
            Assert.True(Vector3.Distance(new Vector3(6, 0, 3), camp.transform.position) < 0.01f);
            Assert.Equal(0, Count(party, "FireCamp"));
            // A second camp kit, used from the same place, is refused: the first camp stands on that tile.
            UseFireCampFromTheHand();
            Assert.Single(UnityEngine.Object.FindObjectsByType<FireCamp>(FindObjectsSortMode.None));
            Assert.Equal(1, Count(party, "FireCamp"));
            Assert.Contains("There is no room for a fire camp here.", TestHost.Messages());

            // Walking out of the camp's area, placed around the party, hides the rest button beside it; walking back in
            // shows it.
            var restCanvas = GameHost.Get<CanvasGroup>(UICanvasManager.instance, "myFireCampRestCanvas");
            Assert.True(restCanvas.interactable);
            WorldJobTests.Step(KeyCode.S);
            Assert.False(restCanvas.interactable);
            // The kit left in the hand, used from there beside the camp, is refused.
            GameHost.PointerClick(GameHost.Hand(true).gameObject, PointerEventData.InputButton.Right);
            GameHost.RunUntil(() => false, 3);
            Assert.Single(UnityEngine.Object.FindObjectsByType<FireCamp>(FindObjectsSortMode.None));
            Assert.Contains("There is already a fire camp nearby.", TestHost.Messages());
            WorldJobTests.Step(KeyCode.W);
            Assert.True(restCanvas.interactable);

            // A firebolt cast from the spell panel (the left-hand key on the empty hand) spends mana, a trap hurts.
            GameHost.PressKey(KeyCode.Alpha1);
            var spells = GameHost.Hand(false).transform.parent.GetComponentInChildren<UISpellRuneBehavior>();
            foreach (var rune in new[] { "PowerRune0", "ElementRune0" }) GameHost.Click(spells.GetComponentsInChildren<UISpellRuneID>().First(r => r.name == rune).GetComponent<Button>());
            Assert.True(GameHost.Click(GameHost.Get<Button>(spells, "castSpell")));
            TestHost.Hurt(30);
            Assert.True(party.attributes.currentHealth < party.attributes.maxHealth && party.attributes.currentMana < party.attributes.maxMana);
            // The party seated at the camp shows its looks in their part containers: no warning is logged.
            var log = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(log);
            try
            {
                Assert.True(GameHost.Click(restCanvas.GetComponentInChildren<Button>()));
                Assert.True(GameHost.RunUntil(() => party.attributes.currentHealth == party.attributes.maxHealth && party.attributes.currentMana == party.attributes.maxMana, 900));
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.DoesNotContain("Warning", log.ToString());

            Assert.True(PlayerMovement.Instance.IsTeamResting);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void RemovingAFireCampTakesItAwayFreesItsTileAndDropsHalfOfItsMaterials()
        {
            UseFireCampFromTheHand();
            string id = UnityEngine.Object.FindAnyObjectByType<FireCamp>().FireCampId;
            // The camp stands on the tile ahead: a step onto it is refused.
            WorldJobTests.Step(KeyCode.W);
            Assert.Equal(new Vector3(3, 0, 3), PlayerMovement.Instance.transform.position);

            var camp = CampMenu("Remove");
            GameHost.RunUntil(() => false, 5);

            Assert.True(camp == null);
            Assert.False(FireCampManager.Instance.DictOfSpawnedFireCamps.ContainsKey(id));
            // Half of the camp's recipe (4 wood, 2 rocks) falls on the ground before the party.
            Assert.Equal(new[] { "Rockx1", "Woodx2" }, UnityEngine.Object.FindObjectsByType<LootRandomInstantiate>(FindObjectsSortMode.None)
                .Select(l => $"{l.name}x{l.ResourceItemAssigned.currentStackable}").OrderBy(x => x));
            WorldJobTests.Step(KeyCode.W);
            Assert.Equal(new Vector3(6, 0, 3), PlayerMovement.Instance.transform.position);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void RestingWithABoneShardInHandLeadsToTheNightmareWhoseExitBringsThePartyBackToItsCamp()
        {
            UseFireCampFromTheHand();
            var party = PlayerManager.Instance.ReturnCharacterPlayer();
            TestHost.Carry("BoneShard");
            GameHost.PutInHand("BoneShard", false);
            var campSide = PlayerMovement.Instance.transform.position;

            CampMenu();
            // The nightmare's entrance line shows, and fades out as the party wakes in the nightmare.
            NightmareTexts line = TestHost.Find<NightmareTexts>();
            Assert.True(GameHost.RunUntil(() => line.GetComponent<CanvasGroup>().alpha == 1, 600));
            Assert.Equal("The dark closes in.", line.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
            Assert.True(GameHost.RunUntil(() => PlayerMovement.Instance.IsTeamNightMare && !PlayerMovement.Instance.IsLoadingScreen, 3000));
            Assert.Equal(new Vector3(30, 0, 30), PlayerMovement.Instance.transform.position);
            Assert.Equal(0, Count(party, "BoneShard"));
            Assert.True(GameHost.RunUntil(() => line.GetComponent<CanvasGroup>().alpha == 0, 600));

            var exit = UnityEngine.Object.FindAnyObjectByType<NightmareEndLevel>();
            Assert.Equal("Nightmare_Easy", exit.gameObject.scene.name);
            WorldJobTests.Step(KeyCode.W);
            Assert.True(GameHost.RunUntil(() => PlayerMovement.Instance.transform.position == campSide, 3000));

            Assert.False(PlayerMovement.Instance.IsTeamNightMare);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void WithNoNightmareItemsARestIsOnlyARest()
        {
            UseFireCampFromTheHand();

            CampMenu();
            GameHost.RunUntil(() => false, 300);

            Assert.True(PlayerMovement.Instance.IsTeamResting);
            Assert.False(PlayerMovement.Instance.IsTeamNightMare);
            Assert.False(NightmareManager.Instance.ReturnPlayerNightmareDestination(false));
            // The rest's Exit, over the camp's view, ends it.
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "FireCampExit(Clone)")));
            Assert.True(GameHost.RunUntil(() => !PlayerMovement.Instance.IsTeamResting, 600));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // At rest, each seat stands on its spot around the fire and faces the fire.
        [Fact]
        public void AtRestEachSeatFacesTheFireFromItsSpot()
        {
            UseFireCampFromTheHand();

            var camp = CampMenu();
            GameHost.RunUntil(() => false, 300);

            FireCampNPCPosition[] seats = camp.GetComponentsInChildren<FireCampNPCPosition>();
            Assert.Equal(4, seats.Length);
            foreach (FireCampNPCPosition seat in seats)
            {
                Assert.Equal(seat.npcPosition.position, seat.transform.position);
                Assert.InRange(Vector3.Angle(seat.transform.forward, camp.transform.position - seat.transform.position), 0f, 1f);
            }
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ALevelLoadBringsTheNightmareOfTheHardestRuleWhoseMinimumLevelThePlayerHas()
        {
            // The developer console's XP takes the hero to level 5.
            while (hero.attributes.currentLevel < 5) TestHost.Console("XPAdd " + (hero.attributes.nextXPLevel - hero.attributes.currentXp));
            GameHost.PressKey(KeyCode.Quote);
            GameHost.PressKey(KeyCode.F5);
            GameHost.PressKey(KeyCode.F9);
            Assert.True(GameHost.WaitForLevel());

            Assert.Contains("Nightmare_Normal", TestHost.LoadedScenes());
            Assert.DoesNotContain("Nightmare_Easy", TestHost.LoadedScenes());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheNightmareOfALevelIsTheLastRuleWhoseMinimumIsReachedAndTheHardestPastTheLastRule()
        {
            // The developer console's XP raises the hero from level to level.
            var picked = new[] { 1, 4, 5, 9, 10, 24, 25, 40 }.Select(level =>
            {
                while (hero.attributes.currentLevel < level) TestHost.Console("XPAdd " + (hero.attributes.nextXPLevel - hero.attributes.currentXp));
                return NightmareManager.Instance.ReturnNightmareLevelToLoad().ToString().Substring("Nightmare_".Length);
            });

            Assert.Equal(new[] { "Easy", "Easy", "Normal", "Normal", "Hard", "Insane", "Nightmare", "Nightmare" }, picked);
        }

        [Fact]
        public void DisenchantingAnEnchantedSwordAloneAtTheEnchantingStationGivesBackItsRune()
        {
            // The new character's two skill points: one to rune embedding, one to rune extracting (K).
            GameHost.PressKey(KeyCode.K);
            foreach (var skill in new[] { "RuneEmbedding", "RuneExtracting" })
                Assert.True(GameHost.Click(GameHost.Get<Button>(TestHost.Find<UISetCurrentSkill>(s => s.name == skill), "UpgradeButton")));
            Assert.True(GameHost.Click(TestHost.Find<UISkillValidation>().GetComponent<Button>()));
            GameHost.PressKey(KeyCode.K);
            TestHost.Carry("IronSword");
            TestHost.Carry("RuneOfFire");
            EnterStation(Station.Enchanting);
            OpenRecipes();
            DropInSlot("IronSword", 0);
            DropInSlot("RuneOfFire", 1);
            GameHost.RunUntil(() => false, 2);
            Assert.True(GameHost.Click(CraftButton));
            WaitForTheCraft();
            Assert.Equal(0, Count(hero, "RuneOfFire"));

            DropInSlot("IronSword", 0);
            GameHost.RunUntil(() => false, 2);
            Assert.Equal("Disenchant", CraftButton.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
            Assert.True(GameHost.Click(CraftButton));
            WaitForTheCraft();

            Assert.Equal((0, 1), (Count(hero, "IronSword"), Count(hero, "RuneOfFire")));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // At the forge the repair tab lists the worn sword: its entry's icon stays hidden behind the sword, the tab opened
        // first or again after the forge's tab.
        [Fact]
        public void TheRepairEntrysIconStaysHiddenBehindItsItemEachTimeTheRepairTabOpens()
        {
            TestHost.Carry("IronSword");
            WearTheParty();
            EnterStation(Station.Blacksmith);
            OpenRecipes();
            var tabs = UICraftingRecipeTabs.Instance;
            var entry = TestHost.Find<UICraftingAssignInfo>(e => e.name == "IronSword");

            foreach (var tab in new[] { tabs.repair, tabs.blacksmith, tabs.repair })
            {
                Assert.True(GameHost.Click(tab));
                GameHost.RunUntil(() => false, 3);
                Assert.Equal(tab == tabs.repair, entry.gameObject.activeInHierarchy);
                Assert.False(GameHost.Get<Image>(entry, "icon").gameObject.activeSelf);
            }
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // At the tier-2 woodworking station the manual tab's fourth slot takes the rocks; the party steps out of the
        // station's area while the craft runs, down to three slots, and the all tab leaves the rocks in their slot, not
        // also back in the backpack.
        [Fact]
        public void RocksLeftInASlotTheStationNoLongerOpensAreNotAlsoGivenBackToTheBackpack()
        {
            TestHost.Carry("Wood", 5);
            TestHost.Carry("Rock", 2);
            EnterStation(Station.Woodworking, Level.Tier2);
            OpenRecipes();
            InManualSlots("Wood");
            DropInSlot("Rock", 3);
            GameHost.RunUntil(() => false, 2);
            Assert.True(GameHost.Click(CraftButton));

            WorldJobTests.Step(KeyCode.S);
            LeftClick(UICraftingRecipeTabs.Instance.reset.gameObject);

            Assert.Equal(3, PlayerManager.Instance.ReturnAvailableSlotsForCrafting());
            Assert.Equal((0, "Rock"), (Count(hero, "Rock"), UICraftingManualSlots.Instance.ReturnItemFromCraftingSlotIndex(3).resourcesItem.itemName));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The plank's recipe takes five of the six woods: the wood's icon in the panel's inventory counts the one left.
        [Fact]
        public void AfterAPlankIsCraftedFromSixWoodTheCraftingInventoryShowsTheOneWoodLeft()
        {
            TestHost.Carry("Wood", 6);
            TestHost.Carry("Rock", 2);
            EnterStation(Station.Woodworking, Level.Tier2);
            OpenRecipes();

            Select("Plank");
            Assert.True(GameHost.Click(CraftButton));
            WaitForTheCraft();

            DragHandler wood = TestHost.Find<DragHandler>(d => d.name == "Wood" && d.GetComponentInParent<UICraftingPlayersInventory>() != null);
            Assert.Equal((1, "1"), (Count(hero, "Wood"), wood.GetComponentInChildren<TMPro.TextMeshProUGUI>().text));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // In the crafting panel (C), a wood taken with shift from the stack in the first pocket and clicked back on it joins
        // that stack, not the rock in the backpack's first cell.
        [Fact]
        public void AUnitTakenFromAPocketsStackInTheCraftingInventoryGoesBackOnThatStack()
        {
            TestHost.Carry("Rock");
            TestHost.Carry("Wood", 3);
            GameHost.PressKey(KeyCode.C);
            Transform pocket = TestHost.Find<UICraftingPlayersInventory>().transform.GetChild(0);
            LeftClick(TestHost.Find<DragHandler>(d => d.name == "Wood" && d.GetComponentInParent<UICraftingPlayersInventory>() != null).gameObject);
            LeftClick(pocket.GetComponentInChildren<Slot>().gameObject);
            PlayerLoop.SetKey(KeyCode.LeftShift, true);
            PlayerLoop.RunFrame();
            LeftClick(pocket.GetComponentInChildren<DragHandler>().gameObject);
            PlayerLoop.SetKey(KeyCode.LeftShift, false);
            Assert.Equal("1", DragHandler.ItemBeingDragged.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);

            LeftClick(pocket.GetComponentInChildren<DragHandler>().gameObject);

            Assert.Null(DragHandler.ItemBeingDragged);
            Assert.Equal(new[] { "Rockx1@BackPack[0]", "Woodx3@Pockets[0]" }, hero.inventory.Select(i => $"{i.resourcesItem.itemName}x{i.resourcesItem.currentStackable}@{i.inventorySection}[{i.slotIndex}]").OrderBy(x => x));
            Assert.Equal("3", pocket.GetComponentInChildren<DragHandler>().GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
