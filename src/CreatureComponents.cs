/*
 * Holds the inspector-assigned references to a creature's components, with no logic of its own.
 * Other scripts read them, e.g. the clone event reads the behaviour tree id and the HP state, and
 * the range attack reads the root override.
 */
using Solvetec;
using UnityEngine;

public class CreatureComponents : MonoBehaviour
{
    public CreatureSecondaryEffects creatureSecondaryEffects;
    public CreatureAudioEvent creatureAudioEvent;
    public AStar astar;
    public Animator animator;

    public CreatureAttack creatureAttack;

    public Transform rootJointTr;
    public CreatureAnimController creatureAnimController;
    public CreatureHP creatureHP;
    public CreatureSpecialAbility creatureSpecialAbility;
    public CreatureRotate creatureRotate;
    public CreatureMove creatureMove;
    public BehaviorTree behaviorTree;
    public CreatureAbility creatureAbility;
    public CreatureTriggerGameplay creatureTriggerGameplay;
    public CreatureBloodEffect creatureBloodEffect;
    public CreatureAttackRangeEvents creatureAttackRangeEvents;
}
