/*
 * Shows a pool of memorized-spell quick-select slots for one in-game character and unlocks as many
 * as the character's Memorization skill level. Enabling subscribes to skill updates, fades the
 * spell panel, and builds or refreshes the slots. Disabling restores the panel and strips click
 * listeners from active slots. Slots are created in one pass up to the skill's max level; each
 * loads its saved spell and gets a back-reference and index. UpdateListOfMemorizedSpells writes a
 * slot's choice back to PlayerManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIDisplayMemorizedSpells : MonoBehaviour
{
    public UICloseMenu uICloseMenu;
    [SerializeField]
    private CanvasGroup spellPanel;

    [SerializeField]
    private UISpellRuneBehavior runeBehavior;

    [SerializeField]
    private UICharacterInGame uICharacterInGame;

    [SerializeField]
    private UICharacterInGameUpdate uICharacterInGameUpdate;

    [SerializeField]
    private GameObject spellQuickSelectTemplate;

    [Tooltip("The parent that has all the projectile icons")]
    [SerializeField]
    private Transform parentGroupForItems;

    /// <summary>
    /// Slot pool; a slot's position in this list is the index stored as its SlotIndex.
    /// </summary>
    private List<UISpellMemorizedSelection> MyMemorizedSlotSpells { get; set; } = new List<UISpellMemorizedSelection>();

    /// <summary>
    /// When there is no memorized slots available (no skill points), we display a warning
    /// </summary>
    [Tooltip("When there is no memorized slots available (no skill points), we display a warning")]
    [SerializeField]
    private GameObject noMemorizedSlotAvailable;

    /// <summary>
    /// Last known Memorization level. It stays at its previous value (zero at first) when the skill
    /// lookup returns null.
    /// </summary>
    private int CurrentMemorizedSpellsPointsFromSkill { get; set; }


    #region BuildCanvas
    private void OnEnable()
    {
        PlayerManager.CharacterUpdateSkill -= UpdateMemorizedSpellSlots;
        PlayerManager.CharacterUpdateSkill += UpdateMemorizedSpellSlots;
        // The spell panel is faded while this view is enabled. OnDisable puts back the default
        // alpha.
        SetSpellPanelVisibility(false);
        UpdateMemorizedSpellSlots();
    }

    private void OnDisable()
    {
        PlayerManager.CharacterUpdateSkill -= UpdateMemorizedSpellSlots;
        SetSpellPanelVisibility(true);
        for (int i = 0; i < MyMemorizedSlotSpells.Count; i++)
        {
            if (MyMemorizedSlotSpells[i].gameObject.activeSelf)
            {
                // Only active slots have listeners removed. The button is searched for including
                // inactive children.
                MyMemorizedSlotSpells[i].gameObject.GetComponentInChildren<Button>(true).onClick.RemoveAllListeners();
            }
        }
        SetDefaultTextForNoSlots(false);
    }


    private void SetSpellPanelVisibility(bool isVisible)
    {
        // A missing spellPanel reference leaves alpha untouched.
        if (spellPanel)
        {
            spellPanel.alpha = isVisible ? UIFadedValuesTemplate.Instance.canvasAlphaFadedValueDefault : UIFadedValuesTemplate.Instance.canvasAlphaFadedValueDisabled;
        }
    }

    #endregion

    #region Memorization spells
    private void UpdateMemorizedSpellSlots()
    {
        Skills memorizedSpells =
            PlayerManager.Instance.ReturnCurrentPlayerSkill(uICharacterInGame.MyPlayer,
                                                            ResourcesEnum.EffectBonusType.Memorization);

        if (memorizedSpells != null)
        {
            CurrentMemorizedSpellsPointsFromSkill = memorizedSpells.currentLevel;
        }

        MemorizedSlotSpellsAvailable();
    }

    private void MemorizedSlotSpellsAvailable()
    {
        // The warning shows whenever the level is below 1, for example a level of 0.
        SetDefaultTextForNoSlots(CurrentMemorizedSpellsPointsFromSkill < 1);
        // Once the pool exists, this only unlocks the first level-many slots; slots beyond are
        // left as they are. With an empty pool and a level of 0, 0 >= 0 returns here, so no slots
        // are built until the level rises.
        if (MyMemorizedSlotSpells.Count >= CurrentMemorizedSpellsPointsFromSkill)
        {
            for (int i = 0; i < CurrentMemorizedSpellsPointsFromSkill; i++)
            {
                MyMemorizedSlotSpells[i].UnlockSprite();
            }
            return;
        }

        //Instantiates missing items in the pool
        int totalNumberOfMemorizedSpells =
            SkillsManager.instance.ReturnSelectedSkillReference(ResourcesEnum.EffectBonusType.Memorization.ToString()).maxLevel;
        // Builds all maxLevel slots at once and locks the ones past the current level. For
        // example, with a max of 5 and a level of 2, slots 0–1 unlock and 2–4 are locked.
        for (int i = 0; i < totalNumberOfMemorizedSpells; i++)
        {
            UISpellMemorizedSelection uISpellMemorizedSelection =
                Instantiate(spellQuickSelectTemplate, parentGroupForItems).GetComponentInChildren<UISpellMemorizedSelection>(true);

            uISpellMemorizedSelection.RuneBehavior = runeBehavior;
            MyMemorizedSlotSpells.Add(uISpellMemorizedSelection);
            uISpellMemorizedSelection.UIDisplayMemorizedSpells = this;
            // Taken after Add, so it is this slot's position in the pool.
            uISpellMemorizedSelection.SlotIndex = MyMemorizedSlotSpells.Count - 1;

            //If we return null, we register a null value to avoid errors
            Spells spell = PlayerManager.Instance.ReturnMemorizedSpell(uICharacterInGame.MyPlayer, MyMemorizedSlotSpells.Count - 1);
            //If for some reason we have an index in the save game
            //but no name (in case we forgot to add the spell back in the data base, for example)
            //the script does not hold an invalid spell
            if (spell == null || string.IsNullOrEmpty(spell.spellName))
            {
                // An empty or missing saved spell is written back as null, so the save no longer
                // points at a spell that can't be shown.
                PlayerManager.Instance.SetMemorizedSpell(uICharacterInGame.MyPlayer, MyMemorizedSlotSpells.Count - 1, null);
            }
            else
            {
                //We got a valid spell saved, so we display it
                uISpellMemorizedSelection.SetSpellSpriteFromSaveGame(spell);
            }

            if (i >= CurrentMemorizedSpellsPointsFromSkill)
            {
                uISpellMemorizedSelection.SetLockedSprite();
                continue;
            }

            MyMemorizedSlotSpells[i].UnlockSprite();
        }
    }

    public void UpdateListOfMemorizedSpells(int index, Spells spell)
    {
        PlayerManager.Instance.SetMemorizedSpell(uICharacterInGame.MyPlayer, index, spell);
    }

    private void SetDefaultTextForNoSlots(bool isEnabled)
    {
        // Called from both enable and disable, so the warning is hidden whenever this view turns
        // off.
        noMemorizedSlotAvailable.SetActive(isEnabled);
    }

    #endregion
}
