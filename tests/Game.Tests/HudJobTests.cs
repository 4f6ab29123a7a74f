/*
 * Drives the full game HUD end to end. The constructor gives each test a fresh boot and a new game
 * with a party led by Maelis, and xUnit calls Dispose after each test to reset the host. Input
 * goes through GameHost helpers that press keys, click, move the pointer and wait. PlayerLoop runs
 * frames and collects any exceptions, and every test checks that list is empty at the end. Tab
 * finds a window tab by name, and Tooltips reads the texts of tooltips shown directly under the
 * canvas manager.
 */
using System;
using System.IO;
using System.Linq;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The in-game HUD on the scenes the start builds (GameHost), in a level reached by a new game: the
    /// main window's panels from their keys, tooltips on hover, messages, and the party portraits.
    /// </summary>
    public class HudJobTests : IDisposable
    {
        // Each test boots the start afresh (the intro counts as seen) and starts a new game.
        public HudJobTests()
        {
            TestHost.Boot();
            // Every test relies on this new game having started.
            Assert.True(GameHost.NewGame("Maelis"));
        }

        public void Dispose()
        {
            TestHost.Reset();
        }

        [Fact]
        public void ThePanelKeysOpenAndCloseTheMainWindowsPanels()
        {
            UIMainWindow window = UIMainWindow.instance;
            // The panels exist from the start, but the main window stays hidden until a key opens
            // it.
            Assert.True(window.ArePanelsCreated);
            Assert.False(window.IsMainUIPanelEnabled);

            GameHost.PressKey(KeyCode.I);
            Assert.True(window.IsMainUIPanelEnabled);
            Assert.True(window.inventoryCanvas.enabled);
            foreach ((KeyCode key, Canvas canvas) in new[] { (KeyCode.K, window.skillsCanvas), (KeyCode.P, window.spellsCanvas),
                (KeyCode.C, window.craftingCanvas), (KeyCode.L, window.questLogCanvas), (KeyCode.J, window.journalCanvas) })
            {
                GameHost.PressKey(key);
                Assert.True(canvas.enabled, key.ToString());
                Assert.False(window.inventoryCanvas.enabled);
            }
            // A click on a tab opens its panel as its key does.
            Assert.True(GameHost.Click(window.skillsQuickButton));
            Assert.True(window.skillsCanvas.enabled);
            Assert.False(window.journalCanvas.enabled);
            // Pressing K while the skills panel is already showing closes the whole window instead
            // of switching panels.
            GameHost.PressKey(KeyCode.K);
            Assert.False(window.IsMainUIPanelEnabled);

            // N and B, and the bank and characters quick buttons, open and close their panels.
            foreach ((KeyCode key, GameObject panel, Button quick) in new[] { (KeyCode.N, window.characters, window.charactersQuickButton), (KeyCode.B, window.bank, window.bankQuickButton) })
            {
                GameHost.PressKey(key);
                Assert.True(panel.activeSelf, key.ToString());
                GameHost.PressKey(key);
                Assert.False(panel.activeSelf, key.ToString());
                Assert.True(GameHost.Click(quick));
                Assert.True(panel.activeSelf, quick.name);
                GameHost.Click(quick);
                Assert.False(panel.activeSelf, quick.name);
            }
            // Options pause the game, and Escape closes them.
            GameHost.PressKey(KeyCode.O);
            Assert.True(window.option.activeSelf);
            Assert.True(PauseGame.GameIsPaused);
            GameHost.PressKey(KeyCode.Escape);
            Assert.False(window.option.activeSelf);
            Assert.True(GameHost.Click(window.optionQuickButton));
            Assert.True(window.option.activeSelf);
            // PlayerLoop collects exceptions raised while frames run, so an empty list means none
            // of these inputs threw.
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheNewPartyShowsItsPortraitAndARightClickOnAnEmptyHandOpensTheSpellPanel()
        {
            PlayerManager.Player maelis = PlayerManager.Instance.ReturnCharacterPlayer();
            // A new game has one member, so there is exactly one portrait slot, named after Maelis
            // and bound to her player, sprite and max health.
            UICharacterInGamePosition.CharacterPosition slot = Assert.Single(UICharacterInGamePosition.Instance.charactersPlayerOrder);
            Assert.Equal("Maelis", slot.go.name);
            Assert.Same(maelis, slot.uICharacterInGame.MyPlayer);
            Assert.NotNull(slot.uICharacterInGame.characterImage.sprite);
            Assert.Same(maelis.attributes.SpriteImage, slot.uICharacterInGame.characterImage.sprite);
            Assert.Equal(maelis.attributes.maxHealth, slot.uICharacterInGame.GetComponent<UICharacterInGameVitals>().sliderHP.maxValue);
            // The three free slots show their empty slot.
            Assert.Equal(new[] { true, false, false, false }, UICharacterInGamePosition.Instance.transform.Cast<Transform>().Select(t => t.GetComponentInChildren<UICharacterInGame>(true).gameObject.activeSelf));

            UICharacterOnClick rightHand = GameHost.Hand(true);
            // The slot's spellPanel is fetched by name from its uICharacterInGameUpdate.
            GameObject spellPanel = GameHost.Get<GameObject>(slot.uICharacterInGameUpdate, "spellPanel");
            Assert.False(spellPanel.activeSelf);
            GameHost.PointerClick(rightHand.gameObject, PointerEventData.InputButton.Right);

            Assert.True(spellPanel.activeSelf);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ShiftBlocksThePanelKeysAndEscapeClosesTheWindowBeforeOpeningTheOptions()
        {
            UIMainWindow window = UIMainWindow.instance;
            PlayerLoop.SetKey(KeyCode.LeftShift, true);
            GameHost.PressKey(KeyCode.I);
            PlayerLoop.SetKey(KeyCode.LeftShift, false);
            Assert.False(window.IsMainUIPanelEnabled);

            GameHost.PressKey(KeyCode.I);
            // The first Escape only closes the open window, and the options need a second Escape.
            GameHost.PressKey(KeyCode.Escape);
            Assert.False(window.IsMainUIPanelEnabled);
            Assert.False(window.option.activeSelf);
            GameHost.PressKey(KeyCode.Escape);
            Assert.True(window.option.activeSelf);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        static GameObject Tab(string name)
        {
            // Inactive children are searched too, and Single throws unless exactly one tooltip has
            // that name.
            return UIMainWindow.instance.GetComponentsInChildren<UIToolTip>(true).Single(t => t.name == name).gameObject;
        }

        static string[] Tooltips(string name = "Inventory")
        {
            // Only direct children of the canvas manager with the given name count, each giving
            // the text of its first TextMeshProUGUI. The default reads the Inventory tab's
            // tooltip.
            return UICanvasManager.instance.GetComponentsInChildren<Transform>().Where(t => t.name == name && t.parent == UICanvasManager.instance.transform)
                .Select(t => t.GetComponentInChildren<TextMeshProUGUI>().text).ToArray();
        }

        [Fact]
        public void HoveringATabOrAHandsItemShowsItsTooltipUntilThePointerLeaves()
        {
            // I shows the main window with its tabs.
            GameHost.PressKey(KeyCode.I);
            GameHost.MoveMouseTo((RectTransform)Tab("Inventory").transform);
            // A frame is run so the hover is handled before the tooltips are read.
            PlayerLoop.RunFrame();
            Assert.Equal(new[] { "Inventory" }, Tooltips());

            // Once the pointer leaves, no tooltip remains.
            GameHost.MoveMouseAway();
            Assert.Empty(Tooltips());
            GameHost.PressKey(KeyCode.I);

            // An empty hand shows no tooltip.
            GameHost.MoveMouseTo((RectTransform)GameHost.Hand(false).transform);
            PlayerLoop.RunFrame();
            Assert.Empty(Tooltips("item"));
            GameHost.MoveMouseAway();
            // The item in a hand names itself (its term under the path of its class, Weapon/Sword).
            TestHost.Carry("Sword");
            Transform sword = GameHost.PutInHand("Sword", true).GetComponentInChildren<UIToolTip>().transform;
            GameHost.MoveMouseTo((RectTransform)sword);
            PlayerLoop.RunFrame();
            Assert.Equal(new[] { "Sword" }, Tooltips("Sword"));
            GameHost.MoveMouseAway();
            Assert.Empty(Tooltips("Sword"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TooltipsTurnedOffInTheSettingsShowNone()
        {
            // The setting is shared, so finally restores it even if a step throws, letting later
            // tests see tooltips again.
            SettingsManager.CurrentPlayerGlobalSettings.disableTooltips = true;
            try
            {
                GameHost.PressKey(KeyCode.I);
                GameHost.MoveMouseTo((RectTransform)Tab("Inventory").transform);
                PlayerLoop.RunFrame();
            }
            finally
            {
                SettingsManager.CurrentPlayerGlobalSettings.disableTooltips = false;
            }

            Assert.Empty(Tooltips());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void UsingAHandDuringAConversationOnlyShowsAMessage()
        {
            GameObject npc = new GameObject("Joymanda");
            npc.AddComponent<DialogueActor>().actor = "Joymanda";
            // A conversation with Joymanda is running while the hand is used.
            DialogueManager.StartConversation("Joymanda/Barks", PlayerMovement.Instance.transform, npc.transform);
            UICharacterInGamePosition.CharacterPosition slot = UICharacterInGamePosition.Instance.charactersPlayerOrder[0];
            UICharacterOnClick rightHand = GameHost.Hand(true);

            GameHost.PointerClick(rightHand.gameObject, PointerEventData.InputButton.Right);
            PlayerLoop.RunFrame();

            // The click only posts the message and leaves the spell panel closed.
            Assert.Contains("You can't do that now.", TestHost.Messages());
            Assert.False(GameHost.Get<GameObject>(slot.uICharacterInGameUpdate, "spellPanel").activeSelf);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ManyMessagesAtOnceShowAtMostFiveAndAllAreGoneAfterTheirFiveSeconds()
        {
            // F9 with no quick save says so each time.
            for (int i = 0; i < 8; i++) GameHost.PressKey(KeyCode.F9);
            // Eight notices are asked for, but at most five show at once.
            Assert.Equal(5, TestHost.Messages().Length);
            // They lie on the screen inside a canvas, one below the other in the order the container keeps them, at
            // this resolution and at a smaller one.
            foreach (int width in new[] { 1920, 1280 })
            {
                // These are 16:9 sizes: 1920×1080 and 1280×720.
                Screen.SetResolution(width, width * 9 / 16, FullScreenMode.Windowed);
                PlayerLoop.RunFrame();
                var corners = new Vector3[4];
                // above starts at the top of the screen. Taken in sibling order, each message must
                // lie inside the screen with half a pixel of slack and below the bottom edge of
                // the one before it.
                float above = Screen.height;
                foreach (UIMessage message in UnityEngine.Object.FindObjectsByType<UIMessage>(FindObjectsSortMode.None).OrderBy(m => m.transform.GetSiblingIndex()))
                {
                    Assert.NotNull(message.GetComponentInParent<Canvas>());
                    ((RectTransform)message.transform).GetWorldCorners(corners);
                    Assert.True(corners[0].x > -0.5f && corners[0].y > -0.5f && corners[2].x < Screen.width + 0.5f && corners[2].y < above + 0.5f, $"{width}: {corners[0]} {corners[2]}");
                    above = corners[0].y;
                }
            }
            // Just past five seconds, every message has expired.
            GameHost.Wait(5.2f);
            Assert.Empty(TestHost.Messages());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ANoticeShownWhereAnOlderOneWasForcedOutStaysItsOwnFiveSeconds()
        {
            // Five notices force the oldest out; a sixth a second later takes its place and keeps its own time.
            for (int i = 0; i < 5; i++) GameHost.PressKey(KeyCode.F9);
            GameHost.Wait(1f);
            GameHost.PressKey(KeyCode.F9);
            // At 5.5 s the first five are past their time, while the sixth, shown at 1 s, has 0.5
            // s left, so exactly one remains.
            GameHost.Wait(4.5f);
            Assert.Single(TestHost.Messages());
            Assert.Empty(PlayerLoop.Exceptions);
        }
}
}
