/*
 * Exposes four C# checks and actions to the dialogue Lua environment so bark conditions and
 * scripts can call them by name. The functions are registered when the component is enabled and
 * removed when it is disabled, so Lua can reach them only while it is active. Each function reads
 * the relevant singletons at the moment of the call and caches nothing.
 */
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using static PlayerManager;

public class BarkLuaController : MonoBehaviour
{
    private void OnEnable()
    {
        // The lambdas are only inspected by GetMethodInfo to find the method and are never
        // invoked, so the arguments written inside them have no effect on calls made from Lua.
        Lua.RegisterFunction("PlayAudioBark", this, SymbolExtensions.GetMethodInfo(() => PlayAudioBark()));
        Lua.RegisterFunction("IsPlayerTeleporting", this, SymbolExtensions.GetMethodInfo(() => IsPlayerTeleporting()));
        Lua.RegisterFunction("IsPlayerDead", this, SymbolExtensions.GetMethodInfo(() => IsPlayerDead(string.Empty)));
        Lua.RegisterFunction("CanTeamBarks", this, SymbolExtensions.GetMethodInfo(() => CanTeamBarks()));
    }

    private void OnDisable()
    {
        Lua.UnregisterFunction("PlayAudioBark");
        Lua.UnregisterFunction("IsPlayerTeleporting");
        Lua.UnregisterFunction("IsPlayerDead");
        Lua.UnregisterFunction("CanTeamBarks");
    }

    public bool CanTeamBarks()
    {
        return PlayerMovement.Instance.CanTeamBarks;
    }

    public void PlayAudioBark()
    {
        if (UIAudioManager.Instance)
        {
            UIAudioManager.Instance.PlayClip(UIAudioManager.Instance.barkFeedback);
        }
    }

    public bool IsPlayerTeleporting()
    {
        // A missing manager counts as teleporting. The method returns false only when no teleport
        // is running, the level is ready and no loading screen is showing.
        if (!TeleportManager.Instance || !LevelManager.Instance)
        {
            return true;
        }

        if (TeleportManager.Instance.IsPlayerTeleporting)
        {
            return true;
        }

        if (!LevelManager.Instance.IsLevelReady)
        {
            return true;
        }

        if (PlayerMovement.Instance.IsLoadingScreen)
        {
            return true;
        }

        return false;
    }

    public bool IsPlayerDead(string actorGUID)
    {
        // The out parameter supplies the Player record for the debug message only. The returned
        // status comes straight from the GUID lookup.
        bool actorDeadStatus = PlayerManager.Instance.ReturnIfNPCIsDeadFromGUID(actorGUID, out Player actorObject);
        if (DebugPrintManager.Instance.enableBarksQuestDebug)
        {
            if (actorObject != null)
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.QuestBarks, "Name of Actor playing bark: " + actorObject.attributes.name);
            }
            else
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.QuestBarks, "Actor is null, can't check!");
            }
        }

        return actorDeadStatus;
    }
}
