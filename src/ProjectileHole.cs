/*
 * Loads one trap payload (a spell, a projectile, or a throwing weapon) and fires it from one or
 * more spawn points. After Awake, ProjectileSetup waits for the resource dictionary, then
 * SetProjectile resolves the data and prefab. It then collects spawn points and, if autoStart is
 * set, begins firing. Subclasses override EnableBehaviour and call FireProjectile on their own
 * timing. FireProjectile moves IndexHole through the holes, InstantiateProjectile places the
 * object, and SetMissileAttributes gives it trap ownership and damage values.
 */
using System.Collections;
using MyBox;
using ProtoBuf;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// This class is used to spawn all the projectiles. It will be used by multiple children classes.
/// </summary>
[ProtoContract]
[System.Serializable]
public class ProjectileHole : Gameplay
{
    /// <summary>
    /// Chooses the firing pattern that subclass EnableBehaviour overrides switch on. The
    /// single-hole trap handles the first three values and the multi-hole trap handles the last
    /// two. Any other pairing falls to a default case that fires nothing.
    /// </summary>
    public enum Repeater
    {
        SingleShot,
        SingleProjectileLoop,
        SerieProjectileLoop,
        //Specific to MultiHoles
        MultiHoleSingleShot,
        MultiHoleSerieLoop
    }
    
    #region TRAPS VARIABLES
    
    [Header("Trap Behavior")]
    [Tooltip("Projectile used when activated")]
    [SerializeField]
    private ResourcesEnum.ProjectileType projectile;

    /// <summary>
    /// When true, SetProjectile skips the pure spell branch and loads the projectile resource, then
    /// also loads the spell so the physical projectile carries its effect.
    /// </summary>
    [Tooltip("If the projectile has an effect, we can use the spell properties for the effect")]
    [SerializeField]
    private bool isPhysicalProjectileWithEffect;

    [Space(6)]
    [Tooltip("Throwable used when activated")]
    [SerializeField]
    private ProjectileHoleAttributes.ThrowWeapon throwableWeapon;

    [Tooltip("If the throwable should rotate or go straight!")]
    [SerializeField]
    private bool shouldRotate;
    
    /// <summary>
    /// Filled by SetProjectile in both the projectile branch and the throwable branch, so thrown
    /// weapons also fire through this prefab.
    /// </summary>
    [SerializeField]
    private GameObject MyProjectilePrefab;
    private GameObject MyThrowPrefab { get; set; }
    private ResourcesItem MyThrowResource { get; set; }
    private ResourcesItem MyProjectileResource { get; set; }
    
    /// <summary>
    /// Converted into a damage multiplier by ProjectileHoleAttributes.ReturnCurrentStrength. Normal
    /// gives 1, Large 1.5, and Giant 3.
    /// </summary>
    [Tooltip("Set the strength of the hole to modify the projectile strength dmgs")]
    [Space(6)]
    [SerializeField]
    private ProjectileHoleAttributes.HoleStrength HoleStrengthEnum = ProjectileHoleAttributes.HoleStrength.Normal;
    
    [Header("Spell Dmgs")]
    [Tooltip("The spell that is casted from the hole.")]
    [SerializeField]
    private ResourcesEnum.SpellName spellName;
    
    [Tooltip("This is the Type of spell, and is used to set the correct color on the VFXs")]
    public ResourcesEnum.SpellType spellType;
    
    /// <summary>
    /// Passed through the spell's ReturnSpellPowerForCreatureDmgs before
    /// PlayerFormulas.UpdateSpellPower applies it.
    /// </summary>
    [Tooltip("The power of the spell used in the trap to damage the player")]
    [Range(0, 9)]
    [SerializeField]
    private int spellPower;
    private Spells MySpell { get; set; }
    private GameObject MySpellPrefab { get; set; }
    
    /// <summary>
    /// Each shot spawns this far along the hole's local forward axis. The default of 0.5 puts it
    /// half a unit in front of the spawn point.
    /// </summary>
    [Tooltip("The distance between the trap and the projectile's spawn")]
    public float offsetWall = 0.5f;
    
    [Tooltip("Should the trap starts by default")]
    [Space(6)]
    public bool autoStart;
    
    [Header("Trap Properties")]
    [Tooltip("Initial Delay before activation. Will always be played before activation (or re-activation)")]
    public float initialDelay;
    
