using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Scripts that handles the patrol point behaviours, apply this script at the root of your prefab.
/// Link assigned patrol points with Point scene component.
/// </summary>
public class NPCPatrolBehaviour : MonoBehaviour
{
    #region Public and Private Variables
    #region Animations and Patrol points
    /// <summary>
    /// Unity serializes enum fields by numeric value, so renumbering these members changes what
    /// existing prefabs and scenes select.
    /// </summary>
    public enum PatrolBehaviours
    {
        Idle = 2,
        Loop = 4,
        BackAndForth = 6,
        Random = 8,
        OnlyOnce = 10,
        AnimationOverride = 12,
        CustomPatrols = 14,
    }

    /// <summary>
    /// Same numeric serialization rule as the enum above.
    /// </summary>
    public enum BehaviourAtPatrolPoint
    {
        PlayAnimation = 2,
        DoesNotStop = 4,
    }

    [Tooltip("Idle: Doesn't move, play the default idle animation." +
        "\nAnimationOverride: Doesn't move, but plays animations from custom patrol point, make sure the patrol point group is assigned to the NPC and has only one." +
        "\nCustomPatrol: Custom Patrol points and plays animations from patrol points, make sure the patrol point group is assigned to the NPC and has only one." +
        "\nRandom: NPC goes through Random patrol points." +
        "\n")]

    [Space(6)]
    public PatrolBehaviours patrolBehaviours = PatrolBehaviours.Loop;

    public BehaviourAtPatrolPoint behaviourAtPatrolPoint = BehaviourAtPatrolPoint.PlayAnimation;

    /// <summary>
    /// When false, OnMouseDown returns before the patrol is interrupted, so a click neither stops
    /// nor turns the NPC.
    /// </summary>
    [Tooltip("Used only for the Prison, the NPC will ignore rotation and position and animations when the player clicks on it when set to FALSE")]
    [Space(6)]
    public bool isNPCUpdatingAnimationForQuestIntro = true;

    /// <summary>
    /// Waited after the points are gathered, on every StartBehaviour call, including the one from
    /// OnEnable.
    /// </summary>
    public float timeBeforeStartBehaviour = 3f; //delay for NPC patrol

    /// <summary>
    /// Only gates TriggerMouseDownEventFromQuest; direct mouse clicks ignore it.
    /// </summary>
    [Tooltip("If the NPC is not reachable (inside Throw Collider or other sections, we need to set it to TRUE to update the mouse click event on the NPC Controller")]
    public bool isNPCUnreachableOnMouseDown = false;
    #endregion

    #region Modifiers
    //general parameters for NPC
    [Space(4)]
    [SerializeField]
    bool isNPCRunning = false;

    [SerializeField] //speed running npc
    [ConditionalHide("isNPCRunning", true)]
    float runningSpeed = 2.3f;

    [Space(4)]
    [SerializeField] //speed walking npc
    float walkingSpeed = 1.15f;

    [SerializeField] //speed slerping npc rotation at patrol point
    [Tooltip("Slerp speed modifier to set the npc ROTATION at the patrol point")]
    float rotatingSpeed = 1f;

    [SerializeField] //speed lerping npc position at patrol point
    [Tooltip("Lerp speed modifier to set the npc POSITION at the patrol point")]
    float positionReplaceSpeed = 1f;

    /// <summary>
    /// With the defaults, the player must move beyond 8 units, well past the 4.5 unit click range,
    /// before a stopped NPC resumes.
    /// </summary>
    [SerializeField]
    float minDistanceFromPlayerToResumePatrol = 8;

    [SerializeField]
    float minDistanceTointeractWithNPC = 4.5f;

    /// <summary>
    /// Polling interval for the resume check. Resuming lags by up to one interval after the player
    /// leaves.
    /// </summary>
    [SerializeField]
    float minDelayCheckProximityPlayer = .25f;

    public float minWaitBeforeAndAfterAnimation = .5f;
    #endregion

