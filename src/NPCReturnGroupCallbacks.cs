/*
 * Holds the portrait and names of the NPC in the current conversation, and exposes a Lua function
 * that lets dialogue switch actor overriding on or off. OnConversationStart runs as a Dialogue
 * System conversation message. It makes this the static Instance, caches the actor data and
 * registers the Lua function. Conversation end, cancellation and disabling all unregister it.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class NPCReturnGroupCallbacks : MonoBehaviour
{
    [Header("Overrides Actor Names and Pictures - Used for Generic NPC Quests")]
    public bool isOverridingActor;
    public DialogueActor dialogueActor;
    public Sprite actorSprite;
    public string currentActor;

    [HideInInspector] [Tooltip("The name of the Actor in the Database, not localized")] 
    public string defaultActorName;

    public static NPCReturnGroupCallbacks Instance { get; set; }

    private void OnDisable()
    {
        Lua.UnregisterFunction("ForceConversationOverrideActor");
    }

    /// <summary>
    /// Called from Lua while a conversation is running; the argument comes from the Lua script.
    /// </summary>
    private void ForceConversationOverrideActor(bool isOverriding)
    {
        isOverridingActor = isOverriding;
    }

    public void OnConversationStart()
    {
        // The lambda only identifies the method, so the false here is never passed.
        Lua.RegisterFunction("ForceConversationOverrideActor", this, SymbolExtensions.GetMethodInfo(() => ForceConversationOverrideActor(false)));
        Instance = this;
        actorSprite = dialogueActor.spritePortrait;
        currentActor = dialogueActor.GetActorName();
        // defaultActorName keeps the database actor name, while currentActor holds whatever
        // GetActorName returns.
        defaultActorName = dialogueActor.actor;

        if (DebugPrintManager.Instance.enableQuestsDebug)
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Quests, "OnConversationStart Callback", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
    }

    public void OnConversationEnd()
    {
        if (DebugPrintManager.Instance.enableQuestsDebug)
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Quests, "OnConversationEnd Callback", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");

        Lua.UnregisterFunction("ForceConversationOverrideActor");
    }

    public void OnConversationCancelled()
    {
        if (DebugPrintManager.Instance.enableQuestsDebug)
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Quests, "OnConversationCancelled Callback", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");

        Lua.UnregisterFunction("ForceConversationOverrideActor");
    }

    /// <summary>
    /// Compares against the database actor name, not the name from GetActorName.
    /// </summary>
    public bool ReturnIfNPCIsCurrentConversant(string npcNameToCompare)
    {
        return npcNameToCompare == defaultActorName;
    }
}
