/*
 * Hides a UI element once when it wakes, by zeroing the alpha of its CanvasGroup or Image,
 * deactivating the GameObject, and disabling the Image so it stops blocking the mouse. Awake gets
 * the components that the flags require and logs an error, then skips hiding entirely, when one is
 * missing. The CanvasGroup takes priority: Image alpha is used only when the CanvasGroup option is
 * off.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class UIDisableAtStart : MonoBehaviour
{
    [HeaderAttribute("Set alpha and / or disable Game Object")]
    [SerializeField]
    private bool setAlphaToZero = true;

    [SerializeField]
    private bool shouldDisableGameObject = true;

    [Space(6)]
    [Tooltip("Should we set the Canvas Group or the Image Alpha to 0.")]
    [HeaderAttribute("Canvas Group or Image Behavior")]
    public bool shouldApplyToCanvasGroup = true;
    /// <summary>
    /// Filled in Awake only when the CanvasGroup option is on.
    /// </summary>
    CanvasGroup CanvasGroup { get; set; }

    [ConditionalHide(nameof(shouldApplyToCanvasGroup), true, true)]
    [Tooltip("Should we set the image alpha to 0")]
    public bool shouldApplyToImage;
    
    [ConditionalHide(nameof(shouldApplyToCanvasGroup), true, true)]
    [Tooltip("Should we disable the image to prevent raycast blocking the mouse.")]
    public bool shouldDisableImage;
    /// <summary>
    /// Filled in Awake when either Image option is set, including when the CanvasGroup option is
    /// also on.
    /// </summary>
    Image Image { get; set; }

    private void Awake()
    {
        if (shouldApplyToCanvasGroup)
        {
            CanvasGroup = GetComponent<CanvasGroup>();
            if (CanvasGroup == null)
            {
                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error,
                    "There is no Canvas Group attached to the game object!", Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "");
                // Returning here leaves the element visible and active.
                return;
            }
        }

        if (shouldApplyToImage || shouldDisableImage)
        {
            Image = GetComponent<Image>();
            if (Image == null)
            {
                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error,
                    "There is no Image attached to the game object!", Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "");
                return;
            }
        }
        
        DisableUI();
    }

    private void DisableUI()
    {
        if (setAlphaToZero)
        {
            if (shouldApplyToCanvasGroup)
            {
                CanvasGroup.alpha = 0f;
            }
            else if (shouldApplyToImage)
            {
                // Skipped when shouldApplyToCanvasGroup is true, even if shouldApplyToImage is
                // set.
                Image.SetImageAlphaColor(0);
            }
        }
        
        if (shouldDisableGameObject)
        {
            gameObject.SetActive(false);
        }

        if (shouldDisableImage)
        {
            // The Image component can still be disabled after its GameObject has been deactivated
            // above.
            Image.enabled = false;
        }
    }
}
