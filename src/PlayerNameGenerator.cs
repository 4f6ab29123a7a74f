/*
 * Makes fantasy-style names by joining one random prefix with one random suffix, either returning
 * the result or writing it into a text input field. Both public methods use the same selection;
 * only the destination differs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerNameGenerator : MonoBehaviour
{
    /// <summary>
    /// Entries that repeat across these arrays are picked proportionally more often, since
    /// selection is uniform over positions.
    /// </summary>
    private string[] prefixes = { "Ald", "Eli", "Gwen", "Lor", "Thal", "Kyr", "Rhys", "Vex", "Zara", "Syl", "Myth", "Fay", "Dra", "Lyn", "Rav", "Ren", "Val", "Cele", "Aur", "Lan", "Elys", "Cae", "Mer", "El", "Isa", "Tar", "Bri", "Gal", "Lyra", "Hale", "Arden", "Sol", "Nox", "Eva", "Kael", "Nyx", "Tyra", "Luna", "Kiran", "Cyrus", "Mira", "Thorn", "Sora", "Kai", "Bryn", "Rune", "Astra", "Khal", "Nia", "Soren", "Zephyr", "Eira", "Cass", "Zephyr", "Dawn", "Artem", "Lyric", "Ash", "Rowan", "Evan", "Riven", "Xan", "Elara", "Lark", "Aria", "Cal", "Nyx", "Sage", "Finn", "Kira", "Zara", "Iris", "Alden", "Nova", "Ember", "Rai", "Vera", "Kieran", "Jade", "Aspen", "Bane", "Salem", "Phoenix", "Maris", "Orion", "Skylar", "Aurel", "Evelyn", "Sylvan", "Raven", "Lorelei", "Caspian", "Haven", "Astrid", "Lysander", "Aurelia", "Ael", "Aer", "Alar", "Arca", "Auri", "Bryn", "Cael", "Cira", "Cyra", "Dari", "Eldra", "Elys", "Fael", "Fiore", "Galad", "Helio", "Isa", "Kael", "Lire", "Lyra", "Miria", "Neri", "Nyra", "Orin", "Prynn", "Pyra", "Quin", "Rael", "Selen", "Seraph", "Sylva", "Thorn", "Vala", "Xanthe", "Zephyr" };
    private string[] suffixes = { "ar", "en", "ia", "in", "or", "eth", "an", "ius", "ith", "elle", "ius", "ina", "itha", "ion", "a", "is", "us", "era", "ara", "yn", "yne", "wen", "wyn", "ius", "iel", "elle", "in", "an", "ion", "is", "ir", "ira", "yra", "yr", "on", "or", "us", "as", "a", "e", "i", "o", "um", "al", "el", "il", "ol", "am", "um", "an", "in", "on", "or", "us", "a", "e", "i", "o", "um", "al", "el", "il", "ol", "am", "um", "an", "in", "on", "or", "us", "a", "e", "i", "o", "um", "al", "el", "il", "ol", "am", "um", "an", "in", "on", "or", "us", "ara", "as", "aya", "elle", "era", "ia", "in", "is", "ith", "ona", "ora", "oria", "rion", "riya", "sha", "thia", "tis", "via" };

    [SerializeField] private TMP_InputField inputField;

    // Method to assign a random name to the input field
    public void GenerateCharacterName()
    {
        // Integer Random.Range excludes its upper bound, so indexes run from 0 to Length - 1;
        // prefix Kael with suffix ith, for example, gives Kaelith.
        string selectedPrefix = prefixes[UnityEngine.Random.Range(0, prefixes.Length)];
        string selectedSuffix = suffixes[UnityEngine.Random.Range(0, suffixes.Length)];
        // No space or capitalisation is added; the prefix's capital letter starts the name.
        inputField.text = selectedPrefix + selectedSuffix;
    }

    // Method to generate and return the character name
    public string GenerateName()
    {
        string selectedPrefix = prefixes[UnityEngine.Random.Range(0, prefixes.Length)];
        string selectedSuffix = suffixes[UnityEngine.Random.Range(0, suffixes.Length)];

        // The two draws are independent, so any prefix can pair with any suffix, and two calls may
        // return the same name.
        return selectedPrefix + selectedSuffix;
    }
}
