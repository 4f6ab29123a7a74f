using UnityEngine;

/// <summary>
/// Shows a popup in front of its siblings, placed at the transform that opened it, or centred on
/// the screen when none is given.
/// </summary>
public class UIPopupSetPosition : MonoBehaviour
{
    #region VARIABLES

    [Tooltip("Offset added to the position of the transform that opened the popup")]
    [SerializeField] private Vector3 offset = Vector3.zero;

    #endregion

    #region PUBLIC METHODS

    /// <summary>
    /// The popup is activated and moved last among its siblings so it draws over the menu that
    /// opened it. Without a transform it goes to the middle of the screen, keeping its depth.
    /// </summary>
    public void SetPopupPosition(Transform openerTr = null)
    {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();

        if (openerTr != null)
        {
            transform.position = openerTr.position + offset;
        }
        else
        {
            transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, transform.position.z);
        }
    }

    #endregion
}
