/*
 * In multi-projectile mode, spawns up to NbOffProjectiles copies of projectilePrefab at the listed
 * positions in order, one every delayBetweenProjectile seconds. Each copy gets the parent
 * ProjectileOwner's owner fields and spell, and this spawner then destroys itself. Otherwise it
 * can move itself three units in front of the player. When forceEnableAudioOnProximity is set, the
 * delay is forced to zero, and after spawning one clip plays at the spawned spell nearest the
 * player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpellEffect : MonoBehaviour
{
    [SerializeField] float delayBetweenProjectile = 0.25f;
    [Space(10)]
    [SerializeField] int nbOfProjectiles = 3;
    [Header("Creature Special Ability Variables")]
    [Tooltip("If TRUE, we check the closest spawned spell and trigger Utils.PlayClipAtPointSpawn(). This is to avoid saturation when all audio clips play at the same time.")]
    [SerializeField] bool forceEnableAudioOnProximity = false;
    [Tooltip("If TRUE, we need to check if the ground position is valid to spawn the effect.")]
    [SerializeField] bool isSpellMultiGroundSpawn = false;

    [Header("Multi Projectile - Auto transfer spell owner to multiple spells")]
    [SerializeField] bool isMultiProjectile = false;
    [Tooltip("Positions for the spells to spawn - starts from index 0")]
    [SerializeField] Transform[] positions = null;
    [SerializeField][Tooltip("The spell to instantiate")] GameObject projectilePrefab = null;
    [Header("If TRUE, the spells will use the player's position to spawn in front of him (multi fireball for example)")]
    [SerializeField] bool isSpawnInFront = false;
    [SerializeField][Tooltip("If TRUE, the projectile will follow the angle rotation of the transform spawnpoint")] bool shouldOrientateProjectile = false;
    [field: Tooltip("If TRUE, the spell is cast by a creature or a trap and we need to set the SpellDestroy extra tag -> PLAYER")]
    public bool IsCastByCreatureOrTrap { get; set; }
    public int NbOffProjectiles
    {
        get { return nbOfProjectiles; }
        set { nbOfProjectiles = value; }
    }

    List<GameObject> listOfSpawnedSpells = new List<GameObject>();

    private void Start()
    {       
        // With no delay, the projectiles spawn on consecutive frames rather than seconds apart,
        // before the single proximity clip is chosen.
        if (forceEnableAudioOnProximity && delayBetweenProjectile > 0)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Spells, "forceEnableAudioOnProximity is not compatible with delayBetweenProjectile! delayBetweenProjectile is set to 0", Utils.DebugCode.Informative);
            delayBetweenProjectile = 0;
        }
        if (projectilePrefab != null && isMultiProjectile)
        {
            StartCoroutine(FireWithDelay());
        }
        else if (isSpawnInFront)
        {
            SetSpellPosition();
        }
    }

    void SetSpellPosition()
    {
        transform.position = PlayerMovement.Instance.playerTr.position + PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward) * 3f
                            + PlayerMovement.Instance.offsetSpellSpawnUp * Vector3.up;
    }

    IEnumerator FireWithDelay()
    {
        int cntPos = 0;
        listOfSpawnedSpells.Clear();
        // The public count is decremented per spawn, so setting it before Start changes how many
        // are made.
        while (NbOffProjectiles > 0)
        {
            // -1 marks that every position has been used; the loop logs and stops instead of
            // reading past the array.
            if (cntPos < 0)
            {
                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Spells, "Not enough transform positions for the nb of spell to cast!" +
                                         "NbOffProjectiles : " + NbOffProjectiles + " nb of positions: " + positions.Length, Utils.DebugCode.Informative);
                break;
            }
            Transform pos = positions[cntPos];
            // Advances the index, or sets -1 after the last slot: with 2 positions and 3
            // projectiles, indices 0 and 1 are used, then the third pass logs and breaks.
            cntPos = cntPos + 1 < positions.Length ? cntPos + 1 : -1;

            if (isSpellMultiGroundSpawn && !TileManager.instance.ReturnIfTileExists(pos.position))
            {
                // A skipped position uses up its index but not a projectile, so fewer spells spawn
                // than requested when ground tiles are missing.
                continue;
            }
            //projectileOwner
            GameObject spellSpawned = Instantiate(projectilePrefab, pos.position, shouldOrientateProjectile ? pos.rotation : transform.rotation);
            listOfSpawnedSpells.Add(spellSpawned);
            // Both lookups include inactive children.
            ProjectileOwner parentProjectileOwner = gameObject.GetComponentInChildren<ProjectileOwner>(true);
            ProjectileOwner spellProjectileOwner = spellSpawned.GetComponentInChildren<ProjectileOwner>(true);
            // Player and Creature are copied only when set, so the prefab's own values are kept
            // otherwise; IsTrap, IsMagicalProjectile and MySpell are always overwritten.
            if (parentProjectileOwner.Player != null)
            {
                spellProjectileOwner.Player = parentProjectileOwner.Player;
            }
            if (parentProjectileOwner.Creature != null)
            {
                spellProjectileOwner.Creature = parentProjectileOwner.Creature;
            }
            spellProjectileOwner.IsTrap = parentProjectileOwner.IsTrap;
            spellProjectileOwner.IsMagicalProjectile = parentProjectileOwner.IsMagicalProjectile;
            spellProjectileOwner.MySpell = parentProjectileOwner.MySpell;

            if (IsCastByCreatureOrTrap)
            {
                SpellDestroy mySpellDestroy = spellSpawned.GetComponentInChildren<SpellDestroy>();
                if (mySpellDestroy != null)
                {
                    mySpellDestroy.UpdateColliderExtraTag(true, TagsList.TagsLists.Player);
                }
            }

            //enable for prefab deactivation on disable (optimization cf ProjectileOwner.ResetProjectileTransform())
            spellSpawned.SetActive(true);
            NbOffProjectiles--;
            yield return new WaitForSeconds(delayBetweenProjectile);

            // Each spawn waits the delay and then one more frame.
            yield return null;
        }

        if (forceEnableAudioOnProximity)
        {
            ForceEnableAudioOnProximity();
        }
        // Destroyed once spawning ends, while the spawned spells live on.
        Destroy(gameObject);

        yield return null;
    }

    void ForceEnableAudioOnProximity()
    {
        if (listOfSpawnedSpells.Count < 1)
        { return; }

        GameObject closestSpell = listOfSpawnedSpells[0];

        Vector3 currentPlayerPos = PlayerMovement.Instance.playerTr.position;
        float closestDistance = Vector3.Distance(closestSpell.transform.position, currentPlayerPos);

        for (int i = 0; i < listOfSpawnedSpells.Count; i++)
        {
            float curDist = Vector3.Distance(listOfSpawnedSpells[i].transform.position, currentPlayerPos);
            
            // Uses <=, so among equal distances the later spell in the list wins.
            if (curDist <= closestDistance)
            {
                closestDistance = curDist;
                closestSpell = listOfSpawnedSpells[i];
            }
        }

        //enable audioclip playing
        PoolManager.Instance.PlayClipAtPointSpawn(closestSpell.GetComponentInChildren<AudioSource>().clip, closestSpell.transform.position, 1f, 1f, 1f, true);
    }
}
