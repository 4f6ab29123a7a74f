/*
 * A base popup that, on enable, becomes the static instance if none is set, and tracks whether it
 * is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup : MonoBehaviour
{
    public bool IsPopupActive { get; set; }

    public Button buttonConfirmation;
    public Button buttonCancel;

    public static UIPopup instance;

    protected void OnEnable()
    {
        if (instance == null)
        {
            instance = this;
        }
        IsPopupActive = true;
    }

    protected void OnDisable()
    {
        instance = null;
        IsPopupActive = false;
    }
}
