using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Button = UnityEngine.EventSystems.PointerEventData.InputButton;

namespace Game.Tests
{
    /// <summary>
    /// The item jobs on the scenes the start builds (GameHost), in PrisonCells reached by a new game: the inventory
    /// and equipment, items used from the portrait's hands, throwing, dropping and picking up, the bank and its
    /// hideout, chests and loot, harvesting and digging, altars; each from the entry the player uses.
    /// </summary>
    public class ItemJobTests : IDisposable
    {
        static readonly Vector3 Stand = new Vector3(3, 0, 3);

        // Each test boots the start afresh (the intro counts as seen) and starts a new game.
        public ItemJobTests()
        {
            TestHost.Boot();
            Assert.True(GameHost.NewGame("Maelis"));
        }

        public void Dispose()
        {
            TestHost.Reset();
        }

        static PlayerManager.Player Hero => PlayerManager.Instance.ReturnCharacterPlayer();
        static Transform Level => GameHost.LevelRoot(LevelManager.AllLevels.PrisonCells);
        internal static UICharacterInGameUpdate Portrait => UICharacterInGamePosition.Instance.charactersPlayerOrder[0].uICharacterInGameUpdate;

        static string[] Inventory() => Hero.inventory.Select(x => $"{x.resourcesItem.itemName}x{x.resourcesItem.currentStackable}@{x.inventorySection}[{x.slotIndex}]").OrderBy(x => x).ToArray();

        internal static Transform Slots(string panel) => GameHost.MainWindowPanel("Inventory").Cast<Transform>().First(t => t.name == panel);

        static string[] Icons(string panel) => Slots(panel).GetComponentsInChildren<DragHandler>()
            .Select(d => $"{d.name}({d.GetComponentInChildren<TextMeshProUGUI>().text})@{d.transform.parent.parent.GetSiblingIndex()}").ToArray();

        // A click on a slot of a panel, as the event system sends it: on its icon when it holds one, else on the slot.
        static void ClickSlot(Transform cell, Button button = Button.Left)
        {
            var slot = cell.GetChild(0);
            var target = slot.childCount > 0 ? slot.GetChild(0).gameObject : slot.gameObject;
            GameHost.PointerClick(target, button);
            GameHost.RunUntil(() => false, 3);
        }

        static string ArmourShown() => GameHost.Get<TextMeshProUGUI>(GameHost.MainWindowPanel("Inventory").GetComponentInChildren<UICharacterStats>(), "armorClassStat").text;

        internal static void Click(string panel, int cell, Button button = Button.Left) => ClickSlot(Slots(panel).GetChild(cell), button);

        // From the backpack onto the cursor, the inventory opened and closed with its key.
        static void TakeFromBackpack(string item)
        {
            GameHost.PressKey(KeyCode.I);
            Click("BackPack", Hero.inventory.First(x => x.resourcesItem.itemName == item).slotIndex);
            GameHost.PressKey(KeyCode.I);
        }

        // A click (or a right click, which uses it) on a hand of the portrait.
        internal static void ClickHand(bool right, Button button)
        {
            GameHost.PointerClick(GameHost.Hand(right).gameObject, button);
            GameHost.RunUntil(() => false, 3);
        }

        static LootRandomInstantiate WorldItem(string name) => UnityEngine.Object.FindObjectsByType<LootRandomInstantiate>(FindObjectsSortMode.None).FirstOrDefault(d => d.name == name);

        static string[] Dropped() => SerializationManager.Instance.itemsDroppedList.Select(d => $"{d.ResourceItemDropped.itemName}x{d.ResourceItemDropped.currentStackable}").OrderBy(x => x).ToArray();

        // The player clicks the place of the world where the item lies (GameHost.ClickAt), after it can be taken.
        internal static void ClickOn(LootRandomInstantiate item)
        {
            GameHost.RunUntil(() => item.GetComponentInChildren<TriggerCallParent>()?.ItemIsThrown == true, 60);
            GameHost.ClickAt(item.transform.position);
            GameHost.RunUntil(() => false, 3);
        }

        // The item lies on the ground at the place's height, within the distance of it, and stays there.
        static void LiesOn(LootRandomInstantiate item, Vector3 place, float within)
        {
            Vector3 landed = item.transform.position;
            GameHost.RunUntil(() => false, 60);
            Assert.Equal(landed, item.transform.position);
            Assert.Equal(place.y, landed.y, 2);
            Assert.InRange(Vector3.Distance(place, landed), 0, within);
        }

        static ResourcesEnum.LootableItems Raw(ResourcesEnum.RawType type, int nb = 1) => new ResourcesEnum.LootableItems { RawType = type, nbOfItem = nb };

        // ---- 1. inventory and equipment ----

