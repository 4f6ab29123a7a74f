/*
 * Applies status effects to a creature: damage over time, freeze, stun and root, each run as
 * coroutines on this component. Start caches every child renderer with its original material, so a
 * freeze can swap in frozenMaterial and later restore it. Freeze, stun and root first reject dead
 * or charging creatures, then wait until movement, rotation and special moves report idle.
 * StopAllRunningCoroutines, also run on disable, cancels everything and undoes the freeze and the
 * effect objects, since stopped coroutines never reach their own cleanup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreatureSecondaryEffects : CreatureBase
{
    public GameObject parentCreature;

    /// <summary>
    /// Holds one entry per renderer found in Start, paired with the material it had then, so
    /// ChangeMaterialColor(false) can restore it.
    /// </summary>
    public List<MeshRendererMaterial> meshRendererMaterialList = new List<MeshRendererMaterial>();

    /// <summary>
    /// The height along transform.up above the creature where the stun effect is spawned.
    /// </summary>
    [Header("Secondary Effects")]
    [SerializeField]
    private float creatureHeightReference = 1.5f;

    [SerializeField]
    //Ice effect when touching the creature
    [Tooltip("Ice effect when touching the creature")]
    private GameObject frozenImpact;

    [SerializeField]
    //the VFX used to simulate the creature broken in parts when hit and die
    [Tooltip("The VFX used to simulate the creature broken in parts when hit and die")]
    private GameObject frozenExplosion;

    [SerializeField]
    //material used to freeze the creature
    [Tooltip("Material used to freeze the creature")]
    private Material frozenMaterial;

    /// <summary>
    /// Used as the length of the root; FreezeCreature takes its own duration.
    /// </summary>
    [SerializeField]
    private float freezeDuration = 1.5f;

    [SerializeField]
    private GameObject rootEffect;
    GameObject RootEffectInstance { get; set; }

    [SerializeField]
    private GameObject stunEffect;
    GameObject StunEffectInstance { get; set; }

    public bool IsCreatureFrozen { get; set; }
    /// <summary>
    /// Lets only one damage chain run per creature. It is cleared by the link that finds duration
    /// below 1 or by StopAllRunningCoroutines.
    /// </summary>
    public bool IsCreatureDotted { get; set; }
    public bool IsCreatureStunned { get; set; }

    public class MeshRendererMaterial
    {
        public Renderer rend;
        public Material mat;
    }

    /// <summary>
    /// Unity runs this Start as a coroutine. Renderers are read at the end of the first frame,
    /// inactive children included, and a creature with no renderer throws
    /// MissingComponentException.
    /// </summary>
    public IEnumerator Start()
    {
        //Wait at the end of the frame because some creatures have VFX embedded as children
        yield return new WaitForEndOfFrame();

        //Get all Renderers on that GameObject and add it to the list - we count vfx as part of the creature
        var renderers = parentCreature.GetComponentsInChildren<Renderer>(true);

        foreach (var rend in renderers)
        {
            meshRendererMaterialList.Add(CreateMeshRendererMaterial(rend, rend.material));
        }

        if(meshRendererMaterialList.Count < 1)
        {
            throw new MissingComponentException("No renderer found on the creature : " + gameObject.name);
        }
    }

    MeshRendererMaterial CreateMeshRendererMaterial(Renderer r, Material m)
    {
        return new MeshRendererMaterial()
        {
            rend = r,
            mat = m
        };
    }

     
    public delegate void OnCreatureSecondaryEffect(bool isFrozen);
    /// <summary>
    /// The event is static, so listeners hear every creature's freeze: true when a freeze takes
    /// hold, false when Freeze ends it.
    /// </summary>
    public static event OnCreatureSecondaryEffect CreatureSecondaryEffect;

    private void OnDisable()
    {
        StopAllRunningCoroutines();
    }

    /// <summary>
    /// Stops the behavior tree's coroutines and this component's, then clears every flag by hand. A
    /// frozen creature gets its materials and Animator speed back here, because Freeze will no
    /// longer run.
    /// </summary>
    public void StopAllRunningCoroutines()
    {
        BehaviorTree.StopAllRunningCoroutines();
        StopAllCoroutines();
        DestroyEffects();

        IsCreatureStunned = false;

        if (IsCreatureFrozen)
        {
            ChangeMaterialColor(false);
            IsCreatureFrozen = false;
            Animator.speed = 1;
        }

        IsCreatureDotted = false;
    }

    void DestroyEffects()
    {
        if (StunEffectInstance != null)
        {
            Destroy(StunEffectInstance);
        }

        if (RootEffectInstance != null)
        {
            Destroy(RootEffectInstance);
        }
    }

    /// <summary>
    /// Drops the call if the creature is dead or already dotted. Otherwise it starts DotEffectLoop
    /// separately and returns at once, so callers do not wait for the damage.
    /// </summary>
    public IEnumerator DotEffect(float duration, int dmg, bool isBleeding, bool isPoison, bool isBurning, int delayBetweenTickDmg)
    {
        if (IsDead)
        {
            yield break;
        }

        if (IsCreatureDotted)
        {
            yield break;
        }

        IsCreatureDotted = true;
        StartCoroutine(DotEffectLoop(duration, dmg, isBleeding, isPoison, isBurning, delayBetweenTickDmg));
        yield break;
    }

    /// <summary>
    /// Each link waits delayBetweenTickDmg, deals at least 1 damage, subtracts the delay and starts
    /// the next link. Example with duration 5 and delay 2: ticks land at 2, 4 and 6 seconds as
    /// duration goes to 3, 1 and -1. The link that sees -1 clears IsCreatureDotted without dealing
    /// damage.
    /// </summary>
    IEnumerator DotEffectLoop(float duration, int dmg, bool isBleeding, bool isPoison, bool isBurning, int delayBetweenTickDmg)
    {
        if(duration < 1)
        {
            IsCreatureDotted = false;
            yield break;
        }

        if (dmg < 1)
        {
            dmg = 1;
        }

        yield return new WaitForSeconds(delayBetweenTickDmg);

        if (IsDead)
        {
            yield break;
        }

        CreatureHP.UpdateHPWithDot(dmg, isBleeding, isPoison, isBurning);

        duration -= delayBetweenTickDmg;

        StartCoroutine(DotEffectLoop(duration, dmg, isBleeding, isPoison, isBurning, delayBetweenTickDmg));
        yield return null;
    }

    /// <summary>
    /// IsCreatureFrozen is set before the movement wait, so a second call during that wait is
    /// rejected. After the wait the Animator stops, listeners are told, the materials swap and
    /// frozenImpact spawns. Freeze then holds for duration and reverses each of these steps.
    /// </summary>
    public IEnumerator FreezeCreature(float duration)
    {
        if (IsDead)
        {
            yield break;
        }

        if (CreatureSpecialAbility.IsCreatureCharging)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Informative, "The creature is charging so we can't apply the secondary effect!");
            yield break;
        }

        if (IsCreatureFrozen)
        {
            yield break;
        }

        IsCreatureFrozen = true;

        //Wait the animation of the creature to finish before freezing it
        while (CreatureMove.IsCreatureMoving || CreatureRotate.IsCreatureRotating || CreatureSpecialAbility.IsCreatureSpecialMove)
        {
            yield return null;
        }

        Animator.speed = 0;
        CreatureSecondaryEffect?.Invoke(true);
        ChangeMaterialColor(true);

        Instantiate(frozenImpact,transform.position,Quaternion.identity);

        yield return StartCoroutine(Freeze(duration));
    }

    IEnumerator Freeze(float duration)
    {
        yield return new WaitForSeconds(duration);

        ChangeMaterialColor(false);

        Instantiate(frozenImpact, transform.position, Quaternion.identity);

        Animator.speed = 1;
        IsCreatureFrozen = false;
        CreatureSecondaryEffect?.Invoke(false);
    }

    public void CreatureExplodesInShards()
    {
        Instantiate(frozenExplosion, transform.position, Quaternion.identity);
    }

    /// <summary>
    /// true puts frozenMaterial on every cached renderer; false restores each renderer's saved
    /// material.
    /// </summary>
    private void ChangeMaterialColor(bool freezeCreature)
    {
        if (!freezeCreature)
        {
            for (int i = 0; i < meshRendererMaterialList.Count; i++)
            {
                meshRendererMaterialList[i].rend.material = meshRendererMaterialList[i].mat;
            }
        }
        else
        {
            for (int i = 0; i < meshRendererMaterialList.Count; i++)
            {
                meshRendererMaterialList[i].rend.material = frozenMaterial;
            }
        }
    }


    /// <summary>
    /// If a stun object is still present it is destroyed before the new one spawns
    /// creatureHeightReference above the creature.
    /// </summary>
    public IEnumerator StunCreature(float duration)
    {
        if (IsDead)
        {
            yield break;
        }

        if (CreatureSpecialAbility.IsCreatureCharging)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Informative, "The creature is charging so we can't apply the secondary effect!");
            yield break;
        }

        //If the creature is already rooted, we return
        //this check HAS TO BE HERE or it goes to the while loop
        if (IsCreatureStunned)
        {
            yield break;
        }

        //Wait until we can root the creature
        while (CreatureMove.IsCreatureMoving || CreatureRotate.IsCreatureRotating || CreatureSpecialAbility.IsCreatureSpecialMove)
        {
            yield return null;
        }

        IsCreatureStunned = true;

        if (StunEffectInstance != null)
        {
            Destroy(StunEffectInstance);
        }

        StunEffectInstance = Instantiate(stunEffect, transform.position + (transform.up * creatureHeightReference), Quaternion.identity);

        yield return StartCoroutine(Stun(duration));
    }

    /// <summary>
    /// Clears the flag and destroys whichever stun object is current when the wait ends.
    /// </summary>
    IEnumerator Stun(float duration)
    {
        yield return new WaitForSeconds(duration);

        IsCreatureStunned = false;
        Destroy(StunEffectInstance);
    }

    /// <summary>
    /// The root lasts freezeDuration, not a duration passed in. Because there is no already-rooted
    /// check, a second root replaces RootEffectInstance, and the earlier effect is destroyed first.
    /// </summary>
    public IEnumerator RootCreature()
    {
        if (IsDead)
        {
            yield break;
        }

        if (CreatureSpecialAbility.IsCreatureCharging)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Informative, "The creature is charging so we can't apply the secondary effect!");
            yield break;
        }

        //We can't root the creature if the creature is reacting to a situation 
        while (CreatureMove.IsCreatureMoving || CreatureRotate.IsCreatureRotating || CreatureSpecialAbility.IsCreatureSpecialMove)
        {
            yield return null;
        }

        if (RootEffectInstance != null)
        {
            Destroy(RootEffectInstance);
        }

        RootEffectInstance = Instantiate(rootEffect, transform.position, Quaternion.identity);

        yield return StartCoroutine(Root());
    }

    /// <summary>
    /// Keeps its own reference to the root object it was started for. A later RootCreature that
    /// replaces RootEffectInstance is then not cut short when this timer ends.
    /// </summary>
    IEnumerator Root()
    {
        GameObject instance = RootEffectInstance;

        yield return new WaitForSeconds(freezeDuration);

        if (instance != null)
        {
            Destroy(instance);
        }
    }

}
