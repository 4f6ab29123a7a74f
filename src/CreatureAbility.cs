/*
 * Sets up a creature's runtime stats and runs its freeze, stun and root effects. Start takes the
 * creature data from a runtime instance of MyCreatureSO and gathers sibling components. It then
 * waits for the formula and serialization singletons, applies the stats and raises
 * MyCreatureIsAssigned, which CreatureAttack.Start polls before reading that data. Stats are
 * applied again on every PlayerManager character group change. The effect coroutines hand the work
 * to CreatureSecondaryEffects, then hold the caller for delayAfterSecondaryEffectGone seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BehaviorTree))]
public class CreatureAbility : MonoBehaviour
{
    [Tooltip("If the creature has been killed in the current playthrough, the subsequent spawn will be at full HP")]
    [Header("Tutorial Variables")]
    public bool isTutorialCreature = false;
    [Tooltip("Reduce by [x] the nb of life point => HP / reducedCreatureHPForTutorial ")]
    [SerializeField] [ConditionalHide("isTutorialCreature", true)] private float reducedCreatureHPForTutorial = 2;
    /// <summary>
    /// Divisor applied to dmgModifier the same way, after each stats update.
    /// </summary>
    [SerializeField][ConditionalHide("isTutorialCreature", true)] private float reducedCreatureDMGForTutorial = 2;

    [Header("Delay before the creature can restart its seach / attack after it has been affected by a secondary effect")]
    public float delayAfterSecondaryEffectGone = 0.5f;
    [Space(12)]
    public Creatures.CreatureType MyCreatureType;
    public Creatures MyCreature;
    public CreaturesSO MyCreatureSO;

    [Header("Debug Effects")]
    public bool freezeCreature;
    public bool stunCreature;
    public bool burnCreature;
    public bool bleedCreature;
    public bool poisonCreature;
    public bool killCreature;



    public bool MyCreatureIsAssigned { get; set; }
    private CreatureSecondaryEffects CreatureSecondaryEffects { get; set; }
    private BehaviorTree BehaviorTree { get; set; }
    public CreatureHP CreatureHP { get; set; }
    public CreatureDeath CreatureDeath { get; set; }
    public CreatureComponents CreatureComponents { get; set; }

    private void OnEnable()
    {
        // Removing before adding keeps the handler from being registered twice.
        PlayerManager.CharacterGroupChange -= CharacterGroupHasChanged;
        PlayerManager.CharacterGroupChange += CharacterGroupHasChanged;
    }

    private void OnDisable()
    {
        PlayerManager.CharacterGroupChange -= CharacterGroupHasChanged;
    }

    private void CharacterGroupHasChanged(bool isRemoved, PlayerManager.Player player)
    {
        // The event arguments are ignored; any group change reapplies the stats.
        UpdateCreatureStats();
    }



    /// <summary>
    /// Trigger that sets the Creature variables using the CreatureFormulas.
    /// </summary>
    /// <returns> Return MyCreatureIsAssigned as true when it is done. </returns>
    private IEnumerator Start()
    {
        MyCreature = Object.Instantiate<CreaturesSO>(MyCreatureSO).myItem;
        // Without creature data the object is disabled and the coroutine ends, so
        // MyCreatureIsAssigned stays false.
        if (MyCreature == null)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Error,
            "No creature found! Requested Creature: " + MyCreatureType.ToString() + " - Disabling Creature!");
            this.gameObject.SetActive(false);
            yield break;
        }

        CreatureComponents = GetComponent<CreatureComponents>();
        CreatureSecondaryEffects = CreatureComponents.creatureSecondaryEffects;
        BehaviorTree = CreatureComponents.behaviorTree;
        CreatureHP = CreatureComponents.creatureHP;
        CreatureDeath = GetComponent<CreatureDeath>();

        CreatureHP.MyCreature = MyCreature;
        CreatureDeath.MyCreature = MyCreature;
        // Each loop yields one frame at a time. UpdateCreatureStats needs
        // CreatureFormulas.Instance, and the stats are only computed once serialization reports
        // complete.
        while (CreatureFormulas.Instance == null)
        {
            yield return null;
        }
        while (SerializationManager.Instance == null)
        {
            yield return null;
        }
        while (!SerializationManager.IsSerializationComplete)
        {
            yield return null;
        }

        UpdateCreatureStats();
        // Raised only after the stats are in place, so anything polling it reads the final values.
        MyCreatureIsAssigned = true;

        yield return null;
    }

    private void UpdateCreatureStats()
    {
        // The tutorial and clone factors below act on whatever this call leaves in MyCreature, in
        // this order. For example, 100 HP with a divisor of 2 and a clone percent of 0.5 becomes
        // 50, then 25.
        CreatureFormulas.Instance.UpdateCreatureStats(MyCreature, null, null);
        if (isTutorialCreature)
        {
            MyCreature.hp /= reducedCreatureHPForTutorial;
            MyCreature.dmgModifier /= reducedCreatureDMGForTutorial;
        }

        if (CreatureComponents.creatureSpecialAbility.isCreatureClone)
        {
            MyCreature.hp *= CreatureComponents.creatureSpecialAbility.cloneHPPercent;
        }
    }

    /// <summary>
    /// Trigger a freeze sequence
    /// </summary>
    /// <param name="duration">Duration of the freeze effect time.</param>
    /// <returns></returns>
    public IEnumerator StartFreeze(float duration)
    {
        // An already frozen creature returns at once, so a second freeze does not extend the first
        // and skips the extra delay.
        if (CreatureSecondaryEffects.IsCreatureFrozen)
        {
            yield break;
        }

        // Yielding on the started coroutine waits for the freeze to end; the delay after it keeps
        // the caller from resuming straight away.
        yield return StartCoroutine(CreatureSecondaryEffects.FreezeCreature(duration));
        yield return new WaitForSeconds(delayAfterSecondaryEffectGone);
    }

    /// <summary>
    /// Trigger a stun sequence
    /// </summary>
    /// <param name="duration">Duration of the stun effect time.</param>
    /// <returns></returns>
    public IEnumerator StartStun(float duration)
    {
        // Same guard as the freeze: a stun on an already stunned creature is ignored.
        if (CreatureSecondaryEffects.IsCreatureStunned)
        {
            yield break;
        }

        yield return StartCoroutine(CreatureSecondaryEffects.StunCreature(duration));
        yield return new WaitForSeconds(delayAfterSecondaryEffectGone);
    }

    /// <summary>
    /// Trigger a root sequence
    /// </summary>
    /// <returns></returns>
    private IEnumerator StartRoot()
    {
        yield return StartCoroutine(CreatureSecondaryEffects.RootCreature());
        yield return new WaitForSeconds(delayAfterSecondaryEffectGone);
    }
}
