/*
 * Toggles the spells panel's placeholder messages: one when the selected character cannot cast
 * spells, another when a caster knows no spell yet. The check reruns on enable, whenever the main
 * window switches to the Spells panel and whenever the selected character changes. Each run is a
 * coroutine that first waits for SpellsManager and PlayerManager to exist.
 */
using System.Collections;
using UnityEngine;
using static UICharacterIconCreation;
using static UIMainWindow;
using static UIPanelType;

public class UISpellTitle : MonoBehaviour
{
    [SerializeField] GameObject spellMessageNotFound;
    [SerializeField] GameObject spellCasterMessageNotAvailable;

    private void OnEnable()
    {
        StartCoroutine(WaitForInstance());
        // Removing the handlers before adding them keeps one registration of each.
        UIMainWindow.PanelHasChanged -= PanelHasChanged;
        UICharacterIconCreation.CharacterSelectionChanged -= CharacterSelectionChanged;

        UIMainWindow.PanelHasChanged += PanelHasChanged;
        UICharacterIconCreation.CharacterSelectionChanged += CharacterSelectionChanged;
    }

    private void OnDisable()
    {
        UIMainWindow.PanelHasChanged -= PanelHasChanged;
        UICharacterIconCreation.CharacterSelectionChanged -= CharacterSelectionChanged;
    }

    private void PanelHasChanged(PanelType panelType)
    {
        if(panelType == PanelType.Spells)
            StartCoroutine(WaitForInstance());
    }

    void CharacterSelectionChanged()
    {
        StartCoroutine(WaitForInstance());
    }

    IEnumerator WaitForInstance()
    {
        // Spells script takes a bit of time to initialize if the player has a scroll
        while (SpellsManager.Instance == null)
        {
            yield return null;
        }

        while(PlayerManager.Instance == null)
        {
            yield return null;
        }

        var isSpellCaster = PlayerManager.Instance.ReturnIfPlayerSpellCaster(null);
        spellCasterMessageNotAvailable.SetActive(!isSpellCaster);

        // A non-caster sees only the caster message; the no-spell message is hidden.
        if (!isSpellCaster)
        {
            spellMessageNotFound.SetActive(false);
            yield break;
        }

        // Hide the no spells found message if the player has at least 1 spell
        if (SpellsManager.Instance.ReturnIfPlayerKnowsASpell())
        {
            if (spellMessageNotFound.activeSelf)
            {
                spellMessageNotFound.SetActive(false);
            }
        }
        else
        {
            spellMessageNotFound.SetActive(true);
        }
    }
}
