/*
 * Writes the linked NPC's quest name into the Dialogue System Lua variable CurrentQuest, so
 * dialogue Lua can read it.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class QuestGenericCraftingSetup : MonoBehaviour
{
    [SerializeField] private QuestNPCController questNPCController;

    public void SetQuestToCurrentNPC()
    {
        DialogueLua.SetVariable("CurrentQuest",questNPCController.QuestStateListener.questName);
    }
}