    #region Patrols
    [Header("--== Patrols ==--")]
    [SerializeField]
    [Tooltip("if the gameobject is empty, the village will automatically assign the patrol group.")]
    GameObject parentPatrolPoints; //patrol point to set for this npc
    /// <summary>
    /// Working queue, consumed from index 0 and refilled from childsPatrolsDefault whenever it
    /// empties.
    /// </summary>
    List<Transform> childsPatrols = new List<Transform>(); //if we split path by mutliple points/pathways
    List<Transform> childsPatrolsDefault = new List<Transform>(); //if we split path by mutliple points/pathways
    /// <summary>
    /// Compared with the next point so that an unchanged destination is not sent again.
    /// </summary>
    Vector3 agentDestination = Vector3.zero; //to memorize last position

    /// <summary>
    /// Set true in OnEnable and never cleared here. Behaviour and network updates wait on it.
    /// </summary>
    bool isNPCAttached;

    //Override the patrol group used by the NPC, for example a patrol guard has a different or a mix of custom patrolBehaviour 
    //but will use the default patrol group and ignore the random patrol group to override its custom behaviours like sitting with patrolBehaviours
    [SerializeField]
    bool canOverridePatrolGroup = true;

    [SerializeField]
    [ConditionalHide("canOverridePatrolGroup", true)]
    PatrolBehaviours overridenPatrolBehaviours = PatrolBehaviours.Random;

    Animator Animator { get; set; } // used for animations

    NavMeshAgent Agent { get; set; } // used for moving the npc throughout its patrol
    #endregion
    #endregion


