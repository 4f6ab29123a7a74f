using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Solvetec.AStar;

public class CreatureRotate : CreatureBase
{
    [HideInInspector]
    public CreatureComponents creatureComponents;

    [Header("Rotation Speed for Non Animated Creatures")]
    [SerializeField]
    private float rotationSpeed = 0.25f;

    [Header("The creature will do a raycast to see if the creature is in front of the player")]
    [SerializeField]
    private float maxRaycastDistanceForRotationCheck = 3.5f;

    float offset = 0.2f;

    private Quaternion EndRot { get; set; }
    public bool IsCreatureRotating { get; set; }

    /// <summary>
    /// Returns false when the next node is roughly in front of the creature. When isCloseToPlayer
    /// is set and the forward raycast reaches the player, the turn is skipped; when the raycast
    /// hits nothing at all, the creature always turns.
    /// </summary>
    public bool ShouldCreatureRotate(GameObject go, List<Solvetec.AStar.AStarNode> node, bool isCloseToPlayer = false)
    {
        if (isCloseToPlayer)
        {
            //We first need to check if the creature is close to the player and the raycast hits it
            //If so, we need to skip the rotation if the creature is already facing the player
            if (Physics.Raycast(RootJointTr.position + (Vector3.up * CreatureAttack.OffsetYRaycast), RootJointTr.TransformDirection(Vector3.forward), out RaycastHit hit, maxRaycastDistanceForRotationCheck, AStar.navigationLayerMask))
            {
                if (hit.collider.CompareTag(TagsList.ReturnPlayerTag()))
                {
                    return false;
                }
            }
            else//else the creature should rotate because it didn't hit anything
            {
                return true;
            }
        }
 
        //We need to check if the world position forward vector is not facing the same direction as the node position
        //Because if it is, the result will be 1, so it should continue straight. Otherwise, 
        //We need to check if the node is behind the object using dot product, but it will not return accurate checks when the circumstances are not right
        
        Vector3 nodeToTargetDir = (node[0].pos - transform.position).normalized;
        Vector3 transformForwardDir = transform.TransformDirection(Vector3.forward);
        float result = Vector3.Dot(nodeToTargetDir, transformForwardDir);

        //We use an offset in case the creature is not very exactly aligned forward on the tile npde
        if ((int)(result + offset) > 0)
        {
            return false;
        }

        return true; 
    }

    /// <summary>
    /// Returns 1 when targetDir is to the right of fwd around the up axis, -1 when it is to the
    /// left, and 0 when the two lie on the same line.
    /// </summary>
    public float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
    {
        Vector3 perp = Vector3.Cross(fwd, targetDir);
        float dir = Vector3.Dot(perp, up);

        if (dir > 0f)
        {
            return 1f;
        }
        else if (dir < 0f)
        {
            return -1f;
        }
        else
        {
            return 0f;
        }
    }

    /// <summary>
    /// Always turns by 90 degrees. A node straight ahead or straight behind gives 0 and turns left,
    /// so a node behind takes two calls.
    /// </summary>
    public IEnumerator RotateAI(GameObject go, List<Solvetec.AStar.AStarNode> node)
    {
        Vector3 target = node[0].pos - transform.position;
        float angleDir =  AngleDir(transform.TransformDirection(Vector3.forward), target, transform.up);

        Vector3 newAngles = Vector3.zero;

        if (angleDir == 1)//the target is on the right of the object
        {
            newAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + 90, transform.eulerAngles.z);
        }
        else
        {
            newAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y - 90, transform.eulerAngles.z);
        }

        CreatureAnimController.AnimationType animType;
        if(angleDir == 1)
        {
            animType = CreatureAnimController.AnimationType.TurnRight;
        }
        else
        {
            animType = CreatureAnimController.AnimationType.TurnLeft;
        }

        //Finally, apply the condition to rotate
        EndRot = Quaternion.Euler(newAngles);

        if (CreatureAbility.MyCreature.isNotAnimated)
        {
            CreatureAudioEvent.PlayAudio(new AnimationEvent());
            yield return StartCoroutine(StartRotation(newAngles));
        }
        else
        {
            yield return StartCoroutine(AnimController.PlayAnimation(animType, true));

            //Converted back to vector so we make sure to set it to 0
            RootJointTr.localEulerAngles = Vector3.zero;
        }

        gameObject.transform.rotation = EndRot;
        IsCreatureRotating = false;
        yield return null;
    }

    /// <summary>
    /// The slerp runs over rotationSpeed seconds of Time.time. As with moving, time passes while
    /// frozen, so the creature can snap into place afterwards.
    /// </summary>
    IEnumerator StartRotation(Vector3 eulerAngles)
    {
        bool _isLerping = true;
        float _timeStartedLerping = Time.time;
        float timeTakenDuringLerp = rotationSpeed;

        Quaternion endRot = Quaternion.Euler(eulerAngles);
        Quaternion startRot = Quaternion.Euler(transform.eulerAngles);

        //we cancel the rotation if the creature is dead
        while (_isLerping)
        {
            if (CreatureHP.IsDead)
            {
                yield break;
            }

            if (CreatureSecondaryEffects.IsCreatureFrozen)
            {
                yield return null;
            }

            if (gameObject != null)
            {
                float timeSinceStarted = Time.time - _timeStartedLerping;
                float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

                gameObject.transform.rotation = Quaternion.Slerp(startRot, endRot, percentageComplete);

                if (percentageComplete >= 1)
                {
                    _isLerping = false;
                }

                yield return null;
            }
            else
            {
                break;
            }
        }

        gameObject.transform.rotation = endRot;

        yield return null;
    }
}
