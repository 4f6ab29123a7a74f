/*
 * Turns animation events into creature projectiles and area spell effects. Start resolves
 * CreatureAttackRange in a parent and CreatureWeaponLaunchType on this object. AttackRangeEvent
 * reads a "position_angle" string, takes a pooled projectile, draws a random prefab for that hand
 * and places it at the matching bone. LaunchMissile then attaches the visual, sets up spell or
 * weapon damage, speed and lifetime, and may aim the projectile at the player. SpellPosition is
 * shared state written by the events and read by the prefab choice, the bone lookup and the aim
 * step, so an AOE stop uses whatever position was stored last.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(CreatureWeaponLaunchType))]
public class CreatureAttackRangeEvents : MonoBehaviour
{
    /// <summary>
    /// When set, AttackRangeEvent returns at once and Start skips fetching the launch type. That
    /// leaves SetProjectileWeaponEffect returning null, so AOE events do nothing either.
    /// </summary>
    [Header("Some creatures don't throw projectiles")][SerializeField]
    private bool ignoreMissileAttack = false;

    /// <summary>
    /// Written to the projectile's DestroyByTime.lifetime only when overrideProjectileLifetime is
    /// set.
    /// </summary>
    [ConditionalHide(nameof(overrideProjectileLifetime), true)] [SerializeField]
    private float projectileLifeTime = 3f;

    [Header("Some projectiles (spells) have a shorter duration.")]
    [Tooltip("If the spell / projectile is shorter we need to override the default lifetime in the \"destroy by time \"component.")]
    [SerializeField] private bool overrideProjectileLifetime;

    /// <summary>
    /// Distance in meters along CreatureAttackRange's forward axis, added to the spawn point only
    /// when addOffset is set.
    /// </summary>
    [ConditionalHide(nameof(addOffset), true)]
    [Tooltip("Add an offset forward to prevent the projectile to hit the owner")]
    [SerializeField] private float offsetSpawnMissile = 1f;

    [Header("Set the position for the missile using \" offsetSpawnMissile \" + the bones from the creature")]
    [SerializeField] private bool addOffset = false;

    /// <summary>
    /// Spawn bones chosen by SpellPosition. AOE effects are also looked up among these bones'
    /// children.
    /// </summary>
    [SerializeField] private Transform missileTransform;
    [SerializeField] private Transform missileLeftTransform;
    [SerializeField] private Transform missileRightTransform;

    /// <summary>
    /// Height added both to the aim ray's origin and to the point the projectile is turned toward.
    /// </summary>
    [Header("Create an offset for the missile to see it in the middle of the screen when needed")]
    [Space(8)]
    [SerializeField] private float offsetTargetPlayer = 1.5f;

    /// <summary>
    /// Each aim flag applies only to launches whose SpellPosition matches its own center, left or
    /// right string.
    /// </summary>
    [Tooltip("If not, the missile will move straight forward")] [SerializeField]
    private bool shouldTargetPlayerCenter = false;

    [SerializeField] private bool shouldTargetPlayerLeft = false;
    [SerializeField] private bool shouldTargetPlayerRight = false;

    /// <summary>
    /// These strings are compared exactly against the position part of an event's string parameter.
    /// Any other value falls back to the center bone and the default prefab array.
    /// </summary>
    [Header("This is the position precised in the spell event")] [SerializeField]
    private string center = "center";

    [SerializeField] private string left = "left";
    [SerializeField] private string right = "right";
    private string SpellPosition { get; set; }
    private Vector3 ProjectileAngle { get; set; }
    private CreatureAttackRange CreatureAttackRange { get; set; }
    private CreatureWeaponLaunchType CreatureWeaponLaunchType { get; set; }

    /// <summary>
    /// Waits for the end of the first frame before the lookups. Until then CreatureWeaponLaunchType
    /// is null, so SetProjectileWeaponEffect returns null.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        CreatureAttackRange = GetComponentInParent<CreatureAttackRange>();

        if (ignoreMissileAttack)
        {
            yield break;
        }

        // The exception is thrown inside the coroutine, which stops it before
        // CreatureWeaponLaunchType is fetched.
        if (CreatureAttackRange == null)
        {
            throw new MissingReferenceException("Component CreatureAttackRange in parent is not found!");
        }

        CreatureWeaponLaunchType = GetComponent<CreatureWeaponLaunchType>();

        yield return null;
    }

    public void AttackRangeEventAOEStart(AnimationEvent animationEvent)
    {
        // Only the start event stores the position. The stop event reuses it, so both find the
        // same bone.
        SpellPosition = animationEvent.stringParameter;
        StartCoroutine(SetAttackRangeEffect(true));
    }

    public void AttackRangeEventAOEStop(AnimationEvent animationEvent)
    {
        StartCoroutine(SetAttackRangeEffect(false));
    }

    /// <summary>
    /// Picks a prefab for the current position and looks for a child of that position's bone with
    /// the same name, including inactive ones. Starting turns its VFX on and plays its first
    /// AudioSource if there is one, and stopping turns the VFX off. If no prefab or no matching
    /// child is found, nothing happens.
    /// </summary>
    private IEnumerator SetAttackRangeEffect(bool isStartingEffect)
    {
        GameObject spellPrefab = SetProjectileWeaponEffect(SpellPosition);
        if (spellPrefab == null)
        {
            yield break;
        }

        string spellName = spellPrefab.name;

        var spellVFXTransform = ReturnMissileTransform().GetComponentsInChildren<Transform>(true).Where(x => x.name == spellName).FirstOrDefault();
        if (spellVFXTransform != null)
        {
            if (isStartingEffect)
            {
                Utils.SetVFXEffects(spellVFXTransform.gameObject, true, true);

                AudioSource audioSource = spellVFXTransform.GetComponentInChildren<AudioSource>();
                if (audioSource)
                {
                    audioSource.Play();
                }
            }
            else
            {
                Utils.SetVFXEffects(spellVFXTransform.gameObject, false, false);
            }
        }

        yield return null;
    }

    public void AttackRangeEvent(AnimationEvent animationEvent)
    {
        if (ignoreMissileAttack)
        {
            return;
        }

        // "right_X" sets the position to "right" and parses X into an angle. Parts after the
        // second are ignored. A string with no underscore becomes the whole position with a zero
        // angle.
        string[] stringValue = animationEvent.stringParameter.Split("_");
        if (stringValue.Length > 1)
        {
            //Set hand
            SpellPosition = stringValue[0];
            //Set Angle
            ProjectileAngle = Utils.StringToVector3(stringValue[1]);
        }
        else
        {
            ProjectileAngle = Vector3.zero;
            SpellPosition = animationEvent.stringParameter;
        }

        // The prefab is drawn even when the pool has no free projectile. In that case nothing is
        // launched.
        GameObject projectile = PoolManager.Instance.ReturnAvailableCreatureProjectiles();

        GameObject creaturePropectile = SetProjectileWeaponEffect(SpellPosition);

        Vector3 position;

        if (SpellPosition == left)
        {
            position = missileLeftTransform.position;
        }
        else if (SpellPosition == right)
        {
            position = missileRightTransform.position;
        }
        else
        {
            position = missileTransform.position;
        }

        // The offset follows the parent attack component's forward axis, not the bone's.
        if (addOffset)
        {
            position += CreatureAttackRange.transform.TransformDirection(Vector3.forward) * offsetSpawnMissile;
        }

        if (projectile != null)
        {
            projectile.transform.position = position;

            // The projectile starts with this object's rotation. LaunchMissile may re-aim it
            // later.
            projectile.transform.rotation = transform.rotation;

            LaunchMissile(projectile, creaturePropectile);
        }
    }

    private Transform ReturnMissileTransform()
    {
        if (SpellPosition == left)
        {
            return missileLeftTransform;
        }
        else if (SpellPosition == right)
        {
            return missileRightTransform;
        }

        return missileTransform;
    }

    /// <summary>
    /// Chooses one prefab uniformly from the array for that position, e.g. a length of 3 gives
    /// index 0, 1 or 2. It returns null while the launch type is not yet resolved.
    /// </summary>
    private GameObject SetProjectileWeaponEffect(string position)
    {
        if (CreatureWeaponLaunchType == null) return null;

        if (position == left)
        {
            return CreatureWeaponLaunchType.projectileLeftInstance[Random.Range(0, CreatureWeaponLaunchType.projectileLeftInstance.Length)];
        }
        else if (position == right)
        {
            return CreatureWeaponLaunchType.projectileRightInstance[Random.Range(0, CreatureWeaponLaunchType.projectileRightInstance.Length)];
        }
        else
        {
            return CreatureWeaponLaunchType.projectileInstance[Random.Range(0, CreatureWeaponLaunchType.projectileInstance.Length)];
        }
    }

    /// <summary>
    /// Finds the CreatureAbility on the nearest ancestor tagged Enemy and stops if it has no
    /// creature data or the creature is dead. Otherwise it builds the visual, wires its damage and
    /// movement, then activates and aims the projectile.
    /// </summary>
    private void LaunchMissile(GameObject projectile, GameObject creaturePropectile)
    {
        var creatureObj = Utils.FindParentWithTag(gameObject, TagsList.ReturnSelectedTag(TagsList.TagsLists.Enemy)).GetComponent<CreatureAbility>();

        if (creatureObj == null) return;

        Creatures myCreature = creatureObj.MyCreature;

        if (myCreature == null) return;

        if (creatureObj.CreatureHP != null)
        {
            if (creatureObj.CreatureHP.IsDead) return;
        }

        if (creaturePropectile != null)
        {
            // The visual is parented under the pooled projectile with worldPositionStays false, so
            // it takes on the projectile's local space.
            GameObject creatureProjectileVFX = Instantiate(creaturePropectile, projectile.transform, false);

            var destroyByTime = projectile.GetComponentInChildren<DestroyByTime>(true);
            if (destroyByTime != null)
            {
                // The same visual instance is handed to both DestroyByTime and DestroyByContact as
                // GameObjectToDestroyOnPooling.
                destroyByTime.GameObjectToDestroyOnPooling = creatureProjectileVFX;
            }

            var destroyByContact = projectile.GetComponentInChildren<DestroyByContact>(true);
            if (destroyByContact != null)
            {
                destroyByContact.GameObjectToDestroyOnPooling = creatureProjectileVFX;
            }

            // Activated before its owner and damage data are set, which happens later in this same
            // call.
            projectile.SetActive(true);

            ProjectileOwner projectileOwnerMono = creatureProjectileVFX.GetComponentInChildren<ProjectileOwner>();

            // The spell is looked up by the prefab's name, so asset names must match spell names.
            Spells spell = SpellsManager.Instance.ReturnSpellReference(creaturePropectile.name);

            var spellCastFrontCollision = creatureProjectileVFX.GetComponentInChildren<SpellCastFrontCollision>();
            if (spellCastFrontCollision != null)
            {
                // Marks the collision as not coming from the player.
                spellCastFrontCollision.isSpellFromPlayer = false;
            }

            ResourceManager.CombatAttributes combatAttributes = null;

            if (myCreature.isAttackSpell)
            {
                // Spell attacks scale the spell's power from the creature's level.
                PlayerFormulas.UpdateSpellPower(null, spell, spell.ReturnSpellPowerForCreatureDmgs(myCreature.level));
            }
            else
            {
                // Weapon attacks look up the item by prefab name and scale its damage range by the
                // creature's modifier, e.g. 10 to 20 with a modifier of 1.5 becomes 15 to 30.
                ResourcesItem item = ResourceManager.Instance.ReturnItemInstance(creaturePropectile.name);

                ResourceManager.Instance.ReturnThrowWeaponWithRequirement(item, out combatAttributes);

                combatAttributes.minAtkDmg *= myCreature.ReturnDmgModifier();
                combatAttributes.maxAtkDmg *= myCreature.ReturnDmgModifier();
            }

            if (myCreature != null)
            {
                if (overrideProjectileLifetime)
                {
                    var destroyByTimeProjectile = projectile.GetComponentInChildren<DestroyByTime>();
                    if (destroyByTimeProjectile)
                    {
                        destroyByTimeProjectile.lifetime = projectileLifeTime;
                    }
                }

                var moverLaunch = projectile.GetComponentInChildren<Mover>(true);
                if (moverLaunch)
                {
                    moverLaunch.speed = myCreature.projectileSpeed;
                }

                if (projectileOwnerMono != null)
                {
                    projectileOwnerMono.Creature = myCreature;

                    if (myCreature.isAttackSpell)
                    {
                        // Spell projectiles carry the spell, turn off the visual's own
                        // MoveProjectile and flag their sound as a spell. Weapon projectiles carry
                        // the scaled combat attributes instead.
                        projectileOwnerMono.MySpell = spell;
                        projectileOwnerMono.IsMagicalProjectile = true;

                        var moveProjectile = creatureProjectileVFX.GetComponentInChildren<MoveProjectile>(true);
                        if (moveProjectile)
                        {
                            moveProjectile.enabled = false;
                        }

                        var projectileSound = projectile.GetComponentInChildren<ProjectileSound>(true);
                        if (projectileSound)
                        {
                            projectileSound.IsSpell = true;
                        }
                    }
                    else
                    {
                        projectileOwnerMono.Attributes = combatAttributes;
                    }
                }
            }
        }

        // handling rotation
        if (shouldTargetPlayerCenter && SpellPosition == center || (shouldTargetPlayerLeft && SpellPosition == left) || (shouldTargetPlayerRight && SpellPosition == right))
        {
            // The aim ray checks every layer, unlike the masked ray in CreatureRangeAttacked. If
            // it hits the player, the projectile turns toward the player's raised position. If it
            // hits anything else, the copied rotation is kept. If it hits nothing, the projectile
            // aims at a raised point at full range straight ahead.
            if (Physics.Raycast(transform.position + Vector3.up * offsetTargetPlayer, transform.forward, out RaycastHit hit,
                    CreatureAttackRange.MaxDistanceForRaycast))
            {
                if (hit.collider.CompareTag(TagsList.ReturnPlayerTag()))
                {
                    projectile.transform.LookAt(PlayerMovement.Instance.playerTr.position + Vector3.up * offsetTargetPlayer);
                }
            }
            else
            {
                projectile.transform.LookAt(transform.position + transform.forward * CreatureAttackRange.MaxDistanceForRaycast +
                                            Vector3.up * offsetTargetPlayer);
            }

            // The angle parsed from the event is added only on this aimed path. Straight launches
            // ignore it.
            projectile.transform.eulerAngles += ProjectileAngle;
        }
    }
}
