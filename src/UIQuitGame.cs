/*
 * Quits at once when quitting is already confirmed or the team is dead; otherwise it positions and
 * shows the confirmation popup that was found by tag on enable.
 */
using UnityEngine;

public class UIQuitGame : MonoBehaviour
{
    public bool isConfirmQuitting = false;

    private GameObject QuitGamePopupMsg { get; set; }

    private void OnEnable()
    {
        // The popup is looked up again on every enable. Quit depends on this lookup having found
        // an object.
        QuitGamePopupMsg = GameObject.FindGameObjectWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.ConfirmQuitMessage));
    }

    /// <summary>
    /// Used on quit button click Event and UIButton
    /// </summary>
    public void Quit()
    {
        if (isConfirmQuitting || (PlayerMovement.Instance != null && PlayerMovement.Instance.IsTeamDead))
        {
            QuitGame.Instance.QuitTheGame(isConfirmQuitting);
        }
        else
        {
            QuitGamePopupMsg.GetComponentInChildren<UIPopupSetPosition>(true).SetPopupPosition();
        }
    }
}
