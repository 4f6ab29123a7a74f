using PixelCrushers.DialogueSystem;

/// <summary>
/// The hint manager's dialogue trigger: HintManager sets barkConversation and the hint's Lua
/// flag, then calls OnHintPlayed so the bark runs while that flag selects the hint's line.
/// </summary>
public class DialogueSystemTriggerExtension : DialogueSystemTrigger
{
    public void OnHintPlayed()
    {
        OnUse(transform);
    }
}
