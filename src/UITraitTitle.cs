/*
 * Shows a no-trait message while the selected character has no traits and hides it otherwise. It
 * rechecks on enable, on character selection change and when the Skills panel is shown.
 * Subscriptions are added on enable and removed on disable.
 */
using UnityEngine;

public class UITraitTitle : MonoBehaviour
{
    [SerializeField]
    private GameObject traitMessageNoTrait;

    public void OnEnable()
    {
        // Removing before adding keeps a single subscription across enable cycles.
        UICharacterIconCreation.CharacterSelectionChanged -= SetTraitsTitleVisible;
        UICharacterIconCreation.CharacterSelectionChanged += SetTraitsTitleVisible;

        UIMainWindow.PanelHasChanged += PanelHasChanged;

        SetTraitsTitleVisible();
    }

    public void OnDisable()
    {
        UICharacterIconCreation.CharacterSelectionChanged -= SetTraitsTitleVisible;
        UIMainWindow.PanelHasChanged -= PanelHasChanged;
    }

    private void PanelHasChanged(UIPanelButtonSwitch.PanelType panelType)
    {
        if (panelType == UIPanelButtonSwitch.PanelType.Skills)
        {
            SetTraitsTitleVisible();
        }
    }

    private void SetTraitsTitleVisible()
    {
        if (PlayerManager.Instance.ReturnCurrentSelectedCharacter().playerTraits.Count < 1)
        {
            traitMessageNoTrait.SetActive(true);
        }
        else
        {
            traitMessageNoTrait.SetActive(false);
        }
    }
}
