using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The parts of combat that the game's prefabs and levels hold, in PrisonCells reached by a new game: the party's
    /// poison and freeze, bombs and magic arrows, spells meeting walls, ranged and kamikaze creatures, a frozen creature, a
    /// creature the party falls onto, an arena's rounds and the boss's spin.
    /// </summary>
    public class CombatPartsJobTests : IDisposable
    {
        static readonly Vector3 NextToTheParty = new Vector3(6, 0, 3);

        // Each test boots the start afresh (the intro counts as seen).
        public CombatPartsJobTests()
        {
            TestHost.Boot();
        }

        public void Dispose()
        {
            TestHost.Reset();
        }

        // ---- creatures ----

        // A poison skull beside the party, killed by sword swings, bursts into its poison cloud: the party inside is hit
        // and poisoned [PlayerSecondaryEffect], losing health tick after tick until the poison wears off.
        [Fact]
        public void AKamikazeSkullsDeathPoisonsThePartyAroundItUntilThePoisonWearsOff()
        {
            PlayerManager.Player maelis = TestHost.NewGame("Sword");
            UnityEngine.Random.InitState(3);
            CreatureHP skull = CombatJobTests.Spider(NextToTheParty, GameHost.CreaturePrefab("SkullPoison"));
            for (int i = 0; i < 40 && !skull.IsDead; i++)
            {
                GameHost.PressKey(KeyCode.Alpha2);
                GameHost.RunUntil(() => skull.IsDead, 62);
            }
            Assert.True(skull.IsDead);
            int health = maelis.attributes.currentHealth;

            Assert.True(GameHost.RunUntil(() => UnityEngine.Object.FindAnyObjectByType<SpellDamages>() != null, 120));
            Assert.True(GameHost.RunUntil(() => maelis.attributes.isPoisonned, 600));
            Assert.True(maelis.attributes.currentHealth < health);
            health = maelis.attributes.currentHealth;
            Assert.True(GameHost.RunUntil(() => !maelis.attributes.isPoisonned, 900));
            Assert.True(maelis.attributes.currentHealth < health);
            health = maelis.attributes.currentHealth;
            GameHost.Wait(3);
            Assert.Equal(health, maelis.attributes.currentHealth);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A frost skeleton three tiles away turns to the party and shoots a volley of ice bolts (in a pooled projectile).
        [Fact]
        public void ARangedSkeletonsIceBoltHurtsThePartyFromAfarAndFreezesItUntilItThaws()
        {
            PlayerManager.Player maelis = TestHost.NewGame(null);
            UnityEngine.Random.InitState(1);
            CreatureHP skeleton = CombatJobTests.Spider(new Vector3(12, 0, 3), GameHost.CreaturePrefab("SkeletonFrost"));
            int health = maelis.attributes.currentHealth;
            // The middle bolt flies to the party and wounds it, from afar.
            Assert.True(GameHost.RunUntil(() => maelis.attributes.currentHealth < health, 600));
            Assert.True(Vector3.Distance(skeleton.transform.position, PlayerMovement.Instance.transform.position) >= 6);

            // A bolt the member doesn't resist freezes it: the frozen image shows and the party can't step until it thaws.
            Assert.True(GameHost.RunUntil(() => maelis.attributes.isFrozen, 1200));
            GameObject frozen = GameHost.Get<GameObject>(TestHost.Find<PlayerSecondaryEffect>(), "frozenImage");
            Assert.True(frozen.activeSelf && PlayerMovement.Instance.IsTeamFrozen);
            WorldJobTests.Step(KeyCode.W);
            Assert.False(maelis.attributes.isFrozen || frozen.activeSelf);
            Assert.Equal(new Vector3(3, 0, 3), PlayerMovement.Instance.transform.position);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A shut door ahead, turned across the row, between the party and a spider two tiles past it: the party on its near
        // side keeps the spider off its far side, so it neither reaches the door's tile nor bites; once the door's lever is
        // clicked, the spider comes through.
        [Fact]
        public void ASpiderBeyondAShutDoorStaysOffItUntilItsLeverOpensIt()
        {
            PlayerManager.Player maelis = TestHost.NewGame(null);
            Door door = GameHost.BuildDoor(NextToTheParty);
            door.transform.eulerAngles = new Vector3(0, 90, 0);
            Lever lever = GameHost.BuildLever(WorldPartsJobTests.LeverInSight, door, LevelManager.AllLevels.PrisonCells);
            CreatureHP spider = CombatJobTests.Spider(new Vector3(12, 0, 3));
            int health = maelis.attributes.currentHealth;

            Assert.False(GameHost.RunUntil(() => spider.transform.position == NextToTheParty || maelis.attributes.currentHealth < health, 1500));
            GameHost.ClickAt(lever.transform.position);
            Assert.True(GameHost.RunUntil(() => spider.transform.position == NextToTheParty, 1500));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The spell's entry of the debug panel's spell list, found by its label, pressed.
        static void CastFromTheDebugPanel(string spell)
        {
            DebugMethods debug = TestHost.Find<DebugMethods>();
            Assert.True(GameHost.Click(debug.openPanel) && GameHost.Click(debug.showAllSpells));
            Assert.True(GameHost.Click(TestHost.DebugEntry(spell)));
        }

        // An ice bolt cast from the debug panel's spell list at a spider beside the party wounds and freezes it (its clip
        // stopped); after the spell's duration it thaws and bites the party again.
        [Fact]
        public void AnIceBoltFreezesASpiderThatThawsAfterTheSpellsDurationAndBitesAgain()
        {
            PlayerManager.Player maelis = TestHost.NewGame(null);
            UnityEngine.Random.InitState(1);
            CreatureHP spider = CombatJobTests.Spider(NextToTheParty);
            CreatureSecondaryEffects effects = spider.GetComponent<CreatureSecondaryEffects>();
            float fullHP = spider.MyCreature.hp;
            CastFromTheDebugPanel("IceBolt");

            Assert.True(GameHost.RunUntil(() => effects.Animator.speed == 0, 60));
            Assert.True(effects.IsCreatureFrozen && spider.MyCreature.hp < fullHP);
            Assert.True(GameHost.RunUntil(() => !effects.IsCreatureFrozen, 600));
            Assert.Equal(1, effects.Animator.speed);
            int health = maelis.attributes.currentHealth;
            Assert.True(GameHost.RunUntil(() => maelis.attributes.currentHealth < health, 6000));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A spider worn down by sword swings, then frozen by the debug panel's ice bolt and killed by a swing while still
        // frozen, bursts into ice shards (its frozen explosion) and is gone, instead of the normal death.
        [Fact]
        public void ASpiderKilledWhileFrozenShattersIntoIceShards()
        {
            TestHost.NewGame("Sword");
            UnityEngine.Random.InitState(1);
            CreatureHP spider = CombatJobTests.Spider(NextToTheParty);
            CreatureSecondaryEffects effects = spider.GetComponent<CreatureSecondaryEffects>();
            for (int i = 0; i < 20 && spider.MyCreature.hp > 25; i++) CombatJobTests.Swing();
            CastFromTheDebugPanel("IceBolt");
            Assert.True(GameHost.RunUntil(() => effects.Animator.speed == 0, 60));

            for (int i = 0; i < 3 && !spider.IsDead; i++)
            {
                Assert.True(effects.IsCreatureFrozen);
                CombatJobTests.Swing();
            }

            Assert.True(spider.IsDead);
            Assert.True(GameHost.RunUntil(() => GameObject.Find("FrozenExplosion(Clone)") != null, 60));
            Assert.True(spider == null);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // Just after a frost skeleton's ice bolt hits, while its vignette shows over the view, a click at the view's centre
        // with a sword on the cursor throws the sword.
        [Fact]
        public void AClickOnTheWorldJustAfterAnIceHitThrowsTheItemOnTheCursor()
        {
            TestHost.NewGame(null);
            TestHost.Carry("Sword");
            GameHost.TakeOnCursor("Sword");
            GameHost.PressKey(KeyCode.I);
            CombatJobTests.Spider(new Vector3(12, 0, 3), GameHost.CreaturePrefab("SkeletonFrost"));
            GameObject ice = GameHost.Get<UnityEngine.UI.Image>(UICharacterDmgFeedback.Instance, "iceEffect").gameObject;
            Assert.True(GameHost.RunUntil(() => ice.activeSelf, 600));

            GameHost.ClickAt(Camera.main.transform.position + Camera.main.transform.forward * 3);

            Assert.True(ice.activeSelf);
            Assert.Null(DragHandler.ItemBeingDragged);
            Assert.Equal("Sword", UnityEngine.Object.FindAnyObjectByType<LootRandomInstantiate>().name);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // Facing the side of the spawn tile that has no floor, a spider on the floor nine below: the party steps off the
        // ledge and falls onto it, which kills it.
        [Fact]
        public void ThePartyFallingOntoASpiderKillsIt()
        {
            TestHost.NewGame(null);
            GameHost.BuildGround(new Vector3(3, -9, 0));
            CreatureHP spider = CombatJobTests.Spider(new Vector3(3, -9, 0));
            WorldJobTests.Step(KeyCode.E);

            WorldJobTests.Step(KeyCode.W);

            Assert.True(spider.IsDead);
            Assert.Equal(new Vector3(3, -9, 0), PlayerMovement.Instance.transform.position);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A spider that Maelis has outgrown by two levels since it woke gives her a fifth less of its base XP a level
        // of difference when she falls on it.
        [Fact]
        public void ASpiderTwoLevelsBelowThePartyGivesThreeFifthsOfItsBaseXP()
        {
            PlayerManager.Player maelis = TestHost.NewGame(null);
            GameHost.BuildGround(new Vector3(3, -9, 0));
            CreatureHP spider = CombatJobTests.Spider(new Vector3(3, -9, 0));
            while (maelis.attributes.currentLevel < spider.MyCreature.level + 2) TestHost.Console("XPAdd " + (maelis.attributes.nextXPLevel - maelis.attributes.currentXp));
            GameHost.PressKey(KeyCode.Quote);
            int xp = maelis.attributes.currentXp;
            WorldJobTests.Step(KeyCode.E);

            WorldJobTests.Step(KeyCode.W);

            Assert.True(spider.IsDead);
            Assert.Equal(Mathf.RoundToInt(spider.MyCreature.baseXP * 0.6f), maelis.attributes.currentXp - xp);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The arena's lever starts its challenge: its door closes and the party is in combat; the spider of each round wakes
        // beside the party in turn, the second once the first is dead, and the rounds cleared the door opens again.
        [Fact]
        public void AnArenasLeverClosesItsDoorUntilItsRoundsOfSpidersAreClearedThenItOpens()
        {
            PlayerManager.Player maelis = TestHost.NewGame("Sword");
            UnityEngine.Random.InitState(3);
            CreatureArenas arena = GameHost.AddCreatureArena(LevelManager.AllLevels.PrisonCells, NextToTheParty, NextToTheParty);
            GameObject gate = ((Door)arena.objectToTrigger[0]).gateCollider.gameObject;
            CreatureHP[] spiders = arena.listOfArenaRules.Select(r => r.selectedCreaturesToActivate[0].GetComponent<CreatureHP>()).ToArray();
            Assert.True(GameHost.RunUntil(() => !gate.activeSelf, 300));
            Assert.True(spiders.All(s => s.MyCreature.IscreatureHidden));

            GameHost.ClickAt(new Vector3(5, 0.5f, 4));

            Assert.True(GameHost.RunUntil(() => gate.activeSelf, 300));
            Assert.True(CombatManager.Instance.IsTeamInCombat);
            Assert.True(GameHost.RunUntil(() => !spiders[0].MyCreature.IscreatureHidden, 300));
            Assert.True(spiders[1].MyCreature.IscreatureHidden);
            for (int i = 0; i < 80 && !spiders.All(s => s.IsDead); i++)
            {
                // Maelis heals herself while her mana lasts.
                if (maelis.attributes.currentHealth < 20 && maelis.attributes.currentMana >= 6) CombatJobTests.Cast(CombatJobTests.OpenSpellPanel(), "PowerRune0", "ElementRune1");
                CombatJobTests.Swing();
            }
            Assert.True(spiders.All(s => s.IsDead));
            Assert.True(GameHost.RunUntil(() => !gate.activeSelf, 600));
            Assert.False(CombatManager.Instance.IsTeamInCombat);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // ---- the boss's spin ----

        // The console puts the boss beside the party in its last stage, where it spins: its tail sweeping round meets the
        // party, which is stunned and pushed a tile back along the grid; with a wall behind it, to a free tile beside it.
        [Fact]
        public void TheBossSpinInItsLastStagePushesThePartyATileBack()
        {
            GameObject boss = BossInItsLastStageBesideTheParty();

            Assert.True(GameHost.RunUntil(() => boss.GetComponentInChildren<Animator>().GetBool(nameof(CreatureAnimController.AnimationType.Spin)), 600));
            Assert.True(GameHost.RunUntil(() => PlayerMovement.Instance.IsTeamStunned, 120));
            Assert.True(GameHost.RunUntil(() => !PlayerMovement.Instance.IsTeamStunned, 600));
            Assert.Equal(new Vector3(0, 0, 3), PlayerMovement.Instance.transform.position);

            // Back beside it, a wall behind the party: the push finds the free side tile, not the one past the wall.
            WorldJobTests.Step(KeyCode.W);
            GameHost.BuildWall(new Vector3(1.5f, 1.5f, 3)).transform.eulerAngles = new Vector3(0, 90, 0);
            Assert.True(GameHost.RunUntil(() => PlayerMovement.Instance.IsTeamStunned, 600));
            Assert.True(GameHost.RunUntil(() => !PlayerMovement.Instance.IsTeamStunned, 600));
            Assert.Equal(new Vector3(3, 0, 6), PlayerMovement.Instance.transform.position);

            // Back beside it, walled in on that side too: no tile is free, the party keeps its place.
            WorldJobTests.Step(KeyCode.D);
            GameHost.BuildWall(new Vector3(3, 1.5f, 4.5f));
            Assert.True(GameHost.RunUntil(() => PlayerMovement.Instance.IsTeamStunned, 600));
            Assert.True(GameHost.RunUntil(() => !PlayerMovement.Instance.IsTeamStunned, 600));
            Assert.Equal(new Vector3(3, 0, 3), PlayerMovement.Instance.transform.position);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A shut door on the tile behind the party stops the spin's push as a wall does: the party goes to the free side tile.
        [Fact]
        public void TheBossSpinPushesThePartyAsideFromAShutDoorBehindIt()
        {
            BossInItsLastStageBesideTheParty();
            GameHost.BuildDoor(new Vector3(0, 0, 3));

            Assert.True(GameHost.RunUntil(() => PlayerMovement.Instance.IsTeamStunned, 720));
            Assert.True(GameHost.RunUntil(() => !PlayerMovement.Instance.IsTeamStunned, 600));
            Assert.Equal(new Vector3(3, 0, 6), PlayerMovement.Instance.transform.position);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The boss switched off while its spin's push still stuns the party (its push stopped with it): the stun lifts and
        // the party steps again.
        [Fact]
        public void ABossSwitchedOffMidPushLiftsItsStunFromTheParty()
        {
            GameObject boss = BossInItsLastStageBesideTheParty();
            Assert.True(GameHost.RunUntil(() => PlayerMovement.Instance.IsTeamStunned, 720));
            Assert.True(GameHost.RunUntil(() => !PlayerMovement.Instance.IsMoving, 60));

            boss.SetActive(false);

            Assert.False(PlayerMovement.Instance.IsTeamStunned);
            WorldJobTests.Step(KeyCode.W);
            Assert.Equal(new Vector3(3, 0, 3), PlayerMovement.Instance.transform.position);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // After a new game, the console puts the boss beside the party in its last stage, where it spins.
        static GameObject BossInItsLastStageBesideTheParty()
        {
            TestHost.NewGame(null);
            GameObject boss = GameHost.AddBossArena(LevelManager.AllLevels.PrisonCells, NextToTheParty, 4);
            Assert.True(GameHost.RunUntil(() => BossFightBehavior.Instance.CreatureAbility.MyCreatureIsAssigned, 600));
            TestHost.Console("CreatureBossChangeStage 1");
            GameHost.PressKey(KeyCode.Quote);
            return boss;
        }

        // ---- bombs and magic arrows ----

        // Thrown at a spider two tiles ahead, from the hand or by a click on the world with the bomb on the cursor, the bomb
        // flies out of the volumes it starts in (the level's, a damage area around the party) and goes off on the spider;
        // so too by a click from beside a fire camp (placed on the tile behind), in its area, at the spider beyond the area.
        [Theory]
        [InlineData(true, false)]
        [InlineData(false, false)]
        [InlineData(false, true)]
        public void AFireBombThrownFromTheHandOrByAClickOnTheWorldBurnsTheSpiderItMeetsAndExplodes(bool fromTheHand, bool besideACamp)
        {
            TestHost.NewGame(null);
            if (besideACamp)
            {
                WorldJobTests.Step(KeyCode.E);
                WorldJobTests.Step(KeyCode.E);
                CraftingJobTests.UseFireCampFromTheHand();
                WorldJobTests.Step(KeyCode.Q);
                WorldJobTests.Step(KeyCode.Q);
            }
            TestHost.Carry("FireBomb", fromTheHand ? 2 : 1);
            if (fromTheHand) GameHost.PutInHand("FireBomb", true);
            else
            {
                GameHost.TakeOnCursor("FireBomb");
                GameHost.PressKey(KeyCode.I);
            }
            GameHost.BuildDamageArea(PlayerMovement.Instance.transform.position, 1, 10);
            CreatureHP spider = CombatJobTests.Spider(new Vector3(9, 0, 3));
            float fullHP = spider.MyCreature.hp;

            if (fromTheHand) GameHost.PressKey(KeyCode.Alpha2);
            else GameHost.ClickAt(spider.GetComponent<Collider>().bounds.center);

            Assert.True(GameHost.RunUntil(() => spider.MyCreature.hp < fullHP, 120));
            Assert.True(GameHost.RunUntil(() => UnityEngine.Object.FindObjectsByType<LootRandomInstantiate>(FindObjectsSortMode.None).Length == 0, 30));
            Assert.Contains(UnityEngine.Object.FindObjectsByType<Transform>(FindObjectsSortMode.None), t => t.name.StartsWith("FireBombExplosion"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // Two fire arrows shot at a spider three tiles ahead, the second once it has come up to the party: each flies out of
        // the level's volumes it starts in (its area among them), burns the spider and falls as a wooden arrow on the floor.
        [Fact]
        public void FireArrowsShotFromABowBurnTheSpiderAndFallAsWoodenArrows()
        {
            TestHost.NewGame(null);
            TestHost.Carry("Bow");
            TestHost.Carry("FireArrow", 2);
            GameHost.PutInHand("Bow", true);
            GameHost.PutInHand("FireArrow", false);
            CreatureHP spider = CombatJobTests.Spider(new Vector3(12, 0, 3));
            float hp = spider.MyCreature.hp;

            for (int shot = 1; shot <= 2; shot++)
            {
                GameHost.PressKey(KeyCode.Alpha2);
                GameHost.Wait(3);
                // The arrow's wound and its spell's.
                Assert.True(spider.MyCreature.hp <= hp - 15, $"shot {shot}: {hp} -> {spider.MyCreature.hp}");
                hp = spider.MyCreature.hp;
            }
            LootRandomInstantiate[] lying = UnityEngine.Object.FindObjectsByType<LootRandomInstantiate>(FindObjectsSortMode.None);
            Assert.Equal(2, lying.Length);
            Assert.All(lying, l => Assert.Equal(("WoodenArrow", 0f), (l.name, l.transform.position.y)));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // ---- spells ----

        [Fact]
        public void AFireboltCastAtAWallStopsThere()
        {
            TestHost.NewGame(null);
            GameHost.BuildWall(new Vector3(7.5f, 1.5f, 3)).transform.eulerAngles = new Vector3(0, 90, 0);

            CombatJobTests.Cast(CombatJobTests.OpenSpellPanel(), "PowerRune0", "ElementRune0");
            ProjectileOwner firebolt = UnityEngine.Object.FindAnyObjectByType<ProjectileOwner>();
            GameHost.RunUntil(() => false, 60);

            Assert.InRange(firebolt.transform.position.x, 6, 7.5f);
            Assert.False(firebolt.GetComponent<Collider>().enabled);
            Assert.True(GameHost.RunUntil(() => firebolt == null, 130));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // ---- an arena left ----

        // An arena whose challenge runs when the party returns to the menu is gone with its level: in the next game a
        // spider killed and another one wounded take their blows as anywhere else.
        [Fact]
        public void AfterAnArenaLeftDuringItsChallengeTheNextGamesSpidersAreKilledAndWoundedWithoutAnError()
        {
            TestHost.NewGame("Sword");
            CreatureArenas arena = GameHost.AddCreatureArena(LevelManager.AllLevels.PrisonCells, NextToTheParty);
            CreatureHP guard = arena.listOfArenaRules[0].selectedCreaturesToActivate[0].GetComponent<CreatureHP>();
            GameHost.ClickAt(new Vector3(5, 0.5f, 4));
            Assert.True(GameHost.RunUntil(() => !guard.MyCreature.IscreatureHidden, 300));
            GameHost.PressKey(KeyCode.O);
            foreach (bool confirm in new[] { false, true })
            {
                Assert.True(GameHost.Click(TestHost.Find<UIButtonReturnMainMenu>(b => b.isConfirmQuittingMainMenu == confirm).GetComponent<UnityEngine.UI.Button>()));
            }
            Assert.True(GameHost.RunUntil(() => LevelManager.Instance.IsMainMenuAvailable, 6000, true));
            Assert.True(arena == null);

            TestHost.NewGame("Sword");
            UnityEngine.Random.InitState(1);
            GameHost.AddCreatureGenerator(LevelManager.AllLevels.PrisonCells, NextToTheParty, 2, 1, GameHost.CreaturePrefab("Spider"));
            Assert.True(GameHost.RunUntil(() => UnityEngine.Object.FindAnyObjectByType<CreatureHP>()?.CreatureAbility?.MyCreatureIsAssigned == true, 600));
            CreatureHP first = UnityEngine.Object.FindAnyObjectByType<CreatureHP>();
            for (int i = 0; i < 90 && !first.IsDead; i++) CombatJobTests.Swing();
            Assert.True(first.IsDead);
            Assert.True(GameHost.RunUntil(() => !first, 600));

            Assert.True(GameHost.RunUntil(() => UnityEngine.Object.FindAnyObjectByType<CreatureHP>()?.CreatureAbility?.MyCreatureIsAssigned == true, 600));
            CreatureHP second = UnityEngine.Object.FindAnyObjectByType<CreatureHP>();
            float fullHP = second.MyCreature.hp;
            for (int i = 0; i < 30 && second.MyCreature.hp == fullHP; i++) CombatJobTests.Swing();
            Assert.True(second.MyCreature.hp < fullHP);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A poison skull's cloud over a party of two, both poisoned as it bursts: its next tick hurts each member once,
        // by the cloud's damage (2), not once for every poisoned member.
        [Fact]
        public void APoisonCloudOverTwoPoisonedMembersHurtsEachOnceATick()
        {
            PlayerManager.Player maelis = TestHost.NewGame("Sword");
            PlayerManager.Player bran = PartyJobTests.Recruit("Bran");
            UnityEngine.Random.InitState(3);
            CreatureHP skull = CombatJobTests.Spider(NextToTheParty, GameHost.CreaturePrefab("SkullPoison"));
            for (int i = 0; i < 40 && !skull.IsDead; i++)
            {
                GameHost.PressKey(KeyCode.Alpha2);
                GameHost.PressKey(KeyCode.Alpha4);
                GameHost.RunUntil(() => skull.IsDead, 62);
            }
            Assert.True(skull.IsDead);
            Assert.True(GameHost.RunUntil(() => UnityEngine.Object.FindAnyObjectByType<SpellDamages>() != null, 120));
            GameHost.RunUntil(() => false, 2);
            (int maelisHealth, int branHealth) = (maelis.attributes.currentHealth, bran.attributes.currentHealth);

            Assert.True(GameHost.RunUntil(() => maelis.attributes.currentHealth < maelisHealth, 180));
            Assert.NotNull(UnityEngine.Object.FindAnyObjectByType<SpellDamages>());
            Assert.Equal((maelisHealth - 2, branHealth - 2), (maelis.attributes.currentHealth, bran.attributes.currentHealth));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A spider that is not the arena's, killed beside the party while the arena's own spider still lives, ends no
        // round: the door stays shut.
        [Fact]
        public void ASpiderNotTheArenasKilledDuringItsChallengeLeavesItsDoorShut()
        {
            TestHost.NewGame("Sword");
            UnityEngine.Random.InitState(3);
            CreatureHP stray = CombatJobTests.Spider(NextToTheParty);
            CreatureArenas arena = GameHost.AddCreatureArena(LevelManager.AllLevels.PrisonCells, new Vector3(12, 0, 3));
            GameObject gate = ((Door)arena.objectToTrigger[0]).gateCollider.gameObject;
            CreatureHP guard = arena.listOfArenaRules[0].selectedCreaturesToActivate[0].GetComponent<CreatureHP>();
            Assert.True(GameHost.RunUntil(() => !gate.activeSelf, 300));
            GameHost.ClickAt(new Vector3(5, 0.5f, 4));
            Assert.True(GameHost.RunUntil(() => gate.activeSelf && !guard.MyCreature.IscreatureHidden, 300));

            for (int i = 0; i < 60 && !stray.IsDead; i++) CombatJobTests.Swing();
            Assert.True(stray.IsDead);

            Assert.False(GameHost.RunUntil(() => !gate.activeSelf, 120));
            Assert.False(guard.IsDead);
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
