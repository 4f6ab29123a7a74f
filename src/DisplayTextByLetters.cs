/*
 * Reveals TextMeshPro text one character at a time, raising maxVisibleCharacters every
 * textDisplaySpeed seconds. When autoDisplayText is set, OnEnable finds the text on this object or
 * its children and starts the reveal; otherwise other code can run DisplayText as a coroutine.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class DisplayTextByLetters : MonoBehaviour
{
    [SerializeField]
    private float textDisplaySpeed = 0.05f;
    [SerializeField]
    [Header("The Display behaviour should be added on the text we want to appear")]
    private bool autoDisplayText = false;
    private TextMeshProUGUI text;

    private void OnEnable()
    {
        if (autoDisplayText)
        {
            text = GetComponentInChildren<TextMeshProUGUI>();
            StartCoroutine(DisplayText(text));
        }
    }

    public IEnumerator DisplayText(TextMeshProUGUI text)
    {
        var charArray = text.text.ToString().ToCharArray();
        int totalVisibleCharacters = charArray.Length;
        int counter = 0;
        bool isRevealing = true;
        while (isRevealing)
        {
            // For a 5-character string the count runs 0 to 5, starting fully hidden, and the loop
            // stops at 5, so the modulo never wraps.
            int visibleCount = counter % (totalVisibleCharacters + 1);
            text.maxVisibleCharacters = visibleCount; // How many characters should TextMeshPro display?
            if (visibleCount >= totalVisibleCharacters)
            {
                isRevealing = false;
            }
            counter += 1;
            yield return new WaitForSeconds(textDisplaySpeed);
        }
        yield return true;
    }
}
