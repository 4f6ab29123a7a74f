/*
 * Fires UpdateTextOnChanged on every enable and, on request, replaces a text's content with its
 * translation under the Quests/ prefix.
 */
using I2.Loc;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class TextMeshProEvents : MonoBehaviour
{
    public UnityEvent UpdateTextOnChanged;

    private void OnEnable()
    {
        UpdateTextOnChanged.Invoke();
    }

    public void TextHasChanged(TextMeshProUGUI text)
    {
        StartCoroutine(UpdateLocalization(text));
    }

    private IEnumerator UpdateLocalization(TextMeshProUGUI text)
    {
        // The current text is used as the key, so a second call looks up the already translated
        // text.
        text.text = LocalizationManager.GetTranslation("Quests/" + text.text);
        yield return null;
    }
}
