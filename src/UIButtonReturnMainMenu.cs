/*
 * On click, either loads the main menu or shows a confirmation popup. The main menu loads only if
 * quitting is already confirmed or the team is dead.
 */
using UnityEngine;

public class UIButtonReturnMainMenu : UIButtonBase
{
    GameObject QuitMainMenuPopupMsg { get; set; }
    #region Is called when quitting the Main Menu
    public bool isConfirmQuittingMainMenu = false;
    #endregion

    public override void AfterOnEnable()
    {
        // Looked up by tag each time the button is enabled; FindGameObjectWithTag finds only
        // active objects, so the popup root must be active at that moment.
        QuitMainMenuPopupMsg = GameObject.FindGameObjectWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.ConfirmReturnMainMenuMessage));
    }

    public override void ButtonClicked()
    {
        base.ButtonClicked();
        

        if (isConfirmQuittingMainMenu || (PlayerMovement.Instance != null && PlayerMovement.Instance.IsTeamDead))
            LevelManager.Instance.UpdateLevelsInGame(LevelManager.AllLevels.MainMenu, UnityEngine.SceneManagement.LoadSceneMode.Additive, LevelManager.AllLevels.None, true, false, false);
        else
            QuitMainMenuPopupMsg.GetComponentInChildren<UIPopupSetPosition>(true).SetPopupPosition(null);
    }
}
