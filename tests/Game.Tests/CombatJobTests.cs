using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class CombatJobTests : IDisposable
    {
        readonly ITestOutputHelper output;

        public CombatJobTests(ITestOutputHelper output)
        {
            this.output = output;
            string folder = TestHost.Reset();
            SaveGameManager.CurrentSaveGameStats.Clear();
            SaveGameManager.CurrentSaveGameName = string.Empty;
            File.WriteAllText(Path.Combine(folder, "cinematicIntro.set"), "");
            Assert.True(GameHost.Boot(folder, 20000));
            Assert.True(GameHost.NewGame("Maelis"));
        }

        public void Dispose()
        {
            TestHost.Reset();
        }

        [Fact]
        public void ExploreBoss()
        {
            DebugPrintManager.Instance.enableAIDebug = true; DebugPrintManager.Instance.enableCombatDebug = true;
            var boss = GameHost.AddBossArena(LevelManager.AllLevels.PrisonCells, new Vector3(12, 0, 3), 4);
            var animator = boss.GetComponentInChildren<Animator>();
            for (int i = 0; i < 1200; i++)
            {
                PlayerLoop.RunFrame();
                if (GameHost.SendAnimationEvent(animator, CreatureAnimController.AnimationType.Pounce, "CreatureAttackPounce"))
                {
                    output.WriteLine($"{i} pounce; columns " + string.Join(",", BossFightManager.Instance.ReturnAllSpawnedColumns()) + " stage " + BossFightBehavior.Instance.ReturnCurrentBossFightStage()?.name);
                    break;
                }
                if (i % 60 == 0)
                    output.WriteLine($"{i} {boss.transform.position} {boss.transform.eulerAngles} hp {boss.GetComponent<CreatureHP>().MyCreature?.hp} anim " + string.Join(",", animator.parameters.Where(p => animator.GetBool(p.name)).Select(p => p.name)));
            }
            foreach (var e in PlayerLoop.Exceptions) output.WriteLine(e.ToString());
        }

        [Fact]
        public void Explore()
        {
            DebugPrintManager.Instance.enableAIDebug = true; DebugPrintManager.Instance.enableCombatDebug = true;
            var spider = GameHost.CreaturePrefab("Spider");
            GameHost.AddCreatureGenerator(LevelManager.AllLevels.PrisonCells, new Vector3(12, 0, 3), 1, 3, spider);
            for (int i = 0; i < 1200; i++)
            {
                PlayerLoop.RunFrame();
                foreach (var a in UnityEngine.Object.FindObjectsByType<CreatureAttackEvent>(FindObjectsSortMode.None))
                    if (GameHost.SendAnimationEvent(a.GetComponent<Animator>(), CreatureAnimController.AnimationType.AttackPhysicalShort, "CreatureAttackCloseRange"))
                        output.WriteLine($"{i} attack sent; hp {PlayerManager.Instance.ReturnCharacterPlayer().attributes.currentHealth} {PlayerLoop.Exceptions.Count}");
                if (i % 60 == 0)
                {
                    foreach (var c in UnityEngine.Object.FindObjectsByType<CreatureHP>(FindObjectsSortMode.None))
                        output.WriteLine($"{i} {c.name} {c.transform.position} {c.transform.eulerAngles} hp {c.MyCreature?.hp} t={Time.time} anim " + string.Join(",", c.GetComponentInChildren<Animator>().parameters.Where(p => c.GetComponentInChildren<Animator>().GetBool(p.name)).Select(p => p.name)));
                }
            }
            foreach (var e in PlayerLoop.Exceptions) output.WriteLine(e.ToString());
        }
    }
}
