using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ProtoBuf;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The save-slot list of the load and save menus, with its delete popup, and the settings
    /// sections that revert to default through the settings' confirm buttons.
    /// </summary>
    public class SaveSlotTests : IDisposable
    {
        string folder;
        UISaveGamePanel panel;

        // SaveGameManager keeps the save headers in statics that its Awake only adds to.
        public void Dispose()
        {
            TestHost.Reset();
        }

        // The start save of a new game, copied under each name with its last time played (its header, the first record of
        // a save file, rewritten), read at a new start of the game (SaveGameManager wakes on them); the player opens the
        // menu's save list: the options, then Load.
        void OpenSaveMenu(params (string name, int lastTimePlayed)[] saves)
        {
            folder = TestHost.Boot() + PathsList.saveGameFolder;
            Assert.True(GameHost.NewGame("Maelis"));
            byte[] start = File.ReadAllBytes(folder + "savegame1.sav");
            File.Delete(folder + "savegame1.sav");
            foreach ((string name, int lastTimePlayed) in saves)
            {
                using MemoryStream input = new MemoryStream(start);
                SaveGameManager.SaveGameStats header = Serializer.DeserializeWithLengthPrefix<SaveGameManager.SaveGameStats>(input, PrefixStyle.Fixed32);
                (header.saveGameName, header.saveGameDesc, header.lastTimePlayed) = (name, name, lastTimePlayed);
                using FileStream output = new FileStream(folder + name, FileMode.Create, FileAccess.Write);
                Serializer.SerializeWithLengthPrefix(output, header, PrefixStyle.Fixed32);
                input.CopyTo(output);
            }
            TestHost.Restart();
            GameHost.ClickMenuProp(UIMainMenuSelector.MenuType.Options);
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "Load")));
            panel = GameHost.Get<GameObject>(UIMainMenu.Instance, "saveGames").GetComponent<UISaveGamePanel>();
        }

        string[] ShownSlots()
        {
            return panel.GetComponentsInChildren<UISaveGameInstance>().Select(s => s.SaveGameName).ToArray();
        }

        // The player clicks the slot's delete button, then confirms in the popup it opened.
        void DeleteThroughPopup(string saveGameName)
        {
            UISaveGameInstance slot = panel.GetComponentsInChildren<UISaveGameInstance>().Single(s => s.SaveGameName == saveGameName);
            Assert.True(GameHost.Click(slot.GetComponentInChildren<UIConfirmPopupDeleteSaveGame>().GetComponent<Button>()));
            Assert.True(GameHost.Click(TestHost.Find<UIButtonDeleteSaveFile>(b => b.isActiveAndEnabled).GetComponent<Button>()));
        }

        [Fact]
        public void DeletingASlotThroughItsPopupRemovesTheFileTheHeaderAndTheSlot()
        {
            OpenSaveMenu(("savegame1.sav", 100), ("savegame2.sav", 200));
            Assert.Equal(new[] { "savegame2.sav", "savegame1.sav" }, ShownSlots());

            DeleteThroughPopup("savegame1.sav");

            Assert.False(File.Exists(folder + "savegame1.sav"));
            Assert.True(File.Exists(folder + "savegame2.sav"));
            Assert.Equal(new[] { "savegame2.sav" }, SaveGameManager.CurrentSaveGameStats.Select(s => s.saveGameName));
            Assert.Equal(new[] { "savegame2.sav" }, ShownSlots());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheCreateNewSaveButtonShowsOnlyInSaveMode()
        {
            TestHost.Boot();
            Assert.True(GameHost.NewGame("Maelis"));
            GameHost.PressKey(KeyCode.O);
            Button Of(UIButtonSaveGameController.StartGame mode) => TestHost.Find<UIButtonSaveGameController>(b => b.startGameMode == mode).GetComponent<Button>();
            GameObject createNewButton = Of(UIButtonSaveGameController.StartGame.CreateNewSave).gameObject;

            Assert.True(GameHost.Click(Of(UIButtonSaveGameController.StartGame.SaveGame)));
            Assert.True(createNewButton.activeInHierarchy);

            // Save again closes the list; Load opens it for loading.
            Assert.True(GameHost.Click(Of(UIButtonSaveGameController.StartGame.SaveGame)) && GameHost.Click(Of(UIButtonSaveGameController.StartGame.LoadGame)));
            Assert.False(createNewButton.activeSelf);
        }

        [Fact]
        public void DeletionTellsWhetherTheCurrentSaveWasDeleted()
        {
            List<bool> raised = new List<bool>();
            UISaveGamePanel.OnSaveGameFileIsDeleted listener = isCurrent => raised.Add(isCurrent);
            UISaveGamePanel.SaveGameFileIsDeleted += listener;
            try
            {
                // In game the current save is the one being played, whatever its age.
                OpenSaveMenu(("savegame1.sav", 100), ("savegame2.sav", 200), ("savegame3.sav", 300));
                SaveGameManager.CurrentSaveGameName = "savegame1.sav";
                panel.SetMenuForSaveGame(UIButtonSaveGameController.StartGame.SaveGame);
                DeleteThroughPopup("savegame3.sav");
                DeleteThroughPopup("savegame1.sav");
                Assert.Equal(new[] { false, true }, raised);

                // On the main menu the newest save stands for the current one; once none is left
                // there is none to go back to.
                raised.Clear();
                OpenSaveMenu(("savegame1.sav", 100), ("savegame2.sav", 200), ("savegame3.sav", 300));
                DeleteThroughPopup("savegame1.sav");
                DeleteThroughPopup("savegame3.sav");
                DeleteThroughPopup("savegame2.sav");
                Assert.Equal(new[] { false, true, false }, raised);
                Assert.Empty(ShownSlots());
            }
            finally
            {
                UISaveGamePanel.SaveGameFileIsDeleted -= listener;
            }
        }

        [Fact]
        public void RevertToDefaultRestoresTheOpenSectionAndWritesTheSettings()
        {
            TestHost.Boot();
            GameHost.ClickMenuProp(UIMainMenuSelector.MenuType.GameSettings);
            UISettingsConfirm confirm = TestHost.Find<UISettingsConfirm>();
            Button apply = GameHost.Get<Button>(confirm, "applyButton"), revert = GameHost.Get<Button>(confirm, "cancelButton");

            // Audio: the player drags the music volume down and applies, then reverts.
            Assert.True(SettingsJobTests.Category(SettingsManager.SettingCategory.Audio));
            Slider music = TestHost.Find<UIAudioSliderUpdate>(s => s.isMusic).GetComponent<Slider>();
            music.value = 0.25f;
            Assert.True(GameHost.Click(apply));
            Assert.Equal(0.25f, SettingsManager.CurrentPlayerGlobalSettings.musicVolume);
            Assert.True(GameHost.Click(revert));
            Assert.Equal(1f, music.value);
            Assert.Equal(1f, SettingsManager.CurrentPlayerGlobalSettings.musicVolume);
            using (FileStream fileStream = new FileStream(PathsList.ReturnSettingsFile(), FileMode.Open, FileAccess.Read))
            {
                Assert.Equal(1f, Serializer.DeserializeWithLengthPrefix<SettingsManager.GlobalSettings>(fileStream, PrefixStyle.Base128, 0).musicVolume);
            }

            // Graphics: anti-aliasing goes from Low (2 samples) to Medium (4) and back to default.
            Assert.True(SettingsJobTests.Category(SettingsManager.SettingCategory.Graphics));
            UISettingsAntiAliasing antiAliasing = TestHost.Find<UISettingsAntiAliasing>();
            Assert.Equal(1, antiAliasing.currentIndex);
            Assert.True(GameHost.Click(antiAliasing.next) && GameHost.Click(apply));
            Assert.Equal(4, QualitySettings.antiAliasing);
            Assert.True(GameHost.Click(revert));
            Assert.Equal(1, antiAliasing.currentIndex);
            Assert.Equal(2, QualitySettings.antiAliasing);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AppliedSettingsAreReadBackOnTheNextStart()
        {
            TestHost.Reset();
            SettingsManager first = TestHost.Make<SettingsManager>();
            SettingsManager.ModifiedPlayerGlobalSettings.antiAliasing = 8;
            first.SaveSettings(true, false);

            // The next start: fresh statics, and a new manager waking on the settings file.
            UnityEngine.Object.DestroyImmediate(first.gameObject);
            SettingsManager.CurrentPlayerGlobalSettings = new SettingsManager.GlobalSettings();
            SettingsManager.GameDefaultPlayerGlobalSettings = null;
            TestHost.Make<SettingsManager>();

            Assert.Equal(8, SettingsManager.CurrentPlayerGlobalSettings.antiAliasing);
            Assert.Equal(2, SettingsManager.GameDefaultPlayerGlobalSettings.antiAliasing);
            Assert.Equal(8, SettingsManager.ModifiedPlayerGlobalSettings.antiAliasing);
            Assert.NotSame(SettingsManager.CurrentPlayerGlobalSettings, SettingsManager.ModifiedPlayerGlobalSettings);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AnEmptySaveFileLeftByAnInterruptedSaveKeepsTheOtherSlotsListed()
        {
            OpenSaveMenu(("savegame1.sav", 100), ("savegame2.sav", 200));
            // The next save was cut off before a byte of it was written; the game starts again.
            File.WriteAllBytes(folder + "savegame3.sav", new byte[0]);
            TestHost.Restart();
            GameHost.ClickMenuProp(UIMainMenuSelector.MenuType.Options);
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "Load")));
            panel = GameHost.Get<GameObject>(UIMainMenu.Instance, "saveGames").GetComponent<UISaveGamePanel>();

            Assert.Equal(new[] { "savegame2.sav", "savegame1.sav" }, ShownSlots());
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
