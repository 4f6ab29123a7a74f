using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Combat on the scenes the start builds (GameHost), in PrisonCells reached by a new game: the
    /// party's attacks from the hand hotkeys, creatures spawned by a generator that walk to the party
    /// and strike when their attack clip reaches its event, the boss fight, and spells cast from the
    /// portrait's spell panel. The engine sends a playing clip's events and the contacts of what reaches
    /// a collider (an arrow, a spell, the boss's body).
    /// </summary>
    public class CombatJobTests : IDisposable
    {
        static readonly Vector3 NextToTheParty = new Vector3(6, 0, 3);
        static readonly Vector3 ThreeTilesAway = new Vector3(12, 0, 3);

        // Each test boots the start afresh (the intro counts as seen).
        public CombatJobTests()
        {
            TestHost.Boot();
        }

        public void Dispose()
        {
            TestHost.Reset();
        }

        // A generator in PrisonCells spawns one spider (of the prefab given, else a plain one) at the point; returns it
        // once its data is set.
        internal static CreatureHP Spider(Vector3 at, GameObject prefab = null)
        {
            GameHost.AddCreatureGenerator(LevelManager.AllLevels.PrisonCells, at, 1, 3, prefab ?? GameHost.CreaturePrefab("Spider"));
            Assert.True(GameHost.RunUntil(() => UnityEngine.Object.FindAnyObjectByType<CreatureHP>()?.CreatureAbility?.MyCreatureIsAssigned == true, 600));
            return UnityEngine.Object.FindAnyObjectByType<CreatureHP>();
        }

        static ResourcesItem InRightHand(PlayerManager.Player player)
        {
            return InventoryManager.Instance.ReturnItemFromHandPosition(player, InventoryManager.InventorySection.RightHand);
        }

        static UICharacterInGameUpdate Portrait()
        {
            return UICharacterInGamePosition.Instance.charactersPlayerOrder[0].uICharacterInGame.GetComponent<UICharacterInGameUpdate>();
        }

        // The right-hand hotkey, then the hand's cooldown.
        internal static void Swing()
        {
            GameHost.PressKey(KeyCode.Alpha2);
            GameHost.RunUntil(() => false, 62);
        }

        // ---- the party's attacks ----

        [Fact]
        public void TheSwordHotkeyHitsTheSpiderWearsTheSwordAndItsDeathGivesXP()
        {
            PlayerManager.Player maelis = TestHost.NewGame("Sword");
            CreatureHP spider = Spider(NextToTheParty);
            float fullHP = spider.MyCreature.hp;
            // The spider bites back: rolls that let Maelis outlast it.
            UnityEngine.Random.InitState(1);

            for (int i = 0; i < 30 && spider.MyCreature.hp == fullHP; i++) Swing();
            Assert.InRange(spider.MyCreature.hp, fullHP - 40, fullHP - 1);
            Assert.True(InRightHand(maelis).currentDurability < InRightHand(maelis).maxDurability);

            // Then right mouse clicks on the sword's hand until the spider dies.
            for (int i = 0; i < 60 && !spider.IsDead; i++)
            {
                GameHost.PointerClick(GameHost.Hand(true).gameObject, PointerEventData.InputButton.Right);
                GameHost.RunUntil(() => false, 62);
            }
            Assert.True(spider.IsDead);
            Assert.True(maelis.attributes.currentXp > 0);
            Assert.False(CombatManager.Instance.IsTeamInCombat);
            Assert.True(GameHost.RunUntil(() => !spider, 600));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ASwingAtNothingShowsMissed()
        {
            PlayerManager.Player maelis = TestHost.NewGame("Sword");

            GameHost.PressKey(KeyCode.Alpha2);

            Assert.Equal("Missed", GameHost.Get<GameObject>(Portrait(), "feedbackAttackText").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal(0, maelis.attributes.currentXp);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AnEmptyHandBesideATwoHandedWeaponDoesNothing()
        {
            TestHost.NewGame("Greatsword");
            CreatureHP spider = Spider(NextToTheParty);
            float fullHP = spider.MyCreature.hp;

            GameHost.PressKey(KeyCode.Alpha1);

            Assert.False(GameHost.Get<GameObject>(Portrait(), "spellPanel").activeSelf);
            Assert.Equal(fullHP, spider.MyCreature.hp);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ABucklersHotkeyRaisesTheShieldForItsUseDelay()
        {
            TestHost.NewGame("Buckler");
            Collider shield = GameHost.Get<BoxCollider>(PlayerMovement.Instance.GetComponentInChildren<PlayerUseShield>(), "shieldCollider");
            Assert.False(shield.enabled);

            GameHost.PressKey(KeyCode.Alpha2);
            Assert.True(shield.enabled);
            float raised = Time.time;

            Assert.True(GameHost.RunUntil(() => !shield.enabled, 600));
            Assert.InRange(Time.time - raised, 1.9f, 2.2f);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ABowsHotkeyShootsAnArrowThatWoundsTheSpiderItReaches()
        {
            PlayerManager.Player maelis = TestHost.NewGame(null);
            TestHost.Carry("Bow");
            TestHost.Carry("Arrow", 2);
            GameHost.PutInHand("Bow", true);
            GameHost.PutInHand("Arrow", false);
            CreatureHP spider = Spider(NextToTheParty);
            float fullHP = spider.MyCreature.hp;

            GameHost.PressKey(KeyCode.Alpha2);
            Assert.Equal(1, InventoryManager.Instance.ReturnItemFromHandPosition(maelis, InventoryManager.InventorySection.LeftHand).currentStackable);

            // The arrow flies into the spider.
            Assert.True(GameHost.RunUntil(() => spider.MyCreature.hp < fullHP, 120));
            Assert.InRange(spider.MyCreature.hp, 0, fullHP - 1);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ABowWithoutArrowsHasNoAmmo()
        {
            TestHost.NewGame(null);
            TestHost.Carry("Bow");
            GameHost.PutInHand("Bow", true);

            GameHost.PressKey(KeyCode.Alpha2);

            Assert.Equal("No ammo", GameHost.Get<GameObject>(Portrait(), "feedbackAttackText").GetComponent<TextMeshProUGUI>().text);
            Assert.Null(UnityEngine.Object.FindAnyObjectByType<ProjectileOwner>());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // ---- creatures ----

        // The spider beside the party strikes: its attack clip plays, and again, until a blow (the clip's event)
        // lands on the member.
        static void Bitten(PlayerManager.Player member)
        {
            int health = member.attributes.currentHealth;
            Assert.True(GameHost.RunUntil(() => member.attributes.currentHealth < health, 6000));
        }

        [Fact]
        public void AGeneratorsSpiderWalksToThePartyAndItsAttackEventHurtsAPartyMember()
        {
            PlayerManager.Player maelis = TestHost.NewGame(null);
            CreatureHP spider = Spider(ThreeTilesAway);
            Assert.Equal(ThreeTilesAway, spider.transform.position);

            Assert.True(GameHost.RunUntil(() => spider.transform.position == NextToTheParty, 1200));
            Assert.True(CombatManager.Instance.IsTeamInCombat);
            int health = maelis.attributes.currentHealth;
            Bitten(maelis);

            Assert.InRange(maelis.attributes.currentHealth, health - 40, health - 1);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AGeneratorWithNoCreaturesToSpawnThrows()
        {
            TestHost.NewGame(null);

            GameHost.AddCreatureGenerator(LevelManager.AllLevels.PrisonCells, ThreeTilesAway, 1, 3);
            GameHost.RunUntil(() => PlayerLoop.Exceptions.Count > 0, 300);

            Assert.IsType<IndexOutOfRangeException>(Assert.Single(PlayerLoop.Exceptions));
            Assert.Null(UnityEngine.Object.FindAnyObjectByType<CreatureHP>());
        }

        // ---- the boss fight ----

        [Fact]
        public void TheBossPounceRaisesColumnsOnThePartyABrokenColumnReturnsToThePoolAndTheBossDeathEndsTheGame()
        {
            // The boss's rolls (leaving combat among them) follow a seed under which it pounces twice.
            UnityEngine.Random.InitState(1);
            TestHost.NewGame("Sword");
            GameObject boss = GameHost.AddBossArena(LevelManager.AllLevels.PrisonCells, ThreeTilesAway, 4);
            // The rift's arena: its area on the tile ahead.
            GameHost.BuildAreaLocation(NextToTheParty, AreaLocation.AreaLocationName.DungeonRiftBossFight, AreaLocation.AreaType.Interior);
            Animator animator = boss.GetComponentInChildren<Animator>();
            Assert.True(GameHost.RunUntil(() => animator.GetBool(nameof(CreatureAnimController.AnimationType.Pounce)), 1200));
            Assert.Equal("Stage1", BossFightBehavior.Instance.ReturnCurrentBossFightStage().name);

            Assert.True(GameHost.RunUntil(() => BossFightManager.Instance.ReturnAllSpawnedColumns().Count > 0, 120));
            Vector3 party = PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition;
            Assert.Equal(2, BossFightManager.Instance.ReturnAllSpawnedColumns().Count);
            Assert.Equal(party, BossFightManager.Instance.ReturnAllSpawnedColumns()[0]);
            Assert.False(TileManager.instance.ReturnIfTileIsAvailable(party));

            // The boss comes a tile closer; the party steps out of its column into the arena's area, before the boss.
            Assert.True(GameHost.RunUntil(() => boss.transform.position == new Vector3(9, 0, 3), 1200));
            WorldJobTests.Step(KeyCode.W);
            Assert.Equal(AreaLocation.AreaLocationName.DungeonRiftBossFight, PlayerManager.AreaLocationName);

            // The next pounce raises a column on the party, the tile ahead of the boss, and the boss's root joint lunging
            // there breaks it: the tile is free again and the column goes back to the pool.
            party = PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition;
            Assert.True(GameHost.RunUntil(() => BossFightManager.Instance.ReturnAllSpawnedColumns().Contains(party), 1200));
            RaiseColumn column = UnityEngine.Object.FindObjectsByType<RaiseColumn>(FindObjectsSortMode.None).First(c => c.transform.position == party);
            Assert.True(GameHost.RunUntil(() => !BossFightManager.Instance.ReturnAllSpawnedColumns().Contains(party), 60));
            Assert.True(TileManager.instance.ReturnIfTileIsAvailable(party));
            Assert.True(GameHost.RunUntil(() => GameHost.Get<System.Collections.Generic.List<GameObject>>(BossFightManager.Instance, "raisingColumnsPool").Contains(column.gameObject), 900));

            // The console puts the boss in its last stage and a firebolt that reaches it kills it: its death starts the
            // end of the game.
            TestHost.Console("CreatureBossChangeStage 1");
            GameHost.PressKey(KeyCode.Quote);
            Cast(OpenSpellPanel(), "PowerRune0", "ElementRune0");
            Assert.True(GameHost.RunUntil(() => SaveGameManager.CurrentSaveGameStats.Any(s => s.isNewGamePlusReadyToStart), 600));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheConsolePutsTheBossInTheStageAsked()
        {
            TestHost.NewGame(null);
            GameHost.AddBossArena(LevelManager.AllLevels.PrisonCells, ThreeTilesAway, 4);
            Assert.True(GameHost.RunUntil(() => BossFightBehavior.Instance.CreatureAbility.MyCreatureIsAssigned, 600));

            TestHost.Console("CreatureBossChangeStage 1");
            Assert.Equal("Stage2", BossFightBehavior.Instance.ReturnCurrentBossFightStage().name);
            TestHost.Console("CreatureBossChangeStage 0");
            Assert.Equal("Stage1", BossFightBehavior.Instance.ReturnCurrentBossFightStage().name);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // ---- spells and runes ----

        // The left-hand hotkey on an empty hand opens the portrait's spell panel.
        internal static UISpellRuneBehavior OpenSpellPanel()
        {
            GameHost.PressKey(KeyCode.Alpha1);
            UISpellRuneBehavior panel = Portrait().GetComponentInChildren<UISpellRuneBehavior>();
            Assert.NotNull(panel);
            return panel;
        }

        static void Runes(UISpellRuneBehavior panel, params string[] runes)
        {
            foreach (string rune in runes)
            {
                Assert.True(GameHost.Click(panel.GetComponentsInChildren<UISpellRuneID>().First(r => r.name == rune).GetComponent<Button>()));
            }
        }

        internal static void Cast(UISpellRuneBehavior panel, params string[] runes)
        {
            Runes(panel, runes);
            Assert.True(GameHost.Click(GameHost.Get<Button>(panel, "castSpell")));
        }

        static string Feedback(UISpellRuneBehavior panel)
        {
            return GameHost.Get<TextMeshProUGUI>(panel, "spellFeedbackText").text;
        }

        // The spell panel's Memorize button: the memorized slots open, or close.
        static UISpellMemorizedSelection[] Memorized(UISpellRuneBehavior panel)
        {
            Assert.True(GameHost.Click(panel.GetComponentInChildren<UIButtonOpenWindow>().GetComponent<Button>()));
            return panel.GetComponentsInChildren<UISpellMemorizedSelection>();
        }

        [Fact]
        public void ASpellKeptInAMemorizedSlotIsCastFromIt()
        {
            PlayerManager.Player maelis = TestHost.NewGame(null);
            // K: a skill point on Memorization, validated, unlocks a slot.
            GameHost.PressKey(KeyCode.K);
            Assert.True(GameHost.Click(GameHost.Get<Button>(TestHost.Find<UISetCurrentSkill>(s => s.name == "Memorization"), "UpgradeButton")));
            Assert.True(GameHost.Click(TestHost.Find<UISkillValidation>().GetComponent<Button>()));
            GameHost.PressKey(KeyCode.K);

            UISpellRuneBehavior panel = OpenSpellPanel();
            Runes(panel, "PowerRune0", "ElementRune1");
            GameHost.PointerClick(Memorized(panel)[0].gameObject);
            Assert.Equal("Heal", PlayerManager.Instance.ReturnMemorizedSpell(maelis, 0).spellName);
            Assert.Empty(Memorized(panel));

            // Later, on the panel opened afresh, the slot puts the heal's runes back and Cast casts it.
            Assert.True(GameHost.Click(panel.GetComponentsInChildren<UICloseMenu>().First(c => c.menuToClose == panel.gameObject).GetComponent<Button>()));
            panel = OpenSpellPanel();
            UISpellMemorizedSelection slot = Memorized(panel)[0];
            GameHost.PointerClick(slot.gameObject);
            Assert.True(GameHost.RunUntil(() => !slot.isActiveAndEnabled, 10));
            int mana = maelis.attributes.currentMana;
            Cast(panel);
            Assert.Equal(mana - 6, maelis.attributes.currentMana);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void WithoutMemorizationThereIsNoSlotToKeepASpellIn()
        {
            TestHost.NewGame(null);
            UISpellRuneBehavior panel = OpenSpellPanel();
            Runes(panel, "PowerRune0", "ElementRune1");

            Assert.Empty(Memorized(panel));
            Assert.True(GameHost.Get<GameObject>(panel.GetComponentInChildren<UIDisplayMemorizedSpells>(), "noMemorizedSlotAvailable").activeSelf);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // P opens and closes the spell book: what its labels show, each translated from its term [Localize] (the spells
        // learnt, the runes found, their categories' titles).
        static string[] SpellBook<T>() where T : Component
        {
            GameHost.PressKey(KeyCode.P);
            GameHost.RunUntil(() => false, 3);
            string[] shown = GameHost.MainWindowPanel("Spells").GetComponentsInChildren<T>().Select(e => e.GetComponentInChildren<I2.Loc.Localize>().GetComponent<TextMeshProUGUI>().text).ToArray();
            GameHost.PressKey(KeyCode.P);
            return shown;
        }

        [Fact]
        public void TheRunesOfAFireboltCastItFromTheSpellPanelAndItBurnsTheSpider()
        {
            PlayerManager.Player maelis = TestHost.NewGame(null);
            CreatureHP spider = Spider(NextToTheParty);
            float fullHP = spider.MyCreature.hp;
            Assert.Equal(new[] { "Heal" }, SpellBook<UIAssignSpellTemplate>());
            Assert.Equal(new[] { "Power rune", "Element rune I", "Element rune II" }, SpellBook<UIAssignRuneTemplate>());
            Assert.Equal(new[] { "Nature" }, SpellBook<UIToggleSpellCategory>());
            Assert.Equal(new[] { "Power runes", "Element runes" }, SpellBook<UIToggleRuneCategory>());
            UISpellRuneBehavior panel = OpenSpellPanel();
            Assert.Equal(new[] { "PowerRune0" }, panel.GetComponentsInChildren<UISpellRuneID>().Select(r => r.name));
            int mana = maelis.attributes.currentMana;

            Cast(panel, "PowerRune0", "ElementRune0");

            Assert.Equal(mana - 6, maelis.attributes.currentMana);
            Assert.True(maelis.dictOfLearntSpells["FireBolt"]);
            ProjectileOwner firebolt = UnityEngine.Object.FindAnyObjectByType<ProjectileOwner>();
            Assert.Equal("FireBolt", firebolt.MySpell.spellName);
            // It flies ahead of the party into the spider.
            float castAt = firebolt.transform.position.x;
            Assert.True(GameHost.RunUntil(() => spider.MyCreature.hp < fullHP, 60));
            Assert.True(firebolt.transform.position.x > castAt, "the firebolt flies ahead of the party");
            Assert.Equal(fullHP - firebolt.MySpell.spellDmg, spider.MyCreature.hp);
            // Its duration over, the firebolt is gone.
            Assert.True(GameHost.RunUntil(() => firebolt == null, 60 * ((int)firebolt.MySpell.spellDuration + 2)));
            Assert.Equal(new[] { "Firebolt", "Heal" }, SpellBook<UIAssignSpellTemplate>());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheRunesOfAHealHealTheCasterASpiderWounded()
        {
            PlayerManager.Player maelis = TestHost.NewGame(null);
            Spider(NextToTheParty);
            Bitten(maelis);
            int health = maelis.attributes.currentHealth;
            Assert.True(health < maelis.attributes.maxHealth);
            UISpellRuneBehavior panel = OpenSpellPanel();

            Cast(panel, "PowerRune0", "ElementRune1");

            Assert.Equal(Math.Min(health + 20, maelis.attributes.maxHealth), maelis.attributes.currentHealth);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void RunesThatMakeNoSpellFizzleAndCostMana()
        {
            PlayerManager.Player maelis = TestHost.NewGame(null);
            UISpellRuneBehavior panel = OpenSpellPanel();
            int mana = maelis.attributes.currentMana;

            Cast(panel, "PowerRune0");

            Assert.True(maelis.attributes.currentMana < mana);
            Assert.Equal("The spell fizzles.", Feedback(panel));
            Assert.Null(UnityEngine.Object.FindAnyObjectByType<ProjectileOwner>());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ASpellWithoutEnoughManaIsRefused()
        {
            PlayerManager.Player maelis = TestHost.NewGame(null);
            UISpellRuneBehavior panel = OpenSpellPanel();
            // Firebolts cast until the mana left is under their cost.
            Cast(panel, "PowerRune0", "ElementRune0");
            for (int i = 0; i < 20 && maelis.attributes.currentMana >= 6; i++) Cast(panel);
            int mana = maelis.attributes.currentMana;
            int firebolts = UnityEngine.Object.FindObjectsByType<ProjectileOwner>(FindObjectsSortMode.None).Length;

            Cast(panel);

            Assert.Equal(mana, maelis.attributes.currentMana);
            Assert.Equal("Not enough mana.", Feedback(panel));
            Assert.Equal(firebolts, UnityEngine.Object.FindObjectsByType<ProjectileOwner>(FindObjectsSortMode.None).Length);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ASpiderWhosePatrolWalkIsShorterThanItsLeastKeepsPatrollingAndComesForThePartyOnceItShows()
        {
            TestHost.NewGame(null);
            GameObject prefab = GameHost.CreaturePrefab("Spider");
            // The least walk its prefab sets for a patrol is two tiles: a walk of one tile back to its point is shorter.
            prefab.GetComponent<BehaviorTree>().minRoadMapDistancePatrol = 2;
            CreatureHP spider = Spider(ThreeTilesAway, prefab);
            GameHost.RunUntil(() => false, 2);

            // The free camera (F12) hides the party: the spider goes back to patrolling, toward its point.
            GameHost.PressKey(KeyCode.F12);
            Assert.True(CombatManager.Instance.IsTeamInvisible);
            GameHost.Wait(5f);
            GameHost.PressKey(KeyCode.F12);
            Assert.False(CombatManager.Instance.IsTeamInvisible);

            // The party shows again: the spider, still patrolling, sees it and comes.
            Assert.True(GameHost.RunUntil(() => spider.transform.position == NextToTheParty, 1200));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ABackRowMembersRefusedBucklerLeavesHerHandsFreeToSwingASword()
        {
            TestHost.NewGame(null);
            PartyJobTests.Recruit("Bran");
            PlayerManager.Player third = PartyJobTests.Recruit("Tamsin");
            GameHost.PressKey(KeyCode.F3);
            GameHost.RunUntil(() => PlayerManager.Instance.ReturnCurrentSelectedCharacter() == third, 10);
            GameHost.PressKey(KeyCode.I); // closes the inventory that F3 opened
            TestHost.Carry("Buckler");
            TestHost.Carry("Sword");
            GameHost.PutInHand("Buckler", true);
            GameHost.PutInHand("Sword", false);
            UICharacterInGameUpdate portrait = GameHost.Hand(true).GetComponentInParent<UICharacterInGameUpdate>();

            // From the back row the buckler cannot parry: the right click is refused.
            GameHost.PointerClick(GameHost.Hand(true).gameObject, PointerEventData.InputButton.Right);
            GameHost.RunUntil(() => false, 3);
            Assert.False(GameHost.Get<BoxCollider>(PlayerMovement.Instance.GetComponentInChildren<PlayerUseShield>(), "shieldCollider").enabled);

            // Her sword still swings: both hands show their cooldown.
            GameHost.PointerClick(GameHost.Hand(false).gameObject, PointerEventData.InputButton.Right);
            Assert.True(GameHost.Get<Image>(portrait, "bothHandUsePanel").gameObject.activeSelf);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A spider whose hide takes off nine tenths of each blow is still wounded by the tenth of an arrow's damage left.
        [Fact]
        public void AnArrowStillWoundsASpiderThatTakesOffNineTenthsOfEachBlow()
        {
            TestHost.NewGame(null);
            TestHost.Carry("Bow");
            TestHost.Carry("Arrow");
            GameHost.PutInHand("Bow", true);
            GameHost.PutInHand("Arrow", false);
            CreatureHP spider = Spider(NextToTheParty);
            spider.MyCreature.reductionDmg = 90;
            float fullHP = spider.MyCreature.hp;

            GameHost.PressKey(KeyCode.Alpha2);

            Assert.True(GameHost.RunUntil(() => spider.MyCreature.hp < fullHP, 120));
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