        [Fact]
        public void TheInventoryKeyShowsTheBackpackWhoseIconsArePlacedSplitEquippedAndUnequipped()
        {
            TestHost.Carry("WoodLog", 5);
            TestHost.Carry("ShortSword");
            TestHost.Carry("LeatherAdventurerCap");

            GameHost.PressKey(KeyCode.I);
            Assert.True(UIMainWindow.instance.inventoryCanvas.enabled);
            Assert.Equal(new[] { "WoodLog(5)@0", "ShortSword()@1", "LeatherAdventurerCap()@2" }, Icons("BackPack"));
            Assert.Equal("0", ArmourShown());

            Click("BackPack", 1);
            Assert.Equal("ShortSword", DragHandler.ItemBeingDragged.name);
            Click("BackPack", 7);
            Assert.Null(DragHandler.ItemBeingDragged);

            PlayerLoop.SetKey(KeyCode.LeftShift, true);
            PlayerLoop.RunFrame();
            Click("BackPack", 0);
            PlayerLoop.SetKey(KeyCode.LeftShift, false);
            Assert.Equal("1", DragHandler.ItemBeingDragged.GetComponentInChildren<TextMeshProUGUI>().text);
            Click("BackPack", 9);
            Assert.Equal(new[] { "LeatherAdventurerCapx1@BackPack[2]", "ShortSwordx1@BackPack[7]", "WoodLogx1@BackPack[9]", "WoodLogx4@BackPack[0]" }, Inventory());

            Click("BackPack", 2, Button.Right);
            Click("BackPack", 7, Button.Right);
            Assert.Equal(new[] { "LeatherAdventurerCap()@0", "ShortSword()@7" }, Icons("Equipment"));
            // The character's stats beside the inventory show the cap's armour.
            Assert.Equal("1", ArmourShown());
            Assert.Contains("ShortSwordx1@RightHand[7]", Inventory());
            // The equipped sword shows in the portrait's right hand.
            Assert.Equal("ShortSword", Portrait.RightHandItem.resourcesItem.itemName);

            Click("Equipment", 0, Button.Right);
            Assert.Contains("LeatherAdventurerCapx1@BackPack[1]", Inventory());
            Assert.Equal(new[] { "ShortSword()@7" }, Icons("Equipment"));
            Assert.Equal("0", ArmourShown());
            GameHost.PressKey(KeyCode.I);
            Assert.False(UIMainWindow.instance.IsMainUIPanelEnabled);

            // Overloaded, the member's weight shows in the colour of its load [UIColorTemplate.colorRangeWarning].
            TestHost.Carry("Greatsword", 6);
            GameHost.PressKey(KeyCode.I);
            Assert.Equal(2, PlayerFormulas.ReturnCurrentPlayerLoad(Hero));
            Assert.Equal(Color.red, GameHost.Get<TextMeshProUGUI>(GameHost.MainWindowPanel("Inventory").GetComponentInChildren<UICharacterStats>(), "weightCurrentText").color);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ASwordClickedOnTheHelmetSlotStaysOnTheCursor()
        {
            TestHost.Carry("ShortSword");
            GameHost.PressKey(KeyCode.I);
            Click("BackPack", 0);

            Click("Equipment", 0);

            Assert.Equal("ShortSword", DragHandler.ItemBeingDragged.name);
            Assert.Empty(Icons("Equipment"));
            Assert.Empty(Hero.inventory);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The item cards shown on the main canvas: each one's equipped mark, then its title, description and lines (with
        // their colour tags).
        internal static string[] Cards() => UICanvasManager.instance.GetComponentsInChildren<UIToolTipItemSet>().Select(c =>
            (GameHost.Get<GameObject>(c, "equippedSection").activeSelf ? "(equipped) " : "") + string.Join("|", c.GetComponentsInChildren<TextMeshProUGUI>()
                .Where(t => !string.IsNullOrEmpty(t.text)).Select(t => t.text))).ToArray();

        [Fact]
        public void HoveringABackpackItemShowsItsCardAndTheCardOfTheSameTypeItemEquipped()
        {
            TestHost.Carry("ShortSword");
            TestHost.Carry("Sword");
            GameHost.PressKey(KeyCode.I);
            Click("BackPack", 1, Button.Right);

            GameHost.MoveMouseTo((RectTransform)Slots("BackPack").GetChild(0).GetComponentInChildren<DragHandler>().transform);
            GameHost.RunUntil(() => false, 3);

            // The short sword's damage is compared with the equipped sword's, whose card is marked equipped: less is worse,
            // in red.
            Assert.Equal(new[] { "Short sword|A short blade for quick strikes.|Damage: 2-5<color=#FF0000> (8-</color><color=#FF0000>15)</color>|Cooldown: 1s|Durability: 50/50|Weight: 3kg",
                "(equipped) Sword|A plain soldier's sword.|Damage: 10-20|Cooldown: 1s|Durability: 100/100|Weight: 3kg" }, Cards());
            // The sword's icon in the right hand's slot shows its card.
            GameHost.MoveMouseTo((RectTransform)Slots("Equipment").GetChild(7).GetComponentInChildren<DragHandler>().transform);
            GameHost.RunUntil(() => false, 3);
            Assert.Equal(new[] { "Sword|A plain soldier's sword.|Damage: 10-20|Cooldown: 1s|Durability: 100/100|Weight: 3kg" }, Cards());
            // The short sword equipped in its place, the sword's more damage is better, in green.
            Click("BackPack", 0, Button.Right);
            GameHost.MoveMouseTo((RectTransform)Slots("BackPack").GetChild(0).GetComponentInChildren<DragHandler>().transform);
            GameHost.RunUntil(() => false, 3);
            Assert.Equal(new[] { "Sword|A plain soldier's sword.|Damage: 10-20<color=#00FF00> (8-</color><color=#00FF00>15)</color>|Cooldown: 1s|Durability: 100/100|Weight: 3kg",
                "(equipped) Short sword|A short blade for quick strikes.|Damage: 2-5|Cooldown: 1s|Durability: 50/50|Weight: 3kg" }, Cards());
            GameHost.MoveMouseAway();
            Assert.Empty(Cards());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheCardsOfACapASwordATorchAQuestItemAndAPotionShowTheirArmourCooldownWeightKindAndEffect()
        {
            foreach (string item in new[] { "LeatherAdventurerCap", "IronSword", "Torch", "SeraphielCovenant", "MinorPotionHealing" }) TestHost.Carry(item);
            GameHost.PressKey(KeyCode.I);
            string[] Hover(int cell)
            {
                GameHost.MoveMouseTo((RectTransform)Slots("BackPack").GetChild(cell).GetComponentInChildren<DragHandler>().transform);
                GameHost.RunUntil(() => false, 3);
                string[] cards = Cards();
                GameHost.MoveMouseAway();
                return cards;
            }

            // The cards' lines (the items have no description of their own).
            Assert.Equal(new[] { "Leather adventurer cap|Missing Description|Armor class: +1|Durability: 50/50|Weight: 1kg",
                "Iron sword|Missing Description|Damage: 10-20|Cooldown: 1s|Durability: 100/100|Weight: 3kg",
                "Torch|Missing Description|Damage: 1-2|Cooldown: 1s|Durability: 4/4|Weight: 1kg",
                "Seraphiel's covenant (Quest item)|Missing Description|Weight: 0.1kg",
                "Minor healing potion|Missing Description|Healing: +30|(Right-click to drink)|Weight: 0.3kg" }, Enumerable.Range(0, 5).SelectMany(Hover));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // ---- 2. items used from the hands ----

        [Fact]
        public void APotionDrunkFromTheHandHealsAndTheRestOfItsStackStaysInTheHand()
        {
            TestHost.Hurt(31);
            TestHost.Carry("MinorPotionHealing", 2);
            GameHost.PutInHand("MinorPotionHealing", true);
            Assert.Equal(new[] { "MinorPotionHealingx2@RightHand[7]" }, Inventory());

            ClickHand(true, Button.Right);
            Assert.Equal(Hero.attributes.maxHealth - 1, Hero.attributes.currentHealth);
            // The empty flask goes to the backpack while a potion is left in the hand.
            Assert.Equal(new[] { "MinorPotionHealingx1@RightHand[7]", "PotionEmptyx1@BackPack[0]" }, Inventory());
            Assert.Equal(("MinorPotionHealing", 1), (Portrait.RightHandItem.resourcesItem.itemName, Portrait.RightHandItem.resourcesItem.currentStackable));
            GameHost.PressKey(KeyCode.F5);

            GameHost.PressKey(KeyCode.Alpha2);
            Assert.Equal(Hero.attributes.maxHealth, Hero.attributes.currentHealth);
            // The last potion's flask takes its slot, and the hand shows it.
            Assert.Equal(new[] { "PotionEmptyx1@BackPack[0]", "PotionEmptyx1@RightHand[7]" }, Inventory());
            Assert.Equal("PotionEmpty", Portrait.RightHandItem?.resourcesItem.itemName);

            // The quick save loaded, the hand holds its last potion again, its slot with no icon: its flask shows there too.
            GameHost.PressKey(KeyCode.F9);
            Assert.True(GameHost.WaitForLevel());
            GameHost.PressKey(KeyCode.Alpha2);
            Assert.Equal("PotionEmpty", Portrait.RightHandItem?.resourcesItem.itemName);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // Right after a new game, the inventory never opened: the flask of the hand's last potion shows in the hand, and a
        // torch dropped on it there swaps it onto the cursor, as with the inventory open.
        [Fact]
        public void TheFlaskOfTheLastPotionDrunkFromAHandShowsThereAndATorchDroppedOnItSwapsItOut()
        {
            GameHost.BuildSpawnItems(new Vector3(3.5f, 0.5f, 4), new Vector3(4.5f, 0, 3), new ResourcesEnum.LootableItems { PotionType = ResourcesEnum.PotionType.MinorPotionHealing });
            GameHost.BuildSpawnItems(new Vector3(4.5f, 0.5f, 4), new Vector3(4.5f, 0, 3), new ResourcesEnum.LootableItems { OneHandWeaponType = ResourcesEnum.OneHandWeaponType.Torch });
            GameHost.Wait(0.5f);
            GameHost.ClickAt(new Vector3(3.5f, 0.5f, 4));
            ClickOn(WorldItem("MinorPotionHealing"));
            ClickHand(false, Button.Left);

            ClickHand(false, Button.Right);
            Assert.Equal(new[] { "PotionEmptyx1@LeftHand[2]" }, Inventory());
            Assert.Equal("PotionEmpty", Portrait.LeftHandItem?.resourcesItem.itemName);

            GameHost.ClickAt(new Vector3(4.5f, 0.5f, 4));
            ClickOn(WorldItem("Torch"));
            ClickHand(false, Button.Left);
            Assert.Equal(new[] { "Torchx1@LeftHand[2]" }, Inventory());
            Assert.Equal("Torch", Portrait.LeftHandItem.resourcesItem.itemName);
            Assert.Equal("PotionEmpty", DragHandler.ItemBeingDragged.name);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AScrollReadFromTheHandCastsItsHealingSpellAndIsUsedUp()
        {
            TestHost.Hurt(30);
            TestHost.Carry("ScrollOfHeal", 2);
            GameHost.PutInHand("ScrollOfHeal", true);

            ClickHand(true, Button.Right);

            Assert.Equal(Hero.attributes.maxHealth - 10, Hero.attributes.currentHealth);
            Assert.Equal(new[] { "ScrollOfHealx1@RightHand[7]" }, Inventory());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // Before the inventory was ever opened: a camp kit spawned by a button, clicked up from the floor into the left
        // hand and used there.
        [Fact]
        public void ACampKitClickedUpIntoAHandRightAfterANewGameIsUsedUpThere()
        {
            var button = new Vector3(3.5f, 0.5f, 4);
            GameHost.BuildSpawnItems(button, new Vector3(4.5f, 0, 3), new ResourcesEnum.LootableItems { RefinedType = ResourcesEnum.RefinedType.FireCamp });
            GameHost.Wait(0.5f);
            GameHost.ClickAt(button);
            ClickOn(WorldItem("FireCamp"));
            ClickHand(false, Button.Left);
            Assert.Equal("FireCamp", Portrait.LeftHandItem.resourcesItem.itemName);

            ClickHand(false, Button.Right);
            Assert.NotNull(UnityEngine.Object.FindAnyObjectByType<FireCamp>());
            Assert.Empty(Inventory());
            Assert.Null(Portrait.LeftHandItem);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheShovelDigsAHoleInTheSpotAheadThatIsRecordedAndDrawnOnTheWorldMap()
        {
            TestHost.Carry("Shovel");
            GameHost.PutInHand("Shovel", false);

            // Nothing to dig ahead: the player is told so.
            GameHost.PressKey(KeyCode.Alpha1);
            Assert.Contains("You can't dig here.", TestHost.Messages());
            Assert.Empty(DigManager.Instance.DictOfSpawnedDugHoles);

            Dig spot = GameHost.BuildDigSpot(Level, new Vector3(6, 0, 3), Dig.DigType.Dirt, false);
            GameHost.RunUntil(() => false, 3);
            GameHost.PressKey(KeyCode.Alpha1);
            Assert.True(PlayerMovement.Instance.IsTeamDigging);
            Assert.True(GameHost.RunUntil(() => !PlayerMovement.Instance.IsTeamDigging, 1000));
            GameHost.RunUntil(() => false, 10);

            DigManager.SpawnedDugHoles hole = Assert.Single(DigManager.Instance.DictOfSpawnedDugHoles.Values);
            Assert.Equal((Dig.DigType.Dirt, new Vector3(6, 0, 3)), (hole.digType, hole.dugHolePosition));
            Assert.NotNull(spot.GetComponentInChildren<TileVisibilityDigHole>());
            Assert.Equal(TileVisibility.TileType.DugHole, WorldMapManager.Instance.visitedTilesAttributes[new Vector3Int(6, 0, 3)].tileType);

            // Stepped onto, the hole shows on the open map (cell 2 of its row 1).
            WorldJobTests.Step(KeyCode.W);
            GameHost.PressKey(KeyCode.Tab);
            Assert.Equal("DugHole", WorldPartsJobTests.MapIcon(2, 1));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ASwordSwungFromTheHandKeepsTheHandsBusyForItsUseDelay()
        {
            TestHost.Carry("ShortSword");
            GameHost.PressKey(KeyCode.I);
            Click("BackPack", 0, Button.Right);
            GameHost.PressKey(KeyCode.I);
            GameObject busy = GameHost.Get<UnityEngine.UI.Image>(Portrait, "bothHandUsePanel").gameObject;

            ClickHand(true, Button.Right);

            Assert.True(busy.activeSelf);
            float swung = Time.time;
            Assert.True(GameHost.RunUntil(() => !busy.activeSelf, 300));
            Assert.InRange(Time.time - swung, 0.9f, 1.2f);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // ---- 3. throw, drop, pick up ----

        [Fact]
        public void AnIconClickedIntoTheWorldIsThrownOrDroppedOnTheFloorSavedAndPickedUpAgain()
        {
            TestHost.Carry("Stone");
            TestHost.Carry("WoodLog", 3);

            TakeFromBackpack("Stone");
            GameHost.ClickAt(new Vector3(3, 3, 20));
            LootRandomInstantiate stone = WorldItem("Stone");
            Assert.IsType<ThrowingWeapon>(stone.ResourceItemAssigned);
            // It flies ahead and comes down on the floor of the row's last tile.
            Assert.True(GameHost.RunUntil(() => stone.transform.position.y == 0, 600));
            LiesOn(stone, new Vector3(12, 0, 3), 1);

            TakeFromBackpack("WoodLog");
            GameHost.ClickAt(new Vector3(4.5f, 0, 3));
            LootRandomInstantiate wood = WorldItem("WoodLog");
            Assert.Equal(0, Vector3.Distance(new Vector3(4.5f, 0, 3), wood.transform.position), 3);
            Assert.Null(DragHandler.ItemBeingDragged);
            Assert.Empty(Hero.inventory);
            Assert.Equal(new[] { "Stonex1", "WoodLogx3" }, Dropped());

            // Saved with the game, the wood lies there again when the save is loaded.
            GameHost.PressKey(KeyCode.F5);
            GameHost.PressKey(KeyCode.F9);
            Assert.True(GameHost.WaitForLevel());
            wood = WorldItem("WoodLog");
            Assert.Equal(0, Vector3.Distance(new Vector3(4.5f, 0, 3), wood.transform.position), 3);

            ClickOn(wood);
            Assert.Equal("WoodLog", DragHandler.ItemBeingDragged.name);
            Assert.Null(WorldItem("WoodLog"));
            Assert.Equal(new[] { "Stonex1" }, Dropped());
            GameHost.PressKey(KeyCode.I);
            Click("BackPack", 5);
            Assert.Equal(new[] { "WoodLogx3@BackPack[5]" }, Inventory());
            GameHost.PressKey(KeyCode.I);

            // The stone lies where it fell; the party walks within reach and picks it up.
            LiesOn(WorldItem("Stone"), new Vector3(12, 0, 3), 1);
            WorldJobTests.Step(KeyCode.W);
            WorldJobTests.Step(KeyCode.W);
            ClickOn(WorldItem("Stone"));
            Assert.Equal("Stone", DragHandler.ItemBeingDragged.name);
            Assert.Null(WorldItem("Stone"));
            Assert.Empty(Dropped());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AStoneThrownFromTheHandLandsAndOneThrownOffTheMapComesBackToTheSpawnPointWhereItIsPickedUp()
        {
            TestHost.Carry("Stone", 2);
            GameHost.PutInHand("Stone", true);

            // Thrown from the hand's hotkey down the row, the stone meets the cells' wall and falls on the last tile.
            GameHost.PressKey(KeyCode.Alpha2);
            LootRandomInstantiate first = WorldItem("Stone");
            Assert.True(GameHost.RunUntil(() => first.transform.position.y == 0, 600));
            LiesOn(first, new Vector3(12, 0, 3), 1.5f);

            // A tile ahead, turned to where no floor is, the second falls off the map: it is put back at the spawn point.
            WorldJobTests.Step(KeyCode.W);
            WorldJobTests.Step(KeyCode.E);
            GameHost.RunUntil(() => false, 62);
            GameHost.PressKey(KeyCode.Alpha2);
            LootRandomInstantiate stone = UnityEngine.Object.FindObjectsByType<LootRandomInstantiate>(FindObjectsSortMode.None).First(d => d.name == "Stone" && d != first);
            Assert.True(GameHost.RunUntil(() => stone.transform.position.y == 0, 1200));
            LiesOn(stone, Stand, 0.5f);

            // Turned to it, the player clicks it up.
            WorldJobTests.Step(KeyCode.E);
            ClickOn(stone);
            Assert.Equal("Stone", DragHandler.ItemBeingDragged.name);
            Assert.True(stone == null);
            Assert.Equal(new[] { "Stonex1" }, Dropped());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AQuestItemOnTheCursorCannotBeThrown()
        {
            LootSpawn.SpawnItem(new ResourcesEnum.LootableItems { questType = ResourcesEnum.QuestType.ChaliceBronze }, new Vector3(4.5f, 0.5f, 3), out _);
            LootRandomInstantiate chalice = WorldItem("ChaliceBronze");
            ClickOn(chalice);
            Assert.Equal("ChaliceBronze", DragHandler.ItemBeingDragged.name);

            GameHost.ClickAt(new Vector3(3, 3, 20));

            Assert.Equal("ChaliceBronze", DragHandler.ItemBeingDragged.name);
            Assert.Null(WorldItem("ChaliceBronze"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // ---- 4. bank and hideouts ----

        [Fact]
        public void AHideoutDoorTakesThePartyInAndItsBankKeepsAndGivesBackAnItem()
        {
            TestHost.Carry("ShortSword");
            BankHideout door = GameHost.BuildHideoutDoor(Level, new Vector3(4.5f, 0, 3), "HideoutPrisonCells01", new Vector3(6, 0, 3), Stand);
            GameHost.RunUntil(() => false, 3);

            GameHost.ClickAt(door.transform.position);
            Assert.True(GameHost.RunUntil(() => HideoutManager.Instance.ReturnIfHideoutAlreadyActivated("HideoutPrisonCells01"), 2000));
            Assert.Equal(new Vector3(6, 0, 3), PlayerMovement.Instance.transform.position);

            TakeFromBackpack("ShortSword");
            GameHost.PressKey(KeyCode.B);
            Transform bank = UIMainWindow.instance.bank.transform.Cast<Transform>().First(t => t.name == "BankSlots");
            Assert.Equal(BankManager.instance.MaxBankSlots, bank.childCount);
            ClickSlot(bank.GetChild(2));
            Assert.Equal(("ShortSword", 2), (BankManager.instance.bankItems.Single().resourcesItem.itemName, BankManager.instance.bankItems.Single().slotIndex));
            Assert.Equal("ShortSword", bank.GetChild(2).GetComponentInChildren<DragHandler>().name);
            // Hovered, its icon in the bank shows its card.
            GameHost.MoveMouseTo((RectTransform)bank.GetChild(2).GetComponentInChildren<DragHandler>().transform);
            GameHost.RunUntil(() => false, 3);
            Assert.Equal(new[] { "Short sword|A short blade for quick strikes.|Damage: 2-5|Cooldown: 1s|Durability: 50/50|Weight: 3kg" }, Cards());
            GameHost.MoveMouseAway();

            ClickSlot(bank.GetChild(2));
            Assert.Empty(BankManager.instance.bankItems);
            GameHost.PressKey(KeyCode.B);
            GameHost.PressKey(KeyCode.I);
            Click("BackPack", 6);
            Assert.Equal(new[] { "ShortSwordx1@BackPack[6]" }, Inventory());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void BeforeAnyHideoutIsFoundTheBankShowsNoSlot()
        {
            GameHost.PressKey(KeyCode.B);

            Assert.True(UIMainWindow.instance.bank.activeSelf);
            Assert.Equal(0, UIMainWindow.instance.bank.transform.Cast<Transform>().First(t => t.name == "BankSlots").childCount);
            Assert.True(UIMainWindow.instance.bank.transform.Cast<Transform>().First(t => t.name == "NoHideoutFound").gameObject.activeSelf);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // ---- 5. loot, chests, lock-picking ----

        [Fact]
        public void ALockedChestOpensWithTheKeyOnTheCursorAndItsLootIsSpawnedRecordedAndTaken()
        {
            ChestBox chest = GameHost.BuildChest(Level, new Vector3(5, 0, 3), Stand, "PrisonChest", ResourcesEnum.KeyType.IronKey);
            TestHost.Carry("IronKey");
            GameHost.RunUntil(() => false, 3);
            TakeFromBackpack("IronKey");

            GameHost.ClickAt(chest.transform.position);
            GameHost.RunUntil(() => false, 60);

            Assert.False(chest.isLocked);
            Assert.Null(DragHandler.ItemBeingDragged);
            string id = chest.GetComponent<GUIDGenerator>()._id;
            Assert.True(LockedItemManager.Instance.ReturnLockedItemStatus(id, out bool locked, out bool lootSpawned));
            Assert.Equal((false, true), (locked, lootSpawned));
            Assert.Equal(new[] { "BoneShardx2", "MinorPotionHealingx1" }, Dropped());

            // A movement key brings the camera back from the chest view, and the player clicks the loot (the chest lays it
            // at random places, so the potion may lie before the bone).
            WorldJobTests.Step(KeyCode.S);
            ClickOn(WorldItem("BoneShard"));
            string taken = DragHandler.ItemBeingDragged.name;
            Assert.Equal(new[] { "BoneShardx2", "MinorPotionHealingx1" }.Where(d => !d.StartsWith(taken + "x")), Dropped());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ALockedChestWithoutKeyOrThiefShakesAndStaysLocked()
        {
            ChestBox chest = GameHost.BuildChest(Level, new Vector3(5, 0, 3), Stand, "PrisonChest", ResourcesEnum.KeyType.IronKey);
            GameHost.RunUntil(() => false, 3);

            GameHost.ClickAt(chest.transform.position);
            GameHost.RunUntil(() => false, 60);

            Assert.True(chest.isLocked);
            Assert.Empty(Dropped());
            Assert.Null(WorldItem("BoneShard"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AThiefWhoFailsTheLockWaitsForHisNextLevelBeforeTryingAgain()
        {
            ChestBox chest = GameHost.BuildChest(Level, new Vector3(5, 0, 3), Stand, "PrisonChest", ResourcesEnum.KeyType.IronKey);
            // Vesk, a thief of level 1, joins the party.
            PlayerManager.Player thief = PartyJobTests.Recruit("Vesk");
            GameHost.RunUntil(() => false, 3);
            string id = chest.GetComponent<GUIDGenerator>()._id;

            // The roll of 8 + level % fails (seeded: a roll above 10).
            UnityEngine.Random.InitState(1);
            GameHost.ClickAt(chest.transform.position);
            GameHost.RunUntil(() => false, 60);
            Assert.True(chest.isLocked);
            Assert.Equal(1, LockedItemManager.Instance.DictOfLockedItems[id].playersIdLevelFailure[thief._Id]);

            // At the same level he must wait, whatever the roll, and says so.
            UnityEngine.Random.InitState(14);
            GameHost.ClickAt(chest.transform.position);
            GameHost.RunUntil(() => false, 60);
            Assert.True(chest.isLocked);
            Assert.Equal("I need more practice before I try that lock again.", TestHost.Find<PixelCrushers.DialogueSystem.StandardBarkUI>().barkText.text);

            // The developer console's XP, shared by the party, takes him to level 2.
            TestHost.Console("XPAdd " + 2 * (thief.attributes.nextXPLevel - thief.attributes.currentXp));
            GameHost.PressKey(KeyCode.Quote);
            Assert.Equal(2, thief.attributes.currentLevel);
            UnityEngine.Random.InitState(14);
            GameHost.ClickAt(chest.transform.position);
            GameHost.RunUntil(() => false, 60);
            Assert.False(chest.isLocked);
            Assert.Equal(new[] { "BoneShardx2", "MinorPotionHealingx1" }, Dropped());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ADyingCreatureDropsItsSureLootAndALootGeneratorSpawnsItsTableOnAFreeTile()
        {
            // A spider whose prefab lists a sure drop, on the tile ahead of the party, killed by the sword in the hand.
            GameObject spiderPrefab = GameHost.CreaturePrefab("Spider");
            spiderPrefab.GetComponent<CreatureLoot>().creatureSpawnItems.Add(new CreatureLoot.CreatureSpawnItem { itemToSpawn = Raw(ResourcesEnum.RawType.BoneShard, 3), percentDropSuccess = 1 });
            CreatureHP spider = CombatJobTests.Spider(new Vector3(6, 0, 3), spiderPrefab);
            TestHost.Carry("Sword");
            GameHost.PutInHand("Sword", true);
            // The spider bites back: rolls that let Maelis outlast it.
            UnityEngine.Random.InitState(1);
            for (int i = 0; i < 90 && !spider.IsDead; i++) CombatJobTests.Swing();
            Vector3 died = spider.transform.position;
            Assert.True(GameHost.RunUntil(() => WorldItem("BoneShard") != null, 600));
            Assert.Equal(new[] { "BoneShardx3" }, Dropped());
            // It lies on the floor where the spider died, and a click takes it.
            LiesOn(WorldItem("BoneShard"), died, 0.5f);
            ClickOn(WorldItem("BoneShard"));
            Assert.Equal("BoneShard", DragHandler.ItemBeingDragged.name);
            Assert.Empty(Dropped());

            // The table's flower (probability 1) on the only tile not next to the party.
            LootGenerator generator = GameHost.BuildLootGenerator(Level, new Vector3(7.5f, 0, 3), new Vector3(6, 2, 3), "PrisonCellsGenerator");
            GameHost.RunUntil(() => false, 30);
            LootGenerator.GeneratedLootProperties flower = Assert.Single(generator.generatedLootProperties);
            Assert.Equal(("FlowerRed", new Vector3(9, 0, 3)), (flower.itemName, flower.itemPosition));
            Assert.InRange(flower.itemStackValue, 1, 2);
            Assert.NotNull(WorldItem("FlowerRed"));
            Assert.Same(generator.generatedLootProperties, LootManager.Instance.dictOfGeneratedLoot[generator.GetComponent<GUIDGenerator>()._id]);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A quick save and its load, then the level's loot generator built again with the GUID it had, as its scene holds it.
        static LootGenerator ReloadedLootGenerator(string id)
        {
            GameHost.PressKey(KeyCode.F5);
            GameHost.PressKey(KeyCode.F9);
            Assert.True(GameHost.WaitForLevel());

            LootGenerator generator = GameHost.BuildLootGenerator(Level, new Vector3(7.5f, 0, 3), new Vector3(6, 2, 3), "PrisonCellsGenerator");
            generator.GetComponent<GUIDGenerator>()._id = id;
            GameHost.RunUntil(() => false, 30);
            return generator;
        }

        // The level's loot generator (its GUID kept, as its scene holds it) built again after the quick save is loaded: the
        // saved flower still lying there takes its whole budget, and no second flower spawns.
        [Fact]
        public void AfterAReloadALootGeneratorWhoseLootStillLiesSpawnsNoMore()
        {
            LootGenerator generator = GameHost.BuildLootGenerator(Level, new Vector3(7.5f, 0, 3), new Vector3(6, 2, 3), "PrisonCellsGenerator");
            GameHost.RunUntil(() => false, 30);
            string id = generator.GetComponent<GUIDGenerator>()._id;
            generator = ReloadedLootGenerator(id);
            Assert.Single(generator.generatedLootProperties);
            Assert.Single(UnityEngine.Object.FindObjectsByType<LootRandomInstantiate>(FindObjectsSortMode.None), d => d.name == "FlowerRed");
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The level's loot generator built again after the quick save is loaded (its GUID kept), its flower taken before the
        // save: the flower waiting for its respawn delay keeps its slot, and no new flower spawns.
        [Fact]
        public void ALootGeneratorsTakenFlowerIsNotBackOnAReloadBeforeItsRespawnDelay()
        {
            LootGenerator generator = GameHost.BuildLootGenerator(Level, new Vector3(7.5f, 0, 3), new Vector3(6, 2, 3), "PrisonCellsGenerator");
            GameHost.RunUntil(() => false, 30);
            string id = generator.GetComponent<GUIDGenerator>()._id;
            WorldJobTests.Step(KeyCode.W);
            ClickOn(WorldItem("FlowerRed"));
            Assert.Equal("FlowerRed", DragHandler.ItemBeingDragged.name);
            WorldJobTests.Step(KeyCode.S);
            generator = ReloadedLootGenerator(id);
            Assert.Single(generator.generatedLootProperties);
            Assert.Null(WorldItem("FlowerRed"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // ---- 6. harvesting and digging (digging: the shovel above) ----

        [Fact]
        public void AFlowerIsPickedWithAClickAndARockBreaksIntoIronUnderThePickAxe()
        {
            HarvestingProgress flower = GameHost.BuildHarvestNode(Level, new Vector3(4, 0.5f, 4), ResourcesEnum.CraftingToolRequirement.Alchemist, ResourcesEnum.RawType.FlowerRed, 3);
            GameHost.RunUntil(() => false, 3);
            GameHost.ClickAt(flower.transform.position);
            Assert.Equal("FlowerRed", DragHandler.ItemBeingDragged.name);
            Assert.Equal(1, HarvestingManager.Instance.ReturnEntryInDict(flower.harvestingStatus.Id).CurrentStepForVisualAsset);
            GameHost.PressKey(KeyCode.I);
            Click("BackPack", 5);

            TestHost.Carry("PickAxe");
            GameHost.RunUntil(() => false, 3);
            Click("BackPack", 0, Button.Right);
            GameHost.PressKey(KeyCode.I);
            HarvestingProgress rock = GameHost.BuildHarvestNode(Level, new Vector3(5, 0.5f, 3), ResourcesEnum.CraftingToolRequirement.Blacksmith, ResourcesEnum.RawType.FragmentIronSmall, 3);
            GameHost.RunUntil(() => false, 3);
            float durability = Hero.inventory.Single(x => x.resourcesItem.itemName == "PickAxe").resourcesItem.currentDurability;
            GameObject busy = GameHost.Get<UnityEngine.UI.Image>(Portrait, "bothHandUsePanel").gameObject;
            for (int hit = 0; hit < 3; hit++)
            {
                GameHost.PressKey(KeyCode.Alpha2);
                GameHost.RunUntil(() => !busy.activeSelf, 300);
            }

            Assert.True(rock.harvestingStatus.IsDestroyed);
            Assert.False(rock.GetComponent<BoxCollider>().enabled);
            Assert.Contains("FragmentIronSmallx2@BackPack[0]", Inventory());
            Assert.Contains("A new item has been added to your inventory!", TestHost.Messages());
            Assert.True(Hero.inventory.Single(x => x.resourcesItem.itemName == "PickAxe").resourcesItem.currentDurability < durability);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // ---- 7. altars and item exchange ----

        // The item dropped from the cursor on the altar's top, which feels it enter.
        static void Offer(Altar altar, string item, float z)
        {
            TakeFromBackpack(item);
            GameHost.ClickAt(new Vector3(altar.transform.position.x, 1, z));
            GameHost.RunUntil(() => false, 3);
        }

        [Fact]
        public void AnAltarFiresForItsOfferingButNotForAnotherItem()
        {
            Altar altar = GameHost.BuildAltar(Level, new Vector3(5, 0.5f, 3), new[] { Raw(ResourcesEnum.RawType.WoodLog, 2) });
            TestHost.Carry("BoneShard");
            TestHost.Carry("WoodLog");
            GameHost.RunUntil(() => false, 3);

            Offer(altar, "BoneShard", 2.8f);
            Assert.False(altar.IsSetCompleted);

            // One log of the two is not the offering; the second completes it.
            Offer(altar, "WoodLog", 3f);
            Assert.False(altar.IsSetCompleted);
            TestHost.Carry("WoodLog");
            Offer(altar, "WoodLog", 3.2f);
            Assert.True(altar.IsSetCompleted);
            Assert.Equal(GameplayTrigger.TriggerStateCurrent.Off, altar.currentTriggerState);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AnExchangeAltarTradesOnlyOnceEveryItemOfItsRecipeLiesOnIt()
        {
            Altar altar = GameHost.BuildAltar(Level, new Vector3(5, 0.5f, 3), new[] { Raw(ResourcesEnum.RawType.BoneShard, 2), Raw(ResourcesEnum.RawType.Feather) },
                "Trade", new ResourcesEnum.LootableItems { PotionType = ResourcesEnum.PotionType.MinorPotionHealing });
            TestHost.Carry("BoneShard", 2);
            TestHost.Carry("Feather");
            GameHost.RunUntil(() => false, 3);

            Offer(altar, "BoneShard", 2.8f);
            GameHost.RunUntil(() => false, 120);
            Assert.NotNull(WorldItem("BoneShard"));
            Assert.Null(WorldItem("MinorPotionHealing"));

            Offer(altar, "Feather", 3.2f);
            Assert.True(altar.GetComponent<ExchangeItems>().IsExchangingItems);
            Assert.True(GameHost.RunUntil(() => !altar.GetComponent<ExchangeItems>().IsExchangingItems, 600));
            GameHost.RunUntil(() => false, 60);
            Assert.Null(WorldItem("BoneShard"));
            Assert.Null(WorldItem("Feather"));
            Assert.Equal(new[] { "MinorPotionHealingx1" }, Dropped());
            // The reward lies on the altar's top, and a click takes it.
            LiesOn(WorldItem("MinorPotionHealing"), altar.transform.position + new Vector3(0, 0.5f, 0), 0.5f);
            ClickOn(WorldItem("MinorPotionHealing"));
            Assert.Equal("MinorPotionHealing", DragHandler.ItemBeingDragged.name);
            Assert.Empty(Dropped());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // Wooden arrows hovered in the backpack while arrows of the same damage are in the hand: their damage is compared
        // with the arrows', and no difference is shown.
        [Fact]
        public void HoveringWoodenArrowsWithArrowsOfTheSameDamageInHandShowsNoDamageDifference()
        {
            TestHost.Carry("Arrow", 5);
            GameHost.PutInHand("Arrow", true);
            TestHost.Carry("WoodenArrow", 3);
            GameHost.PressKey(KeyCode.I);

            GameHost.MoveMouseTo((RectTransform)Slots("BackPack").GetChild(0).GetComponentInChildren<DragHandler>().transform);
            GameHost.RunUntil(() => false, 3);

            Assert.Equal(new[] { "Wooden arrow|Missing Description|Damage: 2-4|Weight: 0.1kg", "(equipped) Arrow|Missing Description|Damage: 2-4|Weight: 0.1kg" }, Cards());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // In the hideout's bank, the stack of wood put in its third cell, its only item: a second shift-click takes one
        // more unit.
        [Fact]
        public void EachShiftClickOnTheBanksStackTakesOneMoreUnit()
        {
            TestHost.Carry("WoodLog", 3);
            BankHideout door = GameHost.BuildHideoutDoor(Level, new Vector3(4.5f, 0, 3), "HideoutPrisonCells01", new Vector3(6, 0, 3), Stand);
            GameHost.RunUntil(() => false, 3);
            GameHost.ClickAt(door.transform.position);
            Assert.True(GameHost.RunUntil(() => HideoutManager.Instance.ReturnIfHideoutAlreadyActivated("HideoutPrisonCells01"), 2000));
            TakeFromBackpack("WoodLog");
            GameHost.PressKey(KeyCode.B);
            Transform bank = UIMainWindow.instance.bank.transform.Cast<Transform>().First(t => t.name == "BankSlots");
            ClickSlot(bank.GetChild(2));

            // Each click with shift held (the frames after a click let the keys go).
            for (int click = 0; click < 2; click++)
            {
                PlayerLoop.SetKey(KeyCode.LeftShift, true);
                PlayerLoop.RunFrame();
                ClickSlot(bank.GetChild(2));
            }

            Assert.Equal("2", DragHandler.ItemBeingDragged.GetComponentInChildren<TextMeshProUGUI>().text);
            Assert.Equal(1, BankManager.instance.bankItems.Single().resourcesItem.currentStackable);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // Twenty logs on the cursor dropped on the portrait of their member, who carries three more and has free cells: the
        // three become twenty and the three over stay on the cursor.
        [Fact]
        public void AStackDroppedOnThePortraitFillsTheMembersStackAndKeepsTheRestOnTheCursor()
        {
            TestHost.Carry("WoodLog", 20);
            TestHost.Carry("WoodLog", 3);
            TakeFromBackpack("WoodLog");

            GameHost.PointerClick(UICharacterInGamePosition.Instance.charactersPlayerOrder[0].uICharacterInGame.gameObject);
            GameHost.RunUntil(() => false, 3);

            Assert.Equal(new[] { "WoodLogx20@BackPack[1]" }, Inventory());
            Assert.Equal("3", DragHandler.ItemBeingDragged.GetComponentInChildren<TextMeshProUGUI>().text);
            Assert.Empty(PlayerLoop.Exceptions);
        }
}
}
