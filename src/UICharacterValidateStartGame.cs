/*
 * On Start, appends a translated warning line to the existing description for each unmet
 * requirement: an empty player name, unspent attribute points, or trait points not balanced to
 * zero.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public class UICharacterValidateStartGame : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI description;
    [SerializeField] private string missingName = "missingName";
    [SerializeField] private string missingAttributesPoints = "missingAttributesPoints";
    [SerializeField] private string missingTraitsPoints = "missingTraitsPoints";

    private void Start()
    {
        if (string.IsNullOrEmpty(GameObject.FindGameObjectWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.PlayerNameCreateGame)).GetComponent<TMP_InputField>().text))
        {
            description.text += $"{LocalizationManager.GetTranslation($"Traits/{missingName}")}\n";
        }
        if (UICharacterPointsManager.Instance.remainingPoints > 0)
        {
            description.text += $"{LocalizationManager.GetTranslation($"Traits/{missingAttributesPoints}")}\n";
        }
        // Both positive and negative totals trigger this warning.
        if (UICharacterTraitManager.Instance.NbOfTraitPointAvailable != 0)
        {
            description.text += $"{LocalizationManager.GetTranslation($"Traits/{missingTraitsPoints}")}";
        }
    }
}
