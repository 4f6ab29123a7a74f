/*
 * Fades the crafting tutorial overlay in or out and hides the tier filter while a manual recipe
 * mode is on. On enable it sets UIFade to fade the canvas group and to neither destroy nor
 * auto-hide it at the end, so the overlay can be toggled repeatedly. ResetCanvasGroup hides it
 * instantly, and SetCanvas flips it.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using PixelCrushers.DialogueSystem;
using UnityEngine.Playables;
using TMPro;


public class UITutorialCraftingOverlay : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup tutorialCanvasGroup;
    [SerializeField]
    private UIFade uIFade;
    [Space(10)]
    [SerializeField]
    private GameObject stationFilterPanel;
    [SerializeField]
    private GameObject tierFilterPanel;
    [SerializeField]
    private GameObject craftingReqPanel;
    [SerializeField]
    private GameObject resultPanel;
    [SerializeField]
    private GameObject inventoryPanel;

    private void OnEnable()
    {
        uIFade.shouldFadeCanvasGroup = true;
        uIFade.DestroyEndFade = false;
        uIFade.AutoHide = false;
    }

    public void ResetCanvasGroup()
    {
        // Turns raycasts off and alpha to zero immediately, without fading.
        tutorialCanvasGroup.blocksRaycasts = false;
        tutorialCanvasGroup.alpha = 0;
    }
    
    public void SetCanvas()
    {
        if (!uIFade || !tutorialCanvasGroup)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error,
                "No UIFade / CanvasGroup found!", Utils.DebugCode.Informative, "",
                Utils.DebugCode.Informative, "",
                Utils.DebugCode.Informative, "");
            
            return;
        }

        var recipeManualCraft = UIManualCrafting.IsOneOfManualRecipeMode;
        tierFilterPanel.SetActive(!recipeManualCraft);
        
        // The group's interactable value is read as the current state: when it is false, raycasts
        // are turned on and FadeMe receives true, and the reverse when it is true.
        tutorialCanvasGroup.blocksRaycasts =
            !tutorialCanvasGroup.interactable;

        StartCoroutine(uIFade.FadeMe(!tutorialCanvasGroup.interactable, tutorialCanvasGroup.gameObject,
            tutorialCanvasGroup));
    }
}
