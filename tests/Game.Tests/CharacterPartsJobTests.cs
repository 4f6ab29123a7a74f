using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The character window's panels (K, N, P, I), their tutorials and the creator's parts, each reached as the
    /// player reaches it: a new game through the creator, keys, clicks on the panels' buttons and entries.
    /// </summary>
    public class CharacterPartsJobTests : IDisposable
    {
        public CharacterPartsJobTests()
        {
            TestHost.Boot();
        }

        public void Dispose()
        {
            TestHost.Reset();
        }

        static string Text(Component owner, string field)
        {
            return GameHost.Get<TextMeshProUGUI>(owner, field).text;
        }

        [Fact]
        public void KListsTheClassSkillsByCategoryWithTheirCostAndThePointsLeftThatAnUpgradeLowers()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            GameHost.PressKey(KeyCode.K);

            UIToggleSkillCategory[] categories = UnityEngine.Object.FindObjectsByType<UIToggleSkillCategory>(FindObjectsSortMode.None);
            Assert.Equal(new[] { ("Class skills", "1"), ("Common skills", "1") }, categories.Select(c => (Text(c, "title"), Text(c, "costValue"))));
            string[] Skills(string category) => TestHost.Find<UISetCategorySkill>(l => l.name == category).GetComponentsInChildren<UIAssignSkillTemplate>()
                .Select(e => GameHost.Get<TextMeshProUGUI>(e, "skillTitle").text).ToArray();
            Assert.Equal(new[] { "Archery", "Lore", "Memorization" }, Skills("Primary"));
            Assert.Equal(new[] { "Rune embedding", "Rune extracting" }, Skills("Common"));
            TextMeshProUGUI points = GameHost.Get<TextMeshProUGUI>(TestHost.Find<UIRemainingSkillPoints>(), "skillPointsText");
            Assert.Equal("2", points.text);

            Assert.True(GameHost.Click(GameHost.Get<Button>(TestHost.Find<UISetCurrentSkill>(s => s.name == "Archery"), "UpgradeButton")));
            Assert.Equal("1", points.text);
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
