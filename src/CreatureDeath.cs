/*
 * Runs a creature's death. In a nightmare with an explosion prefab set, it spawns the explosion
 * and destroys the object at the end of the frame. Otherwise it casts a ray down from the pelvis
 * or root to decide whether the body drops into an open trap, onto a floor below, or into the
 * void. It then plays the death animation, dithering, loot, fade-out and kamikaze death, in that
 * order. Several fields, including the fall speed and the ray length, are changed in place while a
 * death runs.
 */
using System.Collections;
using UnityEngine;
public class CreatureDeath : CreatureBase
{
    [Tooltip ("Offset for the explosion effect when the creature dies")]
    [SerializeField] private Vector3 deathExplosionOffset = new Vector3(0, 0, 0);
    [Tooltip("Use the explosion effect when the creature dies")]
    [SerializeField] private GameObject deathExplosion;
    [SerializeField] private float offsetRaycastDown = 1.5f;
    [SerializeField] private float distanceRaycastDown = 3f;
    [Tooltip ("Default Fall Speed")]
    [SerializeField] private float fallSpeed = 0.3f;
    [Tooltip("Fall Speed above traps or lower floors")]
    [SerializeField] private float fallSpeedAirModifier = 4f;
    [Tooltip ("This is the offset when falling for the creature when dying above the void")]
    [SerializeField] private float fallDistanceInVoid = 6f;
    [Tooltip("This is the added multipler speed when falling for the creature when dying above the void")]
    [SerializeField] private float fallSpeedInVoid = 5f;
    [SerializeField] private float delayBeforeFade = 1f;
    /// <summary>
    /// The default mask is layer 8 only, and only colliders on layers in this mask are hit by the
    /// downward ray.
    /// </summary>
    [SerializeField] private LayerMask deathLayerMask = 1 << 8;
    [Tooltip("Enable the dithering effect on the creature when it dies")]
    [SerializeField] private bool enableDitheringMaterialOnDeath = false;
    [Tooltip("Enable the fade out color effect on the creature when it dies")]
    [ConditionalHide(nameof(enableDitheringMaterialOnDeath), true)]
    [SerializeField] private bool shouldFadeOutColorOnDeath;
    [Tooltip("Disable the shadow on the creature when it dies to avoid artifacts")]
    [SerializeField] private bool shouldDisableShadowOnDeath = false;
    [Tooltip("Bone that is used to set the position of the death animation for specific scenarios")]
    [SerializeField] Transform pelvisBone;
    [Header("Boss Fight Section")]
    [SerializeField] bool disableBossFightCutscene;
    public Creatures MyCreature { get; set; }
    public void OnDeath()
    {
        // This is important that OnDeath is called before the creature gets destroyedImmediate to safely set the currentnumber to the level generator
        if (MyCreature.isCreatureInNightmare)
        {
            // The nightmare spawn counter is lowered on both paths below, before any wait, so the
            // count is already updated when the object is later destroyed.
            NightmareManager.Instance.CurrentCreaturesSpawnedByGenerator -= 1;
        }
        // Nightmare creatures with an explosion prefab skip the whole fall, animation, loot and
        // fade sequence of StartDeath.
        if (MyCreature.isCreatureInNightmare && deathExplosion != null)
        {
            StartCoroutine(DestroyCreature());
            return;
        }
        StartCoroutine(StartDeath());
    }
    private IEnumerator DestroyCreature()
    {
        // The explosion is placed at the pelvis when one is assigned, otherwise at the root, plus
        // deathExplosionOffset.
        Vector3 startPosition = transform.position;
        if (pelvisBone != null)
        {
            startPosition = pelvisBone.position;
        }
        Instantiate(deathExplosion, startPosition + deathExplosionOffset, Quaternion.identity);
        // Destruction waits until the end of the current frame rather than happening inside
        // OnDeath.
        yield return new WaitForEndOfFrame();
        DestroyImmediate(gameObject);
    }
    private IEnumerator StartDeath()
    {
        // Get the ray cast from the position of the mesh
        Vector3 startPosition;
        if (pelvisBone != null)
        {
            startPosition = pelvisBone.position;
        }
        else
        {
            startPosition = transform.position;
        }
        // offset stays zero unless the behavior tree overrides the root position; it is then
        // subtracted from every fall target's height.
        Vector3 offset = Vector3.zero;
        if (BehaviorTree.overrideRootPosition)
        {
            // The ray is lengthened by the override's height so it can still reach the floor below
            // the shifted root.
            distanceRaycastDown += BehaviorTree.overrideRootTransform.y;
            offset = BehaviorTree.overrideRootTransform;
        }
        // The ray starts offsetRaycastDown above the start point and runs distanceRaycastDown
        // down, so with the defaults of 1.5 and 3 it covers from 1.5 above to 1.5 below the
        // pelvis; every hit is kept, not just the nearest.
        RaycastHit[] rays = Physics.RaycastAll(startPosition + (Vector3.up * offsetRaycastDown), -Vector3.up, distanceRaycastDown, deathLayerMask);
        Vector3 endPosition;
        bool hasAlreadySetDestinationBecauseTrapOpened = false;
        // Where am i falling on ?
        foreach (RaycastHit ray in rays)
        {
            // An open trap wins over any other hit: the first trap-tagged collider whose child
            // Hole reports open sets the fall target and stops the search.
            if (ray.collider.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Trap)))
            {
                Hole trapHole = ray.transform.GetComponentInChildren<Hole>(true);
                if (trapHole && trapHole.TrapHoleSingle.IsTrapOpened)
                {
                    // The target height is the start height plus the hole's vertical offset minus
                    // the root override height; x and z stay put so the body drops straight down.
                    endPosition = new Vector3(startPosition.x, startPosition.y + trapHole.offsetVertical - offset.y, startPosition.z);
                    StartCoroutine(CreatureIsFalling(endPosition));
                    hasAlreadySetDestinationBecauseTrapOpened = true;
                    // IF it's a trap opened, we don't want to fall above
                    break;
                }
            }
        }
        // We don't want assets with root motion to get too weird in the air
        if (!hasAlreadySetDestinationBecauseTrapOpened)
        {
            foreach (RaycastHit ray in rays)
            {
                // Only spider-type creatures (matched by substring of the type name) or ones with
                // an overridden root fall onto a non-trap hit; others stay where they died when
                // ground is found.
                if ((EnumToString.ReturnCreatureStringFromEnum(CreatureAbility.MyCreatureType).Contains(EnumToString.ReturnCreatureStringFromEnum(Creatures.CreatureType.Spider)) || BehaviorTree.overrideRootPosition == true))
                {
                    // The first hit's collider height becomes the floor height, and the fall speed
                    // is multiplied by fallSpeedAirModifier, e.g. 0.3 × 4 = 1.2, about 0.83 s of
                    // fall.
                    endPosition = new Vector3(startPosition.x, ray.collider.transform.position.y - offset.y, startPosition.z);
                    // The root is moved to the pelvis point first so the lerp in CreatureIsFalling
                    // starts from where the mesh is.
                    transform.position = startPosition;
                    fallSpeed *= fallSpeedAirModifier;
                    StartCoroutine(CreatureIsFalling(endPosition));
                    hasAlreadySetDestinationBecauseTrapOpened = true;
                    break;
                }
            }
        }
        // What if there's no tile below me ? I'm falling into the void
        if (!hasAlreadySetDestinationBecauseTrapOpened && rays.Length < 1 && !CreatureAbility.MyCreature.isKamikaze)
        {
            endPosition = new Vector3(startPosition.x, startPosition.y - fallDistanceInVoid, startPosition.z);
            transform.position = startPosition;
            fallSpeed *= fallSpeedInVoid;
            // Falls run as separate coroutines, so they play alongside the death animation rather
            // than before it.
            StartCoroutine(CreatureIsFalling(endPosition));
        }
        if (!CreatureAbility.MyCreature.isNotAnimated && !CreatureAbility.MyCreature.isKamikaze)
        {
            // StartDeath pauses here until the death animation coroutine finishes; creatures
            // flagged as not animated or kamikaze skip both the animation and the dithering.
            yield return StartCoroutine(AnimController.PlayDeathAnimation(CreatureAnimController.AnimationType.Death));
            // Play the death Dither effect on the creature also!
            SetDitheringEffect();
        }
        // If this is a scripted fight and the death is scripted, we have no drops!
        if (CreatureAbility.MyCreatureSO.IsCreatureBossFight() && !disableBossFightCutscene)
        {
            // The end-game trigger fires only when the end-game singleton exists and the
            // boss-fight area is recorded as visited; either way the boss path ends here, with no
            // loot, fade or kamikaze death.
            if (CreatureEndGame.Instance != null && AreaManager.Instance.ReturnIfAreaAlreadyVisited(AreaLocation.AreaLocationName.DungeonRiftBossFight))
            {
                CreatureEndGame.Instance.CreatureIsKilled();
            }
            yield break;
        }
        else
        {
            // rays.Length counts all hits, trap ones included, so a creature that fell into an
            // open trap still drops loot; only a death with no hit gives none.
            if (rays.Length > 0)
            {
                // We spawn loot on the creature ONLY IF he fell on a tile
                SpawnLoot();
            }
        }
        if (!CreatureAbility.MyCreature.isNotAnimated && !CreatureAbility.MyCreature.isKamikaze)
        {
            // The fade waits delayBeforeFade seconds after the animation, and the Fade component
            // is handed this object so it destroys it when the fade-out ends.
            yield return new WaitForSeconds(delayBeforeFade);
            Fade fade = gameObject.GetComponentInChildren<Fade>();
            if (fade)
            {
                fade.DestroyOnEndFadeOut = gameObject;
                fade.FadeOut();
                // Sets the color fadeout
                fade.shouldFadeOutColor = shouldFadeOutColorOnDeath;
                fade.shouldDisableShadowOnFadeOut = shouldDisableShadowOnDeath;
            }
            else
            {
                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error,
                 "No Fade script found on the creature! " + gameObject.name,
                    Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            }
        }
        // Every non-boss death reaches this step, animated or not, so kamikaze creatures run their
        // own death here right after loot.
        CreatureKamikaze kamikazeType = GetComponent<CreatureKamikaze>();
        if (kamikazeType)
        {
            kamikazeType.KamikazeDeath();
        }
    }
    /// <summary>
    /// Turns on the child ghost transparency component only when enableDitheringMaterialOnDeath is
    /// set; inactive children are searched too.
    /// </summary>
    private void SetDitheringEffect()
    {
        if (enableDitheringMaterialOnDeath)
        {
            MaterialTransparencyGhost materialDithering = gameObject.GetComponentInChildren<MaterialTransparencyGhost>(true);
            if (materialDithering)
            {
                materialDithering.enabled = true;
            }
        }
    }
    /// <summary>
    /// Moves the root from its current position toward endPosition. t grows by deltaTime ×
    /// fallSpeed, so the fall lasts 1 / fallSpeed seconds (0.3 gives about 3.3 s), and Lerp clamps
    /// t so the last frame lands exactly on the target.
    /// </summary>
    private IEnumerator CreatureIsFalling(Vector3 endPosition)
    {
        Vector3 startPosition = transform.position;
        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime * fallSpeed;
            transform.position = Vector3.Lerp(startPosition, endPosition, t);
            yield return null;
        }
        yield return null;
    }
    /// <summary>
    /// Loot is spawned through CreatureLoot at the root joint; a missing component only logs an
    /// error.
    /// </summary>
    private void SpawnLoot()
    {
        CreatureLoot creatureLoot = GetComponent<CreatureLoot>();
        if (creatureLoot == null)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error,
            "No Loot script found!",
               Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }
        creatureLoot.SpawnLootOnDeath(CreatureAbility.MyCreature, RootJointTr);
    }
}
