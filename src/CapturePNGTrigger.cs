/*
 * Uses a text label's contents as the file name for a screenshot saved in the debug sprite folder.
 */
using UnityEngine;
using TMPro;

public class CapturePNGTrigger : MonoBehaviour
{
    [SerializeField]
    private CapturePNG capturePNG;

    public void CapturePNG(TextMeshProUGUI text)
    {
        capturePNG.DebugCaptureScreenShot(text.text, true);
    }
}
