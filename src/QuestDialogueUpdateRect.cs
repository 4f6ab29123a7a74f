/*
 * Raises this UI rectangle by offsetY while the team is resting, and returns it to its first
 * recorded local position otherwise, driven by the PlayerIsHappeningSomething event.
 */
using UnityEngine;

public class QuestDialogueUpdateRect : MonoBehaviour
{
    [SerializeField]
    [Tooltip("This is the offset when the button for the \"Rest At Fire Camp\" is visible on screen")]
    private float offsetY = 75f;

    private RectTransform RectTr { get; set; }
    private Vector3 DefaultPos { get; set; }
    private bool HasDefaultPos { get; set; }

    private void OnEnable()
    {
        PlayerMovement.PlayerIsHappeningSomething -= PlayerMovement_PlayerIsHappeningSomething;
        PlayerMovement.PlayerIsHappeningSomething += PlayerMovement_PlayerIsHappeningSomething;

        // Fetched on every enable, because the event handler moves this transform.
        RectTr = GetComponent<RectTransform>();

        // The default position is taken at the first enable only; a later enable while the panel
        // is offset keeps the original default.
        if (HasDefaultPos == false)
        {
            DefaultPos = RectTr.localPosition;
            HasDefaultPos = true;
        }
    }

    private void OnDisable()
    {
        PlayerMovement.PlayerIsHappeningSomething -= PlayerMovement_PlayerIsHappeningSomething;
    }

    /// <summary>
    /// Both cases are computed from DefaultPos, so repeated resting events do not stack; a default
    /// y of -200 with an offset of 75 gives -125.
    /// </summary>
    private void PlayerMovement_PlayerIsHappeningSomething(bool isTeamResting)
    {
        if (isTeamResting == true)
        {
            RectTr.localPosition = new Vector3(DefaultPos.x, DefaultPos.y + offsetY, DefaultPos.z);
            return;
        }

        RectTr.localPosition = DefaultPos;
    }
}
