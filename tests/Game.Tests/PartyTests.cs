/*
 * Exercises the party manager on a creation scene built by hand instead of loaded. CreationScene
 * resets the shared singletons, builds each catalogue manager and creation-screen component with
 * its serialized fields set, and runs one frame so their startup code runs. CreateOnScreen then
 * makes the player's picks on those screen components and calls CreateCharacter, so every test
 * must call CreationScene first. The tests then check how the created party behaves: its kit, team
 * slots and front rows, skill points, lookups and selection, a protobuf round trip of the party,
 * and inventory snapshots.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ProtoBuf;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The party (PlayerManager): the character made on the creation screen, the team and its slots,
    /// skill points, lookups, selection, and the party written to and read from the save file.
    /// </summary>
    public class PartyTests
    {
        /// <summary>
        /// Kept in the same order as the Ranger's minAbilitiesReqs {5, 6, 4, 3, 2}, so the first
        /// test can compare stat values position by position against that list.
        /// </summary>
        static readonly string[] Abilities = { "Strength", "Dexterity", "Constitution", "Wisdom", "Luck" };

        /// <summary>
        /// The creation-screen components that CreationScene stores and CreateOnScreen drives; they
        /// stay null until CreationScene has run.
        /// </summary>
        UICharacterPointsManager points;
        TMP_InputField nameField;
        UICharacterTraitManager traitScreen;

        /// <summary>A component on an inactive object, its fields set, then switched on as a scene loads it.</summary>
        static T Build<T>(Action<T> setup = null) where T : Component
        {
            // The object starts inactive, so AddComponent does not run Awake or OnEnable yet;
            // setup can therefore assign fields that those callbacks read.
            GameObject go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            T component = go.AddComponent<T>();
            setup?.Invoke(component);
            // Activating the object now runs Awake and OnEnable with the fields already in place,
            // while Start waits for the next PlayerLoop.RunFrame.
            go.SetActive(true);
            return component;
        }

        static T Asset<T>(Action<T> setup) where T : ScriptableObject
        {
            T asset = ScriptableObject.CreateInstance<T>();
            // Unlike Build, setup is called without a null check, so every caller passes one.
            setup(asset);
            return asset;
        }

        static T Ui<T>() where T : Component
        {
            // Added to an active object straight away: used only for plain widgets that need no
            // fields set before Awake.
            return new GameObject(typeof(T).Name).AddComponent<T>();
        }

        static Skills Skill(string name, int cost, int maxLevel)
        {
            // Each skill has one cost entry, tied to the Ranger class, and no bonuses. Archery is
            // built with cost 1 and max level 5, Lore with cost 2 and max level 3, and the
            // skill-point test depends on those numbers.
            return new Skills { skillName = name, skillClass = "Ranger", maxLevel = maxLevel, skillCost = new[] { cost }, skillCostClass = new[] { "Ranger" }, bonusTypes = new string[0], bonuses = new float[0] };
        }

        /// <summary>
        /// The managers and the creation screen the character-creation path goes through: one
        /// class (Ranger), two skills, two spells, two traits and one starting item.
        /// </summary>
        void CreationScene()
        {
            // Clears the singletons and statics left by an earlier test, so every manager built
            // below is the only instance of its kind.
            TestHost.Reset();
            // Set before any manager starts, so the class screen and skill setup read Ranger.
            SkillsManager.CurrentSelectedProfession = "Ranger";
            // Brave adds 2 to the trait counter; Cyclops is an affliction worth -2 and carries the
            // OneEyed character trait, which the save test checks again after loading through
            // HasTraitOneEye.
            string traits = "[{\"traitName\":\"Brave\",\"traitCntModifier\":2,\"characterTrait\":\"None\"},"
                + "{\"traitName\":\"Cyclops\",\"isAffliction\":true,\"traitCntModifier\":-2,\"characterTrait\":\"OneEyed\"}]";
            // The trait list goes in as a text asset under the "Traits" category, where the tests
            // later find Brave and Cyclops by name through TraitsManager.
            Build<AssetsManager>(x => x.myTextAssets.Add(new AssetsManager.TextAssets { category = "Traits", textAsset = new TextAsset(traits) }));
            // The Ranger's minAbilitiesReqs are the starting stats. Its start kit is 3 torches, 2
            // points in Archery, the PowerRune0 rune and the Heal spell. skillPointsBonus 2 every
            // 2 levels is what lifts the available points from 2 to 4 at level 2 in the
            // skill-point test.
            Build<ClassesManager>(x => x.myClassesSO.Add(Asset<ClassesSO>(so => so.myItem = new Classes
            {
                className = "Ranger", characterClass = Classes.Class.Ranger, isAvailable = true,
                hpPerLevel = 5, mpPerLevel = 2, baseHPModifier = 3, baseMPModifier = 1,
                abilities = Abilities, minAbilitiesReqs = new[] { 5, 6, 4, 3, 2 },
                abilityBonuses = new int[0], abilitiesEveryLevels = new int[0],
                resistances = new string[0], resistanceBonuses = new int[0], resistancesEveryLevels = new int[0],
                immunities = new string[0], immunitiesBonuses = new int[0], uniqueClassDesc = new string[0], uniqueClassBonuses = new int[0],
                startingGear = new[] { "Torch" }, gearAmount = new[] { 3 }, maxAbilityPointsStart = 10,
                skillPointsBonus = 2, skillPointsEveryLevels = 2,
                startingSkills = new[] { "Archery" }, skillsPointsAtStart = new[] { 2 },
                startingRunes = new[] { "PowerRune0" }, startingSpells = new[] { "Heal" },
            })));
            Build<SkillsManager>(x => x.mySkillsSO.AddRange(new[] { Skill("Archery", 1, 5), Skill("Lore", 2, 3) }.Select(s => Asset<SkillsSO>(so => so.myItem = s))));
            // Heal is in the class's startingSpells, so it is learnt; Fireball exists only so the
            // learnt-spell dictionary has an entry that stays false.
            Build<SpellsManager>(x => x.mySpellsSO.AddRange(new[] { "Heal", "Fireball" }.Select(n => Asset<SpellsSO>(so => so.myItem = new Spells { spellName = n, skillsReq = new string[0], skillsReqLevel = new int[0] }))));
            Build<TraitsManager>();
            Build<InventoryManager>();
            Build<PlayerManager>();

            // The class-selection screen, linked into the points manager below through its
            // uICharacterSelectProfession field.
            UICharacterSelectProfession profession = Build<UICharacterSelectProfession>(x =>
            {
                GameHost.Set(x, "previous", Ui<Button>());
                GameHost.Set(x, "next", Ui<Button>());
                GameHost.Set(x, "text", Ui<TextMeshProUGUI>());
                GameHost.Set(x, "professionGroupName", new GameObject("Desc"));
            });
            nameField = Ui<TMP_InputField>();
            points = Build<UICharacterPointsManager>(x =>
            {
                // These text fields are filled one by one by name through GameHost.Set, each with
                // its own fresh widget.
                foreach (string field in new[] { "textPoints", "hpText", "mpText", "weightText" })
                {
                    GameHost.Set(x, field, Ui<TextMeshProUGUI>());
                }
                GameHost.Set(x, "resistances", new[] { Ui<TextMeshProUGUI>() });
                GameHost.Set(x, "randomStatsButton", Ui<Button>());
                GameHost.Set(x, "uICharacterSelectProfession", profession);
                // The name input is shared with the test, which types the character's name into it
                // in CreateOnScreen.
                GameHost.Set(x, "characterNameText", nameField);
            });
            traitScreen = Build<UICharacterTraitManager>(x =>
            {
                GameHost.Set(x, "addTraitButton", Ui<Button>());
                GameHost.Set(x, "randomTraitButton", Ui<Button>());
                GameHost.Set(x, "counterTrait", Ui<TextMeshProUGUI>());
            });
            // One frame runs Start on everything built so far. ResourceManager is built only after
            // this frame, so its own Start does not replace the item catalogue set on it.
            PlayerLoop.RunFrame();

            // The item catalogue as ResourceManager's database build leaves it (made after the first
            // frame so its own Start does not rebuild it from the empty inspector database).
            Build<ResourceManager>().DictOfResourcesItemRef[typeof(Raw)] = new List<ResourcesItem>
            {
                new Raw { itemName = "Torch", stackable = true, maxStackable = 10, weight = 0.5f },
            };
        }

        /// <summary>The player's picks on the creation screen, then its Start Game.</summary>
        PlayerManager.Player CreateOnScreen(string name)
        {
            // Spends points on Strength; the created character ends with Strength 6 against the
            // class minimum of 5.
            points.UpdateRemainingPoints(ResourcesEnum.AbilityType.Strength, false, 6);
            nameField.text = name;
            // Brave is taken from TraitsManager by name, so the trait list must already be loaded
            // by the first frame.
            traitScreen.UpdateSelectedTraits(true, TraitsManager.instance.ReturnTraitFromName("Brave"), null);
            // The appearance goes into the manager's temporary customization, and CreateCharacter
            // copies it onto the new character.
            PlayerManager.Instance.CharacterCustoTmp[PlayerManager.PlayerBodyType.Hair] = new PlayerManager.Customization { itemName = "HairLong", color = new SerializableVector3(new Vector3(0.1f, 0.2f, 0.3f)) };
            PlayerManager.Instance.IsCharacterMale = true;
            PlayerManager.Instance.CreateCharacter(true);
            // The new character is appended to charactersInfo, so the last entry is the one just
            // created.
            return PlayerManager.Instance.charactersInfo.Last();
        }

        [Fact]
        public void CreateCharacter_FromCreationScreen_JoinsTeamWithClassKit()
        {
            CreationScene();
            CreateOnScreen("Aria");

            PlayerManager manager = PlayerManager.Instance;
            // Assert.Single also proves that creating the character added exactly one team member,
            // and that member becomes the selected character.
            PlayerManager.Player aria = Assert.Single(manager.ReturnAllCharacterInTeam());
            Assert.Same(aria, manager.ReturnCurrentSelectedCharacter());
            Assert.Equal(("Aria", Classes.Class.Ranger, true, true), (aria.attributes.name, aria.attributes.playerClass, aria.attributes.isCharacterPlayer, aria.attributes.isCharacterMale));
            // Strength is 6 and the other abilities sit at the Ranger minimums of 6, 4, 3 and 2.
            Assert.Equal(new[] { 6, 6, 4, 3, 2 }, Abilities.Select(aria.attributes.ReturnStatValue));
            Assert.Equal(2, aria.attributes.availableSkillPoints);
            // Archery starts at the class's 2 points and Lore at 0, yet the SkillsManager entry
            // for Archery stays at 0: the character holds its own copies of the skills, not the
            // catalogue objects.
            Assert.Equal(new[] { ("Archery", 2), ("Lore", 0) }, aria.playerSkills.Select(x => (x.skillName, x.currentLevel)));
            Assert.Equal(0, SkillsManager.instance.ReturnSelectedSkillReference("Archery").currentLevel);
            Assert.True(aria.dictOfLearntSpells["Heal"]);
            Assert.False(aria.dictOfLearntSpells["Fireball"]);
            Assert.Equal("Brave", Assert.Single(aria.playerTraits).traitName);
            Assert.Equal("HairLong", aria.characterCustomization[PlayerManager.PlayerBodyType.Hair].itemName);
            InventoryManager.Item torch = Assert.Single(aria.inventory);
            // The 3 torches from gearAmount form one stack, since Torch is stackable up to 10, and
            // it sits in slot 0 of the backpack.
            Assert.Equal(("Torch", 3, 0, InventoryManager.InventorySection.BackPack), (torch.resourcesItem.itemName, torch.resourcesItem.currentStackable, torch.slotIndex, torch.inventorySection));
            Assert.True(manager.ReturnIfPlayerLearntRuneSpell("PowerRune0"));
            Assert.False(manager.ReturnIfPlayerLearntRuneSpell("PowerRune1"));
            // A Ranger with hpPerLevel 5 and baseHPModifier 3 must end with positive max health,
            // and it starts at full health.
            Assert.True(aria.attributes.maxHealth > 0 && aria.attributes.currentHealth == aria.attributes.maxHealth);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void Party_WrittenWithSaveGameCalls_ReadsBackEqual()
        {
            CreationScene();
            PlayerManager.Player aria = CreateOnScreen("Aria");
            PlayerManager manager = PlayerManager.Instance;
            // A second character, so the round trip covers a list of two players and their order.
            manager.CreateRandomCharacter("Bran", true, true);
            // Added after creation, so a trait with a non-None characterTrait is among those
            // saved.
            aria.playerTraits.Add(TraitsManager.instance.ReturnTraitFromName("Cyclops"));
            Build<SaveGameManager>();

            // Keeps the list object that is written, so the loop below can compare against it
            // after charactersInfo is replaced by the loaded list.
            List<PlayerManager.Player> saved = manager.charactersInfo;
            string path = PathsList.ReturnSaveGameFolder() + "party.sav";
            using (FileStream fileStream = new FileStream(path, FileMode.Create))
            {
                // The two messages are written one after the other with a fixed 32-bit length
                // prefix, and they must be read back in the same order and with the same prefix
                // style.
                Serializer.SerializeWithLengthPrefix(fileStream, manager.charactersInfo, PrefixStyle.Fixed32);
                Serializer.SerializeWithLengthPrefix(fileStream, manager.dictOfFoundSpellRunes, PrefixStyle.Fixed32);
            }
            // Wiping the party first means everything checked below can only come from the file.
            manager.ResetPlayer(false, false, false);
            using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                manager.charactersInfo = Serializer.DeserializeWithLengthPrefix<List<PlayerManager.Player>>(fileStream, PrefixStyle.Fixed32);
                manager.dictOfFoundSpellRunes = Serializer.DeserializeWithLengthPrefix<Dictionary<string, bool>>(fileStream, PrefixStyle.Fixed32);
            }

            Assert.Equal(2, manager.charactersInfo.Count);
            for (int i = 0; i < saved.Count; i++)
            {
                PlayerManager.Player a = saved[i], b = manager.charactersInfo[i];
                Assert.Equal(a._Id, b._Id);
                // Attributes are compared through their JSON form, which checks every serialized
                // field without asserting each one.
                Assert.Equal(Newtonsoft.Json.JsonConvert.SerializeObject(a.attributes), Newtonsoft.Json.JsonConvert.SerializeObject(b.attributes));
                Assert.Equal(a.inventory.Select(x => (x.resourcesItem.GetType(), x.resourcesItem.itemName, x.resourcesItem.currentStackable, x.slotIndex, x.inventorySection)),
                    b.inventory.Select(x => (x.resourcesItem.GetType(), x.resourcesItem.itemName, x.resourcesItem.currentStackable, x.slotIndex, x.inventorySection)));
                Assert.Equal(a.playerSkills.Select(x => (x.skillName, x.currentLevel)), b.playerSkills.Select(x => (x.skillName, x.currentLevel)));
                Assert.Equal(a.playerSpells.Select(x => x.spellName), b.playerSpells.Select(x => x.spellName));
                Assert.Equal(a.dictOfLearntSpells, b.dictOfLearntSpells);
                Assert.Equal(a.playerTraits.Select(x => (x.traitName, x.characterTrait)), b.playerTraits.Select(x => (x.traitName, x.characterTrait)));
                // Colours are compared as Vector3 values, so the SerializableVector3 wrapper must
                // rebuild the same components.
                Assert.Equal(a.characterCustomization.Select(x => (x.Key, x.Value.itemName, x.Value.color.ToVector3())),
                    b.characterCustomization.Select(x => (x.Key, x.Value.itemName, x.Value.color.ToVector3())));
            }
            Assert.True(manager.charactersInfo[0].HasTraitOneEye());
            Assert.True(manager.ReturnIfPlayerLearntRuneSpell("PowerRune0"));
            // After loading, slot order still puts the created character before Bran.
            Assert.Equal(new[] { "Aria", "Bran" }, manager.ReturnListOfCharactersInTeamBySlotOrder().Select(x => x.attributes.name));
        }

        [Fact]
        public void Team_FillsFourSlots_GameRefusesFifth_GroupChangesMoveSlotsAndRows()
        {
            CreationScene();
            PlayerManager.Player aria = CreateOnScreen("Aria");
            PlayerManager manager = PlayerManager.Instance;
            // Records every group-change event as an (isRemoved, player) pair, in the order it
            // fires.
            List<(bool, PlayerManager.Player)> changes = new List<(bool, PlayerManager.Player)>();
            PlayerManager.OnCharacterGroupChange onChange = (isRemoved, player) => changes.Add((isRemoved, player));
            // CharacterGroupChange is static, so the handler is removed in the finally block;
            // otherwise it would keep firing in later tests.
            PlayerManager.CharacterGroupChange += onChange;
            try
            {
                manager.GenerateRandomCharacterDebug(false);
                manager.GenerateRandomCharacterDebug(false);
                List<PlayerManager.Player> team = manager.ReturnListOfCharactersInTeamBySlotOrder();
                // After the two debug calls the team holds four characters in slots 0 to 3, with
                // the created character in slot 0.
                Assert.Equal(new[] { 0, 1, 2, 3 }, team.Select(x => x.attributes.characterInGameSlot));
                Assert.Same(aria, team[0]);
                // Each character added after the first raised exactly one event with isRemoved
                // false, in slot order.
                Assert.Equal(team.Skip(1), changes.Select(x => x.Item2));
                Assert.All(changes, x => Assert.False(x.Item1));
                Assert.Equal(4, team.Select(x => x.attributes.name).Distinct().Count());

                // A fifth character clicked in the world is refused while the team is full.
                Build<UIMessageManager>();
                // Made without joining the party: the assertion below shows it is not in
                // charactersInfo.
                PlayerManager.Player stranger = manager.CreateRandomCharacter("Osric");
                NPCReturnGroup clicked = TestHost.Make<NPCReturnGroup>();
                clicked.CurrentPlayer = stranger;
                // With four in the team, asking the clicked NPC to join leaves the team at four
                // and the stranger unknown.
                clicked.ReturnToGroup();
                Assert.Equal(4, manager.ReturnAllCharacterInTeam().Count);
                Assert.DoesNotContain(stranger, manager.charactersInfo);

                // Left at a camp: out of the team, still known, with where it waits.
                PlayerManager.Player right = team[1];
                // Slot 1 is left at a camp in PrisonCave, and the character records that place as
                // where it waits outside the team.
                manager.RemoveCharacterFromGroup(right, "camp", AreaLocation.AreaLocationName.PrisonCave, PlayerLocation.PlayerLocationEnum.CampFire);
                Assert.Equal((true, right), changes.Last());
                Assert.DoesNotContain(right, manager.ReturnAllCharacterInTeam());
                Assert.Contains(right, manager.charactersInfo);
                Assert.Equal((AreaLocation.AreaLocationName.PrisonCave, PlayerLocation.PlayerLocationEnum.CampFire), (right.attributes.locationOutsideTeam, right.attributes.campTypelocation));
                // Facing up, the front row is slots 0 and 1; with slot 1 now empty only Aria
                // stands there.
                Assert.Equal(new[] { aria }, manager.ReturnFirstRowCharacters(PlayerMovement.PlayerDirection.Up));
                // Second-row slot 3 stands behind slot 1, which is empty, so no front character is
                // found. Slot 2 stands behind slot 0, which is Aria.
                Assert.False(manager.ReturnFirstRowCharacterFromSecondRowPosition(3, out _));
                Assert.True(manager.ReturnFirstRowCharacterFromSecondRowPosition(2, out PlayerManager.Player front) && front == aria);

                // The stranger, not met before, joins on the freed slot and becomes known.
                manager.AddCharacterToGroup(stranger);
                Assert.Equal((false, stranger), changes.Last());
                // The newcomer takes the freed slot 1 and is marked found, which also adds it to
                // charactersInfo.
                Assert.Equal(1, stranger.attributes.characterInGameSlot);
                Assert.True(stranger.attributes.isNPCFound && manager.charactersInfo.Contains(stranger));
                // The front rows by direction follow from the slots: up is slots 0 and 1, down is
                // 2 and 3, left is 0 and 2, right is 1 and 3.
                Assert.Equal(new[] { aria, stranger }, manager.ReturnFirstRowCharacters(PlayerMovement.PlayerDirection.Up));
                Assert.Equal(new[] { team[2], team[3] }, manager.ReturnFirstRowCharacters(PlayerMovement.PlayerDirection.Down).OrderBy(x => x.attributes.characterInGameSlot));
                Assert.Equal(new[] { aria, team[2] }, manager.ReturnFirstRowCharacters(PlayerMovement.PlayerDirection.Left).OrderBy(x => x.attributes.characterInGameSlot));
                Assert.Equal(new[] { stranger, team[3] }, manager.ReturnFirstRowCharacters(PlayerMovement.PlayerDirection.Right).OrderBy(x => x.attributes.characterInGameSlot));
            }
            finally
            {
                PlayerManager.CharacterGroupChange -= onChange;
            }
        }

        [Fact]
        public void SkillPoints_GainedEveryClassLevels_SpentCancelledAndValidated()
        {
            CreationScene();
            PlayerManager.Player aria = CreateOnScreen("Aria");
            PlayerManager manager = PlayerManager.Instance;

            // At the starting level no bonus is granted, so the Ranger's start points stay at 2.
            manager.AddSkillPoint(aria);
            Assert.Equal(2, manager.ReturnAvailableSkillPoints());
            aria.attributes.currentLevel = 2;
            // At level 2, a multiple of skillPointsEveryLevels, the bonus of 2 is added: 2 + 2 =
            // 4.
            manager.AddSkillPoint(aria);
            Assert.Equal(4, manager.ReturnAvailableSkillPoints());

            // The skill screen works on the selected character's own copy of each skill.
            Skills lore = manager.ReturnCurrentPlayerSkill(null, SkillsManager.instance.ReturnSelectedSkillReference("Lore"));
            Assert.Contains(lore, aria.playerSkills);
            // Lore costs 2 a level: two upgrades spend all 4 points, and a third is refused for
            // lack of points even though Lore's max level is 3.
            Assert.True(manager.UpgradeSkillPoint(lore) && manager.UpgradeSkillPoint(lore));
            Assert.False(manager.UpgradeSkillPoint(lore));
            Assert.Equal(0, manager.ReturnAvailableSkillPoints());
            // One call undoes every pending level: all 4 points come back, and the temporary and
            // current levels both return to 0.
            manager.AddBackSkillPoint(lore);
            Assert.Equal((4, 0, 0), (manager.ReturnAvailableSkillPoints(), lore.tempLevel, lore.currentLevel));

            Skills archery = manager.ReturnCurrentPlayerSkill(null, SkillsManager.instance.ReturnSelectedSkillReference("Archery"));
            // Archery costs 1 and starts at level 2. Three upgrades reach the maximum of 5 and
            // spend 3 of the 4 points; the fourth is refused at the cap, not for lack of points.
            Assert.True(manager.UpgradeSkillPoint(archery) && manager.UpgradeSkillPoint(archery) && manager.UpgradeSkillPoint(archery));
            Assert.False(manager.UpgradeSkillPoint(archery));
            Assert.True(manager.ReturnIfPlayerHasTempSkillPoints());
            // Validation moves the temporary levels into currentLevel (5), records 3 spent points
            // and leaves 1 available.
            manager.ValidateSkillsUpgrade(archery);
            Assert.Equal((5, 0, 3, 1), (archery.currentLevel, archery.tempLevel, archery.spentSkillPoints, manager.ReturnAvailableSkillPoints()));
            Assert.False(manager.ReturnIfPlayerHasTempSkillPoints());
        }

        [Fact]
        public void DeadLookupAndSelection_FollowTheCharacterList()
        {
            CreationScene();
            PlayerManager manager = PlayerManager.Instance;
            // Made before the created character, so the lookups below do not depend on list order.
            PlayerManager.Player bran = manager.CreateRandomCharacter("Bran", true);
            PlayerManager.Player aria = CreateOnScreen("Aria");
            bran.IsPlayerDead = true;

            // A dead character known by its id gives true, and the character itself is returned
            // through out.
            Assert.True(manager.ReturnIfNPCIsDeadFromGUID(bran._Id, out PlayerManager.Player npc) && npc == bran);
            // A living known character gives false but still comes back through out; an unknown id
            // gives false and null.
            Assert.False(manager.ReturnIfNPCIsDeadFromGUID(aria._Id, out npc));
            Assert.Same(aria, npc);
            Assert.False(manager.ReturnIfNPCIsDeadFromGUID("unknown", out npc));
            Assert.Null(npc);

            manager.SetCurrentSelectedCharacter(bran);
            Assert.Same(bran, manager.ReturnCurrentSelectedCharacter());
            // A player not in charactersInfo is ignored and the earlier selection stays.
            manager.SetCurrentSelectedCharacter(new PlayerManager.Player { _Id = "stranger" });
            Assert.Same(bran, manager.ReturnCurrentSelectedCharacter());
            // After a load the first team member by slot is selected.
            manager.SetDefaultSelectedCharacterOnReload();
            // The reload default picks Aria, replacing the Bran selection made above.
            Assert.Same(aria, manager.ReturnCurrentSelectedCharacter());
        }

        [Fact]
        public void Inventories_SavedClearedForTeamAndRestored()
        {
            CreationScene();
            PlayerManager.Player aria = CreateOnScreen("Aria");
            PlayerManager manager = PlayerManager.Instance;
            PlayerManager.Player bran = manager.CreateRandomCharacter("Bran", true);

            // Snapshot of every character's inventory, taken before anything is cleared.
            byte[] data = manager.SaveCharactersInventories();
            // With true, only Aria's torches are removed; Bran keeps his single item.
            manager.ClearCharacterInventories(true);
            Assert.Empty(aria.inventory);
            Assert.Single(bran.inventory);
            // Restoring from the bytes gives Aria back her one stack of torches.
            manager.RestoreCharactersInventories(data);
            Assert.Equal("Torch", Assert.Single(aria.inventory).resourcesItem.itemName);
        }
    }
}
