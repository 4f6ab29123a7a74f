using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// This script is used to display the customised memorized spell ability
/// </summary>
public class UISpellMemorizedSelection : MonoBehaviour, IPointerClickHandler
{
    #region Scene GameObject Ref
    [SerializeField] private Sprite defaultMemorizedSpellButtonSprite;
    [SerializeField] private Sprite defaultLockedButtonSprite;

    [SerializeField] private CanvasGroup myCanvasGroup;
    [SerializeField] private Image myImage;

    [SerializeField] private Button memorizedSpellButton;
    [SerializeField] private UIToolTip uIToolTip;

    [SerializeField] private Button myButton;
    #endregion

    #region Properties
    /// <summary>
    /// Has a reference to the current rune selector behavior
    /// This is needed to know which character we are currently editing
    /// </summary>
    public UISpellRuneBehavior RuneBehavior { get; set; }

    /// <summary>
    /// Starts true, so a fresh slot ignores clicks and shows the locked sprite until a sprite
    /// change through SetCanvasVisibility clears it.
    /// </summary>
    private bool IsLocked { get; set; } = true;

    public Spells MySpell { get; set; }

    public UIDisplayMemorizedSpells UIDisplayMemorizedSpells { get; set; }
    public int SlotIndex { get; set; }
    #endregion

    #region Unity Methods
    private void OnEnable()
    {
        // A slot already holding a spell keeps its sprite; only empty slots are redrawn, by lock
        // state, each time the object is enabled.
        if (MySpell == null)
        {
            if (!IsLocked)
                SetDefaultSprite();
            else
                SetLockedSprite();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Locked slots ignore every button, including the right-click clear.
        if (IsLocked) { return; }

        if (eventData.button == PointerEventData.InputButton.Left)
        {
            SetSpellSlot();
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            DeleteSpellReference();
        }
    }


    private void DeleteSpellReference()
    {
        if (MySpell != null)
        {
            MySpell = null;
            SetDefaultSprite();
            // Passing null tells the owning list this slot is now empty.
            UIDisplayMemorizedSpells.UpdateListOfMemorizedSpells(SlotIndex, null);
            // Clearing an already empty slot does nothing and plays no sound.
            UIAudioManager.Instance.PlayClip(UIAudioManager.Instance.noMoreMana);
        }
    }

    private void SetSpellSlot()
    {
        // An empty slot saves the sequence being composed; a filled slot loads its spell into the
        // editor instead of being overwritten, so right-click clear is needed before saving
        // another spell here.
        if (MySpell == null)
        {
            //This is a new slot for a new spell
            if (RuneBehavior.ReturnSpellSequence(out int[] seq))
            {
                //Set the new sprite to the correct sprite
                UpdateSprite(seq);
            }
        }
        else
        {
            //This is a memorized spell that we are displaying in the rune window
            if (DebugPrintManager.Instance.enableSpellsDebug)
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Spells, $"Set the spell to the spell window: {MySpell.spellName}", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            RuneBehavior.UpdateRuneSequenceFromMemorizedSlot(MySpell.spellCombinaison);
            StartCoroutine(WaitAFrame());
        }
        // Played on every left click on an unlocked slot, even when nothing was saved.
        UIAudioManager.Instance.PlayClip(UIAudioManager.Instance.clickRunes);
    }

    public System.Collections.IEnumerator WaitAFrame()
    {
        yield return new WaitForEndOfFrame();
        // Runs after the end-of-frame wait, so the rune editor has applied the loaded sequence
        // before the menu closes.
        UIDisplayMemorizedSpells.uICloseMenu.ButtonClicked();
    }
    #endregion
    #region Utils
    private void UpdateSprite(int[] seq)
    {
        Spells spell = SpellsManager.Instance.ReturnSpellCasted(RuneBehavior.ReturnCurrentSelectedPlayer(), seq);

        // A sequence that matches no spell, or a spell the current character has not learnt,
        // leaves the slot empty and shows the default sprite.
        if (spell != null && SpellsManager.Instance.ReturnIfSpellIsLearnt(spell.spellName,RuneBehavior.ReturnCurrentSelectedPlayer()))
        {
            myImage.sprite = SpellsManager.Instance.ReturnSpellSprite(spell.spellName);
            memorizedSpellButton.name = spell.spellName;
            MySpell = SpellsManager.Instance.ReturnSerializedSpell(spell.spellName);
            UIDisplayMemorizedSpells.UpdateListOfMemorizedSpells(SlotIndex, MySpell);
            if (DebugPrintManager.Instance.enableSpellsDebug)
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Spells, $"Adding a new spell to the slot: {MySpell.spellName}", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");

            SetCanvasVisibility(true);
        }
        else
            SetDefaultSprite();
    }

    /// <summary>
    /// This is called by the script when there are not enough spells slot
    /// </summary>
    public void SetLockedSprite()
    {
        myImage.sprite = defaultLockedButtonSprite;
        myImage.color = UIColorTemplate.Instance.colorTextWhite;
        uIToolTip.enabled = false;
        myCanvasGroup.alpha = UIFadedValuesTemplate.Instance.canvasAlphaFadedValue;
        IsLocked = true;
        myButton.interactable = false;
    }



    /// <summary>
    /// This is called when we load the save games and give the spell to the correct slot
    /// </summary>
    /// <param name="spell"></param>
    public void SetSpellSpriteFromSaveGame(Spells spell)
    {
        myImage.sprite = SpellsManager.Instance.ReturnSpellSprite(spell.spellName);
        memorizedSpellButton.name = spell.spellName;
        // Takes the save-game spell as given, without checking that the character has learnt it.
        MySpell = spell;
        SetCanvasVisibility(true);
    }

    public void UnlockSprite()
    {
        // A spell with an empty name counts as an empty slot.
        if (MySpell == null || string.IsNullOrEmpty(MySpell.spellName))
            SetDefaultSprite();
    }

    private void SetDefaultSprite()
    {
        myImage.sprite = defaultMemorizedSpellButtonSprite;
        SetCanvasVisibility(false);
    }

    private void SetCanvasVisibility(bool isEnabled)
    {
        myCanvasGroup.alpha = isEnabled ? UIFadedValuesTemplate.Instance.canvasAlphaFadedValueDefault : UIFadedValuesTemplate.Instance.canvasAlphaFadedValue;
        myImage.color = isEnabled ? UIColorTemplate.Instance.colorTextWhite : UIColorTemplate.Instance.colorTextTitleLight;
        uIToolTip.enabled = isEnabled;
        // Every sprite change except the locked one goes through here, so showing a default or
        // filled slot also unlocks it; SetLockedSprite is the only path that sets the slot back to
        // non-interactable and locked.
        IsLocked = false;
        myButton.interactable = true;
    }
    #endregion
}
