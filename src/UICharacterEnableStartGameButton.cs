/*
 * Checks every frame whether character creation is incomplete and toggles the start button to
 * match, showing the tooltip only while the button is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UICharacterEnableStartGameButton : MonoBehaviour
{
    /* VARIABLES */
    #region VARIABLES
    [SerializeField] UIToolTip tooltipInfo;
    [SerializeField] Button Button;
    [SerializeField] TMP_InputField nameField;
    #endregion
    /* UNITY FUNCTIONS */
    #region UNITY FUNCTIONS
    private void Update()
    {
        if (ReturnCreationState())
        {
            // Testing the current state first means the button and tooltip are written only when
            // they actually change.
            if (Button.interactable)
                SetButton(false);
                
            return;
        }

        if (!Button.interactable)
            SetButton(true);
    }
    #endregion
    /* CUSTOM FUNCTIONS */
    #region CUSTOM FUNCTIONS
    bool ReturnCreationState()
    {
        // Incomplete means an empty name, unspent ability points, or a trait point count other
        // than zero.
        return nameField.text == string.Empty || UICharacterPointsManager.Instance.remainingPoints > 0 || UICharacterTraitManager.Instance.NbOfTraitPointAvailable != 0;
    }

    void SetButton(bool isInteractable)
    {
        Button.interactable = isInteractable;
        tooltipInfo.enabled = !isInteractable;
    }
    #endregion
}
