/*
 * Configures an NPC's DialogueActor and BarkOnIdle from an NPC data asset: actor identity, bark
 * UI, portrait, bark conversation and whether idle barks run. UpdateBark with an NPCsSO binds the
 * actor only when the initial dialogue database holds an actor with exactly that name. It then
 * rewrites the idle bark's Lua conditions to carry the NPC's GUID. If no actor matches, idle
 * barking is switched off instead.
 */
using System;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.Playables;

public class NPCBark : MonoBehaviour
{
    [Tooltip("The reference to NPC SO")]
    [SerializeField] private NPCsSO myNpcCharacter;

    [SerializeField] private DialogueActor dialogueActor;
    [SerializeField] private BarkOnIdle barkOnIdle;

    [Tooltip("The default string name used to defined in the lua condition the death check event")]
    [SerializeField] private string defaultCharacterStringName = "CharacterDeathName";

    public string ReturnActorName()
    {
        return dialogueActor.GetActorName();
    }

    public void SetBarkUI(NPCBarksSetup barkUI)
    {
        dialogueActor.barkUISettings.barkUI = barkUI.barkUI;
    }

    public void UpdateBark(NPCsSO currentNPC)
    {
        var actor = DialogueManager.instance.initialDatabase.actors.Find(x => x.Name == currentNPC.myItem.npcName);
        if (actor != null)
        {
            dialogueActor.persistentDataName = currentNPC.myItem.npcName;
            dialogueActor.actor = currentNPC.myItem.npcName;
            // myNpcCharacter must be set before UpdateBarkLuaCondition, which reads its _guid.
            myNpcCharacter = currentNPC;
            UpdateBarkLuaCondition();
        }
        else
        {
            SetBarkActivation(false);
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.CustomEditorTool, "No actor found!" + currentNPC.myItem.npcName);
        }
    }

    public void UpdateBarkLuaCondition()
    {
        var actorName = ReturnActorName();
        for (int i = 0; i < barkOnIdle.condition.luaConditions.Length; i++)
        {
            // The condition strings are rewritten in place. For example,
            // IsPlayerDead("CharacterDeathName") becomes IsPlayerDead("<the NPC's _guid>"). Once
            // the placeholder is gone, a later call for another NPC finds nothing to replace.
            if (barkOnIdle.condition.luaConditions[i].Contains(defaultCharacterStringName))
            {
                barkOnIdle.condition.luaConditions[i] = barkOnIdle.condition.luaConditions[i].Replace(defaultCharacterStringName, myNpcCharacter.myItem._guid);
            }
        }
    }

    public void UpdateBark(Sprite spriteImage)
    {
        dialogueActor.spritePortrait = spriteImage;
    }

    public void SetBarkActivation(bool isEnabled)
    {
        barkOnIdle.enabled = isEnabled;
    }

    public void SetCurrentBarks(string barkConversation)
    {
        // An empty conversation name turns idle barking off. A non-empty one is assigned and
        // leaves the enabled state unchanged.
        if (!string.IsNullOrEmpty(barkConversation))
        {
            barkOnIdle.conversation = barkConversation;
        }
        else
        {
            SetBarkActivation(false);
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.QuestBarks, "Couldn't find any barks for: " + dialogueActor.GetActorName() + ". Bark On Idle is disabled");
        }
    }
}
