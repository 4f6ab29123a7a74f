using I2.Loc;
using Newtonsoft.Json;
using PixelCrushers.DialogueSystem;
using ProtoBuf;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

// Script to attach on the NPC to reupdate their position / states
[RequireComponent(typeof(GUIDGenerator))]
public class QuestNPCUpdateStates : MonoBehaviour
{
    [SerializeField]
    private string _id = string.Empty; // MANDATORY!!! Use the GUIDGenerator script.

    #region QUEST RESUME PROPERTIES
    [Header("Quest Resume Properties")]
    [SerializeField]
    private MoveTo moveToNPCBehavior = default; // Optional, require RequiredQuestStateToResumePatrol to be set
    [Tooltip("On Reload, Use the Required Quest State to check against the variable and resume the NPC Move To sequence")]
    public QuestStateProperty RequiredQuestStateToResumePatrol = default;

    // Quest State Resume Behaviour
    [System.Serializable]
    public class QuestStateProperty
    {
        [QuestPopupAttribute(false)]
        public string questName = default;
        [QuestState]
        public QuestState questState = default;
    }

    #endregion

    #region WORLD STATES
    [Space(12f)]
    [Header("Quest Events")]
    [Tooltip("Set the QUEST EVENT to the specific state manually")]
    public QuestVariableProperty QuestVariablesToUpdate = default; // Section for SETTING quest variables manually

    // Quest Event to trigger
    [System.Serializable]
    public class QuestVariableProperty
    {
        // Variable
        [VariablePopupAttribute(false)]
        public string questVariable = default;
        [Tooltip("Can be int, string or bool value")]
        public string questVariableValue = default;
    }
    #endregion

    [Space(8f), Tooltip("This is the parent transform of the NPC, used to reset or set its position on reload.")]
    [SerializeField]
    private Transform nPCTransformRoot = default;
    [SerializeField]
    private NavMeshAgent myAgent = default;

    #region NPC PROPERTIES
    [SerializeField]
    public NPCProperty MyProperties = default; // Mandatory

    // Class used to set the esentials of the NPC
    [System.Serializable, ProtoContract]
    public class NPCProperty
    {
        [ProtoMember(1)]
        public Vector3 npcPosition;
        [ProtoMember(2)]
        public Vector3 npcRotation;
        [ProtoMember(3)]
        public string _id;
    }
    #endregion

    #region MONOBEHAVIOUR METHODS
    private void OnEnable()
    {

        StartCoroutine(WaitForReload());

    }

    /// <summary>
    /// Wait for the reload of the savesgame to retrieve the NPC properties
    /// </summary>
    /// <see cref="QuestManager"/>
    private IEnumerator WaitForReload()
    {
        while (!SerializationManager.IsSerializationComplete)
            yield return null;

        // Runs only after the save data is loaded, so a saved position is read from a complete
        // state rather than from defaults.
        NPCProperty savedProperty = QuestManager.Instance.ReturnCurrentNPCProperty(_id, out bool isNPCPropertyFound);

        // A saved transform takes priority over resuming the patrol; both branches never run
        // together.
        if (isNPCPropertyFound)
        {
            MyProperties = savedProperty;

            nPCTransformRoot.position = MyProperties.npcPosition;
            nPCTransformRoot.eulerAngles = MyProperties.npcRotation;
            // The saved rotation goes on the root, so the agent's own local rotation is reset to
            // avoid stacking a second rotation on top.
            myAgent.transform.localRotation = Quaternion.identity;

            // Warp moves the NavMeshAgent without pathing; setting only the transform would let
            // the agent pull the NPC back to its old spot.
            myAgent.Warp(MyProperties.npcPosition);

        }
        else if (!string.IsNullOrEmpty(RequiredQuestStateToResumePatrol.questName)) // Resume the move to sequence if required
        {
            // The patrol resumes only when the quest is exactly in the chosen state; any other
            // state leaves the NPC still.
            if (QuestLog.GetQuestState(RequiredQuestStateToResumePatrol.questName) != RequiredQuestStateToResumePatrol.questState) yield break;

            moveToNPCBehavior.MoveToPosition(true);
        }

        yield return null;

    }

    #endregion


    #region QUEST VARIABLE
    // Event used to set a specfic variable IN DIALOGUE MANAGER
    public void SetQuestVariableEvent()
    {
        // The value is passed as a string and can hold an int, string or bool; the manager does
        // the parsing.
        QuestManager.Instance.SetLuaVariable(QuestVariablesToUpdate.questVariable, QuestVariablesToUpdate.questVariableValue);
    }

    #endregion

    #region NPC MANAGEMENT

    public void UpdateNPCTransformEvent()
    {
        // Reads from the agent, not the root, because the agent is the part that moved during the
        // patrol.
        MyProperties.npcRotation = myAgent.transform.rotation.eulerAngles;
        MyProperties.npcPosition = myAgent.transform.position;
        // The id is stamped on each save so the manager can match this entry on reload.
        MyProperties._id = _id;

        QuestManager.Instance.AddNPCPropertyToManager(MyProperties);

    }
    #endregion

}
