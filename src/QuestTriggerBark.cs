using PixelCrushers.DialogueSystem;
using UnityEngine;

/// <summary>
/// Used to trigger a specific hint bark from the HintManager when collider enter or exit is executed
/// </summary>
public class QuestTriggerBark : MonoBehaviour
{
    [SerializeField]
    HintManager.HintType hintType = default;

    [Tooltip("The Quest Name")]
    [QuestPopupAttribute(false)] // quest popup up menu
    public string questName = default;
    [QuestState]
    [Tooltip("Will only trigger during this quest state")]
    public QuestState currentValideQuestState = default;

    [VariablePopupAttribute(false)]
    [Tooltip("Must be a bool Variable, will be set to true once played.")]
    public string ifFalsePlayBarkVariable = default;

    /// <summary>
    /// Used to trigger a specific hint bark from the HintManager when collider enter or exit is executed
    /// </summary>
    public void TriggerBark()
    {
        // HintType None turns the trigger off completely.
        if (hintType == HintManager.HintType.None) 
            return;

        if (QuestLog.GetQuestState(questName) != currentValideQuestState) 
            return;

        // The bark plays only once, because the bool variable is set right after it. An unset
        // variable reads as false, so the bark plays the first time.
        if (!DialogueLua.GetVariable(ifFalsePlayBarkVariable).asBool)
        {
            HintManager.Instance.PlayHintBark(hintType, null);
            DialogueLua.SetVariable(ifFalsePlayBarkVariable, true);
        }


    }


}
