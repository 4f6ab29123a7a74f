/*
 * Sets a TextMeshProUGUI to the translation of a fixed term when LocalizeTextOnEvent is called,
 * optionally upper-casing it. Nothing runs automatically.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public class LocalizationEvents : MonoBehaviour
{
    [SerializeField]
    [Tooltip("If true, the text will be forced to be in caps")]
    private bool forceTextInCaps = false;

    [SerializeField]
    private TextMeshProUGUI textMeshPro;

    [SerializeField]
    private string term;

    public void LocalizeTextOnEvent()
    {
        textMeshPro.text = LocalizationManager.GetTranslation(term);

        if (forceTextInCaps == true)
        {
            textMeshPro.text = textMeshPro.text.ToUpper();
        }
    }
}
