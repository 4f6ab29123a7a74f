/*
 * Tests crafting against a workshop built by InventoryTests.World. It contains raw Wood and Stone,
 * a tier-1 Plank needing 5 Wood and 2 Stone, a Relic whose recipe is disabled, a Blacksmith
 * harvesting Pickaxe, a plain Sword, and a recipe scroll for each craftable item. Members enter
 * through Join, and Carried places a new stack at a chosen backpack slot of one member. Each test
 * then checks the counts, recipe knowledge or durability left behind by crafting, reading a scroll
 * or wearing a tool.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.InventoryTests;
using Durability = PlayerFormulas.DurabilityDmg;
using Section = InventoryManager.InventorySection;
using Tool = ResourcesEnum.CraftingToolRequirement;

namespace Game.Tests
{
    /// <summary>
    /// Crafting rules: a recipe's ingredients counted and consumed across the team and the bank,
    /// learning recipes, the building tier and crafting slots, and tool wear.
    /// </summary>
    public class CraftingTests
    {
        static PlayerManager Workshop()
        {
            PlayerManager players = World(
                new Raw { itemName = "Wood", stackable = true, maxStackable = 20 },
                new Raw { itemName = "Stone", stackable = true, maxStackable = 20 },
                new Refined { itemName = "Plank", canCraft = true, craftingTier = 1, itemsToCraft = new[] { "Wood", "Stone" }, nbOfItems = new[] { 5, 2 } },
                new Refined { itemName = "Relic", canCraft = true, isRecipeDisabled = true },
                new OneHandWeapon { itemName = "Pickaxe", maxDurability = 100, isHarvestingTool = true, harvestingToolType = "Blacksmith" },
                new OneHandWeapon { itemName = "Sword", maxDurability = 100 },
                new Recipe { itemName = "PlankRecipe", itemType = "Recipe" },
                new Recipe { itemName = "RelicRecipe", itemType = "Recipe" });
            TestHost.Make<RecipesManager>();
            return players;
        }

        /// <summary>
        /// A fresh item is built from the catalogue entry and count of it is put at the given
        /// backpack slot. The item is returned so a test can consume or inspect it.
        /// </summary>
        static InventoryManager.Item Carried(string name, int count, PlayerManager.Player player, int slot)
        {
            var item = InventoryManager.Instance.ReturnNewItemWithSerializedResource(Get(name));
            InventoryManager.Instance.AddItemToInventoryAtSpecificSlot(slot, item, count, Section.BackPack, player);
            return item;
        }

        [Fact]
        public void IngredientsAreCountedAcrossTheTeamAndCraftingTakesTheSmallestStacksFirst()
        {
            PlayerManager players = Workshop();
            PlayerManager.Player hero = Join(players, true);
            PlayerManager.Player mate = Join(players);
            Carried("Wood", 10, hero, 0);
            Carried("Wood", 3, hero, 1);
            Carried("Stone", 1, mate, 0);
            // Plank's requirement is 5 Wood and 2 Stone.
            var recipe = ResourceManager.Instance.ReturnRequirementForCrafting("Plank");

            // The team holds 13 Wood, reported as 5 because currentAmount stops at the amount
            // required, and 1 Stone, so only Wood is complete.
            var status = InventoryManager.Instance.ReturnIfMinRequiredItemsInInventory(recipe);
            Assert.False(status.isComplete);
            Assert.Equal(new[] { true, false }, status.itemIsComplete);
            Assert.Equal(new[] { 5, 1 }, status.currentAmount);

            // One more Stone merges into mate's stack, reaching 2 and completing the recipe.
            InventoryManager.Instance.UpdateInventory(Get("Stone"), 1, Section.BackPack, mate);
            Assert.True(InventoryManager.Instance.ReturnIfMinRequiredItemsInInventory(recipe).isComplete);

            // Wood is taken from the smaller stack first: the stack of 3 goes, and 2 more come
            // from the 10, leaving one stack of 8. Both of mate's Stones are used.
            InventoryManager.Instance.RemoveCraftingItemForRecipeCreation("Plank", false, null);
            Assert.Equal(8, Assert.Single(hero.inventory).resourcesItem.currentStackable);
            Assert.Empty(mate.inventory);
        }

        [Fact]
        public void InTheVillageCraftingTakesFromTheBankBeforeTheTeam()
        {
            PlayerManager players = Workshop();
            PlayerManager.Player hero = Join(players, true);
            Carried("Wood", 5, hero, 0);
            Carried("Stone", 2, hero, 1);
            var bank = TestHost.Make<BankManager>();
            // The bank holds 3 Stone while hero carries 2.
            bank.AddItemToBank(Get("Stone"), 3);
            PlayerManager.UpdatePlayerLocationEnum(true, PlayerLocation.PlayerLocationEnum.Village);

            // In the village the bank is drawn on before the team. Stone comes from the bank,
            // leaving 3 − 2 = 1, and hero keeps his 2. Wood, which the bank lacks, comes from
            // hero's 5.
            InventoryManager.Instance.RemoveCraftingItemForRecipeCreation("Plank", false, null);

            Assert.Equal(1, Assert.Single(bank.bankItems).resourcesItem.currentStackable);
            Assert.Equal("Stone", Assert.Single(hero.inventory).resourcesItem.itemName);
            Assert.Equal(2, hero.inventory[0].resourcesItem.currentStackable);
        }

        [Fact]
        public void ReadingARecipeTeachesItUnlessTheRecipeIsDisabledAndUsesUpTheScroll()
        {
            PlayerManager players = Workshop();
            PlayerManager.Player hero = Join(players, true);
            InventoryManager.Item plankRecipe = Carried("PlankRecipe", 1, hero, 0);
            InventoryManager.Item relicRecipe = Carried("RelicRecipe", 1, hero, 1);
            Assert.False(ResourceManager.Instance.IsRecipeFound("Plank"));

            // Reading each scroll uses it up and empties the backpack, but only Plank, whose
            // recipe is enabled, becomes known.
            InventoryManager.Instance.ConsumeItem(plankRecipe, 0, Section.BackPack, hero);
            InventoryManager.Instance.ConsumeItem(relicRecipe, 1, Section.BackPack, hero);

            Assert.True(ResourceManager.Instance.IsRecipeFound("Plank"));
            Assert.False(ResourceManager.Instance.IsRecipeFound("Relic"));
            Assert.Empty(hero.inventory);
        }

        // At a station (CraftingJobTests: the party walks into one) the tier is met and the slots grow with it.
        [Fact]
        public void ARecipeNeedsABuildingOfItsTierAndAnArtisanHasACraftingSlotMore()
        {
            PlayerManager players = Workshop();
            PlayerManager.Player hero = Join(players, true);
            // Away from a station the tier-1 Plank cannot be crafted. A party without an Artisan
            // has 3 crafting slots, and making hero an Artisan raises this to 4.
            Assert.False(players.ReturnIfRecipeCanBeCrafted("Plank"));
            Assert.Equal(3, players.ReturnAvailableSlotsForCrafting());

            hero.attributes.playerClass = Classes.Class.Artisan;
            Assert.Equal(4, players.ReturnAvailableSlotsForCrafting());
        }

        [Fact]
        public void HarvestingWearsTheRightToolLessThanAnyOtherAndABrokenToolWearsNoMore()
        {
            PlayerManager players = Workshop();
            PlayerManager.Player hero = Join(players, true);
            InventoryManager.Item pickaxe = Carried("Pickaxe", 1, hero, 0);
            InventoryManager.Item sword = Carried("Sword", 1, hero, 1);

            // Both tools start at 100, so each tool's loss is 100 minus its current durability.
            foreach (InventoryManager.Item tool in new[] { pickaxe, sword })
            {
                // As a swing at an ore vein does: the tool's fitness for the harvest picks the wear.
                Durability.SetItemDurabilityLoss(0f, tool.resourcesItem.IsHarvestingTool(Tool.Blacksmith) ? Durability.DurabilityType.HarvestingTool : Durability.DurabilityType.NoHarvestingTool, tool);
            }
            float pickWear = 100 - pickaxe.resourcesItem.currentDurability;
            Assert.True(pickWear > 0);
            // The Sword is not a Blacksmith harvesting tool, so it loses the pickaxe's wear times
            // harvestingDurabilityLossPercentModifier, compared to 3 decimal places.
            Assert.Equal(pickWear * Durability.harvestingDurabilityLossPercentModifier, 100 - sword.resourcesItem.currentDurability, 3);

            // From 1 durability, one more swing floors it at 0 and sets isWeaponBroken. Further
            // wear of either kind leaves it at 0.
            pickaxe.resourcesItem.currentDurability = 1;
            Durability.SetItemDurabilityLoss(0f, Durability.DurabilityType.HarvestingTool, pickaxe);
            Assert.True(pickaxe.resourcesItem.isWeaponBroken);
            Assert.Equal(0f, pickaxe.resourcesItem.currentDurability);
            Durability.SetItemDurabilityLoss(0f, Durability.DurabilityType.NoHarvestingTool, pickaxe);
            Assert.Equal(0f, pickaxe.resourcesItem.currentDurability);
        }
    }
}
