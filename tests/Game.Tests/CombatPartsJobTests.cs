using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The parts of combat that the game's prefabs and levels hold, in PrisonCells reached by a new game: the party's
    /// poison and freeze, bombs and magic arrows, spells meeting walls, ranged and kamikaze creatures, a creature the
    /// party falls onto, an arena's rounds and the boss's spin.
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

        // The left-hand hotkey on an empty hand opens the spell panel; a click on each rune, then on Cast.
        static void Cast(params string[] runes)
        {
            GameHost.PressKey(KeyCode.Alpha1);
            UISpellRuneBehavior panel = UICharacterInGamePosition.Instance.charactersPlayerOrder[0].uICharacterInGame.GetComponentInChildren<UISpellRuneBehavior>();
            foreach (string rune in runes) Assert.True(GameHost.Click(panel.GetComponentsInChildren<UISpellRuneID>().First(r => r.name == rune).GetComponent<Button>()));
            Assert.True(GameHost.Click(GameHost.Get<Button>(panel, "castSpell")));
        }

        // ---- spells ----

        [Fact]
        public void AFireboltCastAtAWallStopsThere()
        {
            TestHost.NewGame(null);
            GameHost.BuildWall(new Vector3(7.5f, 1.5f, 3)).transform.eulerAngles = new Vector3(0, 90, 0);

            Cast("PowerRune0", "ElementRune0");
            ProjectileOwner firebolt = UnityEngine.Object.FindAnyObjectByType<ProjectileOwner>();
            GameHost.RunUntil(() => false, 60);

            Assert.InRange(firebolt.transform.position.x, 6, 7.5f);
            Assert.False(firebolt.GetComponent<Collider>().enabled);
            Assert.True(GameHost.RunUntil(() => firebolt == null, 130));
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
