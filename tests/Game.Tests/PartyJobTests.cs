/*
 * Plays the party's jobs end to end through input. They include picking traits in the creator,
 * using items from the hand, the journal, skills, selecting, leaving and recruiting companions,
 * death and resurrection, hints, barks and signs. The constructor only boots to the main menu, so
 * each test opens the creator or starts a new game itself, and Dispose resets afterwards. Shared
 * helpers recruit a companion, put an item in the right hand, right-click a portrait and enter a
 * village; the internal ones are reached from other test classes too.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The party and its characters, each job from its entry in PrisonCells, reached as the player
    /// reaches it (a new game through the creator) with a companion recruited as the level offers one.
    /// </summary>
    public class PartyJobTests : IDisposable
    {
        // Each test boots the start afresh (the intro counts as seen) to the main menu.
        public PartyJobTests()
        {
            TestHost.Boot();
        }

        public void Dispose()
        {
            TestHost.Reset();
        }

        // The creator's "+": a new row opens the trait popup, where the player clicks the trait's entry.
        static void PickTrait(string traitName)
        {
            // The add button has to open the popup; its entries are waited for within a bound of
            // 10, and then the active entry whose trait bears the given name is clicked.
            Assert.True(GameHost.Click(GameHost.Get<Button>(UICharacterTraitManager.Instance, "addTraitButton")));
            GameHost.RunUntil(() => UnityEngine.Object.FindObjectsByType<UICharacterTraitUpdate>(FindObjectsSortMode.None).Any(), 10);
            Assert.True(GameHost.Click(TestHost.Find<UICharacterTraitUpdate>(e => e.isActiveAndEnabled && e.Trait.traitName == traitName).GetComponent<Button>()));
        }

        // A companion waiting in the level, recruited as the level offers it: the player clicks on it (its
        // NPCReturnGroup); its body fades out.
        internal static PlayerManager.Player Recruit(string name)
        {
            // The recruit is built at (6, 0, 1) and clicked after the 2.5 second wait. The Player
            // returned is the one its NPCReturnGroup carried.
            NPCReturnGroup recruit = GameHost.BuildRecruit(name, new Vector3(6, 0, 1));
            GameHost.Wait(2.5f);
            GameHost.ClickAt(recruit.transform.position);
            GameHost.Wait(1f);
            return recruit.CurrentPlayer;
        }

        [Fact]
        public void TraitsArePickedInTheCreatorOnlyBalancedAndLearnerGivesMoreXP()
        {
            // OpenCreator returns the start button, whose click result shows whether starting was
            // allowed.
            Button startGame = GameHost.OpenCreator("Maelis");
            TextMeshProUGUI counter = GameHost.Get<TextMeshProUGUI>(UICharacterTraitManager.Instance, "counterTrait");

            PickTrait("Learner");
            // Learner shows as (+2) and the counter reads 2; with points left unbalanced, clicking
            // start is refused.
            Assert.Equal("Learner (+2)", GameHost.Get<TextMeshProUGUI>(TestHost.Find<UICharacterTraitSelection>(), "traitName").text);
            Assert.Equal("2", counter.text);
            Assert.False(GameHost.Click(startGame));
            // After Cyclops, the counter shows -- and no trait list stays open, and only then is
            // start accepted.
            PickTrait("Cyclops");
            Assert.Equal("--", counter.text);
            Assert.Empty(UnityEngine.Object.FindObjectsByType<UITraitList>(FindObjectsSortMode.None));
            Assert.True(GameHost.Click(startGame) && GameHost.WaitForLevel());

            PlayerManager.Player maelis = PlayerManager.Instance.ReturnCharacterPlayer();
            Assert.Equal(new[] { "Learner", "Cyclops" }, maelis.playerTraits.Select(t => t.traitName));
            // Cyclops gives the one-eye trait, and the camera's vignette turns active.
            Assert.True(maelis.HasTraitOneEye());
            Assert.True(GameHost.Get<UnityEngine.Rendering.PostProcessing.Vignette>(CameraEffects.Instance, "CurrentVignette").active);
            // 40 XP given to all raises Maelis by 60, which is 40 × 1.5 with Learner.
            int xp = maelis.attributes.currentXp;
            PlayerFormulas.UpdateAllPlayersXP(40);
            Assert.Equal(xp + 60, maelis.attributes.currentXp);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void RandomTraitsAreBalanced()
        {
            Button startGame = GameHost.OpenCreator("Maelis");

            // The random button must use every point, with Cyclops among the traits and two
            // selection rows shown.
            Assert.True(GameHost.Click(GameHost.Get<Button>(UICharacterTraitManager.Instance, "randomTraitButton")));

            Assert.Equal(0, UICharacterTraitManager.Instance.NbOfTraitPointAvailable);
            Assert.Contains("Cyclops", UICharacterTraitManager.Instance.CharacterTraits.Select(t => t.traitName));
            Assert.Equal(2, UnityEngine.Object.FindObjectsByType<UICharacterTraitSelection>(FindObjectsSortMode.None).Length);
            Assert.True(GameHost.Click(startGame));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The item the player picked up, put from the backpack into the right hand through the inventory. Returns that hand.
        static UICharacterOnClick Hold(string itemName)
        {
            TestHost.Carry(itemName);
            // Three fixed steps let the carried item reach the backpack before it is moved into
            // the hand.
            GameHost.RunUntil(() => false, 3);
            return GameHost.PutInHand(itemName, true);
        }

        static bool Holds(PlayerManager.Player player, string itemName)
        {
            return player.inventory.Any(i => i.resourcesItem.itemName == itemName);
        }

        [Fact]
        public void DrinkingASpiritFromTheHandLevelsThePartyUp()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            // Bran joins, so the party has two members when the spirit is drunk.
            Recruit("Bran");
            UICharacterOnClick hand = Hold("SpiritOfLore");
            PlayerManager.Player maelis = PlayerManager.Instance.ReturnCharacterPlayer();
            int levelUps = 0;
            // PlayerLevelup is a static event. The handler is removed in finally, so a failing
            // click cannot leave it attached for later tests.
            PlayerFormulas.OnPlayerLevelup count = () => levelUps++;
            PlayerFormulas.PlayerLevelup += count;
            (int hp, int mp, int points) = (maelis.attributes.maxHealth, maelis.attributes.maxMana, maelis.attributes.availableSkillPoints);
            try
            {
                GameHost.PointerClick(hand.gameObject, PointerEventData.InputButton.Right);
                PlayerLoop.RunFrame();
            }
            finally
            {
                PlayerFormulas.PlayerLevelup -= count;
            }

            Assert.False(Holds(maelis, "SpiritOfLore"));
            // Level 2 brings +5 maximum health, +2 maximum mana and +2 skill points, with health
            // refilled to the new maximum; at least two level-ups fire in the two-member party.
            Assert.Equal(2, maelis.attributes.currentLevel);
            Assert.Equal((hp + 5, mp + 2, points + 2), (maelis.attributes.maxHealth, maelis.attributes.maxMana, maelis.attributes.availableSkillPoints));
            Assert.Equal(maelis.attributes.maxHealth, maelis.attributes.currentHealth);
            Assert.True(levelUps >= 2);
            Assert.True(TestHost.Find<UICharacterLevelUp>().gameObject.activeSelf);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ReadingABookFromTheHandAddsItsJournalEntryAndUsesItUpAndASaveKeepsTheEntry()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            UICharacterOnClick hand = Hold("OldDiary");
            PlayerManager.Player maelis = PlayerManager.Instance.ReturnCharacterPlayer();

            GameHost.PointerClick(hand.gameObject, PointerEventData.InputButton.Right);
            PlayerLoop.RunFrame();

            Assert.False(Holds(maelis, "OldDiary"));
            // Chapter 1 must hold a single entry with the cell diary's title id, and the alert
            // must name the book.
            Assert.Equal("ch01_journalcell_title", Assert.Single(JournalManager.Instance.dictOfJournalEntries[1]).entryTitleId);
            Assert.Equal("New journal entry\n\nThe Old Diary", PixelCrushers.DialogueSystem.DialogueManager.instance.alertMessage);
            // F5 and then F9, as the test's save step. Once the level has loaded again, chapter 1
            // must still hold that one entry.
            GameHost.PressKey(KeyCode.F5);
            GameHost.PressKey(KeyCode.F9);
            Assert.True(GameHost.WaitForLevel());
            Assert.Equal("ch01_journalcell_title", Assert.Single(JournalManager.Instance.dictOfJournalEntries[1]).entryTitleId);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void EnteringAJournalVolumeAddsItsEntryOnceAndOnlyForTheParty()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            // A chapter 1 volume is placed at (6, 0, 3), where the stone is dropped and where the
            // party walks.
            ColliderEvent volume = GameHost.BuildJournalVolume(1, JournalManager.JournalEntry.ch01_journalintro, new Vector3(6, 0, 3));
            // J on an empty journal shows its message in place of the chapters.
            GameHost.PressKey(KeyCode.J);
            TextMeshProUGUI noEntry = GameHost.Get<TextMeshProUGUI>(TestHost.Find<JournalEmptyPanel>(), "defaultTextMsg");
            Assert.True(noEntry.gameObject.activeSelf);
            Assert.Equal("Your journal is empty.", noEntry.text);
            Assert.False(TestHost.Find<JournalAddChapter>().gameObject.activeSelf);
            // The second J closes the empty journal before the volume is tried.
            GameHost.PressKey(KeyCode.J);

            // A stone dropped into it adds nothing; the party walking in adds the entry, once however often it enters.
            LootRandomInstantiate stone = TestHost.Drop("Stone", new Vector3(6, 0, 3));
            GameHost.Wait(0.5f);
            // The stone lands within one unit of the volume and still adds nothing, so dropped
            // items do not trigger the entry.
            Assert.True(Vector3.Distance(volume.transform.position, stone.transform.position) < 1);
            Assert.Empty(JournalManager.Instance.dictOfJournalEntries);
            // W in, S out and W in again: entering twice still gives exactly one entry.
            WorldJobTests.Step(KeyCode.W);
            GameHost.Wait(0.5f);
            WorldJobTests.Step(KeyCode.S);
            WorldJobTests.Step(KeyCode.W);
            GameHost.Wait(0.5f);

            JournalManager.JournalEntries entry = Assert.Single(JournalManager.Instance.dictOfJournalEntries[1]);
            Assert.Equal("ch01_journalintro_title", entry.entryTitleId);

            // J lists the chapter and its entry, once however often it is opened and closed.
            for (int i = 0; i < 5; i++) GameHost.PressKey(KeyCode.J);
            JournalChapterIndex chapter = Assert.Single(UnityEngine.Object.FindObjectsByType<JournalChapterIndex>(FindObjectsSortMode.None), c => c.isActiveAndEnabled);
            Assert.Equal("Chapter 1: The Prison", GameHost.Get<TextMeshProUGUI>(chapter, "chapterTitle").text);
            Assert.Equal(new[] { "Awakening" }, chapter.GetComponentsInChildren<JournalEntrySelection>().Select(e => GameHost.Get<TextMeshProUGUI>(e, "eventTitle").text));
            Assert.False(noEntry.gameObject.activeSelf);
            // A click on the entry shows it on the entry's page.
            GameHost.PointerClick(chapter.GetComponentInChildren<JournalEntrySelection>().gameObject);
            JournalEntryDescription page = TestHost.Find<JournalEntryDescription>();
            Assert.Equal("Awakening", GameHost.Get<TextMeshProUGUI>(page, "entryTitle").text);
            // Both sides treat null as empty, so a missing translation still compares equal to an
            // empty description.
            Assert.Equal(I2.Loc.LocalizationManager.GetTranslation("Journal/" + entry.entryContentId) ?? "", GameHost.Get<TextMeshProUGUI>(page, "entryDescription").text ?? "");
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheJournalListsChapterOneAboveChapterTwoFoundFirst()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            // Chapter 2's volume is at (6, 0, 3) and chapter 1's is at (9, 0, 3), so the first
            // step forward finds chapter 2 first.
            GameHost.BuildJournalVolume(2, JournalManager.JournalEntry.ch01_journalmine, new Vector3(6, 0, 3));
            GameHost.BuildJournalVolume(1, JournalManager.JournalEntry.ch01_journalintro, new Vector3(9, 0, 3));
            // The party walks into chapter 2's volume, then chapter 1's.
            WorldJobTests.Step(KeyCode.W);
            GameHost.Wait(0.5f);
            WorldJobTests.Step(KeyCode.W);
            GameHost.Wait(0.5f);
            // The keys are listed in the order found, 2 and then 1.
            Assert.Equal(new[] { 2, 1 }, JournalManager.Instance.dictOfJournalEntries.Keys);

            // J lists them in their order, chapter 1 above chapter 2.
            GameHost.PressKey(KeyCode.J);
            JournalChapterIndex[] chapters = TestHost.Find<JournalAddChapter>().GetComponentsInChildren<JournalChapterIndex>();
            // Sorted from highest world y to lowest, which is top to bottom, the listing must
            // still read chapter 1 above chapter 2.
            Assert.Equal(new[] { "Chapter 1: The Prison", "Chapter 2" }, chapters.OrderByDescending(c => c.transform.position.y).Select(c => GameHost.Get<TextMeshProUGUI>(c, "chapterTitle").text));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void KOpensTheSkillsWhereUpgradesArePendingUntilValidatedOrCancelled()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            PlayerManager.Player maelis = PlayerManager.Instance.ReturnCharacterPlayer();
            // A new character starts with 2 skill points, which limits the upgrades below.
            Assert.Equal(2, maelis.attributes.availableSkillPoints);
            GameHost.PressKey(KeyCode.K);
            Assert.True(UIMainWindow.instance.skillsCanvas.enabled);
            UISetCurrentSkill archery = TestHost.Find<UISetCurrentSkill>(s => s.name == "Archery");
            Button upgrade = GameHost.Get<Button>(archery, "UpgradeButton");
            Button validate = TestHost.Find<UISkillValidation>().GetComponent<Button>();
            int level = maelis.playerSkills.Single(s => s.skillName == "Archery").currentLevel;

            // One upgrade shows the level plus one as pending and enables Validate. Cancel gives
            // the point back, leaving 2, and disables Validate again.
            Assert.True(GameHost.Click(upgrade));
            Assert.Equal((level + 1).ToString(), GameHost.Get<TextMeshProUGUI>(archery, "skillLevel").text);
            Assert.True(validate.interactable);
            Assert.True(GameHost.Click(TestHost.Find<Button>(b => b.name == "Cancel")));
            Assert.Equal(2, maelis.attributes.availableSkillPoints);
            Assert.False(validate.interactable);

            // Three clicks with two points apply only two. After validation, the level is up by 2,
            // the pending tempLevel is 0 and no points remain.
            GameHost.Click(upgrade);
            GameHost.Click(upgrade);
            GameHost.Click(upgrade);
            Assert.True(GameHost.Click(validate));

            Skills own = maelis.playerSkills.Single(s => s.skillName == "Archery");
            Assert.Equal((level + 2, 0, 0), (own.currentLevel, own.tempLevel, maelis.attributes.availableSkillPoints));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ALockedSkillIsNotUpgraded()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            PlayerManager.Player maelis = PlayerManager.Instance.ReturnCharacterPlayer();
            GameHost.PressKey(KeyCode.K);
            UISetCurrentSkill lore = TestHost.Find<UISetCurrentSkill>(s => s.name == "Lore");

            // A click on the locked Lore does nothing: its locked icon is shown, tempLevel stays 0
            // and both points remain.
            GameHost.Click(GameHost.Get<Button>(lore, "UpgradeButton"));

            Assert.True(GameHost.Get<GameObject>(lore, "lockedIcon").activeSelf);
            Assert.Equal((0, 2), (maelis.playerSkills.Single(s => s.skillName == "Lore").tempLevel, maelis.attributes.availableSkillPoints));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void FKeysAndTheArrowsSelectATeamMember()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            PlayerManager.Player maelis = PlayerManager.Instance.ReturnCharacterPlayer();
            PlayerManager.Player companion = Recruit("Bran");
            PlayerManager.Player Selected() => PlayerManager.Instance.ReturnCurrentSelectedCharacter();

            // F2 selects the companion in the second slot and leaves the inventory canvas enabled;
            // F1 goes back to Maelis.
            GameHost.PressKey(KeyCode.F2);
            GameHost.RunUntil(() => Selected() == companion, 10);
            Assert.Same(companion, Selected());
            Assert.True(UIMainWindow.instance.inventoryCanvas.enabled);
            GameHost.PressKey(KeyCode.F1);
            GameHost.RunUntil(() => Selected() == maelis, 10);
            Assert.Same(maelis, Selected());

            // F3 with two members changes nothing; the forward arrow steps to the next.
            GameHost.PressKey(KeyCode.F3);
            GameHost.RunUntil(() => false, 5);
            Assert.Same(maelis, Selected());
            // Only the active forward arrow is clicked, and it steps to the companion.
            Button forward = TestHost.Find<UIButtonDirection>(b => b.isActiveAndEnabled && b.currentButtonDirection == UIButtonDirection.ButtonDirection.Forward).GetComponent<Button>();
            Assert.True(GameHost.Click(forward));
            GameHost.RunUntil(() => Selected() == companion, 10);
            Assert.Same(companion, Selected());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AHintBarksItsLineOnceTheGameIsLoaded()
        {
            // Before any game is loaded, the hint bark shows nothing even after five steps.
            TextMeshProUGUI bark = TestHost.Find<PixelCrushers.DialogueSystem.StandardBarkUI>().barkText;
            HintManager.Instance.PlayHintBark(HintManager.HintType.LockPickSuccess);
            GameHost.RunUntil(() => false, 5);
            Assert.Equal("", bark.text);

            // After the new game, the same request shows the hint's line within a bound of 10.
            Assert.True(GameHost.NewGame("Maelis"));
            HintManager.Instance.PlayHintBark(HintManager.HintType.LockPickSuccess);
            GameHost.RunUntil(() => bark.text != "", 10);

            Assert.Equal("The lock gave way.", bark.text);
            Assert.False(PixelCrushers.DialogueSystem.DialogueLua.GetVariable("Hint.LockPickSuccess").asBool);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // A right click on a member's portrait, as the event system hands it on.
        internal static void RightClickPortrait(PlayerManager.Player member)
        {
            // Portrait slots without a UICharacterInGame are skipped, and the first one showing
            // the member is clicked.
            UICharacterInGame portrait = UICharacterInGamePosition.Instance.charactersPlayerOrder.Select(c => c.uICharacterInGame).First(c => c != null && c.MyPlayer == member);
            GameHost.PointerClick(portrait.gameObject, PointerEventData.InputButton.Right);
            GameHost.Wait(0.3f); // the confirmation popup fades in before it takes a click
        }

        // The party walks into a village, the next tile ahead at its edge.
        static void EnterVillage()
        {
            // The village is built six units along the party's facing, and the single W step moves
            // the party into it.
            GameHost.BuildVillage(PlayerMovement.Instance.transform.position + PlayerMovement.Instance.transform.forward * 6);
            WorldJobTests.Step(KeyCode.W);
        }

        static string[] Team()
        {
            // Names are taken in team order, which the tests compare as arrays.
            return PlayerManager.Instance.ReturnAllCharacterInTeam().Select(p => p.attributes.name).ToArray();
        }

        [Fact]
        public void ACompanionLeftInAVillageWaitsThereAndRejoinsTheParty()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            // Three members are present, so leaving the second one tests how the selection shifts.
            PlayerManager.Player companion = Recruit("Bran");
            PlayerManager.Player third = Recruit("Tamsin");
            EnterVillage();
            // The member in the higher slot stays selected when the one before it leaves.
            GameHost.PressKey(KeyCode.F3);
            GameHost.RunUntil(() => PlayerManager.Instance.ReturnCurrentSelectedCharacter() == third, 10);

            RightClickPortrait(companion);
            UICharacterRemoveInformation popup = UICharacterRemove.UIPopupConfirmation.GetComponent<UICharacterRemoveInformation>();
            // The confirmation popup names the companion; its apply button confirms the leave.
            Assert.Equal(companion.attributes.name, GameHost.Get<TextMeshProUGUI>(popup, "characterTextName").text);
            Assert.True(GameHost.Click(GameHost.Get<Button>(popup, "applyButton")));
            GameHost.Wait(1f);

            // Maelis and the third member remain, the third still selected.
            Assert.Equal(new[] { "Maelis", third.attributes.name }, Team());
            Assert.Same(third, PlayerManager.Instance.ReturnCurrentSelectedCharacter());
            // The comparison with null uses Unity's overloaded equality, so a destroyed popup
            // counts as null; the same holds for the NPC checks below.
            Assert.True(UICharacterRemove.UIPopupConfirmation == null);
            // The companion waits as a PlayerNPCVillage object in the PrisonCells scene.
            PlayerNPC villager = TestHost.Find<PlayerNPC>(n => n.CurrentPlayer == companion && n.name.StartsWith("PlayerNPCVillage"));
            Assert.Equal("PrisonCells", villager.gameObject.scene.name);
            // N lists where it waits.
            GameHost.PressKey(KeyCode.N);
            // N opens the list showing the companion's location text, and the second N closes it.
            Assert.Equal("At a village", GameHost.Get<TextMeshProUGUI>(TestHost.Find<UICharacterInWorldAssignPlayer>(), "CharacterCampLocation").text);
            GameHost.PressKey(KeyCode.N);

            // Back with the party, clicked above the door tile's gates; it can be left again.
            GameHost.Wait(2.5f);
            GameHost.ClickAt(villager.GetComponentInChildren<NPCReturnGroup>().transform.position + Vector3.up * 0.9f);
            GameHost.Wait(1f);
            // The companion is back in its former place between Maelis and the third member, and
            // its village NPC is destroyed.
            Assert.Equal(new[] { "Maelis", companion.attributes.name, third.attributes.name }, Team());
            Assert.True(villager == null);
            RightClickPortrait(companion);
            // The rejoined companion can be left again, because the popup opens.
            Assert.True(UICharacterRemove.UIPopupConfirmation != null);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ACompanionLeftAtTheFireCampWaitsByItsFireAndRejoinsTheParty()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            PlayerManager.Player companion = Recruit("Bran");
            PlayerManager.Player second = Recruit("Tamsin");
            // Right-clicking the FireCamp in the hand places the camp.
            GameHost.PointerClick(Hold("FireCamp").gameObject, PointerEventData.InputButton.Right);
            GameHost.RunUntil(() => false, 3);
            // The camp is placed ahead, its area around the party.
            FireCamp camp = TestHost.Find<FireCamp>();
            GameHost.PressKey(KeyCode.F2);
            GameHost.RunUntil(() => PlayerManager.Instance.ReturnCurrentSelectedCharacter() == companion, 10);

            RightClickPortrait(companion);
            Assert.True(GameHost.Click(GameHost.Get<Button>(UICharacterRemove.UIPopupConfirmation.GetComponent<UICharacterRemoveInformation>(), "applyButton")));
            GameHost.Wait(1f);

            Assert.Equal(new[] { "Maelis", second.attributes.name }, Team());
            // The camp has one assigned point, and the PlayerNPC on it carries the companion; the
            // fire effects are active.
            PlayerNPC seated = Assert.Single(camp.AssignedNPCRef).point.GetComponent<PlayerNPC>();
            Assert.Same(companion, seated.CurrentPlayer);
            Assert.True(GameHost.Get<GameObject>(camp.fireCampEffects, "fireEffects").activeSelf);
            // The second companion left takes the next seat, the far one, behind the fire.
            RightClickPortrait(second);
            Assert.True(GameHost.Click(GameHost.Get<Button>(UICharacterRemove.UIPopupConfirmation.GetComponent<UICharacterRemoveInformation>(), "applyButton")));
            GameHost.Wait(1f);
            // The second member left is seated at Point1.
            NPCDropLocation.AssignedNPC farSeat = camp.AssignedNPCRef.Single(a => a.player == second);
            Assert.Equal("Point1", farSeat.transform.name);
            NPCReturnGroup far = farSeat.point.GetComponentInChildren<NPCReturnGroup>();

            GameHost.Wait(2.5f);
            GameHost.ClickAt(seated.GetComponentInChildren<NPCReturnGroup>().transform.position + Vector3.up * 0.9f);
            GameHost.Wait(1f);
            // The first companion rejoins, and its seated NPC is destroyed.
            Assert.Equal(new[] { "Maelis", companion.attributes.name }, Team());
            Assert.True(seated == null);
            // The far seat, hidden by the fire from the party's tile, is clicked from the tile to its left, past the fire.
            WorldJobTests.Step(KeyCode.A);
            GameHost.ClickAt(far.transform.position + new Vector3(-0.1f, 0.9f, 0.4f));
            GameHost.Wait(1f);
            // After both clicks, the whole party is back and the camp has no assigned NPC left.
            Assert.Equal(new[] { "Maelis", companion.attributes.name, second.attributes.name }, Team());
            Assert.True(far == null);
            Assert.Empty(camp.AssignedNPCRef);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AStoryNPCJoinsThePartyOnlyWhenThePlayerAsksHerInTheirConversation()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            // A story recruit at (6, 0, 1) whose joining is tied to the JoymandaJoins quest.
            NPCReturnGroup joymanda = GameHost.BuildStoryRecruit("Joymanda", "JoymandaJoins", new Vector3(6, 0, 1));
            GameHost.Wait(2.5f);
            // The player clicks on her (above the portraits drawn over her feet) and, once her line is shown, on the
            // answer.
            void Answer(string text)
            {
                GameHost.ClickAt(joymanda.transform.position + Vector3.up);
                var dialogueUI = TestHost.Find<PixelCrushers.DialogueSystem.StandardDialogueUI>();
                Assert.True(GameHost.RunUntil(() => dialogueUI.responses.Length > 0, 600));
                Assert.True(GameHost.Click(dialogueUI.responseButtons.First(b => b.label.text == text).GetComponent<Button>()));
            }

            // Answering "Not now." ends the conversation and leaves the team as Maelis alone.
            Answer("Not now.");
            GameHost.RunUntil(() => !PixelCrushers.DialogueSystem.DialogueManager.isConversationActive, 600);
            Assert.Equal(new[] { "Maelis" }, Team());

            // "Join us." adds her, marks the quest as a success, shows the quest-completed alert
            // and destroys her NPC.
            Answer("Join us.");
            GameHost.Wait(1f);

            // The names are sorted, so only membership is checked, not her position in the team.
            Assert.Equal(new[] { "Joymanda", "Maelis" }, Team().OrderBy(n => n));
            Assert.Equal(PixelCrushers.DialogueSystem.QuestState.Success, PixelCrushers.DialogueSystem.QuestLog.GetQuestState("JoymandaJoins"));
            Assert.StartsWith("Quest completed\n\nJoymanda joins", PixelCrushers.DialogueSystem.DialogueManager.instance.alertMessage);
            Assert.True(joymanda == null);
            // She has her class's abilities: the heaviest weapon leaves her unburdened.
            GameHost.PressKey(KeyCode.F2);
            PlayerManager.Player companion = PlayerManager.Instance.ReturnCurrentSelectedCharacter();
            Assert.Equal("Joymanda", companion.attributes.name);
            TestHost.Carry("Greatsword");
            // The Greatsword adds 6 to her carried weight, yet her load stays 0.
            Assert.Equal((6f, 0), (companion.attributes.currentWeight, PlayerFormulas.ReturnCurrentPlayerLoad(companion)));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void OnlyACompanionIsLeftAndOnlyAtACampOrVillage()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            PlayerManager.Player companion = Recruit("Bran");

            // Outside a camp or village, leaving is refused: no popup appears and the message is
            // shown.
            RightClickPortrait(companion);
            Assert.True(UICharacterRemove.UIPopupConfirmation == null);
            Assert.Contains("You can't leave a companion here.", TestHost.Messages());

            // Inside the village, the character player still cannot be left, and the team keeps
            // both members.
            EnterVillage();
            RightClickPortrait(PlayerManager.Instance.ReturnCharacterPlayer());
            Assert.True(UICharacterRemove.UIPopupConfirmation == null);
            Assert.Contains("You can't leave your own character.", TestHost.Messages());
            Assert.Equal(2, Team().Length);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // The party walks into a trap that deals 500 damage to every member.
        static void EnterDeathTrap()
        {
            // TestHost.Hurt(500) with a one-second wait stands for the trap.
            TestHost.Hurt(500);
            GameHost.Wait(1f);
        }

        [Fact]
        public void AMemberKilledByATrapLeavesACorpseThatTheResurrectionAltarBringsBack()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            PlayerManager.Player companion = Recruit("Bran");
            PlayerManager.Player maelis = PlayerManager.Instance.ReturnCharacterPlayer();
            TestHost.Carry("SeraphielCovenant");

            // The covenant saves the first member hit; the companion dies.
            EnterDeathTrap();
            Assert.Equal((false, maelis.attributes.maxHealth), (maelis.IsPlayerDead, maelis.attributes.currentHealth));
            Assert.False(Holds(maelis, "SeraphielCovenant"));
            Assert.True(companion.IsPlayerDead);
            // The companion's portrait shows its death picture.
            PlayerDeath portrait = TestHost.Find<PlayerDeath>(d => d.GetComponent<UICharacterInGame>().MyPlayer == companion);
            Assert.True(GameHost.Get<Image>(portrait, "deathPicture").enabled);
            // The corpse is the loot whose deadCharacterGUID matches the companion's id, and it is
            // left in PrisonCells.
            LootRandomInstantiate corpse = TestHost.Find<LootRandomInstantiate>(l => l.ResourceItemAssigned != null && l.ResourceItemAssigned.deadCharacterGUID == companion._Id);
            Assert.Equal(("CharacterCorpse", "PrisonCells"), (corpse.ResourceItemAssigned.itemName, corpse.gameObject.scene.name));

            // The corpse, fallen behind the party, picked up once the party turns around and laid on the altar; its brasero lit with a
            // torch (a bare hand does not light it).
            Resurrection altar = GameHost.BuildResurrectionAltar(PlayerMovement.Instance.transform.position + Vector3.right);
            Brasero brasero = altar.GetComponentInChildren<Brasero>();
            // The check waits, within a bound of 60, until the corpse's trigger reports it thrown.
            GameHost.RunUntil(() => corpse.GetComponentInChildren<TriggerCallParent>().ItemIsThrown, 60);
            WorldJobTests.Step(KeyCode.E);
            WorldJobTests.Step(KeyCode.E);
            // Clicking the corpse must put it on the cursor within a bound of 600.
            GameHost.ClickAt(corpse.GetComponentInChildren<TriggerCallParent>().transform.position);
            Assert.True(GameHost.RunUntil(() => DragHandler.ItemBeingDragged != null, 600));
            WorldJobTests.Step(KeyCode.E);
            WorldJobTests.Step(KeyCode.E);
            // Clicking the altar takes the corpse off the cursor.
            GameHost.ClickAt(altar.transform.position);
            GameHost.RunUntil(() => false, 3);
            Assert.Null(DragHandler.ItemBeingDragged);
            // The bare-hand click on the brasero leaves the companion dead.
            GameHost.ClickAt(brasero.transform.position + Vector3.up * 0.5f);
            GameHost.Wait(1f);
            Assert.True(companion.IsPlayerDead);
            TestHost.Carry("Torch");
            GameHost.TakeOnCursor("Torch");
            GameHost.ClickAt(brasero.transform.position + Vector3.up * 0.5f);
            // Three seconds after the torch click, the companion is alive, the corpse is
            // destroyed, the death picture is hidden and the brasero is lit.
            GameHost.Wait(3f);

            Assert.False(companion.IsPlayerDead);
            Assert.True(companion.attributes.currentHealth > 0);
            Assert.True(corpse == null);
            Assert.False(GameHost.Get<Image>(portrait, "deathPicture").enabled);
            Assert.True(brasero.IsLit);
            // The click lit the brasero: the torch was not thrown, it stays on the cursor.
            Assert.Equal("Torch", DragHandler.ItemBeingDragged.GetComponent<DragHandler>().Item.resourcesItem.itemName);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void WhenTheWholeTeamIsDeadTheDeathScreenAndTheOptionsShow()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            PlayerManager.Player companion = Recruit("Bran");

            // Without a covenant, the trap kills both members.
            EnterDeathTrap();
            GameHost.Wait(2f);

            Assert.True(companion.IsPlayerDead && PlayerManager.Instance.ReturnCharacterPlayer().IsPlayerDead);
            Assert.True(PlayerMovement.Instance.IsTeamDead);
            // The whole team dead sets IsTeamDead and shows the death canvas and the options.
            Assert.True(GameHost.Get<GameObject>(TestHost.Find<PlayerActivation>(), "deathCanvas").activeSelf);
            GameObject options = UIMainWindow.instance.option;
            Assert.True(options.activeSelf);
            // The death options offer Load and Main Menu, no Save, Settings or Tutorials; neither Escape nor Close dismisses them.
            Assert.Equal(new[] { "LoadGame", "MainMenu" }, options.GetComponentsInChildren<Button>().Where(b => b.transform.parent == options.transform && b.name != "Close").Select(b => b.name).OrderBy(n => n));
            GameHost.PressKey(KeyCode.Escape);
            // Escape and the close button both leave the options showing.
            Assert.True(GameHost.Click(options.GetComponentInChildren<UICloseMenu>().GetComponent<Button>()));
            Assert.True(options.activeSelf);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AHintObjectBarksWhenClickedWithinReachThenCoolsDown()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            TextMeshProUGUI bark = TestHost.Find<PixelCrushers.DialogueSystem.StandardBarkUI>(b => b.name == "HintActor").barkText;
            Vector3 party = PlayerMovement.Instance.transform.position;
            // One hint object is placed one unit right of the party and another nine units right.
            HintBark near = GameHost.BuildHintBark(HintManager.HintType.LockPickFailure, party + Vector3.right);
            HintBark far = GameHost.BuildHintBark(HintManager.HintType.LockPickFailure, party + Vector3.right * 9);
            // No hint in the first seconds of play (the cooldown counts from 0).
            GameHost.RunUntil(() => Time.time > 10.5f);

            GameHost.ClickAt(near.transform.position);
            // The near click barks the failure line within a bound of 10.
            GameHost.RunUntil(() => bark.text != "", 10);
            Assert.Equal("That pick broke. Another time.", bark.text);

            // Once the line is gone: again within the cooldown, or from afar, nothing.
            GameHost.RunUntil(() => bark.text == "");
            GameHost.ClickAt(near.transform.position);
            GameHost.ClickAt(far.transform.position);
            GameHost.Wait(0.5f);
            Assert.Equal("", bark.text);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ACompanionWhoJoinsTheTeamBarksItsOwnLines()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            NPCBark joymanda = TestHost.Find<NPCBark>(b => b.ReturnActorName() == "Joymanda");
            TextMeshProUGUI bark = NPCBarksSetup.Instance.barkUI.barkText;
            // Joymanda's bark object starts inactive, before she joins.
            Assert.False(joymanda.gameObject.activeSelf);

            Assert.Equal("Joymanda", Recruit("Joymanda").attributes.name);
            // Within a bound of 1000, her idle bark uses the Joymanda/Barks conversation and shows
            // one of its two lines.
            GameHost.RunUntil(() => bark.text != "", 1000);

            Assert.Equal("Joymanda/Barks", joymanda.GetComponent<PixelCrushers.DialogueSystem.BarkOnIdle>().conversation);
            Assert.Contains(bark.text, new[] { "Keep moving.", "Did you hear that?" });
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ClickingASignShowsItsMessage()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            // The sign is placed one unit right of the party; its click opens the sign popup with
            // the warning text.
            CustomMouseEvents sign = GameHost.BuildSign("CellWarning", PlayerMovement.Instance.transform.position + Vector3.right);

            GameHost.ClickAt(sign.transform.position);

            Assert.True(GameHost.Get<GameObject>(UICanvasManager.instance, "signPopupMessage").activeSelf);
            Assert.Equal("No prisoner leaves these cells.", GameHost.Get<TextMeshProUGUI>(UICanvasManager.instance, "signPopupMessageText").text);

            // A recruit's sign describes the companion waiting under it.
            NPCReturnGroup vesk = GameHost.BuildRecruit("Vesk", new Vector3(6, 0, 1));
            GameHost.Wait(0.5f);
            NPCInformation description = GameHost.Get<NPCInformation>(UICanvasManager.instance, "npcInformation");
            Assert.False(description.gameObject.activeSelf);
            // The click goes to the Sign under the recruit's root, which opens the NPC information
            // showing its name, class and value.
            GameHost.ClickAt(vesk.transform.root.GetComponentInChildren<Sign>().transform.position);
            Assert.True(description.gameObject.activeSelf);
            Assert.Equal("Vesk (Thief -> 1)", GameHost.Get<TextMeshProUGUI>(description, "npcNameTxt").text);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheWhisperingBookUsedWhereTheVoicesLeadRevealsWhatTheyHide()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            UICharacterOnClick hand = Hold("BookShadow");
            Dravivan.Environment.Whispers whispers = GameHost.BuildWhisperingPlace(ResourcesEnum.BookType.BookShadow, new Vector3(9, 0, 3));
            // The hidden object is the first entry in the ItemActivation's list.
            GameObject hidden = whispers.GetComponentInChildren<ItemActivation>().itemsToActivate[0];

            // Away from the voices the book does nothing.
            GameHost.PointerClick(hand.gameObject, PointerEventData.InputButton.Right);
            GameHost.Wait(1.5f);
            Assert.False(hidden.activeSelf);

            // The party follows the voices to their spot.
            WorldJobTests.Step(KeyCode.W);
            WorldJobTests.Step(KeyCode.W);
            GameHost.PointerClick(hand.gameObject, PointerEventData.InputButton.Right);
            GameHost.Wait(1.5f);

            Assert.True(hidden.activeSelf);
            // The book is not used up: the hero still carries it.
            Assert.True(Holds(PlayerManager.Instance.ReturnCharacterPlayer(), "BookShadow"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        // In the dungeon, whose one tile leaves no free tile around the party, a companion left in a village waits at the
        // village's patrol point, from where the party, turned to it, takes it back.
        [Fact]
        public void ACompanionLeftInAVillageWithNoFreeTileAroundThePartyWaitsAtItsPatrolPoint()
        {
            Assert.True(GameHost.NewGame("Maelis"));
            PlayerManager.Player companion = Recruit("Bran");
            // The entrance at (4.5, 1, 3) leads to Dungeon01; clicking it must start a teleport
            // and then finish it.
            DungeonEntrance entrance = GameHost.BuildDungeonEntrance(new Vector3(4.5f, 1, 3), LevelManager.AllLevels.Dungeon01);
            GameHost.RunUntil(() => false, 5);
            GameHost.ClickAt(entrance.transform.position);
            Assert.True(GameHost.RunUntil(() => TeleportManager.Instance.IsPlayerTeleporting));
            Assert.True(GameHost.RunUntil(() => !TeleportManager.Instance.IsPlayerTeleporting));
            // The village is built on the party's own tile.
            GameHost.BuildVillage(PlayerMovement.Instance.transform.position);
            GameHost.Wait(1f);

            RightClickPortrait(companion);
            Assert.True(GameHost.Click(GameHost.Get<Button>(UICharacterRemove.UIPopupConfirmation.GetComponent<UICharacterRemoveInformation>(), "applyButton")));
            GameHost.Wait(1f);

            PlayerNPC villager = TestHost.Find<PlayerNPC>(n => n.CurrentPlayer == companion && n.name.StartsWith("PlayerNPCVillage"));
            // The villager stands at (63, 0, 60) in Dungeon01 rather than beside the party.
            Assert.Equal((new Vector3(63, 0, 60), "Dungeon01"), (villager.transform.position, villager.gameObject.scene.name));
            GameHost.Wait(2.5f);
            WorldJobTests.Step(KeyCode.Q);
            GameHost.ClickAt(villager.GetComponentInChildren<NPCReturnGroup>().transform.position + Vector3.up * 0.9f);
            GameHost.Wait(1f);
            // A Q step and a click above its NPCReturnGroup bring the companion back, making the
            // team Maelis and the companion.
            Assert.Equal(new[] { "Maelis", companion.attributes.name }, Team());
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
