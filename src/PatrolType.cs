/*
 * Holds two per-object settings, read by other components: the kind of patrol group and an
 * override flag.
 */
using UnityEngine;

public class PatrolType : MonoBehaviour
{
    public enum PatrolEnumType
    {
        /// <summary>
        /// As the first member, None is zero, so patrolSetType starts as None until set.
        /// </summary>
        None,
        Village,
        Creatures,
        Resurrection
    }

    public PatrolEnumType patrolSetType;

    [Tooltip("if TRUE, we don't collect these patrols when the creature spawn, as they are used to override the patrols during specific gameplay events.")]
    public bool isPatrolOverride;
}
