/*
 * Keeps a text field showing the player's available skill points. It refreshes on enable, on
 * character selection changes, on skill updates and when the main window switches to the Skills
 * panel.
 */
using TMPro;
using UnityEngine;

public class UIRemainingSkillPoints : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI skillPointsText;

    private void OnEnable()
    {
        // Each handler is removed before it is added, so repeated enables don't subscribe twice.
        UICharacterIconCreation.CharacterSelectionChanged -= CharacterSelectionChanged;
        PlayerManager.CharacterUpdateSkill -= CharacterSelectionChanged;

        UIMainWindow.PanelHasChanged -= PanelHasChanged;

        UICharacterIconCreation.CharacterSelectionChanged += CharacterSelectionChanged;
        PlayerManager.CharacterUpdateSkill += CharacterSelectionChanged;

        UIMainWindow.PanelHasChanged += PanelHasChanged;

        CharacterSelectionChanged();
    }

    private void PanelHasChanged(UIPanelButtonSwitch.PanelType panelType)
    {
        if (panelType == UIPanelButtonSwitch.PanelType.Skills)
        {
            CharacterSelectionChanged();
        }
    }

    private void OnDisable()
    {
        UICharacterIconCreation.CharacterSelectionChanged -= CharacterSelectionChanged;
        PlayerManager.CharacterUpdateSkill -= CharacterSelectionChanged;

        UIMainWindow.PanelHasChanged -= PanelHasChanged;
    }

    private void CharacterSelectionChanged()
    {
        // With no text assigned, nothing happens; otherwise PlayerManager.Instance is required.
        if (skillPointsText != null)
        {
            this.skillPointsText.text = PlayerManager.Instance.ReturnAvailableSkillPoints().ToString();
        }
    }
}
