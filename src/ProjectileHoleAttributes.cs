using UnityEngine;

public class ProjectileHoleAttributes
{
    /// <summary>
    /// Returns the strength based on the hole enum type chosen. Used by the Traps
    /// </summary>
    /// <param name="holeStrength"></param>
    /// <returns></returns>
    public static float ReturnCurrentStrength(HoleStrength holeStrength)
    {
        // The array is indexed by the enum's ordinal, so the two must stay in the same order and
        // length. A missing entry throws IndexOutOfRangeException.
        return HoleStrengthDmgRange[(int)holeStrength];
    }
    
    public enum HoleStrength
    {
        Tiny,
        Small,
        Normal,
        Large,
        VeryLarge,
        Huge,
        VeryHuge,
        ExtraHuge,
        Giant
    }

    public enum ThrowWeapon
    {
        None,
        ShortJavelin,
        LongJavelin,
        ThrowingAxe,
        ThrowingVicousAxe,
        ThrowingKnife,
        ThrowingKnifeCursed,
        Shuriken
    }

    /// <summary>
    /// One multiplier per HoleStrength value, from Tiny (0.8) to Giant (3).
    /// </summary>
    private static readonly float[] HoleStrengthDmgRange =
    {
        0.8f, 0.9f, 1f,
        1.5f, 1.6f, 1.7f, 1.8f,
        2f,
        3f,
    };
}
