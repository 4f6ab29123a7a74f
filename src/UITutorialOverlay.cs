/*
 * A toggle that switches the crafting tutorial overlay, starting switched off with its checkmark
 * hidden each time it is enabled.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using PixelCrushers.DialogueSystem;
using UnityEngine.Playables;
using TMPro;

public class UITutorialOverlay : UIToggleBase
{
    [SerializeField]
    private UITutorialCraftingOverlay uITutorialCraftingOverlay;

    public override void AfterOnEnable()
    {
        base.AfterOnEnable();
        
        ResetOverlayOnload();
    }

    public void ResetOverlayOnload()
    {
        if (MyToggle == null)
        {
            return;
        }
        
        MyToggle.isOn = false;
        // A zero duration hides the checkmark graphic at once, ignoring time scale.
        MyToggle.graphic.CrossFadeAlpha(0, 0, true);
        
        if (uITutorialCraftingOverlay)
        {
            // Also hides the overlay itself, so toggle and overlay begin in step.
            uITutorialCraftingOverlay.ResetCanvasGroup();
        }
    }
    
    public override void ToggleHasChanged(bool isOn)
    {
        base.ToggleHasChanged(isOn);
        
        // Each toggle change asks the overlay to flip its state, whatever the new isOn value is.
        SwitchCanvasGroupVisibility();
    }

    private void SwitchCanvasGroupVisibility()
    {
        if (uITutorialCraftingOverlay)
        {
            uITutorialCraftingOverlay.SetCanvas();
        }
    }
}
