using PixelCrushers.DialogueSystem;
using UnityEngine;

/// <summary>
/// Swaps the bark portrait for the conversant's sprite while in nightmare mode.
/// </summary>
public class NPCBarkUIOverride : StandardBarkUI
{
    public override void Bark(Subtitle subtitle)
    {
        // Each singleton is null-checked first because barks can fire before those managers exist.
        if (NightmareManager.Instance != null && NightmareManager.Instance.IsPlayerInNightmareMode && NPCBarksCallbacks.Instance)
        {
            subtitle.speakerInfo.portrait = NPCBarksCallbacks.Instance.actorSprite;
        }

        // Call the default implementation so everything else stays the same
        base.Bark(subtitle);
    }
}
