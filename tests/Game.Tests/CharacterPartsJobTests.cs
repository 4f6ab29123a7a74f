/*
 * Drives the running game as the player would: each test starts a new game or opens the creator
 * through GameHost, presses keys, clicks buttons and hovers entries, then reads the shown texts
 * and objects back by their field names and checks them. xUnit builds a new instance for every
 * test, so the constructor's TestHost.Boot and Dispose's TestHost.Reset bracket each one, and the
 * class keeps no state of its own between tests. Small helpers read a named label, hover a control
 * until its tooltip exists, walk the creator to a Warrior game and list a skill category's
 * entries. Every test ends by asserting that PlayerLoop.Exceptions is empty, so anything gathered
 * there fails the test even when the visible checks pass.
 */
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

        /// <summary>
        /// xUnit calls Dispose after each test whether it passed or failed, so Reset always runs
        /// before the next test boots.
        /// </summary>
        public void Dispose()
        {
            TestHost.Reset();
        }

        /// <summary>
        /// The text of the TextMeshProUGUI that GameHost.Get returns for owner's field; every label
        /// assertion below goes through it.
        /// </summary>
        static string Text(Component owner, string field)
        {
            return GameHost.Get<TextMeshProUGUI>(owner, field).text;
        }

        // The player moves the mouse over the UI object; the tooltip it shows once the tooltip's own Start has run.
        static T Hover<T>(Component target) where T : Component
        {
            GameHost.MoveMouseTo((RectTransform)target.transform);
            T tooltip = null;
            // The assignment inside the lambda keeps the found tooltip for the return; RunUntil
            // gives up at its limit of 10, and the assertion then fails instead of returning null.
            Assert.True(GameHost.RunUntil(() => (tooltip = UnityEngine.Object.FindAnyObjectByType<T>()) != null, 10));
            // The extra frame lets the tooltip's Start run, so its texts are filled before the
            // caller reads them.
            PlayerLoop.RunFrame();
            return tooltip;
        }

        [Fact]
        public void KListsTheClassSkillsByCategoryWithTheirCostAndThePointsLeftThatAnUpgradeLowers()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            GameHost.PressKey(KeyCode.K);

            UIToggleSkillCategory[] categories = UnityEngine.Object.FindObjectsByType<UIToggleSkillCategory>(FindObjectsSortMode.None);
            // Title and costValue of each category are read as pairs: both the class and the
            // common category show a cost of 1.
            Assert.Equal(new[] { ("Class skills", "1"), ("Common skills", "1") }, categories.Select(c => (Text(c, "title"), Text(c, "costValue"))));
            Assert.Equal(new[] { "Archery", "Lore", "Memorization" }, Skills("Primary"));
            Assert.Equal(new[] { "Rune embedding", "Rune extracting" }, Skills("Common"));
            // A new level 1 character starts with 2 points left, read from the label rather than
            // from the character.
            TextMeshProUGUI points = GameHost.Get<TextMeshProUGUI>(TestHost.Find<UIRemainingSkillPoints>(), "skillPointsText");
            Assert.Equal("2", points.text);

            // One Archery upgrade spends the class cost of 1, so the label goes from 2 to 1.
            Assert.True(GameHost.Click(GameHost.Get<Button>(TestHost.Find<UISetCurrentSkill>(s => s.name == "Archery"), "UpgradeButton")));
            Assert.Equal("1", points.text);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // From the main menu, a new game through the creator for a Warrior (the class before the Ranger), whose abilities are
        // rolled again for the class.
        static void NewWarriorGame(string name)
        {
            // The start button is kept for the last click, after the class and abilities are set.
            Button startGame = GameHost.OpenCreator(name);
            UIButtonsCustomization steps = TestHost.Find<UIButtonsCustomization>();
            // Back leaves the first step for the class choice, where PreviousClass moves one class
            // back.
            Assert.True(GameHost.Click(GameHost.Get<GameObject>(steps, "buttonBack").GetComponent<Button>()));
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "PreviousClass")));
            Assert.True(GameHost.Click(GameHost.Get<Button>(UICharacterPointsManager.Instance, "randomStatsButton")));
            // Next commits the step; one frame runs before the start click.
            Assert.True(GameHost.Click(GameHost.Get<GameObject>(steps, "buttonNext").GetComponent<Button>()));
            PlayerLoop.RunFrame();
            // The && stops at a refused click, so WaitForLevel runs only once the start was
            // accepted.
            Assert.True(GameHost.Click(startGame) && GameHost.WaitForLevel());
        }

        // The skills shown in K's list of the category, by their names.
        static string[] Skills(string category) => TestHost.Find<UISetCategorySkill>(l => l.name == category).GetComponentsInChildren<UIAssignSkillTemplate>()
            .Select(e => GameHost.Get<TextMeshProUGUI>(e, "skillTitle").text).ToArray();

        [Fact]
        public void WithKOpenEachCompanionSelectedShowsItsClassSkillsAndTheirTooltipsAndSpendsItsPointsOnThem()
        {
            // Brom leads as a Warrior; Vesk and Joymanda join as companions.
            NewWarriorGame("Brom");
            PartyJobTests.Recruit("Vesk");
            PlayerManager.Player joymanda = PartyJobTests.Recruit("Joymanda");
            // Level 2 gives each member two skill points.
            TestHost.Console("XPAdd 400");
            GameHost.PressKey(KeyCode.Quote);
            GameHost.PressKey(KeyCode.K);
            // With the leader selected, the Warrior's only class skill is listed; the common list
            // is the same for every member.
            Assert.Equal(new[] { "Swordsmanship" }, Skills("Primary"));
            Assert.Equal(new[] { "Rune embedding", "Rune extracting" }, Skills("Common"));
            // With the common list folded (its title's button), the class skill is hovered: its tooltip names it and tells what it
            // does; it has no requirement.
            Button fold = GameHost.Get<Button>(TestHost.Find<UIToggleSkillCategory>(c => c.name == "CommonSkills"), "expandableButton");
            // Folding the common list leaves the Swordsmanship entry free to hover.
            Assert.True(GameHost.Click(fold));
            UIToolTipSkillSet tooltip = Hover<UIToolTipSkillSet>(TestHost.Find<UISetCurrentSkill>(s => s.name == "Swordsmanship"));
            Assert.Equal(("Swordsmanship", "One-handed swords deal more damage."), (Text(tooltip, "titleText"), Text(tooltip, "contentText")));
            Assert.False(GameHost.Get<GameObject>(tooltip, "requirement").activeSelf);
            GameHost.MoveMouseAway();
            // The second click on the same button unfolds the common list again.
            Assert.True(GameHost.Click(fold));

            // F2 then F3 switch the selection to the next members; K's lists follow it: Vesk shows
            // no class skill, Joymanda three, and the common list never changes.
            GameHost.PressKey(KeyCode.F2);
            Assert.Empty(Skills("Primary"));
            Assert.Equal(new[] { "Rune embedding", "Rune extracting" }, Skills("Common"));
            GameHost.PressKey(KeyCode.F3);
            Assert.Equal(new[] { "Archery", "Lore", "Memorization" }, Skills("Primary"));
            Assert.Equal(new[] { "Rune embedding", "Rune extracting" }, Skills("Common"));
            Assert.True(GameHost.Click(fold));
            // The isActiveAndEnabled filter skips any inactive entry of the same name, so the
            // hovered one is in the list now shown.
            tooltip = Hover<UIToolTipSkillSet>(TestHost.Find<UISetCurrentSkill>(s => s.name == "Memorization" && s.isActiveAndEnabled));
            Assert.Equal(("Memorization", "Memorize more spells."), (Text(tooltip, "titleText"), Text(tooltip, "contentText")));
            Assert.False(GameHost.Get<GameObject>(tooltip, "requirement").activeSelf);
            GameHost.MoveMouseAway();
            Button archery = GameHost.Get<Button>(TestHost.Find<UISetCurrentSkill>(s => s.name == "Archery" && s.isActiveAndEnabled), "UpgradeButton");
            // Two clicks use the two points from level 2; the validation button commits them, and
            // Archery reads 3, so it started at 1.
            Assert.True(GameHost.Click(archery) && GameHost.Click(archery));
            Assert.True(GameHost.Click(TestHost.Find<UISkillValidation>().GetComponent<Button>()));
            Assert.Equal(3, joymanda.playerSkills.Single(s => s.skillName == "Archery").currentLevel);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AfterAGameWhoseSkillsPanelWasOpenedClosedAndLeftOpenTheCreatorsClassButtonsSetTheClassWithoutAnError()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            GameHost.PressKey(KeyCode.K);
            // The second K closes the panel, the third opens it again.
            GameHost.PressKey(KeyCode.K);
            GameHost.PressKey(KeyCode.K); // opened again, left open
            GameHost.PressKey(KeyCode.O);
            foreach (bool confirm in new[] { false, true })
            {
                // The non-confirming button is clicked first, then the confirming one, so the
                // return to the main menu goes through its confirmation.
                Assert.True(GameHost.Click(TestHost.Find<UIButtonReturnMainMenu>(b => b.isConfirmQuittingMainMenu == confirm).GetComponent<Button>()));
            }
            // The large limit of 6000 leaves the return to the main menu room to finish.
            Assert.True(GameHost.RunUntil(() => LevelManager.Instance.IsMainMenuAvailable, 6000, true));

            GameHost.OpenCreator("Brom");
            Assert.True(GameHost.Click(GameHost.Get<GameObject>(TestHost.Find<UIButtonsCustomization>(), "buttonBack").GetComponent<Button>()));
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "PreviousClass")));
            // One PreviousClass click from the creator's starting class makes the Warrior the
            // selected profession.
            Assert.Equal("Warrior", SkillsManager.CurrentSelectedProfession);
            // The abilities start at the Warrior's minimums.
            Assert.Equal(new[] { "10", "8", "10", "6", "6" }, TestHost.Find<UICharacterPointsManager>().GetComponentsInChildren<UICharacterDistributePoints>().Select(r => Text(r, "textPoint")));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void HoveringASkillInKShowsItsTooltipUntilTheMouseLeaves()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            GameHost.PressKey(KeyCode.K);

            // The second skill of the first category's list.
            UIToolTipSkillSet tooltip = Hover<UIToolTipSkillSet>(TestHost.Find<UISetCurrentSkill>(s => s.name == "Lore"));
            // Lore's tooltip shows a maximum of 3 levels.
            Assert.Equal(("Lore", "3"), (Text(tooltip, "titleText"), Text(tooltip, "maxLevelsValue")));
            GameHost.MoveMouseAway();
            // The condition never holds, so RunUntil simply runs to its limit of 2, giving the
            // tooltip time to go away before the check.
            GameHost.RunUntil(() => false, 2);
            Assert.True(UnityEngine.Object.FindAnyObjectByType<UIToolTipSkillSet>() == null);

            // The entry's object is named RuneExtracting while its title reads Rune extracting, so
            // entries are found by object name and checked by shown text.
            tooltip = Hover<UIToolTipSkillSet>(TestHost.Find<UISetCurrentSkill>(s => s.name == "RuneExtracting"));
            Assert.Equal(("Rune extracting", "5"), (Text(tooltip, "titleText"), Text(tooltip, "maxLevelsValue")));
            Assert.StartsWith("Take the runes back out", Text(tooltip, "contentText"));
            Assert.False(GameHost.Get<GameObject>(tooltip, "requirement").activeSelf);
            GameHost.MoveMouseAway();
            GameHost.RunUntil(() => false, 2);
            Assert.True(UnityEngine.Object.FindAnyObjectByType<UIToolTipSkillSet>() == null);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheTraitsChosenInTheCreatorShowInK()
        {
            Button startGame = GameHost.OpenCreator("Maelis");
            // The random button fills the creator's trait list, read back before the game starts.
            Assert.True(GameHost.Click(GameHost.Get<Button>(UICharacterTraitManager.Instance, "randomTraitButton")));
            // Names are sorted on both sides so the check doesn't depend on the order K lays them
            // out in.
            string[] chosen = UICharacterTraitManager.Instance.CharacterTraits.Select(t => t.traitName).OrderBy(n => n).ToArray();
            Assert.True(GameHost.Click(startGame) && GameHost.WaitForLevel());

            GameHost.PressKey(KeyCode.K);
            UISetCategoryTrait traits = TestHost.Find<UISetCategoryTrait>();
            Assert.Equal(chosen, traits.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).OrderBy(n => n));
            Assert.Equal("Cyclops", GameHost.Get<Transform>(traits, "negativeTraits").GetComponentInChildren<TextMeshProUGUI>().text);
            // With traits chosen, the message for having no trait stays hidden.
            Assert.False(GameHost.Get<GameObject>(TestHost.Find<UITraitTitle>(), "traitMessageNoTrait").activeSelf);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheInventoryShowsTheSelectedCharactersVitalsAndItsXPBarMovesWithXP()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            GameHost.PressKey(KeyCode.I);
            UICharacterVitals vitals = TestHost.Find<UICharacterVitals>();
            Slider xp = GameHost.Get<Slider>(vitals, "sliderXP");
            Assert.Equal(("Maelis", "Ranger", "1"), (Text(vitals, "characterName"), Text(vitals, "characterProfession"), Text(vitals, "characterLevel")));
            // The bar's value before the gain is kept, so the check holds whatever XP the new
            // character starts with.
            float before = xp.value;

            TestHost.Console("XPAdd 10");
            // The never-true condition just lets 3 rounds run so the bar can update.
            GameHost.RunUntil(() => false, 3);
            Assert.Equal(before + 10, xp.value);
            // The label shows the new value over the bar's maximum: a bar at 0 with a maximum of
            // 100 must read 10 / 100.
            Assert.Equal($"{before + 10} / {xp.maxValue}", Text(vitals, "textXP"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ACompanionLeftAtACampIsListedInNAndAClickSelectsItWhoseCraftingIsLocked()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            PlayerManager.Player joymanda = PartyJobTests.Recruit("Joymanda");
            PlayerManager.Player bran = PartyJobTests.Recruit("Bran");
            GameHost.PressKey(KeyCode.N);
            // With every companion still in the party, N shows only its default text.
            GameObject none = GameHost.Get<GameObject>(TestHost.Find<UICharactersInWorld>(), "defaultText");
            Assert.True(none.activeSelf);
            // The second N closes the panel before the camp is placed.
            GameHost.PressKey(KeyCode.N);
            // The camp kit used from the right hand places the camp ahead; the companions are left there.
            CraftingJobTests.UseFireCampFromTheHand();
            GameHost.PressKey(KeyCode.F2);
            foreach (PlayerManager.Player companion in new[] { bran, joymanda })
            {
                // Bran is left first, then Joymanda, each through the portrait's right click and
                // the confirmation's apply button, with a second's wait between.
                PartyJobTests.RightClickPortrait(companion);
                Assert.True(GameHost.Click(GameHost.Get<Button>(UICharacterRemove.UIPopupConfirmation.GetComponent<UICharacterRemoveInformation>(), "applyButton")));
                GameHost.Wait(1f);
            }

            GameHost.PressKey(KeyCode.N);
            UICharacterInWorldAssignPlayer[] entries = TestHost.Find<UICharactersInWorld>().GetComponentsInChildren<UICharacterInWorldAssignPlayer>();
            // The entries list Joymanda before Bran, though Bran was left first, each at a fire
            // camp; the default text is then hidden.
            Assert.Equal(new[] { (joymanda.attributes.name, "At a fire camp"), (bran.attributes.name, "At a fire camp") }, entries.Select(e => (Text(e, "characterName"), Text(e, "CharacterCampLocation"))));
            Assert.False(none.activeSelf);
            // Clicking the first entry selects Joymanda, though she is away at the camp.
            GameHost.PointerClick(entries[0].gameObject);
            Assert.Same(joymanda, PlayerManager.Instance.ReturnCurrentSelectedCharacter());

            GameHost.PressKey(KeyCode.C);
            // In crafting (C) the confirmation is hidden, alpha 0, and the RemoteCharacter label
            // shown, alpha 1, so the distant character can't craft.
            Assert.Equal(0, TestHost.Find<UICraftingItemConfirmation>().GetComponent<CanvasGroup>().alpha);
            Assert.Equal(1, TestHost.Find<TextMeshProUGUI>(t => t.name == "RemoteCharacter").GetComponent<CanvasGroup>().alpha);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void APanelsTutorialShowsTheFirstTimeItOpensAndTheWindowsHelpShowsItsTabs()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            Canvas window = GameHost.Get<Canvas>(TutorialManager.Instance, "tutorialWindowTemplate");
            string Title() => GameHost.Get<TextMeshProUGUI>(TutorialManager.Instance, "titleTutorial").text;

            GameHost.PressKey(KeyCode.K);
            // The first K shows the Skills tutorial within 10 rounds.
            Assert.True(GameHost.RunUntil(() => window.enabled, 10));
            Assert.Equal("Skills", Title());
            GameHost.PressKey(KeyCode.I);
            Assert.False(window.enabled);
            GameHost.PressKey(KeyCode.K);
            // Five rounds pass and the window stays closed, so the tutorial shows only on the
            // panel's first opening.
            GameHost.RunUntil(() => false, 5);
            Assert.False(window.enabled);

            // The window's "?": a left click shows the tabs' tutorial, a right click closes it.
            GameObject help = TestHost.Find<UIShowTutorialOnEvent>().gameObject;
            GameHost.PointerClick(help);
            Assert.True(GameHost.RunUntil(() => window.enabled, 10));
            Assert.Equal("Tabs", Title());
            GameHost.PointerClick(help, PointerEventData.InputButton.Right);
            Assert.False(window.enabled);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheSkillsPanelsHelperTooltipShowsOnlyWhileItsToggleIsOn()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            GameHost.PressKey(KeyCode.K);
            RectTransform primary = (RectTransform)TestHost.Find<UIToggleSkillCategory>(c => c.name == "PrimarySkills").transform;
            // Only objects named PrimarySkills directly under the canvas manager count, which
            // leaves out the category toggle of the same name inside K.
            string[] Help() => UICanvasManager.instance.GetComponentsInChildren<Transform>().Where(t => t.name == "PrimarySkills" && t.parent == UICanvasManager.instance.transform)
                .Select(t => t.GetComponentInChildren<TextMeshProUGUI>().text).ToArray();

            GameHost.MoveMouseTo(primary);
            // The wait's result isn't asserted; the next line checks the text itself.
            GameHost.RunUntil(() => Help().Any(), 10);
            Assert.Equal(new[] { "Skills of your own class." }, Help());
            GameHost.MoveMouseAway();
            // The TooltipHelper toggle is clicked off, then the mouse returns to the same
            // category.
            Assert.True(GameHost.Click(TestHost.Find<TooltipHelper>().GetComponent<Toggle>()));
            GameHost.MoveMouseTo(primary);
            // Five rounds give a tooltip time to appear; none does while the toggle is off.
            GameHost.RunUntil(() => false, 5);
            Assert.Empty(Help());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheRandomNameFillsTheNameFieldAndLetsTheGameStart()
        {
            Button startGame = GameHost.OpenCreator("");
            // With an empty name, the start click is refused and returns false.
            Assert.False(GameHost.Click(startGame));

            Assert.True(GameHost.Click(TestHost.Find<PlayerNameGenerator>().GetComponent<Button>()));
            string name = GameHost.Get<TMP_InputField>(UICharacterPointsManager.Instance, "characterNameText").text;
            // The generated name must be longer than two letters and start with a capital.
            Assert.True(name.Length > 2 && char.IsUpper(name[0]));
            // A frame runs before the start click, the same order NewWarriorGame keeps after Next.
            PlayerLoop.RunFrame();
            Assert.True(GameHost.Click(startGame));
            // The character created carries the generated name.
            Assert.Equal(name, PlayerManager.Instance.ReturnCharacterPlayer().attributes.name);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AColourSavedInThePickerRecoloursAPartWhenItsSwatchIsClicked()
        {
            GameHost.EnterCreator();
            // Clicks the button with that object name and returns whether the click was taken.
            bool Click(string button) => GameHost.Click(TestHost.Find<Button>(b => b.name == button));
            UICharacterColorCustomization hair = TestHost.Find<UICharacterColorCustomization>(c => c.colorSection == PlayerManager.PlayerBodyType.Hair);
            // The hair colour is read from the first renderer found, inactive ones included,
            // through its shared material.
            Color Hair() => GameHost.Get<GameObject>(hair, "character").GetComponentInChildren<Renderer>(true).sharedMaterial.GetColor("_Color_Hair");
            Color orange = new Color(1f, 0.5f, 0f);

            // The hair's swatch opens the picker; the orange preset colours the hair and Save keeps it.
            Assert.True(Click("HairColor") && Click("Color1") && Click("Save"));
            Assert.Equal(orange, Hair());
            // Color0 recolours the hair black without touching what Save kept.
            Assert.True(Click("Color0"));
            Assert.Equal(Color.black, Hair());

            // The saved swatch brings back the orange stored by Save.
            Assert.True(Click("Saved"));
            Assert.Equal(orange, Hair());
            // Save keeps the colour the picker shows, the saved swatch's orange.
            Assert.True(Click("Save") && Click("Color0") && Click("Saved"));
            Assert.Equal(orange, Hair());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void WithTheDebugPanelOpenTheCreatorsLowerRowsAndSwatchesTakeTheirClicksAndGenerateCustoNamesTheCharacter()
        {
            GameHost.EnterCreator();
            DebugMethods debug = TestHost.Find<DebugMethods>();
            // The creator's controls are then used with the debug panel open over them.
            Assert.True(GameHost.Click(debug.openPanel));

            UICharacterSelectEyes eyes = TestHost.Find<UICharacterSelectEyes>();
            // Next moves the eyes from index 0 to 1.
            Assert.True(GameHost.Click(eyes.next));
            Assert.Equal(1, eyes.currentIndex);
            // The ears' swatch opens the colour picker.
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "EarsColor")));
            Assert.True(TestHost.Find<CUIColorPicker>().gameObject.activeSelf);

            // Female chosen in the race row, the sprite panel's race picker takes the creator's bodies, each once; generateCusto
            // draws a race (Female under this seed), parts, colours and a name.
            Assert.True(GameHost.Click(TestHost.Find<UICharacterSelectRace>(r => !r.isOnUIDebugTool).next));
            Assert.True(GameHost.Click(debug.showSpritePanel));
            // A fixed seed makes generateCusto draw the same race, parts, colours and name on
            // every run.
            UnityEngine.Random.InitState(2);
            Assert.True(GameHost.Click(debug.generateCusto));
            string name = TestHost.Find<TMP_InputField>(f => f.name == "Name").text;
            // The name must come from either the male or the female list of names.
            Assert.Contains(name, PlayerManager.Instance.npcMaleNames.Concat(PlayerManager.Instance.npcFemaleNames));

            // Next commits the character's appearance: each part coloured from the race's set takes the colour of the creator's
            // Female set (its second race), none the cyan of a race with no set.
            Assert.True(GameHost.Click(GameHost.Get<GameObject>(TestHost.Find<UIButtonsCustomization>(), "buttonNext").GetComponent<Button>()));
            var committed = PlayerManager.Instance.CharacterCustoTmp;
            // Index 1 holds the Female set; only its parts the character has, with a colour whose
            // alpha is above 0, are checked.
            var female = UICharacterCustomization.Instance.dictOfCharacterCustomSet[1].Where(set => committed.ContainsKey(set.parts) && set.color.a > 0);
            Assert.All(female, set => Assert.Equal(set.color.ToVector3(), committed[set.parts].color.ToVector3()));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void HoveringASpellInTheSpellBookShowsTheRunesThatCastIt()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            GameHost.PressKey(KeyCode.P);
            // The never-true condition lets 3 rounds run so the spell book can fill.
            GameHost.RunUntil(() => false, 3);

            UIAssignSpellTemplate heal = TestHost.Find<UIAssignSpellTemplate>(e => e.name == "Heal");
            UITooltipSpells tooltip = Hover<UITooltipSpells>(GameHost.Get<Image>(heal, "spellImage"));
            Assert.Equal("Heal", Text(tooltip, "titleText"));
            Image[] runes = GameHost.Get<Transform>(tooltip, "runeGroup").GetComponentsInChildren<Image>();
            // Heal is cast with two runes, compared by sprite name in the order the tooltip shows
            // them.
            Assert.Equal(new[] { "PowerRune0", "ElementRune1" }, runes.Select(r => r.sprite.name));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void HoveringTheRefusedStartGameNamesWhatIsMissing()
        {
            Button startGame = GameHost.OpenCreator("");
            PlayerLoop.RunFrame();
            // After a frame with an empty name, the start button is no longer interactable.
            Assert.False(startGame.interactable);

            // Hovering still works on the disabled button, and its tooltip names what is missing.
            UICharacterValidateStartGame tooltip = Hover<UICharacterValidateStartGame>(startGame);
            // The description is compared exactly, its trailing newline included.
            Assert.Equal("Type a name.\n", Text(tooltip, "description"));
            Assert.Equal("Start the game", tooltip.GetComponentInChildren<TextMeshProUGUI>().text);
            GameHost.MoveMouseAway();
            GameHost.RunUntil(() => false, 2);
            // After two rounds with the mouse away, no tooltip of this type is left in the scene.
            Assert.True(UnityEngine.Object.FindAnyObjectByType<UICharacterValidateStartGame>() == null);
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
