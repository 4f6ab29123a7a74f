using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CraftingJobTests : IDisposable
    {
        public CraftingJobTests()
        {
            SaveGameManager.CurrentSaveGameStats.Clear();
            SaveGameManager.CurrentSaveGameName = string.Empty;
            string folder = TestHost.Reset();
            File.WriteAllText(Path.Combine(folder, "cinematicIntro.set"), "");
            Assert.True(GameHost.Boot(folder, 20000));
            Assert.True(GameHost.NewGame("Maelis"));
        }

        public void Dispose()
        {
            PlayerLoop.Reset();
        }

        static void Dump() { if (PlayerLoop.Exceptions.Count > 0) throw new Exception(string.Join("\n----\n", PlayerLoop.Exceptions.Select(e => e.ToString()))); }

        // TEMP until the hud branch lands
        static void Stopgap()
        {
            new GameObject("T").AddComponent<UICraftingTextTemplate>();
        }

        [Fact]
        public void ScratchCamp()
        {
            Stopgap();
            var hero = PlayerManager.Instance.ReturnCharacterPlayer();
            hero.attributes.currentHealth = 1; hero.attributes.currentMana = 0;
            Assert.True(FireCampManager.Instance.SpawnFireCamp(out var msg), msg.ToString());
            GameHost.RunUntil(() => false, 10);
            var camp = UnityEngine.Object.FindAnyObjectByType<FireCamp>();
            Assert.NotNull(camp);
            PlayerLoop.SendMessage(camp.GetComponentInChildren<PlayerLocation>().gameObject, "OnTriggerEnter", PlayerMovement.Instance.GetComponent<Collider>());
            PlayerLoop.SendMessage(camp.GetComponentInChildren<BuildingClass>().gameObject, "OnMouseDown");
            GameHost.RunUntil(() => false, 10);
            var rest = UnityEngine.Object.FindObjectsByType<UIFireCampButtons>(FindObjectsInactive.Include, FindObjectsSortMode.None).First(b => b.name == "Rest");
            Assert.True(GameHost.Click(rest.GetComponent<UnityEngine.UI.Button>()));
            GameHost.RunUntil(() => false, 600);
            Dump();
            Assert.Equal(hero.attributes.maxHealth, hero.attributes.currentHealth);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void Scratch()
        {
            var plank = ResourceManager.Instance.ReturnItemInstance("Plank");
            Assert.NotNull(plank);
            Assert.Equal(ResourcesEnum.CraftingToolRequirement.Woodworking, plank.craftingToolEnum);
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
