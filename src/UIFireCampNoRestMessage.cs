using TMPro;
using UnityEngine;

/// <summary>
/// Adds the localized reason for not being able to rest to the existing text.
/// </summary>
public class UIFireCampNoRestMessage : MonoBehaviour
{
    private void Start()
    {
        //Append the localized message explaining why the player cannot rest at the campfire.
        TextMeshProUGUI textMeshPro = GetComponentInChildren<TextMeshProUGUI>(true);

        if (textMeshPro)
        {
            textMeshPro.text += I2.Loc.LocalizationManager.GetTranslation("Script/mmMessageCantRestFireCamp");
        }
    }
}
