/*
 * Drives the game's settings and nearby menus the way a player would, by clicking buttons, arrows,
 * props and keys on the scenes TestHost.Boot builds, then checks what reaches the engine, the
 * statics, Steam and the files in the save folder. Each test starts and ends with NewProcess and a
 * Steam ResetAll, so key bindings, save headers and the I2 language go back to their shipped
 * values and stats start at zero. Restart joins NewProcess to TestHost.Restart, so whatever a test
 * checks after it must have been read back from settings.set, extra.set or a save. OpenSettings,
 * Category, Apply, Popup and Next look up the settings controls afresh on each call, and Category
 * and Next return whether their click ran. FinishTheGame and Difficulties build on these helpers,
 * and OpenSettings expects the main menu to be on screen.
 */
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

        /// <summary>
        /// The folder TestHost.Boot returns; settings.set and extra.set are looked for directly
        /// under it.
        /// </summary>
        readonly string folder;

        // Each test boots the start afresh (the intro counts as seen) to the main menu.
        public SettingsJobTests()
        {
            // NewProcess runs before Boot, so the start sees the shipped key bindings, no save
            // headers and English instead of whatever an earlier test left in the statics.
            NewProcess();
            // ResetAll(true) clears this user's Steam stats together with the achievements, so
            // every count and achievement state asserted below starts from zero.
            SteamUserStats.ResetAll(true);
            folder = TestHost.Boot();
        }

        public void Dispose()
        {
            // The same clean-up runs after the test, so a rebinding or a language switch made here
            // does not carry into the statics of the next test.
            NewProcess();
            SteamUserStats.ResetAll(true);
            TestHost.Reset();
        }

        // A new process: the statics the game keeps (save headers, key bindings, I2's language) start over;
        // Steam keeps this user's stats.
        static void NewProcess()
        {
            // Save headers live in a static list; without clearing it, the headers of the previous
            // boot would sit beside the ones read again from disk.
            SaveGameManager.CurrentSaveGameStats.Clear();
            SaveGameManager.CurrentSaveGameName = string.Empty;
            // Writes each InputsList field back to the value captured in s_Keys when the type was
            // initialised, undoing any binding applied in memory.
            foreach (var key in s_Keys) key.Key.SetValue(null, key.Value);
            // With English forced here, a test that expects French after Restart can only get it
            // from settings.set.
            LocalizationManager.CurrentLanguage = "English";
        }

        // The game quits and starts again on the same folder.
        static void Restart()
        {
            // Statics are cleared first, so whatever the restarted game shows comes from the
            // folder and not from memory.
            NewProcess();
            TestHost.Restart();
        }

        // The settings, opened from their prop on the Game page, then the category's button.
        static GameObject OpenSettings(SettingsManager.SettingCategory category)
        {
            // The prop belongs to the main menu, so callers must be on it.
            GameHost.ClickMenuProp(UIMainMenuSelector.MenuType.GameSettings);
            // The click result is dropped here; callers that need it call Category themselves.
            Category(category);
            // Returns the private settingsSection object of the category's button, read by field
            // name through GameHost.Get.
            return GameHost.Get<GameObject>(TestHost.Find<UISettingsButton>(b => b.settings == category), "settingsSection");
        }

        // The player clicks a category's button of the open settings page; whether its click ran.
        internal static bool Category(SettingsManager.SettingCategory category)
        {
            // Finds the button whose settings field equals the category; the bool lets callers
            // assert that the click went through.
            return GameHost.Click(TestHost.Find<UISettingsButton>(b => b.settings == category).GetComponent<Button>());
        }

        /// <summary>
        /// Looked up on every access, so after a Restart it finds the confirm panel of the newly
        /// built scene.
        /// </summary>
        static Button Apply { get { return GameHost.Get<Button>(TestHost.Find<UISettingsConfirm>(), "applyButton"); } }

        /// <summary>
        /// Only buttons under a UISettingsWarningWindow count, with inactive parents searched too,
        /// so a same-named button outside the popup is not matched.
        /// </summary>
        static Button Popup(string button) { return TestHost.Find<Button>(b => b.name == button && b.GetComponentInParent<UISettingsWarningWindow>(true) != null); }

        /// <summary>
        /// Clicks the next arrow of the first T found; false means the click did not run, as on the
        /// locked difficulty row in game.
        /// </summary>
        static bool Next<T>() where T : UISettingsSelect { return GameHost.Click(TestHost.Find<T>().next); }

        [Fact]
        public void AppliedGraphicsAndAudioSettingsReachTheEngineAndAreReadBackAtTheNextStart()
        {
            OpenSettings(SettingsManager.SettingCategory.Graphics);
            // Nothing has changed yet, so Apply starts disabled.
            Assert.False(Apply.interactable);
            // One step of each arrow; the results are checked after Apply, for example
            // anti-aliasing going to 4 samples.
            Next<UISettingsResolution>();
            Next<UISettingsAntiAliasing>();
            Next<UISettingsRenderingDetails>();
            // Clicking the SSAO toggle turns ambient occlusion off, which the camera's
            // post-process profile shows below.
            Assert.True(GameHost.Click(TestHost.Find<UISettingsSSAO>().GetComponent<Toggle>()));
            Assert.True(GameHost.Click(Apply));

            // The engine is read directly: screen size, MSAA sample count, the culling distance of
            // layer 0 and the ambient occlusion setting of the camera's volume.
            Assert.Equal((2560, 1440), (Screen.width, Screen.height));
            Assert.Equal(4, QualitySettings.antiAliasing);
            Assert.Equal(350f, Camera.main.layerCullDistances[0]);
            PostProcessVolume volume = Camera.main.GetComponent<PostProcessVolume>();
            Assert.True(volume.profile.TryGetSettings(out AmbientOcclusion occlusion));
            Assert.False(occlusion.enabled.value);

            // The mixer is checked right after the slider moves, before Apply, so audio changes
            // reach it as the value changes.
            Category(SettingsManager.SettingCategory.Audio);
            TestHost.Find<UIAudioSliderUpdate>(s => s.isMusic).GetComponent<Slider>().value = 0.1f;
            Assert.True(AudioManager.instance.musicMixerMaster.GetFloat("MasterVolume", out float music));
            // -20 at a slider of 0.1 matches 20·log10(0.1); the last argument compares to three
            // decimal places.
            Assert.Equal(-20f, music, 3);
            Assert.True(GameHost.Click(Apply));
            // Apply writes settings.set into the save folder, which the Restart below reads back.
            Assert.True(File.Exists(Path.Combine(folder, "settings.set")));

            // After Restart the statics hold nothing from this session, so these three values come
            // from the file Apply wrote.
            Restart();
            Assert.Equal((4, false, 0.1f), (SettingsManager.CurrentPlayerGlobalSettings.antiAliasing, SettingsManager.CurrentPlayerGlobalSettings.ambiantOcclusion, SettingsManager.CurrentPlayerGlobalSettings.musicVolume));
            Assert.Empty(PlayerLoop.Exceptions);
        }
    
        [Fact]
        public void LeavingAPageWithAChangePendingAsksAndIgnoreDiscardsTheChange()
        {
            OpenSettings(SettingsManager.SettingCategory.Game);
            Toggle invert = GameHost.Get<Toggle>(TestHost.Find<UISettingsGame>(), "cameraHorizontal");
            // Toggling horizontal camera inversion leaves a change pending, not applied.
            Assert.True(GameHost.Click(invert));

            // The category click itself runs; what it does is open the warning popup while the
            // Game page stays shown.
            Assert.True(Category(SettingsManager.SettingCategory.Graphics));
            Assert.True(Popup("Ignore").gameObject.activeInHierarchy);
            Assert.True(TestHost.Find<UISettingsGame>().isActiveAndEnabled);
            // Ignore drops the pending change and then moves on to the Graphics page the player
            // asked for.
            Assert.True(GameHost.Click(Popup("Ignore")));

            Assert.False(invert.isOn);
            Assert.False(Apply.interactable);
            // Neither the applied copy nor the edited copy keeps the inversion, so discarding
            // reset both.
            Assert.False(SettingsManager.CurrentPlayerGlobalSettings.invertCamHorizontal || SettingsManager.ModifiedPlayerGlobalSettings.invertCamHorizontal);
            // The VSync row belongs to the Graphics page, so its being active shows the page
            // switch happened.
            Assert.True(TestHost.Find<UISettingsVSync>().isActiveAndEnabled);
            Assert.False(TestHost.Find<UISettingsGame>().isActiveAndEnabled);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A click on a row's field selects it and starts the capture; the key pressed then fills it.
        static UISettingsKeySet Rebind(string action, KeyCode key)
        {
            // Rows are GameObjects named after the InputsList field they bind, so nameof ties the
            // lookup to that field.
            UISettingsKeySet row = TestHost.Find<UISettingsKeySet>(k => k.name == action);
            // The field is a TMP_InputField rather than a Button, so it gets a pointer click to
            // select it.
            GameHost.PointerClick(GameHost.Get<TMP_InputField>(row, "inputField").gameObject);
            // The next key pressed becomes the binding, except Escape, which
            // EscapeCancelsAKeyCaptureAndKeepsTheKey shows cancels the capture.
            GameHost.PressKey(key);
            return row;
        }

        /// <summary>
        /// Reads the label showing the row's current key from the private playerKeyText field.
        /// </summary>
        static string KeyShown(UISettingsKeySet row) { return GameHost.Get<TextMeshProUGUI>(row, "playerKeyText").text; }

        [Fact]
        public void ARebindingIsSavedReadBackAtTheNextStartAndTheNewKeyOpensTheInventory()
        {
            OpenSettings(SettingsManager.SettingCategory.Keys);
            UISettingsKeySet inventory = Rebind(nameof(InputsList.kbInputInventory), KeyCode.U);
            // The row shows U at once; the InputsList field is checked only after Apply.
            Assert.Equal("U", KeyShown(inventory));
            Assert.True(GameHost.Click(Apply));
            Assert.Equal(KeyCode.U, InputsList.kbInputInventory);

            // Restart puts the shipped bindings back from s_Keys, so U here was read from
            // settings.set.
            Restart();
            Assert.Equal(KeyCode.U, InputsList.kbInputInventory);
            Assert.True(GameHost.NewGame("Maelis"));
            // I, the shipped inventory key, no longer opens the main panel, while U opens the
            // inventory canvas.
            GameHost.PressKey(KeyCode.I);
            Assert.False(UIMainWindow.instance.IsMainUIPanelEnabled);
            GameHost.PressKey(KeyCode.U);
            Assert.True(UIMainWindow.instance.inventoryCanvas.enabled);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void RebindingToAKeyInUseClearsTheOtherActionAndWarns()
        {
            OpenSettings(SettingsManager.SettingCategory.Keys);
            UISettingsKeySet skills = TestHost.Find<UISettingsKeySet>(k => k.name == nameof(InputsList.kbInputSkills));
            // The skills row going blank shows K was the skills action's key and has been taken
            // from it.
            Rebind(nameof(InputsList.kbInputInventory), KeyCode.K);

            Assert.Equal("", KeyShown(skills));
            // The unassigned-key warning is found by its tag and shown through its CanvasGroup
            // alpha reaching 1.
            Assert.Equal(1f, TestHost.Find<CanvasGroup>(c => c.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.KeyWarningUnassigned))).alpha);
            Assert.True(GameHost.Click(Apply));
            // After Apply the bindings match the rows: inventory on K, skills on None.
            Assert.Equal((KeyCode.K, KeyCode.None), (InputsList.kbInputInventory, InputsList.kbInputSkills));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ADiscardedRebindingIsNotAppliedByALaterApply()
        {
            OpenSettings(SettingsManager.SettingCategory.Keys);
            // U is captured but not applied; switching to the Game page opens the warning, and
            // Ignore drops the capture.
            UISettingsKeySet inventory = Rebind(nameof(InputsList.kbInputInventory), KeyCode.U);
            Category(SettingsManager.SettingCategory.Game);
            Assert.True(GameHost.Click(Popup("Ignore")));
            // The row goes back to I, the shipped inventory key.
            Assert.Equal("I", KeyShown(inventory));
            // Another change is then applied, to show Apply does not also pick up the discarded
            // key.
            Assert.True(GameHost.Click(GameHost.Get<Toggle>(TestHost.Find<UISettingsGame>(), "disableMap")));
            Assert.True(GameHost.Click(Apply));

            Assert.Equal(KeyCode.I, InputsList.kbInputInventory);
            // shortcutKeys stores each binding as text under its variable name; the inventory
            // entry still reads I.
            Assert.Equal("I", SettingsManager.CurrentPlayerGlobalSettings.shortcutKeys.Single(k => k.variableName == nameof(InputsList.kbInputInventory)).keyChar);
            Assert.True(SettingsManager.CurrentPlayerGlobalSettings.disableMap);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void EscapeCancelsAKeyCaptureAndKeepsTheKey()
        {
            OpenSettings(SettingsManager.SettingCategory.Keys);
            UISettingsKeySet inventory = Rebind(nameof(InputsList.kbInputInventory), KeyCode.Escape);

            Assert.Equal("I", KeyShown(inventory));
            Assert.Equal("I", GameHost.Get<TMP_InputField>(inventory, "inputField").text);
            // Escape was taken by the capture, so the settings menu is still open.
            Assert.True(TestHost.Find<UISettingsCloseMenu>().menuToClose.activeSelf);
            // The cancelled capture records no change.
            Assert.False(SettingsManager.Instance.SettingsHaveBeenChanged);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The settings' close button, then Escape closes the options, as the player leaves them.
        static void CloseSettings()
        {
            // Callers reach this after Apply, so no popup holds up the close; Escape then leaves
            // the options for the main menu.
            GameHost.Click(TestHost.Find<UISettingsCloseMenu>().GetComponent<Button>());
            GameHost.PressKey(KeyCode.Escape);
        }

        [Fact]
        public void FrenchChosenInTheMenuTranslatesItAndIsReadBackAtTheNextStart()
        {
            OpenSettings(SettingsManager.SettingCategory.Language);
            // One step of the language arrow from English gives French, and I2 switches at once,
            // before Apply.
            Assert.True(Next<UILanguageSelection>());
            Assert.Equal(("French", "fr"), (LocalizationManager.CurrentLanguage, LocalizationManager.CurrentLanguageCode));
            // The selector shows the language in its own name.
            Assert.Equal("Français", TestHost.Find<UILanguageSelection>().text.text);
            Assert.True(GameHost.Click(Apply));

            Restart();
            // NewProcess set English, so French has to come from settings.set within the 300
            // allowed to RunUntil.
            Assert.True(GameHost.RunUntil(() => LocalizationManager.CurrentLanguage == "French", 300));
            Assert.Equal("French", SettingsManager.CurrentPlayerGlobalSettings.currentLanguage);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void InGameTheLanguageRowIsFadedAndLocked()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            GameHost.PressKey(KeyCode.O);
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "SettingsButton" && b.isActiveAndEnabled)));
            Assert.True(Category(SettingsManager.SettingCategory.Language));

            UILanguageSelection language = TestHost.Find<UILanguageSelection>(l => l.isActiveAndEnabled);
            // Both tuple items are evaluated: the row is faded to 0.25 and a click on its arrow
            // does not run.
            Assert.Equal((0.25f, false), (language.GetComponent<CanvasGroup>().alpha, GameHost.Click(language.next)));
            // The locked arrow changed nothing, so the language stays English.
            Assert.Equal("English", LocalizationManager.CurrentLanguage);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ClosingTheSettingsWithALanguagePendingAsksAndSaveWritesIt()
        {
            OpenSettings(SettingsManager.SettingCategory.Language);
            Next<UILanguageSelection>();
            // With the language pending, the close button opens the popup instead of closing; the
            // language row stays visible.
            GameHost.Click(TestHost.Find<UISettingsCloseMenu>().GetComponent<Button>());
            Assert.True(TestHost.Find<UILanguageSelection>().isActiveAndEnabled);
            // Save in the popup keeps the change and writes it, so after Restart it is read back
            // from settings.set.
            Assert.True(GameHost.Click(Popup("Save")));

            Restart();
            Assert.Equal("French", SettingsManager.CurrentPlayerGlobalSettings.currentLanguage);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheConsolesSetLocalizationSwitchesTheLanguageAndAnUnknownCodeChangesNothing()
        {
            // SetLocalization takes a language code; fr selects French, whose LanguageCode term
            // reads Français.
            TestHost.Console("SetLocalization fr");
            Assert.Equal(("French", "Français"), (LocalizationManager.CurrentLanguage, LocalizationManager.GetTranslation("LanguageCode")));
            // zz matches no language, so French stays current.
            TestHost.Console("SetLocalization zz");
            Assert.Equal("French", LocalizationManager.CurrentLanguage);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void EscapeWithAChangePendingAsksThenWithNothingPendingClosesTheSettings()
        {
            OpenSettings(SettingsManager.SettingCategory.Game);
            Assert.True(GameHost.Click(GameHost.Get<Toggle>(TestHost.Find<UISettingsGame>(), "cameraHorizontal")));
            GameObject settings = TestHost.Find<UISettingsCloseMenu>().menuToClose;

            // With a change pending, Escape leaves the settings open and shows the Save popup.
            GameHost.PressKey(KeyCode.Escape);
            // && stops at activeSelf, so the popup is only searched for when the settings stayed
            // open.
            Assert.True(settings.activeSelf && Popup("Save").gameObject.activeInHierarchy);
            Assert.True(GameHost.Click(Popup("Save")));
            Assert.True(SettingsManager.CurrentPlayerGlobalSettings.invertCamHorizontal);
            // Nothing is pending after Save, so this Escape closes the settings.
            GameHost.PressKey(KeyCode.Escape);
            Assert.False(settings.activeSelf);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void HardChosenInTheMenuIsTheNewGamesDifficulty()
        {
            OpenSettings(SettingsManager.SettingCategory.Game);
            // One step from the default Normal shows Hard.
            Assert.True(Next<UISettingsGame>());
            Assert.Equal("Hard", TestHost.Find<UISettingsGame>().text.text);
            // After waiting 0.2, only HardArt among the difficulty assets is active.
            GameHost.Wait(0.2f);
            Assert.Equal(new[] { "HardArt" }, TestHost.Find<UISettingsDifficultyUpdate>().difficultyProperties.Select(d => d.difficultyAssets).Where(a => a.activeSelf).Select(a => a.name));
            Assert.True(GameHost.Click(Apply));
            // NewGame starts from the main menu, so the settings and options are closed first.
            CloseSettings();

            Assert.True(GameHost.NewGame("Maelis"));
            Assert.Equal(DifficultyLevelManager.DifficultyLevel.Hard, DifficultyLevelManager.Instance.ReturnDifficultyProperties().difficultyLevel);
            // The new save's header records the difficulty too; Single also checks there is
            // exactly one header.
            Assert.Equal(DifficultyLevelManager.DifficultyLevel.Hard, SaveGameManager.CurrentSaveGameStats.Single().difficultyLevel);
            // Hard's spider: a level up, a quarter more HP and XP (on Normal: level 1, 80 HP, 55 XP).
            Creatures spider = CombatJobTests.Spider(new Vector3(6, 0, 3)).MyCreature;
            // A spider spawned on the tile ahead of the start has level 2, 114 max HP and 80 base
            // XP on Hard.
            Assert.Equal((2, 114, 80), (spider.level, spider.maxHP, spider.baseXP));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void EasyChosenInTheMenuIsTheDifficultyOfItsGameResumedAfterARestart()
        {
            OpenSettings(SettingsManager.SettingCategory.Game);
            // From Normal the arrow goes Hard, Insane, Easy, so three clicks reach Easy.
            for (int i = 0; i < 3; i++) Next<UISettingsGame>();
            Assert.Equal("Easy", TestHost.Find<UISettingsGame>().text.text);
            Assert.True(GameHost.Click(Apply));
            CloseSettings();
            Assert.True(GameHost.NewGame("Maelis"));

            // After Restart, Resume loads the saved game, and the difficulty checked is the one it
            // was started on.
            Restart();
            GameHost.ClickMenuProp(UIMainMenuSelector.MenuType.ResumeGame);
            Assert.True(GameHost.WaitForLevel());
            Assert.Equal(DifficultyLevelManager.DifficultyLevel.Easy, DifficultyLevelManager.Instance.ReturnDifficultyProperties().difficultyLevel);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The end of the game (CreatureEndGame calls PlayerEndGame), then the outro back to the menu.
        static void FinishTheGame()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            // Saves are ordered by the second of the wall clock they were played at: the player plays on.
            System.Threading.Thread.Sleep(1100);
            // Starts the end sequence directly, then waits, up to 20000, for the main menu to
            // exist and LevelManager to report it available.
            PlayerEndGame.Instance.StartEndGame();
            Assert.True(GameHost.RunUntil(() => UIMainMenu.Instance != null && LevelManager.Instance.IsMainMenuAvailable, 20000, true));
            // A predicate that never holds makes RunUntil run out its 30 steps.
            GameHost.RunUntil(() => false, 30);
        }

        [Fact]
        public void TheNewGamePlusPropStartsTheFinishedGamesNewGamePlusAtTheStart()
        {
            FinishTheGame();
            UISettingsNewGamePlus prop = TestHost.Find<UISettingsNewGamePlus>();
            // A finished game enables the prop's collider, so it can be clicked in the world.
            Assert.True(prop.GetComponent<BoxCollider>().enabled);
            // ClickAt takes a world position; the prop's own position hits its collider.
            GameHost.ClickAt(prop.transform.position);
            Assert.True(GameHost.WaitForLevel());

            SaveGameManager.SaveGameStats playing = SaveGameManager.Instance.ReturnCurrentSaveGameStats();
            // The finished game is savegame1.sav, so the NG+ run is saved as savegame2.sav with
            // NG+ value 1, the party standing at a new game's start (3,0,3).
            Assert.Equal(("savegame2.sav", 1), (playing.saveGameName, playing.currentNewGamePlusValue));
            Assert.Equal(new Vector3(3, 0, 3), PlayerMovement.Instance.transform.position);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AFirstCycleSaveLoadedAfterTheNewGamePlusTakesNoNewGamePlusModifiers()
        {
            FinishTheGame();
            GameHost.ClickAt(TestHost.Find<UISettingsNewGamePlus>().transform.position);
            Assert.True(GameHost.WaitForLevel());
            // In NG+ the health multiplier is above 1; the XP and damage ones are discarded here.
            DifficultyLevelManager.Instance.ReturnCurrentNGPlusModifiers(out float hpPlus, out _, out _);
            Assert.True(hpPlus > 1f);

            // The in-game options' load list, then the finished game's save.
            GameHost.PressKey(KeyCode.O);
            Assert.True(GameHost.Click(TestHost.Find<UIButtonSaveGameController>(b => b.startGameMode == UIButtonSaveGameController.StartGame.LoadGame).GetComponent<Button>()));
            // Loads savegame1.sav, the finished first cycle, clicking only the visible copy of its
            // slot.
            Assert.True(GameHost.Click(TestHost.Find<UISaveGameInstance>(s => s.SaveGameName == "savegame1.sav" && s.isActiveAndEnabled).GetComponent<Button>()));
            Assert.True(GameHost.WaitForLevel());

            DifficultyLevelManager.Instance.ReturnCurrentNGPlusModifiers(out float hp, out float xp, out float dmg);
            // All three multipliers are back to 1: the loaded save decides them, not the NG+ run
            // played before it.
            Assert.Equal((1f, 1f, 1f), (hp, xp, dmg));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void WithNoFinishedGameTheNewGamePlusPropIsOff()
        {
            UISettingsNewGamePlus prop = TestHost.Find<UISettingsNewGamePlus>();
            // Without a finished game the collider is off and the prop shows its regular resume
            // art instead of its single NG+ asset.
            Assert.False(prop.GetComponent<BoxCollider>().enabled);
            Assert.False(GameHost.Get<List<GameObject>>(prop, "newGamePlusAssets").Single().activeSelf);
            Assert.True(GameHost.Get<GameObject>(prop, "regularResumeGameAssets").activeSelf);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The difficulties the Game page's arrow goes through, from the one shown.
        static string[] Difficulties()
        {
            // Opens the Game page first, so it needs the main menu; reading starts from the
            // difficulty shown.
            OpenSettings(SettingsManager.SettingCategory.Game);
            // Each element clicks next and then reads the label; ToArray forces the five clicks in
            // order.
            return Enumerable.Range(0, 5).Select(i => { Next<UISettingsGame>(); return TestHost.Find<UISettingsGame>().text.text; }).ToArray();
        }

        [Fact]
        public void FinishingTheGameUnlocksItsAchievementAndTheNightmareDifficulty()
        {
            FinishTheGame();

            // The constructor's ResetAll cleared these, so the achievement and the stat were set
            // during this run.
            Assert.True(new Achievement("ACH_CompleteGame").State);
            Assert.Equal(1, SteamUserStats.GetStatInt("STA_CompleteGame"));
            // Nightmare now joins the cycle that BeforeTheGameIsFinishedNightmareCannotBeChosen
            // shows without it.
            Assert.Contains("Nightmare", Difficulties());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheTeamEnteringASecretsAchievementVolumeRaisesItsStatAndAchievement()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            // Builds an achievement volume for CompleteSecret01 on the tile ahead of the start.
            GameHost.BuildAchievementVolume(new Vector3(6, 0, 3), SteamworksAchievements.AchievementEnums.CompleteSecret01);

            // A stone dropped into it raises nothing; the party walking in does.
            TestHost.Drop("Stone", new Vector3(6, 0, 3));
            GameHost.Wait(1.5f);
            // The stone is given 1.5 inside the volume; the stat staying 0 shows only the party
            // counts.
            Assert.Equal(0, SteamUserStats.GetStatInt("STA_CompleteSecret01"));
            WorldJobTests.Step(KeyCode.W);

            // Waits up to 600 for the achievement, then checks the stat was raised once.
            Assert.True(GameHost.RunUntil(() => new Achievement("ACH_CompleteSecret01").State, 600));
            Assert.Equal(1, SteamUserStats.GetStatInt("STA_CompleteSecret01"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void BeforeTheGameIsFinishedNightmareCannotBeChosen()
        {
            // From Normal the arrow cycles through Hard, Insane, Easy, Normal, four difficulties,
            // so the fifth click is back on Hard.
            Assert.Equal(new[] { "Hard", "Insane", "Easy", "Normal", "Hard" }, Difficulties());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        /// <summary>
        /// The sections of PrisonCells' tutorial volume; the volume built in
        /// SomethingElseThanThePartyEnteringATutorialVolumeShowsNothing uses them too.
        /// </summary>
        static readonly TutorialManager.TutorialSection[] Tutorials = { TutorialManager.TutorialSection.PlayerMvt, TutorialManager.TutorialSection.PlayerMenus };

        /// <summary>
        /// Reads a text by GameObject name, searching only under the TutorialManager so other Title
        /// or Text labels are skipped.
        /// </summary>
        static string Text(string name) { return TestHost.Find<TextMeshProUGUI>(t => t.name == name && t.GetComponentInParent<TutorialManager>() != null).text; }

        [Fact]
        public void ATutorialVolumeAndTheGamesCodeShowTheirPanelsOnceAndTheReplayMenuListsThemEachExpandingToItsDescriptionWithItsKeys()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            // The manager's private template canvas; its enabled flag tells whether a tutorial is
            // on screen.
            Canvas window = GameHost.Get<Canvas>(TutorialManager.Instance, "tutorialWindowTemplate");
            Button button = window.GetComponentInChildren<Button>();

            // A first step of a new game, to the left, enters PrisonCells' tutorial volume.
            WorldJobTests.Step(KeyCode.A);
            // Waits up to 300 for the window, then 5 more for its texts.
            Assert.True(GameHost.RunUntil(() => window.enabled, 300));
            GameHost.RunUntil(() => false, 5);
            // The volume's panels follow one another: Next leads from Moving to Menus to World
            // map, whose button reads Close.
            Assert.Equal(("Moving", "Next"), (Text("Title"), Text("Text")));
            Assert.Contains("W,A,S,D", Text("Description"));
            Assert.True(GameHost.Click(button));
            GameHost.RunUntil(() => false, 5);
            Assert.Equal(("Menus", "Next"), (Text("Title"), Text("Text")));
            Assert.True(GameHost.Click(button));
            GameHost.RunUntil(() => false, 5);
            Assert.Equal(("World map", "Close"), (Text("Title"), Text("Text")));
            Assert.True(GameHost.Click(button));
            Assert.False(window.enabled);
            // Closing the last panel writes extra.set, which carries the completed tutorials
            // through Restart.
            Assert.True(File.Exists(Path.Combine(folder, "extra.set")));

            // The game's own code shows a tutorial: an arrow put in a hand shows the quick arrows'.
            TestHost.Carry("Arrow");
            GameHost.PutInHand("Arrow", false);
            Assert.True(GameHost.RunUntil(() => window.enabled, 300));
            Assert.Equal(("Arrows", "Close"), (Text("Title"), Text("Text")));
            Assert.StartsWith("Click the arrow button", Text("Description"));
            Assert.True(GameHost.Click(button));

            // O opens the options, their Tutorials button the list of the tutorials seen.
            GameHost.PressKey(KeyCode.O);
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "TutorialsButton")));
            GameObject replay = TestHost.Find<UITutorialMenu>().gameObject;
            Assert.True(replay.activeInHierarchy);
            GameHost.RunUntil(() => false, 5);
            UITutorialEntry[] entries = replay.GetComponentsInChildren<UITutorialEntry>();
            // The list holds the four tutorials seen, in the order they were shown.
            Assert.Equal(new[] { "Moving", "Menus", "World map", "Arrows" }, entries.Select(e => GameHost.Get<TextMeshProUGUI>(e, "titleTextMesh").text));
            // An entry's button shows its description, with its keys, and hides it again.
            TextMeshProUGUI description = GameHost.Get<TextMeshProUGUI>(entries[0], "descTextMesh");
            Button expand = entries[0].GetComponentInChildren<Button>();
            Assert.True(GameHost.Click(expand));
            GameHost.RunUntil(() => false, 2);
            Assert.True(description.gameObject.activeSelf);
            Assert.Contains("W,A,S,D", description.text);
            // The description has its key names filled in: it contains W,A,S,D and no {[ marker.
            Assert.DoesNotContain("{[", description.text);
            Assert.True(GameHost.Click(expand));
            Assert.False(description.gameObject.activeSelf);
            // With every tutorial of the game seen (the debug panel's Unlock Tutorials), the list opened again holds them
            // all on the screen: the last one's button shows its description.
            DebugMethods debug = TestHost.Find<DebugMethods>();
            // openPanel is clicked before and after Unlock Tutorials.
            Assert.True(GameHost.Click(debug.openPanel) && GameHost.Click(debug.unlockTutorials) && GameHost.Click(debug.openPanel));
            Button tutorials = TestHost.Find<Button>(b => b.name == "TutorialsButton");
            // The Tutorials button is clicked twice before the list is read again.
            Assert.True(GameHost.Click(tutorials) && GameHost.Click(tutorials));
            entries = replay.GetComponentsInChildren<UITutorialEntry>();
            // One entry for each tutorial in the manager's myCurrentTutorials list.
            Assert.Equal(GameHost.Get<List<TutorialManager.Tutorials>>(TutorialManager.Instance, "myCurrentTutorials").Count, entries.Length);
            description = GameHost.Get<TextMeshProUGUI>(entries[^1], "descTextMesh");
            Assert.True(GameHost.Click(entries[^1].GetComponentInChildren<Button>()));
            Assert.True(description.gameObject.activeSelf);
            var corners = new Vector3[4];
            description.rectTransform.GetWorldCorners(corners);
            // Corner 0 is bottom-left and corner 2 top-right; both must fall inside the screen's
            // width and height.
            Assert.True(corners[0].x >= 0 && corners[0].y >= 0 && corners[2].x <= Screen.width && corners[2].y <= Screen.height);
            // A click on the bottom of the first entry's unfolded description leaves the entry below it folded.
            Assert.True(GameHost.Click(entries[0].GetComponentInChildren<Button>()));
            GameHost.Get<TextMeshProUGUI>(entries[0], "descTextMesh").rectTransform.GetWorldCorners(corners);
            // The mouse goes 5 above the bottom edge of the first description, at its horizontal
            // middle, and Mouse0 clicks there.
            PlayerLoop.SetMousePosition(new Vector3((corners[0].x + corners[2].x) / 2, corners[0].y + 5, 0));
            GameHost.PressKey(KeyCode.Mouse0);
            // The sixth entry's description stays hidden after that click.
            Assert.False(GameHost.Get<TextMeshProUGUI>(entries[5], "descTextMesh").gameObject.activeSelf);

            Restart();
            // After Restart the completed sections can only come from extra.set.
            Assert.True(TutorialManager.Instance.IsTutorialAlreadyCompleted(Tutorials.ToList()));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void SomethingElseThanThePartyEnteringATutorialVolumeShowsNothing()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            GameHost.BuildTutorialVolume(new Vector3(6, 0, 3), Tutorials); // a tutorial volume of the level on the tile ahead
            // A stone dropped on the volume's tile, given 60 steps to land and trigger.
            TestHost.Drop("Stone", new Vector3(6, 0, 3));
            GameHost.RunUntil(() => false, 60);

            Assert.False(GameHost.Get<Canvas>(TutorialManager.Instance, "tutorialWindowTemplate").enabled);
            // No tutorial was recorded as completed, and the window stayed off.
            Assert.Empty(TutorialManager.Instance.dictOfCompletedTutorials);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheCameraSlidersSetTheFieldOfViewAndHeightOfThePartysCamera()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            // The camera is a child of the party; its local height before the sliders is the
            // baseline.
            Camera camera = PlayerMovement.Instance.GetComponentInChildren<Camera>();
            float height = camera.transform.localPosition.y;

            // The sliders are set through their value, with no clicks.
            GameHost.Get<Slider>(TestHost.Find<FOVSlider>(), "sliderFOV").value = 70;
            GameHost.Get<Slider>(TestHost.Find<CameraSliderPosition>(), "sliderYPos").value = 0.25f;

            Assert.Equal(70f, camera.fieldOfView);
            // The height slider adds 0.25 to the starting local height, compared to three decimal
            // places.
            Assert.Equal(height + 0.25f, camera.transform.localPosition.y, 3);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void InGameTheOptionsSettingsButtonOpensTheSettingsOnTheGamePageWithTheDifficultyLockedAndEscapeClosesThem()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            GameHost.PressKey(KeyCode.O);
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "SettingsButton")));

            // The page opens on its first section, the Game page.
            UISettingsDifficulty difficulty = TestHost.Find<UISettingsDifficulty>();
            Assert.True(difficulty.isActiveAndEnabled);
            CanvasGroup row = GameHost.Get<CanvasGroup>(difficulty, "difficultyCanvas");
            // The row is faded to 0.25 and not interactable, with an overlay panel shown over it.
            Assert.Equal((0.25f, false), (row.alpha, row.interactable));
            Assert.True(GameHost.Get<GameObject>(difficulty, "difficultyOverlayPanel").activeSelf);
            // The locked row takes no click: the difficulty shown stays Normal.
            Assert.False(Next<UISettingsGame>());
            Assert.Equal("Normal", TestHost.Find<UISettingsGame>().text.text);

            // At a smaller resolution the UI scales to the screen: the page's Close and the options' Settings answer.
            Assert.True(Category(SettingsManager.SettingCategory.Graphics));
            UISettingsResolution resolution = TestHost.Find<UISettingsResolution>();
            // Two steps back from the current resolution, then Apply, give 1280x720.
            Assert.True(GameHost.Click(resolution.previous) && GameHost.Click(resolution.previous) && GameHost.Click(Apply));
            Assert.Equal((1280, 720), (Screen.width, Screen.height));
            // At the smaller resolution the close button and the options' Settings button still
            // take clicks.
            Assert.True(GameHost.Click(TestHost.Find<UISettingsCloseMenu>().GetComponent<Button>()));
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "SettingsButton")));

            // Escape closes the settings.
            GameHost.PressKey(KeyCode.Escape);
            // Escape from the reopened settings turns off the main window's settings object.
            Assert.False(UIMainWindow.instance.settings.activeSelf);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The new game plus makes the creatures hit harder, as it makes them tougher: its damage multiplier, like its
        // health one, starts above 1.
        [Fact]
        public void TheNewGamePlusStartedFromItsPropRaisesTheCreaturesDamage()
        {
            FinishTheGame();
            GameHost.ClickAt(TestHost.Find<UISettingsNewGamePlus>().transform.position);
            Assert.True(GameHost.WaitForLevel());

            DifficultyLevelManager.Instance.ReturnCurrentNGPlusModifiers(out float hp, out _, out float dmg);
            Assert.True(hp > 1f);
            // The damage multiplier is printed in the failure message.
            Assert.True(dmg > 1f, "damage multiplier " + dmg);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void HardChosenInTheMenuThenDiscardedLeavesTheResumedGameOnNormal()
        {
            // A save is made before Restart, so Resume has a game to load.
            Assert.True(GameHost.NewGame("Maelis"));
            Restart();
            OpenSettings(SettingsManager.SettingCategory.Game);
            Assert.True(Next<UISettingsGame>());
            Assert.Equal("Hard", TestHost.Find<UISettingsGame>().text.text);
            GameHost.Wait(0.2f);
            // Closing asks whether to keep the change; the player discards it.
            GameHost.Click(TestHost.Find<UISettingsCloseMenu>().GetComponent<Button>());
            Assert.True(GameHost.Click(Popup("Ignore")));
            // Escape then leaves the options for the main menu's Resume prop.
            GameHost.PressKey(KeyCode.Escape);

            GameHost.ClickMenuProp(UIMainMenuSelector.MenuType.ResumeGame);
            Assert.True(GameHost.WaitForLevel());
            // Resume loads the game played on Normal, since the discarded Hard was never applied.
            Assert.Equal(DifficultyLevelManager.DifficultyLevel.Normal, DifficultyLevelManager.Instance.ReturnDifficultyProperties().difficultyLevel);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // Reverting a page to its defaults leaves the other pages' applied settings: the Game page's inverted camera and
        // the Keys page's rebinding stay through the Audio page's revert, and the Keys page's revert gives the key back.
        [Fact]
        public void RevertingAPageToItsDefaultsLeavesTheOtherPagesSettings()
        {
            OpenSettings(SettingsManager.SettingCategory.Game);
            // The inversion is applied first, so it is part of the current settings before any
            // revert.
            Assert.True(GameHost.Click(GameHost.Get<Toggle>(TestHost.Find<UISettingsGame>(), "cameraHorizontal")) && GameHost.Click(Apply));
            Assert.True(Category(SettingsManager.SettingCategory.Keys));
            Rebind(nameof(InputsList.kbInputInventory), KeyCode.U);
            Assert.True(GameHost.Click(Apply));
            // The confirm panel's cancelButton is the revert button.
            Button revert = GameHost.Get<Button>(TestHost.Find<UISettingsConfirm>(), "cancelButton");

            // Reverting on the Audio page restores only audio: the inversion and the U binding
            // remain.
            Assert.True(Category(SettingsManager.SettingCategory.Audio) && GameHost.Click(revert));
            Assert.Equal((true, KeyCode.U), (SettingsManager.CurrentPlayerGlobalSettings.invertCamHorizontal, InputsList.kbInputInventory));
            Assert.True(Category(SettingsManager.SettingCategory.Keys) && GameHost.Click(revert));
            Assert.Equal((true, KeyCode.I), (SettingsManager.CurrentPlayerGlobalSettings.invertCamHorizontal, InputsList.kbInputInventory));
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
