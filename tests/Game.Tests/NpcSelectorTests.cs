/*
 * Builds a small scene by hand: a Dialogue System database with one actor and her portrait, a
 * camera, a usable NPC collider at the origin, and a player carrying Selector and NPCSelector. It
 * then moves the mouse onto and off the NPC and reads the tooltip image's sprite, running two
 * frames after each move.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Hovering an NPC that can talk shows its portrait in the tooltip (NPCSelector on the player's
    /// Selector).
    /// </summary>
    public class NpcSelectorTests
    {
        [Fact]
        public void HoveringAUsableNpc_ShowsItsActorPortrait_AndLeavingKeepsIt()
        {
            TestHost.Reset();
            TestHost.Make<DebugPrintManager>();
            Sprite portrait = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
            var actor = new Actor { Name = "Joymanda" };
            actor.portraits.Add(portrait);
            var database = ScriptableObject.CreateInstance<DialogueDatabase>();
            database.actors.Add(actor);
            var dialogue = new GameObject("Dialogue Manager");
            // The manager is inactive while its database is assigned, so the database is already
            // in place when the controller wakes.
            dialogue.SetActive(false);
            dialogue.AddComponent<DialogueSystemController>().initialDatabase = database;
            dialogue.SetActive(true);

            var cam = new GameObject("Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            // With the camera 10 units back, the screen centre points at the NPC's box at the
            // origin, and the corner at (0, 0) misses it.
            cam.transform.position = new Vector3(0, 0, -10);
            var npc = new GameObject("NPC");
            npc.AddComponent<BoxCollider>();
            npc.AddComponent<Usable>();
            npc.AddComponent<DialogueActor>().actor = "Joymanda";

            Image tooltip = TestHost.Make<Image>();
            var player = new GameObject("Player");
            player.SetActive(false);
            player.AddComponent<Selector>();
            // spriteNPC is set before activation, so NPCSelector has its target image from its
            // first frame.
            GameHost.Set(player.AddComponent<NPCSelector>(), "spriteNPC", tooltip);
            player.SetActive(true);

            PlayerLoop.SetMousePosition(new Vector3(0, 0, 0));
            PlayerLoop.RunFrame(); PlayerLoop.RunFrame();
            Assert.Null(tooltip.sprite);

            PlayerLoop.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
            PlayerLoop.RunFrame(); PlayerLoop.RunFrame();
            Assert.Same(portrait, tooltip.sprite);

            PlayerLoop.SetMousePosition(new Vector3(0, 0, 0));
            PlayerLoop.RunFrame(); PlayerLoop.RunFrame();
            // Moving off the NPC does not clear the sprite, so the last portrait stays shown.
            Assert.Same(portrait, tooltip.sprite);
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
