/*
 * Fills a list with one entry per trait whose affliction flag matches this list's flag, showing
 * the localized name and modifier. For traits the character already owns, the button is disabled
 * and a marker image is shown. On disable, a non-affliction list asks the trait manager to delete
 * its empty trait.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITraitList : MonoBehaviour
{
    /// <summary>
    /// Must be assigned before Start, since every entry copies it.
    /// </summary>
    public UICharacterTraitSelection UICharacterTraitSelection { get; set; }

    [SerializeField]
    private GameObject traitTemplate;
    [SerializeField]
    private bool isTraitAffliction;

    private void Start()
    {
        foreach (KeyValuePair<string, Traits> trait in TraitsManager.instance.DictOfTraitsRef)
        {
            if (!trait.Value.isAffliction.Equals(isTraitAffliction)) continue;

            GameObject inst = Instantiate(traitTemplate, transform);

            // Non-affliction traits get a plus prefix, so modifier 2 shows "(+2)"; affliction
            // modifiers print as they are.
            string currentModifier = isTraitAffliction ? "" : "+";

            inst.GetComponentInChildren<TextMeshProUGUI>(true).text = LocalizationManager.GetTranslation("Traits/" + trait.Value.traitName) + " (" + currentModifier + trait.Value.traitCntModifier.ToString() + ")";
            inst.name = trait.Value.traitDesc;
            UICharacterTraitUpdate script = inst.GetComponentInChildren<UICharacterTraitUpdate>(true);
            script.Trait = trait.Value;
            script.UICharacterTraitSelection = UICharacterTraitSelection;

            bool isOwned = UICharacterTraitManager.Instance.CharacterTraits.Contains(trait.Value);
            inst.GetComponentInChildren<Button>(true).interactable = !isOwned;

            // The first child image, the root excluded, serves as the owned marker.
            List<Image> images = inst.ReturnChildrenComponentsWithoutParent<Image>().ToList();

            if (images.Count > 0)
            {
                images[0].gameObject.SetActive(isOwned);
            }

            inst.SetActive(true);
        }
    }

    private void OnDisable()
    {
        if (!isTraitAffliction) 
        { 
            UICharacterTraitManager.Instance.DeleteEmptyTrait(); 
        }
    }
}
