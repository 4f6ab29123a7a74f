/*
 * Closes the settings menu from its close button or its key. With unapplied changes the settings
 * menu takes over to ask about them; otherwise the menu closes at once.
 */
using UnityEngine.UI;
using UnityEngine;

public class UISettingsCloseMenu : UICloseMenu
{   
    public override void ButtonClicked ()
    {
        base.ButtonClicked();

        OnMenuClose();
    }

    private void Update()
    {
        if(PlayerMovement.Instance != null)
        {
            if(!closeOnTeamDead && PlayerMovement.Instance.IsTeamDead) return;
        }

        if(Input.GetKeyDown(this.keyPressed))
        {
            // During a key capture the key only cancels the capture [UISettingsKeySet.OnGUI]
            foreach (UISettingsKeySet keySet in menuToClose.GetComponentsInChildren<UISettingsKeySet>())
                if (keySet.TextFieldBehavior == keySet) return;

            // Only the topmost menu reacts to the key, meaning the one whose parent is the last
            // sibling in the hierarchy.
            if(this.menuToClose.transform.parent.IsLastSibling())
            {            
                UIAudioManager.Instance.PlayButtonPressed();
                ButtonClicked();
                OnMenuClose();
            }
        }    
    }

    private void OnMenuClose ()
    {      
        // Unmodified settings close straight away; otherwise the settings menu handles the pending
        // changes.
        if(!UISettingsMenu.Instance.CheckIfSettingsHaveBeenModified())
        {
            CloseMenu();
            return;
        }

        UISettingsMenu.Instance.ValidateChangeMenu();
    }
}