    public Repeater repeater;
    
    [ConditionalField("repeater", false, Repeater.SingleProjectileLoop, Repeater.SerieProjectileLoop, Repeater.MultiHoleSerieLoop)] [Tooltip("When all the projectiles are fired, we wait for [x] seconds and restart the loop")]
    public float delayBeforeNextLoop = 2f;
    
    [ConditionalField("repeater", false, Repeater.SerieProjectileLoop)] [Tooltip("Number of projectiles shot before the serie ends")]
    public int nbOfProjectilesInSerie = 5;

    [Tooltip("This is the delay between each projectile of the serie")]
    [ConditionalField("repeater", false, Repeater.SerieProjectileLoop, Repeater.MultiHoleSingleShot, Repeater.MultiHoleSerieLoop)]
    public float delayBetweenProjectileInSerie = 1f;
    
    
    /// <summary>
    /// The array is replaced by tagged children when it is empty at setup. ProjectileSetup throws
    /// if none are found.
    /// </summary>
    [Tooltip("If empty, will search for all children containing the tag \"ProjectileHole\". ")]
    [SerializeField]
    Transform[] spawnPositions;
    
    /// <summary>
    /// Set from the spawn point count during setup. IndexHole is the next hole to fire from and
    /// wraps back to 0 once it reaches the array length.
    /// </summary>
    public bool IsSingleHole { get; set; }
    public int IndexHole { get; set; }
    public int NbOfHoles { get; set; }
    #endregion


    public override void GameplayAfterAwake()
    {
        base.GameplayAfterAwake();
        // Setup runs as a coroutine because it has to wait for ResourceManager and SpellsManager
        // to be ready.
        StartCoroutine(ProjectileSetup());
    }

    private IEnumerator ProjectileSetup()
    {
        // On attend que le manager ait un liste d'item Now!
        while (!ResourceManager.Instance.IsDictOfResourcesBuilt)
            yield return null;

        // This finishes loading the spell or prefab before any spawn search or auto-start, so the
        // first shot already has a prefab.
        yield return StartCoroutine(SetProjectile());
        
        //On recherche les enfants du Gameplay si aucun point de spawn n'a été designé
        if (spawnPositions.Length < 1)
            spawnPositions = Utils.FindComponentsInChildrenWithTag<Transform>(gameObject, TagsList.ReturnSelectedTag(TagsList.TagsLists.ProjectileHole), true);

        //On s'assure qu'il y ait un point de spawn
        if (spawnPositions.Length < 1)
        {
            Debug.LogError("Tag is missing for the projectile hole",gameObject);
            // The exception ends the coroutine, so a trap with no spawn point never reaches
            // auto-start.
            throw new System.ArgumentNullException();
        }
        
        if (spawnPositions.Length > 1)
            IsSingleHole = false;
        else
            IsSingleHole = true;
        
        NbOfHoles = spawnPositions.Length;
        
        //On démarre le projectile
        if (autoStart)
        {
            // The flag is raised before EnableBehaviour starts because subclass loops run only
            // while IsGamePlayActive is true.
            IsGamePlayActive = true;
            StartCoroutine(EnableBehaviour());
        }
    }

    //On donne le projectile qui sera 
    private IEnumerator SetProjectile()
    {
        while (SpellsManager.Instance == null)
            yield return null;

        // Order of precedence: a pure spell (name set and not physical-with-effect), then a
        // projectile type, then a throwing weapon. When all three are None, no prefab is set and
        // FireProjectile spawns nothing.
        if (!isPhysicalProjectileWithEffect && spellName != ResourcesEnum.SpellName.None)
        {
            MySpell = SpellsManager.Instance.ReturnSerializedSpell(spellName.ToString());
            PlayerFormulas.UpdateSpellPower(null,MySpell,MySpell.ReturnSpellPowerForCreatureDmgs(spellPower));
            MySpellPrefab = AssetsManager.Instance.ReturnSelectedGameObject(MySpell.spellName, AssetsManager.Instance.mySpellsAssets);
        }
        else  if(projectile != ResourcesEnum.ProjectileType.None)
        {
            MyProjectileResource = (Projectile)ResourceManager.Instance.ReturnResourcesItemNewSerialized(projectile.ToString());
            // The projectile prefab is looked up by the resource's itemName in the mesh assets
            // under "CreatureProjectiles".
            MyProjectilePrefab = AssetsManager.Instance.ReturnSelectedGameObject(MyProjectileResource.itemName, "CreatureProjectiles", AssetsManager.Instance.myMeshItemsAssets);
            
            // Physical projectiles with an effect also need MySpell, which SetMissileAttributes
            // later copies onto the projectile's owner.
            if(isPhysicalProjectileWithEffect)
                UpdateMagicArrowBolts();

        }
        else if (throwableWeapon != ProjectileHoleAttributes.ThrowWeapon.None)
        {
            MyThrowResource = (ThrowingWeapon)ResourceManager.Instance.ReturnResourcesItemNewSerialized(throwableWeapon.ToString());
            MyProjectilePrefab = AssetsManager.Instance.ReturnSelectedGameObject(MyThrowResource.itemName, "CreatureProjectiles", AssetsManager.Instance.myMeshItemsAssets);
        }
        
    }