    #region Patrol points and Animations
    void Awake()
    {
        // Both are looked up once. A missing NavMeshAgent makes the Agent.enabled check below
        // throw.
        Animator = GetComponentInChildren<Animator>();
        Agent = GetComponentInChildren<NavMeshAgent>();

        if (!Agent.enabled) Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.AI, "The current navmesh agent is disabled.",
            Utils.DebugCode.Informative, "",
            Utils.DebugCode.Informative, "",
            Utils.DebugCode.Informative, "");
    }

    private void OnEnable()
    {
        SetNPCSpeed();

        isNPCAttached = true;

        // Only a group set in the inspector starts the patrol here. Otherwise the start waits for
        // AsignPatrolPointsToVillage.
        if (parentPatrolPoints != null)
            StartBehaviour();
    }

    private void OnDisable()
    {
        // Stops the whole coroutine chain, but the queue keeps its remaining points.
        StopAllCoroutines();

        if (Agent != null)
            if (Agent.isOnNavMesh)
                Agent.isStopped = true;
    }

    /// <summary>
    /// This is called on assigning a npc to a village by the village controller, or an NPC to a village by a custom behaviour attached to an NPC like a Guard
    /// or by the Resurrection point.
    /// </summary>
    public void AsignPatrolPointsToVillage(GameObject villagePatrolPoints)
    {
        // A disabled agent returns before any field changes, so neither the behaviour nor the
        // group is updated.
        if (Agent != null)
            if (!Agent.enabled)
            {
                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Quests, "An Agent is disabled but is in a village.",
                    Utils.DebugCode.HighWarning, "The Agent will not move.",
                    Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "");
                return;
            }

        // Reapplied on every assignment, replacing whatever the inspector or earlier code set.
        if (canOverridePatrolGroup)
        {
            patrolBehaviours = overridenPatrolBehaviours;
        }

        if (patrolBehaviours == PatrolBehaviours.CustomPatrols || patrolBehaviours == PatrolBehaviours.AnimationOverride)
        {
            // With its own group already set, the NPC ignores the village group entirely.
            if (parentPatrolPoints != null) return;

            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error,
                "A custom patrol group is required for a custom patrol behavior!",
                Utils.DebugCode.HighWarning, "Switching for Random Behavior",
                Utils.DebugCode.Informative, "",
                Utils.DebugCode.Informative, "");
            // Falls through and takes the village group like any other Random NPC.
            patrolBehaviours = PatrolBehaviours.Random;
        }

        // The first assignment starts the patrol. Later ones only swap the default list: the
        // current queue finishes first, and the new points are used from the next refill.
        if (parentPatrolPoints == null)
        {
            parentPatrolPoints = villagePatrolPoints;
            StartBehaviour();
        } else
        {
            UpdatePatrolPoints(villagePatrolPoints);
        }
    }

    /// <summary>
    /// Starts the npc movement - if there isn't an asigned patrol in the village, the patrolpoint is assigned by the village, if the
    /// npc comes from another Scene (guard for example request a patrol in a village), we just use the custom patrol assigned to him.
    /// </summary>
    void StartBehaviour()
    {
        StartCoroutine(Behaviour());
    }

    /// <summary>
    /// while the the NPC is not
    /// attached, we wait.
    /// Then after a few seconds or instantaneously (depends on user parameters)
    /// we start the behaviour, either looping through the path or random path, etc.
    /// </summary>

    IEnumerator Behaviour()
    {
        while (!isNPCAttached)
        {
            yield return null;
        }

        GatherPatrolPoints();

        yield return new WaitForSeconds(timeBeforeStartBehaviour);

        // childCount counts direct children only, while the gathered list takes every descendant
        // not tagged EditorOnly.
        if (parentPatrolPoints != null && parentPatrolPoints.transform.childCount > 0)
        {
            SetPatrolPoints();
            StartCoroutine(PatrolStart());

        } else Debug.LogWarning("No Patrol Point Assigned. NPC Will be static.", this.gameObject);
    }


    /// <summary>
    /// Add every children of patrol point to a list if that list hasn't elements.
    /// </summary>
    void GatherPatrolPoints()
    {
        // Skipped while the queue still holds points, so the defaults are gathered only when the
        // queue is empty.
        if (childsPatrols.Count < 1)
            if (parentPatrolPoints != null)
            {
                // GetComponentsInChildren returns the parent's own Transform too and, by default,
                // skips inactive children. The parent is taken out after the loop.
                foreach (var patrol in parentPatrolPoints.GetComponentsInChildren<Transform>())
                {
                    //Make sure we don't include editor only variables for patrol points
                    if (!patrol.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.EditorOnly)))
                        childsPatrolsDefault.Add(patrol);
                }

                //we remove the parent 
                childsPatrolsDefault.Remove(parentPatrolPoints.transform);
            }
    }

    /// <summary>
    /// Called when assigning a NPC to a new Village.
    /// </summary>
    /// <param name="newPatrolGroup"></param>
    void UpdatePatrolPoints(GameObject newPatrolGroup)
    {
        // Old points are dropped first so that two villages' points never mix.
        childsPatrolsDefault.Clear();

        foreach (var patrol in newPatrolGroup.GetComponentsInChildren<Transform>())
        {
            //Make sure we don't include editor only variables for patrol points
            if (!patrol.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.EditorOnly)))
                childsPatrolsDefault.Add(patrol);
        }

        //we remove the parent 
        childsPatrolsDefault.Remove(newPatrolGroup.transform);
    }

    /// <summary>
    /// Update if the NPC is walking or running.
    /// </summary>
    void SetNPCSpeed()
    {
        Agent.speed = (isNPCRunning ? runningSpeed : walkingSpeed);
    }
    
    /// <summary>
    /// Stop everything (no animations or movement)
    /// </summary>
    public void StopPatrolCoroutines()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// After the NPC is done with the point, we delete it from the available points for the 
    /// NPC to path through.
    /// </summary>
    void RemovePatrolPointFromList()
    {
        // Points are consumed in order from index 0.
        if (childsPatrols.Count > 0)
            childsPatrols.Remove(childsPatrols[0]);
    }

    /// <summary>
    /// Called when we want to set or update the patrol points for an NPC.
    /// </summary>
    void SetPatrolPoints()
    {
        switch (patrolBehaviours)
        {
            case PatrolBehaviours.BackAndForth:
                {
                    // Reverses the default list in place on every refill, so passes alternate
                    // direction. Example: gathered A, B, C gives C, B, A first, then A, B, C, then
                    // C, B, A.
                    childsPatrolsDefault.Reverse();
                    childsPatrols.AddRange(childsPatrolsDefault);

                    break;
                }

            case PatrolBehaviours.Loop:
            case PatrolBehaviours.CustomPatrols:
                {
                    childsPatrols.AddRange(childsPatrolsDefault);
                    break;
                }


            case PatrolBehaviours.Idle:
            case PatrolBehaviours.Random:
            case PatrolBehaviours.AnimationOverride:
                {
                    childsPatrols.AddRange(childsPatrolsDefault);
                    // ShuffleList's result replaces the queue.
                    childsPatrols = Utils.ShuffleList(childsPatrols);//shuffle transform list to get random point

                    // makes sure the last point isnt first
                    if (childsPatrols[0] == childsPatrolsDefault[0])
                        childsPatrols.MoveItem(0, childsPatrols.Count - 1);

                    break;
                }
        }
    }

    /// <summary>
    /// Called when we need to update the destination of the NPC agent.
    /// If the distance between the current point and the future point is too low, we don't turn the npc.
    /// </summary>
    void SetAgentDestination()
    {
        // sends the next patrol point to the npc
        if (childsPatrols.Count > 0 && agentDestination != childsPatrols[0].position)
        {
            // Remembered so the next call can tell whether the destination changed.
            agentDestination = childsPatrols[0].position;

            Agent.SetDestination(agentDestination);

            // Within 0.1 units of the point, no turn coroutine is started.
            if (Utils.Distance(Agent.transform.position,
                childsPatrols[0].position) <= 0.1f) return;

            StartCoroutine(Utils.TurnNPCTowardTarget(agentDestination, transform, rotatingSpeed));
        }
    }

    /// <summary>
    /// If the NPC has a custom behaviour, we return it here to make sure that behaviour can be managed across multiple scripts.
    /// </summary>
    /// <returns></returns>
    PlayCustomAnimation ReturnPlayAnimationAtPatrolPoint()
    {
        if (childsPatrols.Count > 0)
            return childsPatrols[0].gameObject.GetComponent<PlayCustomAnimation>();
        return null;
    }

    void UpdateTransformAtPatrolPoint()
    {
        if (childsPatrols.Count > 0)
        {
            PlayCustomAnimation playAnimation = childsPatrols[0].gameObject.GetComponent<PlayCustomAnimation>();

            // The rotation and position coroutines run alongside each other and are not awaited,
            // so the animation step starts while they run.
            if (playAnimation && playAnimation.customAnimation.shouldUpdateRotation)
                StartCoroutine(Utils.RotateNPCTowardTarget(transform, childsPatrols[0].transform, rotatingSpeed));

            if (playAnimation && playAnimation.customAnimation.shouldUpdatePosition)
                StartCoroutine(LerpNPCTowardTarget(childsPatrols[0].transform.position));
        }
    }

    /// <summary>
    /// If this patrol point has animations assigned, we play these animations and wait for
    /// an amount of time proportionnal to the average animation period.
    /// </summary>
    /// <returns></returns>
    IEnumerator PlayRandomAnimation()
    {
        if (childsPatrols.Count > 0)
        {
            //if this point has a PlayCustomAnimation script attached
            PlayCustomAnimation playAnim = ReturnPlayAnimationAtPatrolPoint();

            //then play the animation from that script and wait for a destination
            if (playAnim)
            {
                Animator.SetBool("Walk", false);
                Animator.SetBool("Idle", false);
                Animator.SetBool("IdleItem", false);

                yield return new WaitForSeconds(minWaitBeforeAndAfterAnimation);

                // A true flag means the animation reports it has already finished. The else branch
                // then stops every coroutine on this component, including the PatrolStart waiting
                // here, so the NPC stays at this point.
                playAnim.StartAnimation(Animator, out bool hasFinishedAnimation);

                if (!hasFinishedAnimation)
                {
                    // Polled each frame until the animation reports its end.
                    while (!playAnim.AnimationHasEnded)
                        yield return null;

                    AnimationManager.Instance.SetIdleState(Animator, false);
                    yield return new WaitForSeconds(minWaitBeforeAndAfterAnimation);
                    AnimationManager.Instance.SetWalkAnimationState(Animator);
                } else
                {
                    StopAllCoroutines(); //Just in case we have multiple NPC Custom Behaviour attached to this NPC
                }
            }
        }
    }
    
    /// <summary>
    /// Our main NPC function, it starts the behaviour by setting the initial patrol points, NPC speed and waiting
    /// behaviour (ex: does the npc stop or move while animating etc)
    /// </summary>
    /// <returns></returns>
    IEnumerator PatrolStart()
    {
        // Idle NPCs set the idle state once and never move.
        if (patrolBehaviours == PatrolBehaviours.Idle)
        {
            AnimationManager.Instance.SetIdleState(Animator, false);
            yield break;
        }

        if (patrolBehaviours == PatrolBehaviours.AnimationOverride)
        {
            // AnimationOverride sets idle but still walks its points below.
            AnimationManager.Instance.SetIdleState(Animator, false);
        }

        PlayCustomAnimation playAnimation = ReturnPlayAnimationAtPatrolPoint();
        AnimationManager.Instance.SetItemToUse(Animator, false, playAnimation != null ? playAnimation.customAnimation : null, false);

        if (Agent.isOnNavMesh)
        {
            AnimationManager.Instance.SetWalkAnimationState(Animator);
            yield return new WaitForEndOfFrame(); //to make sure the path is created

            SetNPCSpeed();
            SetAgentDestination();

            Agent.isStopped = false;

            // remainingDistance is read only after the path has finished computing.
            while (Agent.pathPending)
                yield return null;

            while (Agent.remainingDistance > Agent.stoppingDistance) yield return null;

            // Resets the destination to where the agent stands, so it holds this spot while the
            // point is handled.
            Agent.SetDestination(Agent.transform.position);
        }

        //To avoid Bugged Scene Where Agent is disabled on spawn
        if (Agent.enabled && !Agent.isOnNavMesh) yield return new WaitForSeconds(2);

        // Also reached when the agent is off the navmesh. The point is then handled without
        // walking, after a 2 second wait if the agent is enabled.
        UpdateTransformAtPatrolPoint(); //set npc rotation or position at the current point.

        // DoesNotStop skips the animation, but the rotation and position updates above still
        // start.
        if(behaviourAtPatrolPoint != BehaviourAtPatrolPoint.DoesNotStop)
            yield return StartCoroutine(PlayRandomAnimation());

        // A point leaves the queue only after its animation. A click that interrupts earlier
        // therefore resumes toward the same point.
        RemovePatrolPointFromList();

        if (childsPatrols.Count < 1)
            SetPatrolPoints();

        yield return null;

        // Each cycle starts a new coroutine instead of looping, and StopAllCoroutines ends the
        // chain wherever it is.
        StartCoroutine(PatrolStart());
    }

    /// <summary>
    /// Stop the animation on the NPC.
    /// </summary>
    /// <returns></returns>
    IEnumerator StopAnimation()
    {

        PlayCustomAnimation playAnimation = ReturnPlayAnimationAtPatrolPoint();

        // Without a PlayCustomAnimation on the current point there is nothing to stop.
        if (playAnimation == null) yield break;

        yield return StartCoroutine(playAnimation.StopAnimation(Animator, true, true));
    }

    /// <summary>
    /// To use only if the npc isn't in a village (a guard or king NPC for example!)
    /// </summary>
    public void TriggerMouseDownEventFromQuest()
    {
        if (!isNPCUnreachableOnMouseDown) return; 

        OnMouseDown();
    }

    /// <summary>
    /// Only use this function if the npc is close and isn't part of a village! Used in NPCController with an added collider
    /// </summary>
    void OnMouseDown()
    {
        // These checks run before anything stops, so a click from too far away or over UI leaves
        // the patrol untouched.
        if (!Utils.IsPlayerCloseToDistance(transform, minDistanceTointeractWithNPC)) return;

        if (UIUtils.IsCursorOverUserInterface()) return;

        if (!isNPCUpdatingAnimationForQuestIntro) return;
        // Stopping everything first also ends an earlier WaitToResumePatrol, so repeated clicks
        // don't stack resume loops.
        StopPatrolCoroutines(); 

        StartCoroutine(StopNPC());

    }

    /// <summary>
    /// Stop the npc from anything, make it turn toward the camera and starts a Coroutine to wait until the player
    /// goes away from the npc.
    /// </summary>
    /// <returns></returns>
    public IEnumerator StopNPC()
    {
        // stop any current animation 
        yield return StartCoroutine(StopAnimation());

        AnimationManager.Instance.SetIdleState(Animator, AnimationManager.Instance.ReturnIfWalkState(Animator));

        if (Agent.enabled && Agent.isOnNavMesh )
            Agent.isStopped = true;

        var cameraPosition = Camera.main.transform.position;

        // The target keeps the NPC's own height, so it turns only around the vertical axis.
        yield return StartCoroutine(Utils.TurnNPCTowardTarget(new Vector3(cameraPosition.x,
              transform.position.y,
              cameraPosition.z), transform, rotatingSpeed));

        // Not awaited, so StopNPC returns while the wait runs.
        StartCoroutine(WaitToResumePatrol());

        yield return null;
    }

    /// <summary>
    /// Called below, replace the NPC to match the destination set in the animations.
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    IEnumerator LerpNPCTowardTarget(Vector3 position)
    {
        float currentDelta = 0;

        // The height is fixed once at the start and held for the whole move.
        float Yposition = Agent.enabled ? Agent.nextPosition.y : position.y;

        // currentDelta grows by positionReplaceSpeed per second, and each frame lerps from the
        // current position, so the move eases out. Example: a speed of 1 at 60 fps ends after
        // about 57 frames, close to 0.95 seconds. A speed of zero or below never ends the loop.
        while (currentDelta < .95f)
        {
            currentDelta += positionReplaceSpeed * Time.deltaTime;

            transform.position = Vector3.Lerp(transform.position, position, currentDelta);

            transform.position = new Vector3(transform.position.x, Yposition, transform.position.z);


            yield return null;
        }

        // The destination moves to the new spot so the agent stays where it was placed.
        if (Agent.enabled && Agent.isOnNavMesh)
            Agent.destination = transform.position;

        yield return null;
    }

    #region NetWork
    public void UpdateClientNPCPatrol(Vector3 nextPosition)
    {
        // Ignored until attached, and applied only while the agent is on the navmesh.
        if (isNPCAttached)
            if (Agent.isOnNavMesh)
                Agent.destination = nextPosition;
    }
    #endregion

    /// <summary>
    /// Waits until the player goes away from a distance, then resume the npc patrol.
    /// Used after interacting with npc through the quest interface or click.
    /// </summary>
    /// <returns></returns>
    IEnumerator WaitToResumePatrol()
    {
        bool canResumePatrol = false;

        while (!canResumePatrol)
        {
            if (!Utils.IsPlayerCloseToDistance(transform, minDistanceFromPlayerToResumePatrol))
                canResumePatrol = true;

            // The wait runs even after the player has left, so resuming lags by one interval.
            yield return new WaitForSeconds(minDelayCheckProximityPlayer);
        }

        // Resumes through PatrolStart directly, skipping the gathering and start delay in
        // Behaviour.
        StartCoroutine(PatrolStart());

        yield return null;
    }
    #endregion
}
