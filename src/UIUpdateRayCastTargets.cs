/*
 * On Start, if enableOnStart is set, sets raycastTarget to enableRayCast on every active child
 * Image except one on this object, and on every TextMeshProUGUI, including this object's own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIUpdateRayCastTargets : MonoBehaviour
{
    public bool enableOnStart = true;

    public bool enableRayCast = false;

    private void Start()
    {
        if (enableOnStart)
        {
            UpdateRaycastTargets();
        }
    }

    private void UpdateRaycastTargets()
    {
        var images = GetComponentsInChildren<Image>();
        var textMeshPros = GetComponentsInChildren<TextMeshProUGUI>();

        foreach (var image in images)
        {
            // Skipping this object's own Image leaves its raycast setting unchanged.
            if (image.transform != this.transform)
            {
                image.raycastTarget = enableRayCast;
            }
        }

        foreach (var tMP in textMeshPros)
        {
            tMP.raycastTarget = enableRayCast;
        }
    }
}
