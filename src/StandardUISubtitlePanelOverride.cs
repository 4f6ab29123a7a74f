using PixelCrushers.DialogueSystem;

/// <summary>
/// Inherits from PixelCrushers.DialogueSystem.StandardUISubtitlePanel
/// Used to override the subtitle speaker information with the callgroupnpc speaker information from the callback NPC.
/// </summary>
public class StandardUISubtitlePanelOverride : StandardUISubtitlePanel
{
    public override void SetContent(Subtitle subtitle)
    {
        // While the override is on, the portrait and name come from the group callback actor
        // instead of the line's speaker.
        if(NPCReturnGroupCallbacks.Instance != null && NPCReturnGroupCallbacks.Instance.isOverridingActor)
        {
            subtitle.speakerInfo.portrait = NPCReturnGroupCallbacks.Instance.actorSprite;
            subtitle.speakerInfo.Name = NPCReturnGroupCallbacks.Instance.dialogueActor.GetActorName();
        }
        
        base.SetContent(subtitle);
    }
}
