/*
 * Makes the language controls usable only when a main menu instance exists. Elsewhere they fade to
 * canvasFadeValue, ignore input and raycasts, and the overlay panel is shown.
 */
using UnityEngine;

public class UISettingsLanguage : MonoBehaviour
{
    [SerializeField] private CanvasGroup languageCanvas;
    [SerializeField] private GameObject languageOverlayPanel;
    [SerializeField] private float canvasFadeValue = 0.25f;

    private void OnEnable()
    {
        if ((bool) this.languageCanvas)
        {
            this.languageCanvas.alpha = UIMainMenu.Instance == null ? this.canvasFadeValue : 1.0f;
            this.languageCanvas.blocksRaycasts = UIMainMenu.Instance != null;
            this.languageCanvas.interactable = UIMainMenu.Instance != null;
        }

        // An unassigned overlay is skipped by the bool check.
        if ((bool) this.languageOverlayPanel)
        {
            this.languageOverlayPanel.SetActive(UIMainMenu.Instance == null);
        }
    }
}
