/*
 * A component with no methods that carries inspector-set values for one NPC: reachability on
 * click, a custom animation, whether to enable the NavMesh agent, the patrol behaviour, start and
 * wait delays, and the interaction distance.
 */
using UnityEngine;

public class AddNewNPCSetup : MonoBehaviour
{
    [Tooltip("If the NPC is not reachable (inside Throw Collider or other sections, we need to set it to TRUE to update the mouse click event on the NPC Controller.\nUsed to stop the patrol and turn the NPC toward the player.")]
    public bool isNPCUnreachableOnMouseDown = false;
    /// <summary>
    /// The same CustomAnimationProperty type that PlayCustomAnimation plays, so its stand-by, idle
    /// and idle-breaker settings apply.
    /// </summary>
    public PlayCustomAnimation.CustomAnimationProperty customAnimation;
    public bool shouldEnableNavmeshAgent = true;
    [Tooltip("Used only for the Prison, the NPC will ignore rotation and position and animations when the player clicks on it when set to FALSE")]
    public bool isNPCUpdatingAnimationForQuestIntro = true;

    [Space(6)]
    public NPCPatrolBehaviour.PatrolBehaviours patrolBehaviours = NPCPatrolBehaviour.PatrolBehaviours.AnimationOverride;
    [Tooltip("Delay before we trigger the patrol behavior (and all specific animations. Should be set to 0 for instant setup.")]
    public float timeBeforeStartBehaviour = 1;
    [Tooltip("Delay before we trigger the patrol behavior at the patrol point (used for before and after delay, to pause the NPC between patrol points). Should be set to 0 for instant setup.")]
    public float minWaitBeforeAndAfterAnimation = 0.5f;
    [Tooltip("Updates the quest distances to be able to interact with the NPCs")]
    public float maxInteractDistance = 3.5f;
}
