// Stand-in for small Unity enums and structs shared across the engine API.
using System;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        /// <summary>
        /// Only the two combined flags are declared; their values match Unity's, which also names
        /// the single flags (HideInHierarchy, DontSaveInEditor and the rest) that make them up.
        /// </summary>
        DontSave = 52, HideAndDontSave = 61
    }

    public enum Space { World = 0, Self = 1 }

    public enum FindObjectsInactive { Exclude = 0, Include = 1 }

    public enum FindObjectsSortMode { None = 0 }

    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public RefreshRate refreshRateRatio { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRateRatio.value + "Hz"; }
    }

    public struct RefreshRate : IEquatable<RefreshRate>, IComparable<RefreshRate>
    {
        public uint numerator;
        public uint denominator;
        public double value { get { return denominator == 0 ? 0.0 : (double)numerator / denominator; } }
        public bool Equals(RefreshRate other) { return value == other.value; }
        public int CompareTo(RefreshRate other) { return value.CompareTo(other.value); }
        public override string ToString() { return value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
    }
}
