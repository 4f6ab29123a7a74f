/*
 * Exercises the game's combat rules through their static and singleton entry points and asserts
 * the results. Scene rebuilds the managers those rules read, with an optional spell catalogue,
 * before each test. Member adds characters to the group, and Sword and Spell build the items and
 * spells the tests use. Static death and venom events are unsubscribed inside each test, so later
 * tests do not count them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using SpellType = ResourcesEnum.SpellType;

namespace Game.Tests
{
    /// <summary>
    /// Health and death (PlayerFormulas), fall damage and healing on the team, spell
    /// learning, buffs and lasting effects (SpellsManager), melee hit rolls and the combat state.
    /// </summary>
    public class CombatTests
    {
        /// <summary>The managers the combat rules read, with the given spells in the catalogue.</summary>
        static void Scene(params Spells[] catalogue)
        {
            // Each test starts from a reset host so that managers, party members and buffs from an
            // earlier test do not leak into its counts and health totals.
            TestHost.Reset();
            TestHost.Make<DebugPrintManager>();
            var assets = TestHost.Make<AssetsManager>();
            // The traits manager made next is given an empty JSON array under the Traits category,
            // so it reads an asset that holds no traits.
            assets.myTextAssets.Add(new AssetsManager.TextAssets { category = nameof(Traits), textAsset = new TextAsset("[]") });
            TestHost.Make<TraitsManager>();
            var spells = new GameObject("Spells");
            // The object stays inactive while the component is added, so Unity defers the
            // SpellsManager's Awake until SetActive(true). By then the catalogue list is already
            // assigned.
            spells.SetActive(false);
            // Each catalogue spell is wrapped in its own SpellsSO instance, because the manager
            // holds the catalogue as a list of these assets.
            spells.AddComponent<SpellsManager>().mySpellsSO = new List<SpellsSO>(System.Array.ConvertAll(catalogue, spell =>
            {
                var so = ScriptableObject.CreateInstance<SpellsSO>();
                so.myItem = spell;
                return so;
            }));
            spells.SetActive(true);
            TestHost.Make<CombatManager>();
            TestHost.Make<InventoryManager>();
            TestHost.Make<ResourceManager>();
            TestHost.Make<PlayerManager>();
        }

        static PlayerManager.Player Member(int health, int maxHealth, params InventoryManager.Item[] items)
        {
            // A fresh GUID per member keeps ids distinct. SpellsManager keys its buff table by
            // _Id, as the last assert of the buff test shows.
            var player = new PlayerManager.Player { _Id = System.Guid.NewGuid().ToString() };
            player.attributes.currentHealth = health;
            player.attributes.maxHealth = maxHealth;
            player.inventory.AddRange(items);
            PlayerManager.Instance.AddCharacterToGroup(player);
            return player;
        }

        static InventoryManager.Item Sword()
        {
            // Durability starts at 100, so each point of wear shows up directly in the fall-damage
            // asserts.
            return new InventoryManager.Item { resourcesItem = new ResourcesItem { itemName = "Sword", maxDurability = 100, currentDurability = 100 } };
        }

        static Spells Spell(string name, SpellType type, int ticks = 0)
        {
            // Every test spell lasts 30, which is the duration the buff test expects after a
            // recast.
            return new Spells { spellName = name, spellTypeEnum = type, spellDuration = 30, dotTickNbRemaining = ticks };
        }

        [Fact]
        public void UpdatePlayerHealth_ClampsHealing_KillsBelowOneHp_IgnoresTheDeadAndShieldedTeam()
        {
            Scene();
            var player = Member(40, 50);
            int deaths = 0;
            PlayerFormulas.OnPlayerDeath onDeath = (p, dead) => deaths++;
            PlayerFormulas.PlayerIsDead += onDeath;

            // 40 + 30 would reach 70, but healing is clamped to the maximum of 50.
            PlayerFormulas.UpdatePlayerHealth(player, 30);
            Assert.Equal(50, player.attributes.currentHealth);

            // While the team ignores damage, the -45 leaves health at 50. The flag is cleared
            // again before the lethal hits.
            CombatManager.Instance.IsTeamIgnoreDmgs = true;
            PlayerFormulas.UpdatePlayerHealth(player, -45);
            Assert.Equal(50, player.attributes.currentHealth);
            CombatManager.Instance.IsTeamIgnoreDmgs = false;

            // 50 - 49 leaves exactly 1 hp, which still counts as alive. The next -5 takes it to 0
            // rather than -4, and the character dies.
            PlayerFormulas.UpdatePlayerHealth(player, -49);
            Assert.Equal(1, player.attributes.currentHealth);
            PlayerFormulas.UpdatePlayerHealth(player, -5);
            Assert.Equal(0, player.attributes.currentHealth);
            Assert.True(player.IsPlayerDead);

            // Healing a dead member leaves health at 0, and the death event fires only once in
            // total. The handler is removed before the asserts so a failure cannot leave it
            // subscribed.
            PlayerFormulas.UpdatePlayerHealth(player, 20);
            PlayerFormulas.PlayerIsDead -= onDeath;
            Assert.Equal(0, player.attributes.currentHealth);
            Assert.Equal(1, deaths);
        }

        [Fact]
        public void UpdateAllPlayersHealth_FallSparesLightweightBuff_ReducesPerPlayerTrait_WearsItems_AndHealDoesNotWear()
        {
            Scene();
            var buffed = Member(200, 200, Sword());
            var light = Member(200, 200, Sword());
            var plain = Member(200, 200, Sword());
            // One member is spared through a Lightweight buff, one through the Lightweight trait
            // at bonus 50, and the third has neither.
            SpellsManager.Instance.AddSpellToPlayerBuff(buffed, Spell("Feather", SpellType.Lightweight), null);
            light.playerTraits.Add(new Traits { characterTrait = Traits.TraitsClass.Lightweight, bonuses = new[] { 50 } });

            // With flags true,false the -80 becomes 0 for the buffed member, 40 for the trait
            // holder (half of 80) and 80 for the plain one. Each sword wears by 0, 1 and 2 points
            // respectively.
            PlayerFormulas.UpdateAllPlayersHealth(-80, true, false);

            Assert.Equal(new[] { 200, 160, 120 }, new[] { buffed, light, plain }.Select(p => p.attributes.currentHealth));
            Assert.Equal(new[] { 100f, 99f, 98f }, new[] { buffed, light, plain }.Select(p => p.inventory[0].resourcesItem.currentDurability));

            // With flags false,true the +30 heals. The buffed member is clamped at 200, while 160
            // and 120 rise to 190 and 150. Durability is unchanged, so this heal causes no wear.
            PlayerFormulas.UpdateAllPlayersHealth(30, false, true);

            Assert.Equal(new[] { 200, 190, 150 }, new[] { buffed, light, plain }.Select(p => p.attributes.currentHealth));
            Assert.Equal(new[] { 100f, 99f, 98f }, new[] { buffed, light, plain }.Select(p => p.inventory[0].resourcesItem.currentDurability));
        }

        [Fact]
        public void SpellBuffs_AddRefreshAndRemove_DriveBuffChecksAndStatBonus()
        {
            Scene();
            var player = Member(10, 10);
            player.attributes.strength = 10;
            var might = Spell("Might", SpellType.StrengthIncrease);
            might.buffBonus = 5;

            Assert.True(SpellsManager.Instance.AddSpellToPlayerBuff(player, might, null));
            // Adding -10 to the 30-tick duration leaves 20.
            SpellsManager.Instance.UpdateRemainingSpellTime(player, might, -10);
            Assert.Equal(20, might.remainingDuration);
            var recast = Spell("Might", SpellType.StrengthIncrease);
            recast.buffBonus = 5;
            // A second cast with the same name and type returns false, and no second entry is
            // added. Instead the single stored buff's remaining time goes back to 30.
            Assert.False(SpellsManager.Instance.AddSpellToPlayerBuff(player, recast, null));
            Assert.Equal(30, SpellsManager.Instance.ReturnAllBuffForPlayer(player).Single().remainingDuration);
            Assert.True(SpellsManager.Instance.ReturnIfPlayerHasBuff(player, SpellType.StrengthIncrease));
            Assert.False(SpellsManager.Instance.ReturnIfPlayerHasBuff(player, SpellType.Lightweight));
            // The strength bonus stat is base strength 10 plus the buff's 5.
            PlayerFormulas.ReturnStatsBonusesFromItemsAndSpells(player, out var strength, out _, out _, out _, out _);
            Assert.Equal(15, strength.bonusStat);

            SpellsManager.Instance.RemovePlayerSpellBuff(player, might);
            Assert.False(SpellsManager.Instance.ReturnIfPlayerHasBuff(player, SpellType.StrengthIncrease));
            // Removing the last buff drops the player's key from the buff table entirely, not just
            // the spell.
            Assert.False(SpellsManager.Instance.currentSpellsBuff.ContainsKey(player._Id));
        }

        [Fact]
        public void ReducePoison_LowersTicks_RemovesAtZero_AndAnnouncesOnlyWhenNoEffectIsLeft()
        {
            Scene();
            var player = Member(10, 10);
            var venoms = new List<bool>();
            SpellsManager.OnVenomRemoved onVenom = (p, notFromPotion) => venoms.Add(notFromPotion);
            SpellsManager.VenomIsRemoved += onVenom;
            var poison = Spell("Venom", SpellType.PoisonArcane, 5);
            var frost = Spell("Frost", SpellType.IceArcane, 3);
            // Frost is added first so that a lasting effect remains when the poison runs out.
            SpellsManager.Instance.AddSecondaryEffectTime(player, frost);
            SpellsManager.Instance.AddSecondaryEffectTime(player, poison);

            // Five poison ticks minus 2 leave 3, and a further 3 reach zero, which removes the
            // poison.
            SpellsManager.Instance.ReducePoisonSecondaryEffectAndRemove(player, 2);
            Assert.Equal(3, SpellsManager.Instance.ReturnSpellFromType(player, SpellType.PoisonArcane).dotTickNbRemaining);
            SpellsManager.Instance.ReducePoisonSecondaryEffectAndRemove(player, 3);
            Assert.Null(SpellsManager.Instance.ReturnSpellFromType(player, SpellType.PoisonArcane));
            Assert.Same(frost, SpellsManager.Instance.ReturnSpellFromType(player, SpellType.IceArcane));
            // No venom event fires, because frost is still active when the poison is removed.
            Assert.Empty(venoms);

            SpellsManager.Instance.RemoveSecondaryEffectFromDict(player, frost);
            SpellsManager.Instance.AddSecondaryEffectTime(player, Spell("Venom", SpellType.PoisonArcane, 2));
            // Reducing by 10 overshoots the 2 ticks and clears the poison. This time no effect is
            // left, so the event fires once, passing false.
            SpellsManager.Instance.ReducePoisonSecondaryEffectAndRemove(player, 10);
            SpellsManager.VenomIsRemoved -= onVenom;
            Assert.Empty(player.dictOfSecondaryEffects);
            Assert.Equal(new[] { false }, venoms);
        }

        [Fact]
        public void LearningSpells_MarksOnlyKnownNames_AndOpensTheirCategory()
        {
            Scene(Spell("Fireball", SpellType.FireArcane), Spell("Frostbolt", SpellType.IceArcane));
            var player = Member(10, 10);
            player.dictOfLearntSpells["Fireball"] = false;
            player.dictOfLearntSpells["Frostbolt"] = false;
            // ReturnIfSpellIsLearnt takes only a name, so the asserts below depend on this member
            // being the selected character.
            PlayerManager.Instance.SetCurrentSelectedCharacter(player);
            // The category check takes a flag combination, and it becomes true once any learnt
            // spell falls in it.
            SpellType fireOrLight = SpellType.FireArcane | SpellType.LightArcane;
            Assert.False(SpellsManager.Instance.ReturnIfCategoryLearnt(fireOrLight));

            SpellsManager.Instance.AddSpellToFoundList("Fireball", player);
            // Lightning is not in the catalogue, so no learnt entry is created for it.
            SpellsManager.Instance.AddSpellToFoundList("Lightning", player);

            Assert.True(SpellsManager.Instance.ReturnIfSpellIsLearnt("Fireball"));
            Assert.False(player.dictOfLearntSpells.ContainsKey("Lightning"));
            Assert.True(SpellsManager.Instance.ReturnIfCategoryLearnt(fireOrLight));
            Assert.False(SpellsManager.Instance.ReturnIfCategoryLearnt(SpellType.IceArcane));
        }

        [Fact]
        public void MeleeHit_LevelGapDecides_BrokenWeaponNeverCrits_InattentiveAlwaysMisses()
        {
            Scene();
            // Seeding Unity's random generator makes the hit rolls repeat from run to run. The
            // loop then checks 20 rolls per case.
            Random.InitState(7);
            var fighter = Member(10, 10);
            fighter.attributes.currentLevel = 60;
            var veteran = Member(10, 10);
            veteran.attributes.currentLevel = 200;
            var dreamer = Member(10, 10);
            dreamer.attributes.currentLevel = 60;
            dreamer.playerTraits.Add(new Traits { characterTrait = Traits.TraitsClass.Inattentive, bonuses = new[] { 100 } });
            var rat = new Creatures { level = 1 };

            for (int i = 0; i < 20; i++)
            {
                // A level-60 fighter against a level-1 creature, with the weapon marked broken,
                // hits on every roll and never crits.
                Assert.True(PlayerFormulas.ReturnIfMeleeAttackHitTarget(fighter, rat, true, out bool critical, isWeaponBroken: true));
                Assert.False(critical);
                // The level-200 veteran, called with false, misses on every roll.
                Assert.False(PlayerFormulas.ReturnIfMeleeAttackHitTarget(veteran, rat, false, out _));
                // The Inattentive trait at bonus 100 makes an otherwise equal level-60 fighter
                // miss on every roll.
                Assert.False(PlayerFormulas.ReturnIfMeleeAttackHitTarget(dreamer, rat, true, out _));
            }
        }

        [Fact]
        public void CombatState_TeamStaysInCombatWhileAnyCreatureFights()
        {
            Scene();
            var combat = CombatManager.Instance;
            combat.SetCreatureToCombat(true, "wolf");
            combat.SetCreatureToCombat(true, "bat");
            // The wolf leaving combat does not end it, because the bat is still fighting. The flag
            // clears only when the last creature is set out.
            combat.SetCreatureToCombat(false, "wolf");
            Assert.True(combat.IsTeamInCombat);

            combat.SetCreatureToCombat(false, "bat");
            Assert.False(combat.IsTeamInCombat);
        }

        [Fact]
        public void UpdatePlayersHealthBasedOnPercentage_HitsEachMemberOnceByItsOwnHealth()
        {
            Scene();
            var strong = Member(100, 100);
            var weak = Member(50, 100);

            // Ten percent is taken from each member's own current health: 100 loses 10 and 50
            // loses 5.
            PlayerFormulas.UpdatePlayersHealthBasedOnPercentage(0.1f, false);

            Assert.Equal(new[] { 90, 45 }, new[] { strong, weak }.Select(p => p.attributes.currentHealth));
        }

        [Fact]
        public void ArmorReduction_LightSphereBuffWidensTheAbsorbedShare()
        {
            Scene();
            var plain = Member(100, 100);
            var lit = Member(100, 100);
            // The sphere is recognised by its name string, which is why it is built from the
            // LightSphere enum name.
            var sphere = Spell(ResourcesEnum.SpellName.LightSphere.ToString(), SpellType.Buff);
            sphere.buffBonus = 50;
            SpellsManager.Instance.AddSpellToPlayerBuff(lit, sphere, null);

            // No armour: 14 / 6 rounds to 2% absorbed, and the sphere's half again to 4%.
            Assert.Equal(new[] { 98f, 96f }, new[] { plain, lit }.Select(p => PlayerFormulas.ReturnDamagesWithArmorReduction(p, 100)));
        }
    }
}
