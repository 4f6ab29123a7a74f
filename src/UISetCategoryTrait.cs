/*
 * Builds one UI entry for each known trait, placed in the positive or negative list depending on
 * whether the trait is an affliction. It then shows only the entries that match the selected
 * character's traits. Entries are created once, on the first enable, and stored by trait name.
 * Each enable, character change or switch to the Skills panel refreshes which entries are visible.
 */
using System.Collections.Generic;
using UnityEngine;

public class UISetCategoryTrait : MonoBehaviour
{
    [SerializeField]
    private GameObject traitTemplate;

    [SerializeField]
    private Transform positiveTraits;

    [SerializeField]
    private Transform negativeTraits;

    private Dictionary<string, GameObject> GeneratedTraits { get; set; } = new Dictionary<string, GameObject>();

    void OnEnable()
    {
        if (GeneratedTraits.Count < 1)
        {
            GenerateTraits();
        }

        UpdateTraits();

        // Removing before adding prevents a double subscription across enable cycles.
        UICharacterIconCreation.CharacterSelectionChanged -= UpdateTraits;
        UICharacterIconCreation.CharacterSelectionChanged += UpdateTraits;

        UIMainWindow.PanelHasChanged += PanelHasChanged;
    }

    void OnDisable()
    {
        UICharacterIconCreation.CharacterSelectionChanged -= UpdateTraits;
        UIMainWindow.PanelHasChanged -= PanelHasChanged;
    }

    private void PanelHasChanged(UIPanelButtonSwitch.PanelType panelType)
    {
        if (panelType == UIPanelButtonSwitch.PanelType.Skills)
        {
            UpdateTraits();
        }
    }

    private void GenerateTraits()
    {
        foreach (KeyValuePair<string, Traits> KV in TraitsManager.instance.DictOfTraitsRef)
        {
            Transform traitsTransform = KV.Value.isAffliction ? negativeTraits : positiveTraits;

            GameObject newTrait = Instantiate(traitTemplate, traitsTransform);
            // The object takes the description as its name, while the label text and dictionary
            // key use traitName with the "Traits/" localization prefix.
            newTrait.name = KV.Value.traitDesc;

            newTrait.GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text = I2.Loc.LocalizationManager.GetTranslation("Traits/" + KV.Value.traitName);
            // traitName must be unique across the reference traits, because Add throws on a
            // repeated key and the remaining traits would not be built.
            GeneratedTraits.Add(KV.Value.traitName, newTrait);
        }
    }

    private void UpdateTraits()
    {
        List<Traits> currentTraits = PlayerManager.Instance.ReturnCurrentSelectedCharacter().playerTraits;

        // A character with no traits hides every entry and skips the matching loop.
        if (currentTraits.Count < 1)
        {
            DisableAllTraits();
            return;
        }

        // Each entry is hidden, then shown again if its key equals any current trait name. For
        // example, entries A, B and C with traits [B] leave only B active.
        foreach (KeyValuePair<string, GameObject> kV in GeneratedTraits)
        {
            kV.Value.SetActive(false);

            for (int i = 0; i < currentTraits.Count; i++)
            {
                if (kV.Key == currentTraits[i].traitName)
                {
                    kV.Value.SetActive(true);
                    break;
                }
            }
        }
    }

    private void DisableAllTraits()
    {
        foreach (KeyValuePair<string, GameObject> KV in GeneratedTraits)
        {
            KV.Value.SetActive(false);
        }
    }
}
