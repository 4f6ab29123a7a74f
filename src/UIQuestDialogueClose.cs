/*
 * Stops every active dialogue conversation when a level is ready to load, when a save is reloaded,
 * or when this object is disabled.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class UIQuestDialogueClose : MonoBehaviour
{
    private void OnEnable()
    {
        // Removing before adding keeps a re-enable from subscribing twice.
        LevelManager.LevelIsReadyToLoad -= ForceCloseOnLoadLevel;
        LevelManager.LevelIsReadyToLoad += ForceCloseOnLoadLevel;

        SaveGameManager.SaveGameIsReloaded -= SaveGameIsReloaded;
        SaveGameManager.SaveGameIsReloaded += SaveGameIsReloaded;
    }
    private void OnDisable()
    {
        LevelManager.LevelIsReadyToLoad -= ForceCloseOnLoadLevel;
        SaveGameManager.SaveGameIsReloaded -= SaveGameIsReloaded;
        CloseDialoguePanel();
    }

    private void ForceCloseOnLoadLevel()
    {
        CloseDialoguePanel();
    }

    private void SaveGameIsReloaded()
    {
        CloseDialoguePanel();
    }

    public void CloseDialoguePanel()
    {
        // Skipped while the game is quitting, or when the dialogue manager is missing, inactive or
        // has no active conversation.
        if (QuitGame.Instance != null && !QuitGame.Instance.IsGameQuitting && DialogueManager.instance != null && DialogueManager.instance.gameObject.activeSelf && DialogueManager.instance.isConversationActive)
        {
            DialogueManager.StopAllConversations();
        }
    }
}
