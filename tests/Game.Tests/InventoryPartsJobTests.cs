/*
 * Tests of the inventory's parts, each driving the booted game through GameHost as a player would
 * (keys, clicks, hovers, console commands) and then checking the hero's inventory, the first
 * portrait's widgets and the open panels. xunit builds a new instance for every test, so the
 * constructor gives each one its own new game and Dispose tears it down. Frames pass only through
 * RunUntil, Wait or RunFrame, so each check comes after the frames its effect needs. Slot and hand
 * clicks come from ItemJobTests through its static import. Each test ends by asserting that the
 * player loop recorded no exception.
 */
using System;
using System.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Button = UnityEngine.EventSystems.PointerEventData.InputButton;
using static Game.Tests.ItemJobTests;

namespace Game.Tests
{
    /// <summary>
    /// The parts of the inventory, the portraits' hands and the crafting panel, each from the entry the player uses, in
    /// PrisonCells reached by a new game: a hand busy cooling down, a hand whose item is taken, the quest items' grid, an
    /// item's durability bar, the projectile panel, recipes, the crafting tooltip, the crafting panel's tutorial and the
    /// crafting help overlay.
    /// </summary>
    public class InventoryPartsJobTests : IDisposable
    {
        // Each test boots the start afresh (the intro counts as seen) and starts a new game.
        public InventoryPartsJobTests()
        {
            TestHost.Boot();
            // The Assert stops the test here if the new game fails to start, rather than later on
            // a missing hero.
            Assert.True(GameHost.NewGame("Maelis"));
        }

        public void Dispose()
        {
            // xunit calls this after each test, before the next test's constructor boots again.
            TestHost.Reset();
        }

        /// <summary>
        /// Looked up on every use, since each test has its own game.
        /// </summary>
        static PlayerManager.Player Hero => PlayerManager.Instance.ReturnCharacterPlayer();

        /// <summary>
        /// The first portrait in the party's order, whose hands these tests click and read.
        /// </summary>
        static UICharacterInGameUpdate Portrait => UICharacterInGamePosition.Instance.charactersPlayerOrder[0].uICharacterInGameUpdate;

        /// <summary>
        /// Null when the hero carries no item of that name, which the removal test relies on.
        /// </summary>
        static InventoryManager.Item Carried(string item) => Hero.inventory.FirstOrDefault(i => i.resourcesItem.itemName == item);

