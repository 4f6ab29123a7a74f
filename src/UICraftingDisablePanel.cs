/*
 * Switches between panels by dimming and locking one list of canvas groups while restoring
 * another, and by turning two lists of outlines off and on. This happens when its button is
 * clicked or its toggle is switched on. Listener wiring is not done in Unity callbacks but in
 * EnableCanvas and DisableCanvas, which callers call in pairs. SetCanvas applies the visibility at
 * once for the panel marked as default.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICraftingDisablePanel : MonoBehaviour
{
    [SerializeField] public List<CanvasGroup> canvasesToDisable = new();

    [SerializeField] public List<CanvasGroup> canvasesToEnable = new();

    [Tooltip("If the list is not empty, we disable the outlines ")]
    [SerializeField] public List<Outline> outlinesToDisable = new();
    [Tooltip("If the list is not empty, we enable the outlines ")]
    [SerializeField] public List<Outline> outlinesToEnable = new();

    [Tooltip("We set the alpha value for the disabled Canvases")]
    [SerializeField] private float setAlphaValue = 0.5f;

    [Tooltip("If TRUE, this panel is enabled and the others are disabled.")]
    [SerializeField] private bool setEnableByDefault;

    private Button myButton;

    private Toggle myToggle;

    /// <summary>
    /// Each call adds another listener, so it is paired with DisableCanvas to keep clicks from
    /// being handled more than once.
    /// </summary>
    public void EnableCanvas()
    {
        myButton = GetComponent<Button>();
        myToggle = GetComponent<Toggle>();

        if (myButton) { myButton.onClick.AddListener(ButtonClicked); }
        if (myToggle) { myToggle.onValueChanged.AddListener(ToggleClicked); }
    }

    public void DisableCanvas()
    {
        if (myButton) { myButton.onClick.RemoveListener(ButtonClicked); }
        if (myToggle) { myToggle.onValueChanged.RemoveListener(ToggleClicked); }
    }

    public void SetCanvas()
    {
        if (setEnableByDefault)
        {
            ButtonClicked();
        }
    }
    private void ButtonClicked()
    {
        SetCanvasVisibility();
    }
    private void ToggleClicked(bool isSelected)
    {
        // Switch-off is ignored, so turning a toggle off does not reapply this panel's layout.
        if (!isSelected)
        {
            return;
        }

        SetCanvasVisibility();
    }

    /// <summary>
    /// Disable lists are applied before enable lists, so a canvas or outline that appears in both
    /// ends enabled. Disabled canvases take setAlphaValue (0.5 by default) and no longer block
    /// raycasts or accept input.
    /// </summary>
    public void SetCanvasVisibility()
    {
        for (int i = 0; i < canvasesToDisable.Count; i++)
        {
            canvasesToDisable[i].alpha = setAlphaValue;
            canvasesToDisable[i].interactable = false;
            canvasesToDisable[i].blocksRaycasts = false;
        }

        for (int i = 0; i < canvasesToEnable.Count; i++)
        {
            canvasesToEnable[i].alpha = 1f;
            canvasesToEnable[i].interactable = true;
            canvasesToEnable[i].blocksRaycasts = true;
        }

        for (int i = 0; i < outlinesToDisable.Count; i++)
        {
            outlinesToDisable[i].enabled = false;
        }

        for (int i = 0; i < outlinesToEnable.Count; i++)
        {
            outlinesToEnable[i].enabled = true;
        }
    }
}
