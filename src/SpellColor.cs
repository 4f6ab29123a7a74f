/*
 * Maps a spell type or name to a color set in the inspector by searching the name for substrings,
 * and exposes a static Instance that the first enabled component claims.
 */
using UnityEngine;

public class SpellColor : MonoBehaviour
{
    [SerializeField] Color fireSpell = new Color32(200, 50, 50, 255);
    [SerializeField] Color iceSpell = new Color32(50, 50, 200, 255);
    [SerializeField] Color lightSpell = new Color32(50, 50, 50, 255);
    [SerializeField] Color poisonSpell = new Color32(50, 200, 50, 255);

    public enum SpellColorType
    {
        None,
        Fire,
        Ice,
        Poison,
        Light
    }

    public static SpellColor Instance { get; set; }
    public Color FireSpell { get { return fireSpell; } }
    public Color IceSpell { get { return iceSpell; } }
    public Color PoisonSpell { get { return poisonSpell; } }
    public Color LightSpell { get { return lightSpell; } }

    private void OnEnable()
    {
        // Later components leave Instance as it is, and nothing here clears it.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public Color ReturnSpellColor(ResourcesEnum.SpellType spellType)
    {
        // The type is first turned into its name, so the result matches ReturnSpellColorFromString
        // on that name.
        string spellString = EnumToString.ReturnSpellStringFromTypeEnum(spellType);

        // Checks run in the order Fire, Ice, Poison, Light, so a name that contains several of
        // these words takes the first match; "FireIce" gives the fire color.
        if (spellString.Contains("Fire"))
        {
            return FireSpell;
        }
        else if (spellString.Contains("Ice"))
        {
            return IceSpell;
        }
        else if (spellString.Contains("Poison"))
        {
            return PoisonSpell;
        }
        else if (spellString.Contains("Light"))
        {
            return LightSpell;
        }

        // Names that contain none of the four words fall back to white.
        return Color.white;
    }

    public Color ReturnSpellColorFromString(string spellString)
    {
        if (spellString.Contains("Fire"))
        {
            return FireSpell;
        }
        else if (spellString.Contains("Ice"))
        {
            return IceSpell;
        }
        else if (spellString.Contains("Poison"))
        {
            return PoisonSpell;
        }
        else if (spellString.Contains("Light"))
        {
            return LightSpell;
        }

        return Color.white;
    }
}
