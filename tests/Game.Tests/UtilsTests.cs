/*
 * Checks the rounding, distance and grid-step rules in Utils, the logger's output choices in
 * DebugCustomDisplay, how Torchelight answers TorchPlayer's static light-change event, and that
 * DeepCloner.DeepCopyTo fills a caller's target through a copy constructor. The logger test swaps
 * Console.Out and Console.Error for StringWriters and puts the originals back in a finally, and
 * the grid-step test clears PlayerMovement.Instance afterwards.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The Utils rules that movement and saving rest on, and the logger's decisions.
    /// </summary>
    public class UtilsTests
    {
        [Fact]
        public void RoundPosition_SnapsDriftToWholeUnits_HalvesToEven_NoNegativeZero()
        {
            Vector3 rounded = new Vector3(2.9999f, -0.4f, -3.0002f).RoundPosition();
            Assert.Equal(new Vector3(3f, 0f, -3f), rounded);
            // One over zero is positive infinity only for +0, so this fails if -0.4 rounds to -0.
            Assert.True(float.IsPositiveInfinity(1f / rounded.y));

            // Ties go to the even whole number: 2.5 gives 2, 3.5 gives 4, -2.5 gives -2.
            Assert.Equal(new Vector3(2f, 4f, -2f), new Vector3(2.5f, 3.5f, -2.5f).RoundPosition());
            Assert.Equal(new Vector3Int(2, 4, -2), new Vector3(2.5f, 3.5f, -2.5f).RoundPositionInt());
        }

        [Fact]
        public void ArePositionsAlmostEqual_IsStraightLineDistanceUpToTolerance()
        {
            Vector3 origin = new Vector3(3f, 0f, 6f);

            // The tolerance is inclusive: exactly 0.25 away still counts as equal.
            Assert.True(origin.ArePositionsAlmostEqual(origin + new Vector3(0.25f, 0f, 0f), 0.25f));
            Assert.False(origin.ArePositionsAlmostEqual(origin + new Vector3(0.2502f, 0f, 0f), 0.25f));
            // Each axis is within 0.25 but the distance is about 0.283, so the check is
            // straight-line, not per axis.
            Assert.False(origin.ArePositionsAlmostEqual(origin + new Vector3(0.2f, 0f, 0.2f), 0.25f));
            // With no tolerance given, 0.1 passes and 0.11 fails, so the default is at least 0.1
            // and below 0.11.
            Assert.True(origin.ArePositionsAlmostEqual(origin + new Vector3(0f, 0.1f, 0f)));
            Assert.False(origin.ArePositionsAlmostEqual(origin + new Vector3(0f, 0.11f, 0f)));
        }

        [Fact]
        public void ReturnNewPosition_StepsInTilesOfThePlayersGrid_AndSnaps()
        {
            TestHost.Reset();
            PlayerMovement.Instance = null;

            // With no PlayerMovement the step is 3 units: (2.9, 0.1, 6.2) plus 3 forward and 3
            // right is (5.9, 0.1, 9.2), which snaps to (6, 0, 9).
            Vector3 result = Utils.ReturnNewPosition(new Vector3(2.9f, 0.1f, 6.2f), Vector3.forward, Vector3.right, out Vector3 outPosition);
            Assert.Equal(new Vector3(6f, 0f, 9f), result);
            Assert.Equal(result, outPosition);

            GameObject player = new GameObject("Player");
            // Unity holds back Awake for components added to an inactive object, so only gridSize
            // is set up here.
            player.SetActive(false);
            PlayerMovement movement = player.AddComponent<PlayerMovement>();
            movement.gridSize = 2f;
            PlayerMovement.Instance = movement;
            try
            {
                // With gridSize 2, (3, 0, 6) moved 2 back and 2 left is (1, 0, 4).
                Assert.Equal(new Vector3(1f, 0f, 4f), Utils.ReturnNewPosition(new Vector3(3f, 0f, 6f), Vector3.back, Vector3.left, out _));
            }
            finally
            {
                PlayerMovement.Instance = null;
            }
        }

        [Fact]
        public void DebugCustomDisplay_SuppressedWhenDisabledOrNoConsole_ChannelByMostSevereCode()
        {
            TestHost.Reset();
            TextWriter oldOut = Console.Out, oldError = Console.Error;
            StringWriter output = new StringWriter(), error = new StringWriter();
            Console.SetOut(output);
            Console.SetError(error);
            try
            {
                Utils.DebugCustomDisplay(false, null, Utils.DebugCode.Error, "off");
                // NoConsoleDisplay as the first code silences the whole call, even with an Error
                // after it.
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.NoConsoleDisplay, "hidden", Utils.DebugCode.Error, "hidden too");
                Assert.Equal("", output.ToString() + error.ToString());

                // Error, the most severe code, sends everything to the error stream under an
                // "Error: " prefix; the MedWarning pair with an empty message neither prints nor
                // sets the channel, and the object's name follows the last line.
                Utils.DebugCustomDisplay(true, new GameObject("Chest"), Utils.DebugCode.Loot, "opened", Utils.DebugCode.MedWarning, "", Utils.DebugCode.Error, "empty");
                Assert.Equal("", output.ToString());
                Assert.Equal("Error: [Loot] opened\n[Error] empty (Chest)", error.ToString().TrimEnd('\r', '\n'));

                // The generic arguments are spelled out because the second message is an int.
                Utils.DebugCustomDisplay<int, string, string>(true, null, Utils.DebugCode.AI, "path", Utils.DebugCode.LowWarning, 7);
                Assert.Equal("Warning: [AI] path\n[LowWarning] 7", output.ToString().TrimEnd('\r', '\n'));

                // Clearing the buffer leaves only this call's output for the next check.
                output.GetStringBuilder().Clear();
                // The empty HighWarning and the trailing NoConsoleDisplay pair both drop out, so
                // the line prints with no prefix.
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.SaveData, "saved", Utils.DebugCode.HighWarning, "", Utils.DebugCode.NoConsoleDisplay, "quiet");
                Assert.Equal("[SaveData] saved", output.ToString().TrimEnd('\r', '\n'));
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetError(oldError);
            }
        }
    }

    /// <summary>
    /// The held torch's flame follows what TorchPlayer reports for the torch item it shows.
    /// </summary>
    public class TorchelightTests
    {
        static void RaiseTorchLightHasChanged(Torchelight.TorchIntensity intensity, ResourcesItem item)
        {
            // The event is a static non-public field, so reflection reads it; with no subscriber
            // the invoke is skipped.
            FieldInfo field = typeof(TorchPlayer).GetField(nameof(TorchPlayer.TorchLightHasChanged), BindingFlags.Static | BindingFlags.NonPublic);
            ((TorchPlayer.OnTorchLightChanged)field.GetValue(null))?.Invoke(intensity, item, true);
        }

        [Fact]
        public void FullHalfNone_ForItsOwnItemOnly_FullIntensityKeptAcrossRelighting()
        {
            TestHost.Reset();
            Torchelight torch = TestHost.Make<Torchelight>();
            Light flame = new GameObject("Flame").AddComponent<Light>();
            flame.transform.SetParent(torch.transform);
            flame.intensity = 2f;
            ResourcesItem item = new ResourcesItem(), otherTorch = new ResourcesItem();
            torch.TorchItem = item;

            // Half halves the flame: 2 becomes 1.
            RaiseTorchLightHasChanged(Torchelight.TorchIntensity.Half, item);
            Assert.Equal(1f, flame.intensity);
            // An event for another torch item leaves this torch untouched.
            RaiseTorchLightHasChanged(Torchelight.TorchIntensity.None, otherTorch);
            Assert.True(torch.gameObject.activeSelf);
            // Full brings back the intensity of 2 held from before, not double the current 1.
            RaiseTorchLightHasChanged(Torchelight.TorchIntensity.Full, item);
            Assert.Equal(2f, flame.intensity);

            // None switches the torch object off.
            RaiseTorchLightHasChanged(Torchelight.TorchIntensity.None, item);
            Assert.False(torch.gameObject.activeSelf);

            // Player3DCustomization switches the model back on before lighting it again.
            torch.gameObject.SetActive(true);
            // After relighting, Half still halves the kept full value, giving 1 again.
            RaiseTorchLightHasChanged(Torchelight.TorchIntensity.Half, item);
            Assert.Equal(1f, flame.intensity);
        }

        public class Marked
        {
            public string Name { get; set; }
            public Marked() { }
            /// <summary>
            /// The " copied" suffix shows whether the copy constructor built the value.
            /// </summary>
            public Marked(Marked other) { Name = other.Name + " copied"; }
        }

        [Fact]
        public void DeepCopyTo_ACopyConstructorsInstanceReachesTheCallersTarget()
        {
            var target = new Marked();

            DeepCloner.DeepCopyTo(new Marked { Name = "Sword" }, ref target, true, true, true, true);

            // The suffix proves the copy constructor's new instance was assigned into the caller's
            // ref target.
            Assert.Equal("Sword copied", target.Name);
        }
    }
}
