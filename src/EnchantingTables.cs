/*
 * Maps sets of rune items to rune enum values by building a member name as a string and parsing
 * it. ReturnItemQualityPrefix joins one letter per rune with the summed rune levels.
 * ReturnItemQualitySuffix uses a lone rune's own name or, for several runes, the highest-level
 * rune's name with the Multi suffix. Both parse through Enum.Parse, so a built name with no
 * matching member throws ArgumentException. The two ReturnStringEquivalent methods turn values
 * back into those member names.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnchantingTables : MonoBehaviour
{
    /// <summary>
    /// One letter per rune position, so three runes read RuneABC; a fourth rune would index past
    /// the end of this three-entry list.
    /// </summary>
    private static readonly List<string> runesIndexList = new List<string>() { "A", "B", "C" };
    private static readonly string runePrefixName = "Rune";
    private static readonly string runeSuffixName = "Multi";
    private static readonly string runeLvlName = "Lvl";
    public enum RunePrefixQuality
    {
        None,
        RuneALvl1, RuneALvl2, RuneALvl3, RuneALvl4, RuneALvl5,
        RuneALvl6, RuneALvl7, RuneALvl8, RuneALvl9,
        RuneABLvl1, RuneABLvl2, RuneABLvl3, RuneABLvl4, RuneABLvl5,
        RuneABLvl6, RuneABLvl7, RuneABLvl8, RuneABLvl9,
        RuneABCLvl1, RuneABCLvl2, RuneABCLvl3, RuneABCLvl4, RuneABCLvl5,
        RuneABCLvl6, RuneABCLvl7, RuneABCLvl8, RuneABCLvl9,
    }
    public enum RuneSuffixQuality
    {
        None,
        RuneOfFire, RuneOfPoison, RuneOfIce, RuneOfLight, RuneOfNature, RuneOfConjuration, RuneOfElements,
        RuneOfIceResistance, RuneOfFireResistance, RuneOfPoisonResistance, RuneOfLightResistance,
        RuneOfNatureResistance, RuneOfConjurationResistance, RuneOfResistanceElements,
        RuneOfStrength, RuneOfDexterity, RuneOfWisdom, RuneOfConstitution, RuneOfLuck, RuneOfBleeding,
        RuneOfEagle, RuneOfTravel, RuneOfEndurance, RuneOfHaste, RuneOfBiting, RuneOfDishonor,
        RuneOfStrengthMulti, RuneOfDexterityMulti, RuneOfWisdomMulti, RuneOfConstitutionMulti, RuneOfLuckMulti,
        RuneOfBleedingMulti, RuneOfEagleMulti, RuneOfTravelMulti, RuneOfEnduranceMulti, RuneOfHasteMulti, RuneOfBitingMulti, RuneOfDishonorMulti,
        RuneOfFireMulti, RuneOfPoisonMulti, RuneOfIceMulti, RuneOfLightMulti, RuneOfNatureMulti, RuneOfConjurationMulti, RuneElementsMulti,
        RuneOfIceResistanceMulti, RuneOfFireResistanceMulti, RuneOfPoisonResistanceMulti, RuneOfLightResistanceMulti, RuneOfNatureResistanceMulti, RuneOfConjurationResistanceMulti,
        RuneOfElementsMulti, RuneOfResistanceElementsMulti,
    }
    public static RuneSuffixQuality ReturnItemQualitySuffix(List<ResourcesItem> resourcesItems)
    {
        var runeMaxLevel = 0;
        // A single rune keeps its own name without the Multi suffix, so its itemName must already
        // be a RuneSuffixQuality member, such as RuneOfFire.
        if (resourcesItems.Count == 1)
        {
            return ConvertSuffix(resourcesItems[0].itemName);
        }
        var itemNameToModify = string.Empty;
        for (int i = 0; i < resourcesItems.Count; i++)
        {
            if (string.IsNullOrEmpty(itemNameToModify))
            {
                itemNameToModify = resourcesItems[i].itemName;
                runeMaxLevel = resourcesItems[i].runeLevel;
            }
            else
            {
                // Strict greater-than keeps the earliest rune among equal levels; for RuneOfFire
                // at level 2 and RuneOfIce at level 3, RuneOfIce wins.
                if (resourcesItems[i].runeLevel > runeMaxLevel)
                {
                    itemNameToModify = resourcesItems[i].itemName;
                    runeMaxLevel = resourcesItems[i].runeLevel;
                }
            }
        }
        // The example above parses RuneOfIceMulti. An empty list skips the loop and parses just
        // Multi, which has no member and throws.
        return ConvertSuffix(itemNameToModify + runeSuffixName);
    }
    public static RunePrefixQuality ReturnItemQualityPrefix(List<ResourcesItem> resourcesItems)
    {
        int combinedRuneLvl = 0;
        var prefixName = runePrefixName;
        for (int i = 0; i < resourcesItems.Count; i++)
        {
            combinedRuneLvl += resourcesItems[i].runeLevel;
            prefixName += runesIndexList[i];
        }
        // For two runes at levels 2 and 3 the name is RuneABLvl5. Members exist only for levels 1
        // to 9, so a sum of 10 or more fails to parse, as does an empty list, which gives
        // RuneLvl0.
        return ConverPrefix(prefixName + runeLvlName + combinedRuneLvl.ToString());
    }

    private static RuneSuffixQuality ConvertSuffix(string enumValue)
    {
        // Enum.Parse is case-sensitive here, so built names must match member spelling exactly.
        return (RuneSuffixQuality)System.Enum.Parse(typeof(RuneSuffixQuality), enumValue);
    }

    private static RunePrefixQuality ConverPrefix(string enumValue)
    {
        return (RunePrefixQuality)System.Enum.Parse(typeof(RunePrefixQuality), enumValue);
    }
    public static string ReturnStringEquivalentFromRunePrefixQuality(RunePrefixQuality runePrefixQuality)
    {
        return runePrefixQuality.ToString();
    }
    public static string ReturnStringEquivalentFromRuneSuffixQuality(RuneSuffixQuality runeSuffixQuality)
    {
        return runeSuffixQuality.ToString();
    }
}
