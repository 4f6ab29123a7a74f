/*
 * Shows the difficulty controls fully usable only when a main menu instance exists. Elsewhere they
 * fade to canvasFadeValue, stop taking input and raycasts, and an overlay panel is shown over
 * them.
 */
using UnityEngine;

public class UISettingsDifficulty : MonoBehaviour
{
    [SerializeField] private CanvasGroup difficultyCanvas;
    [SerializeField] private GameObject difficultyOverlayPanel;
    [SerializeField] private float canvasFadeValue = 0.25f;

    private void OnEnable()
    {
        // The bool casts use Unity's object check, so unassigned references are skipped.
        if ((bool) this.difficultyCanvas)
        {
            this.difficultyCanvas.alpha = UIMainMenu.Instance == null ? this.canvasFadeValue : 1.0f;
            this.difficultyCanvas.blocksRaycasts = UIMainMenu.Instance != null;
            this.difficultyCanvas.interactable = UIMainMenu.Instance != null;
        }

        if ((bool) this.difficultyOverlayPanel)
        {
            this.difficultyOverlayPanel.SetActive(UIMainMenu.Instance == null);
        }
    }
}
