/*
 * Drives one rune button of the spell panel. SetRuneInfo, called by UISpellRuneBehavior in Awake,
 * stores its category, index and owner, and loads default and glowing sprites named from type plus
 * index, such as PowerRune0 and PowerRune0sel. A click on a glowing rune asks the owner to revert;
 * any other click adds it to the sequence and makes it glow.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISpellRuneID : MonoBehaviour
{
    Button MyButton { get; set; }
    [SerializeField] private ResourcesEnum.RuneType runeCategory;
    [SerializeField] private int runeID;
    [SerializeField] Image runeImage;
    UISpellRuneBehavior UISpellRuneDisplay { get; set; }
    Sprite runeSpriteGlow;
    Sprite runeSpriteDefault;
    /// <summary>
    /// Tracks whether the glow sprite is shown, not whether the GameObject is active.
    /// </summary>
    bool IsActive { get; set; }
    

    private void OnEnable()
    {
        MyButton = GetComponentInChildren<Button>(true);
        MyButton.onClick.AddListener(delegate { Clicked(); } );
    }

    private void OnDisable()
    {
        MyButton.onClick.RemoveAllListeners();
    }

    void Clicked()
    {
        if (IsActive)
        {
            UISpellRuneDisplay.RevertRuneFromRuneID(runeCategory);
        }
        else
        {
            UISpellRuneDisplay.UpdateRuneSequence(runeCategory, gameObject);
            SetRuneSpriteGlow();
        }
     }

    public void SetRuneInfo(ResourcesEnum.RuneType rune, int iD, UISpellRuneBehavior uISpellRuneDisplay)
    {
        runeID = iD;
        runeCategory = rune;
        UISpellRuneDisplay = uISpellRuneDisplay;
        runeSpriteDefault = AssetsManager.Instance.ReturnSelectedSprite(rune.ToString() + iD.ToString(), "SpellRune");
        runeSpriteGlow = AssetsManager.Instance.ReturnSelectedSprite(rune.ToString() + iD.ToString() + "sel", "SpellRune");
        runeImage.sprite = runeSpriteDefault;
    }

    public void ResetRuneSprite()
    {
        runeImage.sprite = runeSpriteDefault;
        IsActive = false;
    }

    public void SetRuneSpriteGlow()
    {
        runeImage.sprite = runeSpriteGlow;
        IsActive = true;
    }
}
