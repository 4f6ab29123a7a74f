/*
 * Puts the configured sprite back on each listed Image and, when shouldResetButtonState is on,
 * calls OnDeselect with null event data on any Button found on that same object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ----------------------------------------------------->
/// 
/// This script manages the reset of the Image Ui
/// 
/// <summary/>
/// ----------------------------------------------------->
/// </summary/>
public class UIImageResetState : MonoBehaviour
{
    [SerializeField]
    public List<ImageProperties> imagesProperties = new List<ImageProperties>();

    [SerializeField]
    [Tooltip("Should we reset the button state when the game is reloaded? The Button is attached to the image.")]
    private bool shouldResetButtonState;

    [Serializable]
    public class ImageProperties
    {
        public Image imagesToReset;
        public Sprite sprite;
    }

    public void SetImageSpriteOnReload()
    {
        for (int x = 0; x < imagesProperties.Count; x++)
        {
            imagesProperties[x].imagesToReset.sprite = imagesProperties[x].sprite;
            if(shouldResetButtonState)
            {
                // TryGetComponent leaves the button null when the object has none, so those
                // entries only get their sprite reset.
                imagesProperties[x].imagesToReset.TryGetComponent(out Button button);
                if(button != null)
                {
                    // This makes the button leave its selected visual state, as if focus had moved
                    // away.
                    button.OnDeselect(null);
                }
            }
        }
    }
}
