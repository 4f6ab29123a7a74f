using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inherits from PixelCrushers.DialogueSystem.StandardUIQuestTrackTemplate
/// Adds a checkmark next to the quest tracker to allow the player to know if he's completed the quest.
/// </summary>
public class StandardUIQuestTrackTemplateOverride : StandardUIQuestTrackTemplate
{
    public bool IsQuestCompleted { get; set; } = default; // Used to show the quest compete icon if true

    [SerializeField]
    private Image questCompleteIcon = default; // The icon

    /// <summary>
    /// Override the text in the quest tracker + show the "quest complete" icon if true
    /// </summary>
    public override void SetDescription(string text, QuestState questState)
    {
        base.SetDescription(text, questState);

        // The icon follows IsQuestCompleted every time the description is refreshed, so set the
        // flag before the refresh.
        questCompleteIcon.enabled = IsQuestCompleted;
    }

    /// <summary>
    /// Used to override the quest queued up, in case the quest is already set as completed.
    /// </summary>
    public bool IsQuestAlreadyCompleted()
    {
        // Reads the icon state, so the answer only reflects the last SetDescription call.
        return questCompleteIcon.enabled;
    }


}