        [Fact]
        public void AHandCoolingDownAfterASwingRefusesItsSwordToTheInventoryUntilItIsFree()
        {
            TestHost.Carry("ShortSword");
            GameHost.PutInHand("ShortSword", true);
            // A right click swings the sword, which turns on the panel shared by both hands.
            ClickHand(true, Button.Right);
            Assert.True(GameHost.Get<Image>(Portrait, "bothHandUsePanel").gameObject.activeSelf);

            GameHost.PressKey(KeyCode.I);
            // Equipment cell 7 is the right hand's slot, and its Busy image stays on for the
            // cooldown.
            Image busy = Slots("Equipment").GetChild(7).GetComponentsInChildren<Image>().Single(i => i.name == "Busy");
            Assert.True(busy.enabled);
            // While the hand is busy, the click lifts nothing onto the cursor and the sword stays
            // in the right hand.
            Click("Equipment", 7);
            Assert.Null(DragHandler.ItemBeingDragged);
            Assert.Equal(InventoryManager.InventorySection.RightHand, Carried("ShortSword").inventorySection);

            // RunUntil returns false if 120 frames pass first, which fails the Assert.
            Assert.True(GameHost.RunUntil(() => !busy.enabled, 120));
            Click("Equipment", 7);
            Assert.Equal("ShortSword", DragHandler.ItemBeingDragged.name);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ABoneShardTakenAsAQuestTakesItemsLeavesTheHandThatHeldIt()
        {
            TestHost.Carry("BoneShard");
            GameHost.PutInHand("BoneShard", false);
            Transform shard = GameHost.Get<Image>(Portrait, "leftHandSprite").transform;
            Assert.True(shard.gameObject.activeSelf);

            // The console's command takes it from the team as a finished quest does (InventoryManager.RemoveItemQuestComplete).
            TestHost.Console("InventoryRemoveItem BoneShard 1");
            // Pressing the quote key after TestHost.Console applies the command, as the thief test
            // of ItemJobTests also does with XP.
            GameHost.PressKey(KeyCode.Quote);

            Assert.Null(Carried("BoneShard"));
            // The hand's sprite must be hidden and no longer carry the shard's name, so a stale
            // icon of the removed item fails here.
            Assert.False(shard.gameObject.activeSelf);
            Assert.NotEqual("BoneShard", shard.name);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheTorchJoymandaGivesForHerQuestShowsInTheQuestsGrid()
        {
            // Joymanda is talked to only once the quest's state is Offered, after at most 300
            // frames.
            Assert.True(GameHost.RunUntil(() => QuestLog.GetQuestState("FindTheKey") == QuestState.Offered, 300));
            PuzzleQuestJobTests.Answer(PuzzleQuestJobTests.TalkToJoymanda(), "I will find it.");
            Assert.True(GameHost.RunUntil(() => !DialogueManager.isConversationActive, 600));

            GameHost.PressKey(KeyCode.I);

            // The quest's torch must appear in the quests grid alone, and the backpack must stay
            // empty.
            Assert.Equal(new[] { "Torch" }, Slots("Quests").GetComponentsInChildren<DragHandler>().Select(d => d.name));
            Assert.Empty(Slots("BackPack").GetComponentsInChildren<DragHandler>());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AWornSwordsIconShowsItsDurabilityBarAndAStackOfWoodShowsNone()
        {
            TestHost.Carry("ShortSword");
            TestHost.Carry("Wood", 3);
            // WearTheParty must leave the sword below full durability, so the bar has a part value
            // to show.
            CraftingJobTests.WearTheParty();
            ResourcesItem sword = Carried("ShortSword").resourcesItem;
            Assert.True(sword.currentDurability < sword.maxDurability);

            GameHost.PressKey(KeyCode.I);
            // A predicate that is never true just runs three frames, letting the opened panel
            // build its icons.
            GameHost.RunUntil(() => false, 3);

            UIDurability Bar(string item) => Slots("BackPack").GetComponentsInChildren<DragHandler>().Single(d => d.name == item).GetComponentInChildren<UIDurability>(true);
            Image bar = Bar("ShortSword").GetComponentInChildren<Image>();
            Assert.True(bar.enabled);
            // The bar's x scale is the durability fraction, compared to three decimals: 40 of 50
            // would give 0.8.
            Assert.Equal(sword.currentDurability / sword.maxDurability, bar.rectTransform.localScale.x, 3);
            Assert.Equal(UIColorTemplate.Instance.ReturnCurrentDurabilityColor(bar.rectTransform.localScale.x, out _), bar.color);
            // Wood has no durability, so its bar object stays inactive.
            Assert.False(Bar("Wood").gameObject.activeSelf);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheArrowsInHandOpenTheProjectilePanelWhoseButtonLoadsTheBackpacksStackInTheirPlace()
        {
            TestHost.Carry("Bow");
            GameHost.PutInHand("Bow", true);
            TestHost.Carry("Arrow", 5);
            GameHost.PutInHand("Arrow", false);

            // With no arrow in the backpack, the panel shows its notice and no button.
            GameHost.PressKey(KeyCode.Alpha1);
            // Alpha1 acts on the left hand, where the arrows are; the right hand's key is Alpha2
            // in ItemJobTests.
            GameObject panel = GameHost.Get<GameObject>(Portrait, "projectilePanel");
            Assert.True(panel.activeSelf);
            GameHost.RunUntil(() => false, 3);
            Assert.True(GameHost.Get<GameObject>(panel.GetComponent<UIDisplayInvProjectile>(), "noProjectileAvailableInfo").activeSelf);
            Assert.Empty(panel.GetComponentsInChildren<UIProjectileSelection>());

            // The five arrows were moved to the hand, so these twenty make the backpack's only
            // arrow stack; three frames let the open panel list it.
            TestHost.Carry("Arrow", 20);
            GameHost.RunUntil(() => false, 3);
            // Only one entry holds an item; any others in the panel have none.
            var stack = panel.GetComponentsInChildren<UIProjectileSelection>().Single(p => p.MyItem != null);
            Assert.Equal(("Arrow", "20"), (stack.name, stack.GetComponentInChildren<TMPro.TextMeshProUGUI>().text));
            // Hovered, its button names its arrows.
            GameHost.MoveMouseTo((RectTransform)stack.transform);
            PlayerLoop.RunFrame();
            Assert.Equal(new[] { "Arrow" }, UICanvasManager.instance.transform.Cast<Transform>().Where(t => t.name == "Arrow").Select(t => t.GetComponentInChildren<TMPro.TextMeshProUGUI>().text));

            Assert.True(GameHost.Click(stack.GetComponent<UnityEngine.UI.Button>()));

            Assert.False(panel.activeSelf);
            // Loading swaps the stacks: the backpack's 20 go to the left hand and the 5 from the
            // hand go to the backpack, sorted ordinally so the order is fixed.
            Assert.Equal("20", GameHost.Hand(false).GetComponentsInChildren<TMPro.TextMeshProUGUI>().First(t => t.name == "Count").text);
            Assert.Equal(new[] { "Arrowx20@LeftHand", "Arrowx5@BackPack" }, Hero.inventory.Where(i => i.resourcesItem.IsArrow())
                .Select(i => $"{i.resourcesItem.itemName}x{i.resourcesItem.currentStackable}@{i.inventorySection}").OrderBy(x => x, StringComparer.Ordinal));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ARecipeReadFromTheHandTeachesItsRecipeWithTheNewRecipeMessageAndABookOfKnownRecipesTeachesNothing()
        {
            TestHost.Carry("ShortSwordRecipe");
            // PutInHand returns the slot used, and its isRightHandSlot picks the hand to
            // right-click, which reads the recipe.
            ClickHand(GameHost.PutInHand("ShortSwordRecipe", true).isRightHandSlot, Button.Right);
            GameHost.Wait(0.5f);

            Assert.True(ResourceManager.Instance.IsRecipeFound("ShortSword"));
            Assert.Null(Carried("ShortSwordRecipe"));
            // Exactly one message mentions a recipe after the reading.
            Assert.Equal(new[] { "New recipe found!" }, TestHost.Messages().Where(m => m.Contains("recipe")));

            GameHost.BuildRecipeBook(GameHost.LevelRoot(LevelManager.AllLevels.PrisonCells), new Vector3(6, 0, 3), new ResourcesEnum.LootableItems { OneHandWeaponType = ResourcesEnum.OneHandWeaponType.ShortSword });
            GameHost.ClickAt(new Vector3(6, 0, 3));
            GameHost.Wait(1);
            // The book teaches a recipe already known, so the message count stays at one.
            Assert.Single(TestHost.Messages(), m => m.Contains("recipe"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ABookOfANewRecipeTeachesItWithASingleNewRecipeMessage()
        {
            GameHost.BuildRecipeBook(GameHost.LevelRoot(LevelManager.AllLevels.PrisonCells), new Vector3(6, 0, 3), new ResourcesEnum.LootableItems { OneHandWeaponType = ResourcesEnum.OneHandWeaponType.ShortSword });
            GameHost.ClickAt(new Vector3(6, 0, 3));
            GameHost.Wait(1);

            Assert.True(ResourceManager.Instance.IsRecipeFound("ShortSword"));
            // One message only, even though the recipe is learned from a book rather than from the
            // hand.
            Assert.Equal(new[] { "New recipe found!" }, TestHost.Messages().Where(m => m.Contains("recipe")));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void HoveringAStationsRecipeShowsTheCraftingTooltipWithItsMaterialsHaveAndNeedCounts()
        {
            // Six wood are carried, yet the rows below read 0 for wood: they count what the
            // station holds, while the carried plank shows in its own row.
            TestHost.Carry("Wood", 6);
            TestHost.Carry("Plank");
            TestHost.Carry("ShortSwordRecipe");
            ClickHand(GameHost.PutInHand("ShortSwordRecipe", true).isRightHandSlot, Button.Right);
            GameHost.Wait(0.5f);
            // The party walks into a woodworking station's area, clicks its building and its menu's crafting button; the all
            // tab lists the short sword's recipe, just read, below the plank's.
            CraftingJobTests.EnterStation(BuildingClass.BuildingType.Woodworking);
            CraftingJobTests.OpenRecipes();
            Assert.True(GameHost.Click(UICraftingRecipeTabs.Instance.reset));
            var plank = TestHost.Find<UIToolTipCrafting>(t => t.name == "Plank" && t.gameObject.activeInHierarchy);
            // Picked, the recipe shows beside its result the station and tier it needs.
            Assert.True(GameHost.Click(plank.GetComponent<UnityEngine.UI.Button>()));
            GameHost.RunUntil(() => false, 3);
            var location = TestHost.Find<UICraftingLocationDisplayInfo>();
            Assert.Equal(("WoodworkingReq", "I"), (GameHost.Get<Image>(location, "currentSpriteForStation").name, GameHost.Get<TMPro.TextMeshProUGUI>(location, "tierText").text));

            GameObject tooltip = GameHost.Get<GameObject>(TooltipManager.Instance, "craftingTooltip");
            // A row a material, what the station holds and what the recipe needs; the plank carried in the backpack.
            string Row(Component row) => string.Join(" ", row.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.text));
            // Hovered, then hovered again, it shows the same rows, built anew.
            for (int hover = 0; hover < 2; hover++)
            {
                GameHost.MoveMouseTo((RectTransform)plank.transform);
                // Up to 60 frames for the tooltip to appear, then two more so its rows are filled.
                Assert.True(GameHost.RunUntil(() => tooltip.activeSelf, 60));
                GameHost.RunUntil(() => false, 2);
                // Wood needs 5 and Rock 2, and the station holds none of either.
                Assert.Equal(new[] { "Wood 0 5", "Rock 0 2" }, tooltip.GetComponentsInChildren<UICraftingMaterialInstance>().Select(Row));
                Assert.Equal(new[] { "Available in Inventory 1" }, tooltip.GetComponentsInChildren<UICraftingMaterialQuantityInstance>().Select(Row));
                GameHost.MoveMouseAway();
                // Moving away hides the tooltip at once, so the second pass of the loop shows it
                // again from hidden.
                Assert.False(tooltip.activeSelf);
            }
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheCraftingPanelsTutorialIsSteppedThroughOverTheOpenPanel()
        {
            TestHost.Carry("ShortSwordRecipe");
            ClickHand(GameHost.PutInHand("ShortSwordRecipe", true).isRightHandSlot, Button.Right);
            Canvas window = GameHost.Get<Canvas>(TutorialManager.Instance, "tutorialWindowTemplate");
            // The window's first button serves both as Next and as the final Close.
            var step = window.GetComponentInChildren<UnityEngine.UI.Button>();
            string Title() => GameHost.Get<TMPro.TextMeshProUGUI>(TutorialManager.Instance, "titleTutorial").text;

            // C opens the crafting panel, a recipe known: its tutorial shows over it, Next, Next, then Close.
            GameHost.PressKey(KeyCode.C);
            Assert.True(GameHost.RunUntil(() => window.enabled, 10));
            foreach (var title in new[] { "Recipes", "Crafting", "Ingredients" })
            {
                // Five frames let the title update after the previous click before it is compared.
                GameHost.RunUntil(() => false, 5);
                Assert.Equal(title, Title());
                Assert.True(GameHost.Click(step));
            }
            // The third click, on Ingredients, closes the window.
            Assert.False(window.enabled);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheCraftingPanelsHelpToggleFadesItsOverlayInAndOut()
        {
            GameHost.PressKey(KeyCode.C);
            var overlay = TestHost.Find<UITutorialCraftingOverlay>().GetComponent<CanvasGroup>();
            Toggle help = TestHost.Find<UITutorialOverlay>().GetComponent<Toggle>();
            // The overlay starts fully transparent.
            Assert.Equal(0, overlay.alpha);

            Assert.True(GameHost.Click(help));
            // The fade takes frames: up to 120 for full alpha with the overlay interactable.
            Assert.True(GameHost.RunUntil(() => overlay.alpha == 1 && overlay.interactable, 120));
            Assert.True(overlay.blocksRaycasts);

            Assert.True(GameHost.Click(help));
            Assert.True(GameHost.RunUntil(() => overlay.alpha == 0, 120));
            // Faded out, it must neither block raycasts nor take input.
            Assert.False(overlay.blocksRaycasts || overlay.interactable);
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
