/*
 * Enables the validate/cancel button only while the selected character holds temporary skill
 * points. It broadcasts the static SkillIsValidated event with true for validate or false for
 * cancel, so every subscribed skill slot commits or refunds its pending points.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISkillValidation : MonoBehaviour
{
    #region EventHandling
    public delegate void OnSkillValidation(bool isValidated);
    public static event OnSkillValidation SkillIsValidated;
    #endregion

    [SerializeField] private Button myButton = null;

    void OnEnable()
    {
        PlayerManager.CharacterUpdateSkill += CharacterSelectionChanged;
        UICharacterIconCreation.CharacterSelectionChanged += CharacterSelectionChanged;


        CharacterSelectionChanged();
    }

    private void OnDisable() 
    {
        PlayerManager.CharacterUpdateSkill -= CharacterSelectionChanged;
        UICharacterIconCreation.CharacterSelectionChanged -= CharacterSelectionChanged;
    }

    private void CharacterSelectionChanged()
    {
        if (PlayerManager.Instance == null)
        {
            return;
        }

        myButton.interactable = PlayerManager.Instance.ReturnIfPlayerHasTempSkillPoints();
    }

    public void ValidateSkills()
    {
        SkillIsValidated?.Invoke(true);
        // Rechecked after broadcasting, because the handlers have just consumed or refunded the
        // temporary points.
        CharacterSelectionChanged();
    }
    public void CancelSkills()
    {
        SkillIsValidated?.Invoke(false);
        CharacterSelectionChanged();
    }
}