    /// <summary>
    /// Loads the serialized spell and scales its power the same way as the pure spell branch, but
    /// it does not load a spell prefab, so the physical projectile is still what gets fired.
    /// </summary>
    private void UpdateMagicArrowBolts()
    {
        MySpell = SpellsManager.Instance.ReturnSerializedSpell(spellName.ToString());
        PlayerFormulas.UpdateSpellPower(null,MySpell,MySpell.ReturnSpellPowerForCreatureDmgs(spellPower));
    }

    /// <summary>
    /// The base behaviour only waits initialDelay. Overrides yield on it first and then start their
    /// firing pattern.
    /// </summary>
    public virtual IEnumerator EnableBehaviour()
    {
        yield return new WaitForSeconds(initialDelay);
    }
    
    //Fire the projectile and get the next spawnPoint
    public void FireProjectile()
    {
        if (spawnPositions.Length < 1)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.MedWarning, "No spawnPositions assigned, value is 0. Skipping. " + gameObject.name);
            return;
        }

        // The index wraps before use: with 3 holes it fires from 0, 1, 2, reaches 3 and resets to
        // 0.
        if (IndexHole >= spawnPositions.Length)
            IndexHole = 0;

        // A single hole always fires from index 0, whatever value the counter has reached.
        if (IsSingleHole)
            IndexHole = 0;

        // The first non-null prefab wins. Only spell prefabs are instantiated directly; the others
        // go through the pool.
        if (MySpellPrefab != null)
        {
            SetMissileAttributes(InstantiateProjectile(MySpellPrefab,true));
        }
        else if (MyThrowPrefab != null)
        {
            SetMissileAttributes(InstantiateProjectile(MyThrowPrefab, false));
        }
        else if (MyProjectilePrefab != null)
        {
            SetMissileAttributes(InstantiateProjectile(MyProjectilePrefab, false));
        }
        
        // The counter advances after every call, so the next call uses the next hole.
        IndexHole++;
    }
    
    //Put the projectile in the pool and send it. Also, it handles the destroy time to destroy the projectile after a certain amount of time
    GameObject InstantiateProjectile(GameObject prefab, bool isSpell)
    {
        //Spells are instantiated directly, outside of the pool
        if (isSpell)
        {
            // Spells get their own instance, placed offsetWall units forward of the hole with the
            // hole's rotation.
            return Instantiate(prefab, spawnPositions[IndexHole].position + spawnPositions[IndexHole].TransformDirection(Vector3.forward) * offsetWall, spawnPositions[IndexHole].rotation);
        }

        // The pooled object acts as a container: it is positioned first, and the missile is then
        // created as its child.
        GameObject spawn = PoolManager.Instance.ReturnAvailableCreatureProjectiles();
        spawn.transform.position = spawnPositions[IndexHole].position + spawnPositions[IndexHole].TransformDirection(Vector3.forward) * offsetWall;
        spawn.transform.rotation = spawnPositions[IndexHole].rotation;
        
        GameObject missile = Instantiate(prefab, spawn.transform);
        spawn.name = transform.GetSiblingIndex().ToString();
        // Pointing the container's destroy components at the missile means that when the container
        // is returned to the pool, only the missile is destroyed.
        var destroyTimeComponent = spawn.GetComponentInChildren<DestroyByTime>(true);
        if (destroyTimeComponent != null)
            destroyTimeComponent.GameObjectToDestroyOnPooling = missile;
        
        var destroyContactComponent = spawn.GetComponentInChildren<DestroyByContact>(true);
        if (destroyContactComponent != null)
            destroyContactComponent.GameObjectToDestroyOnPooling = missile;
        
        // The container is activated only after it is positioned and wired, so it appears at the
        // hole.
        spawn.SetActive(true);

        return missile;
    }
    
    //We set the dmg variable for the projectile
    void SetMissileAttributes(GameObject trapPropectile)
    {
        if(trapPropectile == null)
            return;
        
        // Thrown weapons with shouldRotate are tilted -90 degrees on Z and spun at 90 on Y by
        // ProjectileRotate.
        if(MyThrowResource != null && shouldRotate)
        {
            //We angle the projectile
            trapPropectile.transform.localRotation = Quaternion.Euler(0, 0, -90f);
            var projectileRotate = trapPropectile.GetComponentInChildren<ProjectileRotate>(true);
            if (projectileRotate != null)
            {
                projectileRotate.rotationSpeedY = 90f;
                projectileRotate.enabled = true;
            }
        }
        
        // Damage and trap data go through ProjectileOwner. Without it, the projectile keeps flying
        // but carries no trap attributes.
        var trapOwner = trapPropectile.GetComponentInChildren<ProjectileOwner>();

        //For no missing components
        if (trapOwner == null)
        {
            Utils.DebugCustomDisplay(true,null,Utils.DebugCode.Spells,"ABORTING - The spell doesn't have the ProjectileOwner component. Are you using an defensive spell?");
            return;
        }
        
        // For a pure spell this stays null, so Attributes is set to null and the damage comes from
        // the spell on the owner instead.
        ResourceManager.CombatAttributes dmgValues = null;
        //We get the projectile values and set them to the trapProjectile
        if (MyThrowResource != null)
        {
            ResourceManager.Instance.ReturnThrowWeaponWithRequirement(MyThrowResource, out dmgValues);
        }
        else  if (MyProjectileResource != null)
        {
            ResourceManager.Instance.ReturnProjectileWithRequirement(MyProjectileResource, out dmgValues);
        }

        //This is being used for all projectiles
        if (MyThrowResource != null || MyProjectileResource != null)
        {
            // The multiplier scales both ends of the range. For example, Large turns 4 to 6 into 6
            // to 9.
            dmgValues.minAtkDmg*= ProjectileHoleAttributes.ReturnCurrentStrength(HoleStrengthEnum);
            dmgValues.maxAtkDmg*= ProjectileHoleAttributes.ReturnCurrentStrength(HoleStrengthEnum);
        }

        //We are setting the Trap as True
        trapOwner.IsTrap = true;
        
        //If we have a spell, we set that the spell is being casted from the trap 
        if (MySpell != null)
        {
            trapOwner.MySpell = MySpell;
            trapOwner.IsMagicalProjectile = true;

            var castEffect = trapPropectile.GetComponentInChildren<SpellEffect>();
            if (castEffect != null)
                castEffect.IsCastByCreatureOrTrap=true;
            
            // A physical projectile with an effect takes the spell's name and lets ArrowBehavior
            // read the owner. A pure spell is instead marked as not coming from the player and is
            // allowed to collide with the Player tag.
            if (isPhysicalProjectileWithEffect)
            {
                trapPropectile.name = MySpell.spellName;
                var arrowBehavior = trapPropectile.GetComponentInChildren<ArrowBehavior>();
                if (arrowBehavior)
                    arrowBehavior.UpdateArrowBehavior(trapOwner);
            }
            else
            {
                var effect = trapPropectile.GetComponentInChildren<SpellCastFrontCollision>();
                if(effect != null)
                    effect.isSpellFromPlayer = false;
                
                var destroyContactExtraTags = trapPropectile.GetComponentInChildren<SpellDestroy>();
                if (destroyContactExtraTags != null)
                    destroyContactExtraTags.UpdateColliderExtraTag(true, TagsList.TagsLists.Player);
            }
        }
        
        //And we attribute the damage values
        trapOwner.Attributes = dmgValues;
    }

}
