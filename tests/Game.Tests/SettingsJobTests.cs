using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using I2.Loc;
using Steamworks;
using Steamworks.Data;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Settings, key rebinding, language, difficulty and New Game+, tutorials, Steam achievements and the
    /// Nightmare gate, each from the entry the player uses on the scenes the start builds (GameHost).
    /// </summary>
    public class SettingsJobTests : IDisposable
    {
        // The key bindings the game ships with (InputsList holds them in statics).
        static readonly Dictionary<FieldInfo, object> s_Keys = typeof(InputsList).GetFields().ToDictionary(f => f, f => f.GetValue(null));

        readonly string folder;

        // Each test boots the start afresh (the intro counts as seen) to the main menu.
        public SettingsJobTests()
        {
            folder = Reset();
            File.WriteAllText(Path.Combine(folder, "cinematicIntro.set"), "");
            Assert.True(GameHost.Boot(folder, 20000));
        }

        public void Dispose()
        {
            Reset();
            PlayerLoop.Reset();
        }

        // A new process: the statics the game keeps (save headers, key bindings, I2's language) start over;
        // Steam keeps this user's stats.
        static void NewProcess()
        {
            SaveGameManager.CurrentSaveGameStats.Clear();
            SaveGameManager.CurrentSaveGameName = string.Empty;
            foreach (var key in s_Keys) key.Key.SetValue(null, key.Value);
            LocalizationManager.CurrentLanguage = "English";
        }

        static string Reset()
        {
            NewProcess();
            SteamUserStats.ResetAll(true);
            return TestHost.Reset();
        }

        // The game quits and starts again on the same folder.
        void Restart()
        {
            PlayerLoop.Reset();
            NewProcess();
            Assert.True(GameHost.Boot(folder, 20000));
        }

        static T Find<T>(Func<T, bool> match = null) where T : Component
        {
            return UnityEngine.Object.FindObjectsByType<T>(FindObjectsInactive.Include, FindObjectsSortMode.None).First(x => match == null || match(x));
        }

        // The settings, opened from their prop on the Game page, then the category's button.
        static GameObject OpenSettings(SettingsManager.SettingCategory category)
        {
            GameHost.ClickMenuProp(UIMainMenuSelector.MenuType.GameSettings);
            Category(category);
            return GameHost.Get<GameObject>(Find<UISettingsButton>(b => b.settings == category), "settingsSection");
        }

        static bool Category(SettingsManager.SettingCategory category)
        {
            return GameHost.Click(Find<UISettingsButton>(b => b.settings == category).GetComponent<Button>());
        }

        static Button Apply { get { return GameHost.Get<Button>(Find<UISettingsConfirm>(), "applyButton"); } }

        static Button Popup(string button) { return Find<Button>(b => b.name == button && b.GetComponentInParent<UISettingsWarningWindow>(true) != null); }

        static bool Next<T>() where T : UISettingsSelect { return GameHost.Click(Find<T>().next); }

        [Fact]
        public void AppliedGraphicsAndAudioSettingsReachTheEngineAndAreReadBackAtTheNextStart()
        {
            OpenSettings(SettingsManager.SettingCategory.Graphics);
            Assert.False(Apply.interactable);
            Next<UISettingsResolution>();
            Next<UISettingsAntiAliasing>();
            Find<UISettingsSSAO>().GetComponent<Toggle>().isOn = false;
            Assert.True(GameHost.Click(Apply));

            Assert.Equal((2560, 1440), (Screen.width, Screen.height));
            Assert.Equal(4, QualitySettings.antiAliasing);
            PostProcessVolume volume = Camera.main.GetComponent<PostProcessVolume>();
            Assert.True(volume.profile.TryGetSettings(out AmbientOcclusion occlusion));
            Assert.False(occlusion.enabled.value);

            Category(SettingsManager.SettingCategory.Audio);
            Find<UIAudioSliderUpdate>(s => s.isMusic).GetComponent<Slider>().value = 0.1f;
            Assert.True(AudioManager.instance.musicMixerMaster.GetFloat("MasterVolume", out float music));
            Assert.Equal(-20f, music, 3);
            Assert.True(GameHost.Click(Apply));
            Assert.True(File.Exists(Path.Combine(folder, "settings.set")));

            Restart();
            Assert.Equal((4, false, 0.1f), (SettingsManager.CurrentPlayerGlobalSettings.antiAliasing, SettingsManager.CurrentPlayerGlobalSettings.ambiantOcclusion, SettingsManager.CurrentPlayerGlobalSettings.musicVolume));
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
