/*
 * Lists the learnable spells of this category as template objects named after each spell. An entry
 * shows only when the player is a caster and has learnt that spell. Start builds the entries from
 * SpellsManager's spell dictionary. Spell-found, character-selection and Spells-panel events
 * refresh visibility and notify every entry's template.
 */
using System.Collections.Generic;
using UnityEngine;

public class UISetCategorySpell : MonoBehaviour
{
    public ResourcesEnum.SpellType currentSpellCategory;

    [SerializeField]
    private GameObject spellTemplate;

    /// <summary>
    /// We have a list of gameObject representing our spells on the UI
    /// </summary>
    private List<GameObject> myListOfSpells = new List<GameObject>();

    /// <summary>
    /// Parallel to myListOfSpells; UpdateSpellVisibility relies on both lists sharing the same
    /// index for the same spell.
    /// </summary>
    private List<UIAssignSpellTemplate> myListOfSpellsTemplate = new List<UIAssignSpellTemplate>();

    private void OnEnable()
    {
        if (myListOfSpells.Count > 0)
        {
            UpdateSpellVisibility();
        }
        // Removing before adding keeps repeated enables from subscribing twice.
        SpellsManager.SpellIsFound -= UpdateSpellVisibility;
        UICharacterIconCreation.CharacterSelectionChanged -= UpdateSpellVisibility;
        UIMainWindow.PanelHasChanged -= PanelHasChanged;

        SpellsManager.SpellIsFound += UpdateSpellVisibility;
        UICharacterIconCreation.CharacterSelectionChanged += UpdateSpellVisibility;
        UIMainWindow.PanelHasChanged += PanelHasChanged;
    }

    private void OnDisable()
    {
        SpellsManager.SpellIsFound -= UpdateSpellVisibility;
        UICharacterIconCreation.CharacterSelectionChanged -= UpdateSpellVisibility;
        UIMainWindow.PanelHasChanged -= PanelHasChanged;
    }

    private void PanelHasChanged(UIPanelButtonSwitch.PanelType panelType)
    {
        if (panelType == UIPanelButtonSwitch.PanelType.Spells)
        {
            UpdateSpellVisibility();
        }
    }

    private void Start()
    {
        // Unlike the rune list, this assumes SpellsManager.Instance is already set when Start
        // runs.
        foreach (KeyValuePair<string, Spells> item in SpellsManager.Instance.DictOfSpellsRef)
        {
            // A spell needs canBeLearnt and a type whose bits are all inside currentSpellCategory.
            if (item.Value.canBeLearnt && currentSpellCategory.HasFlag(item.Value.spellTypeEnum))
            {
                GameObject go = Instantiate(spellTemplate, transform);
                go.name = item.Value.spellName;

                // Moves the entry to the sibling position given by its first required skill level,
                // so, for example, a level-2 spell moves to position 2. With no requirements, it
                // stays at the end.
                go.transform.SetSiblingIndex(item.Value.skillsReqLevel.Length > 0 ? item.Value.skillsReqLevel[0] : go.transform.GetSiblingIndex());

                if (myListOfSpells.Contains(go) == false)
                {
                    myListOfSpells.Add(go);
                    go.SetActive(SpellsManager.Instance.ReturnIfSpellIsLearnt(go.name));
                }
                UIAssignSpellTemplate uIAssignSpellTemplate = go.GetComponentInChildren<UIAssignSpellTemplate>(true);
                if (myListOfSpellsTemplate.Contains(uIAssignSpellTemplate) == false)
                {
                    myListOfSpellsTemplate.Add(uIAssignSpellTemplate);
                }
            }
        }
    }

    private void UpdateSpellVisibility()
    {
        bool isSpellCaster = PlayerManager.Instance.ReturnIfPlayerSpellCaster();

        for (int i = 0; i < myListOfSpells.Count; i++)
        {
            // Non-casters get every entry hidden, and their templates are not told to update.
            if (isSpellCaster == false)
            {
                myListOfSpells[i].SetActive(false);
                continue;
            }

            bool showSpell = SpellsManager.Instance.ReturnIfSpellIsLearnt(myListOfSpells[i].name);

            myListOfSpells[i].SetActive(showSpell);

            // Runs for each entry, whether or not it is learnt.
            myListOfSpellsTemplate[i].PlayerUpdatedSkill();
        }
    }
}
