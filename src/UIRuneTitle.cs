/*
 * Hides the "rune not found" message once the player has found runes. It checks on enable and each
 * time the Spells panel is selected, in a coroutine that first waits for SpellsManager.Instance to
 * exist.
 */
using System.Collections;
using UnityEngine;

public class UIRuneTitle : MonoBehaviour
{

    [SerializeField]
    private GameObject runeMessageNotFound;

    private void OnEnable()
    {
        StartCoroutine(WaitForInstance());
        UIMainWindow.PanelHasChanged -= PanelHasChanged;
        UIMainWindow.PanelHasChanged += PanelHasChanged;
    }

    private void OnDisable()
    {
        UIMainWindow.PanelHasChanged -= PanelHasChanged;
    }

    private void PanelHasChanged(UIPanelButtonSwitch.PanelType panelType)
    {
        if (panelType == UIPanelButtonSwitch.PanelType.Spells)
        {
            StartCoroutine(WaitForInstance());
        }
    }

    private IEnumerator WaitForInstance()
    {
        while (SpellsManager.Instance == null)
        {
            // Yields one frame per loop until the instance appears.
            yield return null;
        }
        // The message is only ever hidden here; nothing in this class shows it again.
        if (PlayerManager.Instance.ReturnIfPlayerFoundRunes())
        {
            runeMessageNotFound.SetActive(false);
        }
    }
}
