using PixelCrushers.DialogueSystem;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script used to change a quest state
/// </summary>
public class QuestTools : MonoBehaviour
{
    // Oldquest to delete
    [QuestPopupAttribute(false)]
    public string oldQuestName = default;
    // New replacement quest to add
    [QuestPopupAttribute(false)]
    public string newQuestName = default;

    // Old values of the variable
    // New values of the variable, to create if it doesn't exist
    [System.Serializable]
    public class QuestVariable
    {
        /// <summary>
        /// Pairs an old variable with the name it is replaced by.
        /// </summary>
        [VariablePopupAttribute(false)]
        public string oldVariable = default;
        [VariablePopupAttribute(false)]
        public string newVariable = default;
    }
    [Space(10f)]
    public List<QuestVariable> questVariables = new List<QuestVariable>();

}
