/*
 * Spawns creature prefabs over time and keeps track of them by id so they can be picked up again
 * after a reload. Positions come from fixed spawn points or from grid tiles in front of the
 * player. GameplayAfterStart picks the creature array and rebuilds SpawnedCreatures from the scene
 * creatures whose ids are saved for this generator. It also gathers the pause and forbidden
 * colliders, then starts StartSpawn either at once or through the reload delay. StartSpawn runs
 * the spawn loop: it waits out pauses, chooses a creature and a position, creates the creature,
 * records its id and holds back while the creature limits are reached. UpdateSpawnedCreaturesCount
 * drops destroyed creatures from both the list and the saved ids.
 */
using PixelCrushers;
using System.Linq;
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable, ProtoBuf.ProtoContract]
public class CreatureGenerator : Gameplay
{
    /// <summary>
    /// Checked by StartSpawn before the loop and after each pass; once true, the coroutine ends
    /// without spawning again.
    /// </summary>
    public bool IsGeneratorDestroyed { get; set; }
    /// <summary>
    /// Set from generatorHP in GameplayAfterStart only while it is still 0, so a nonzero value set
    /// before start is kept.
    /// </summary>
    public int GeneratorHPStatus { get; set; }

    [Space(8), Tooltip("If the player is inside the volume, the creatures are not spawned by the generator. They are added to the spawnPauseAreaVolumes Boundaries")]
    [SerializeField] private TagsList.TagsLists generatorPauseCreatureSpawn = TagsList.TagsLists.GeneratorPauseCreatureSpawn;

    [Space(12), Tooltip("If the player is inside the volume, the creatures are not spawned by the generator")]
    [SerializeField] private GameObject pauseSpawnAreaVolumes;

    [Tooltip("Forbidden Spawn Area for the creatures")]
    [SerializeField] private GameObject forbiddenCreatureAreaVolumes;

    [Tooltip("if TRUE, the generator will only spawn the creatures if the player is in the same Scene Container as the Generator.")]
    [SerializeField] private bool matchPlayerSceneContainerWithGenerator;

    [Tooltip("Can be overwritten by the Nightmare generator")]
    [ConditionalHide("isSpawnInfinite", true)]
    public int maxNbOfTotalCreaturesInLevel = 20;

    /// <summary>
    /// Replaces nbOfCreatureToSpawn in StartSpawn when isSpawnInfinite is set, which limits an
    /// infinite generator to this many spawns per run.
    /// </summary>
    private readonly int maxNbOfCreatures = 999;

    [Space(8), SerializeField]
    private LayerMask creatureGeneratorSpawningLayerMask;

    [Tooltip("When true, this is the pressure plate / button / lever that will switch On / Off the generator"), Header("CAREFUL! Should only be used with the Nightmare mode, as there is no control over the nb of creatures in the regular gameplay.")]
    [HelpBox("When set to unlimited, we still have a maximum nb of creature spawned in one session which is maxNbOfCreatures = 999", HelpBoxMessageType.Info), Space(8)]
    public bool isSpawnInfinite;

    [Tooltip("Auto start the Generator - used for Nightmare Mode")]
    public bool autoStartGenerator;

    [Tooltip("if TRUE, the creature will try to spawn in the player's area (the closest as possible - based on the criterias). Use to spawn creatures in the Cemetery for example.\n Creatures are using custom animation to spawn in the environment directly.")]

    public bool isSpawnCloseToPlayer;
    [ConditionalHide("isSpawnCloseToPlayer", true)]
    public int minSpawnTileDistanceFromPlayer = 2;
    [ConditionalHide("isSpawnCloseToPlayer", true)]
    public int maxSpawnTileDistanceFromPlayer = 6;

    [Space(12), Tooltip("Force at least 1 creature of each in the array to spawn - if nb of spawn is <, then we match the spawn cnt to reflect all array's element"), SerializeField]
    private bool forceEachCreatureToSpawn;
    /// <summary>
    /// Maps each distinct prefab to whether it still owes its forced spawn; TryAdd merges duplicate
    /// array entries into one key.
    /// </summary>
    private Dictionary<GameObject, bool> dictOfForcedSpawned = new Dictionary<GameObject, bool>();

    [Tooltip("Add the creature you want to spawn in the list of creature below.")]
    public GameObject[] creatureToSpawn;
    /// <summary>
    /// Used only when spawnPoints is empty.
    /// </summary>
    public Transform spawnPoint;
    /// <summary>
    /// When this list has entries, ReturnSelectedSpawnPoint passes it and the player's transform to
    /// ReturnClosestTransform on each spawn.
    /// </summary>
    public List<Transform> spawnPoints = new List<Transform>();

    /// <summary>
    /// Number of spawns left in this run; it goes down by one after each Instantiate, and the loop
    /// ends at 0.
    /// </summary>
    public int nbOfCreatureToSpawn = 5;


    [Tooltip("Generator spawn delay when reloading the game, in case some creatures are still living in the level (as on respawn, it spawns right away [x] amount of creatures.")]
    [SerializeField] private float spawnDelayOnReload = 30f;
    [Tooltip("Generator will wait till the initial delay is over")]
    [SerializeField]
    float initialSpawnDelay;

    [Tooltip("Generator will wait till the initial delay is over. Will use these values if == 2 and / or if initialSpawnDelay is != -1")]
    [SerializeField]
    private float[] initialSpawnRandomDelay;

    /// <summary>
    /// Seconds waited at the end of each loop pass, including passes that skipped spawning because
    /// of the scene container check.
    /// </summary>
    public float delayBetweenSpawn = 5f;

    /// <summary>
    /// Starting value for GeneratorHPStatus; GeneratorHPProgression marks the generator destroyed
    /// when this value is 0 or less.
    /// </summary>
    public int generatorHP = 200;

    [Tooltip("Check every [x] frames to see if the max creatures count is lower than the max or yield wait")]
    public float frameCheckDelay = .5f;
    [Serializable]
    public class SpawnedCreatureProperties
    {
        public GameObject spawnedCreature;
        public string iD;
    }

    [SerializeField]
    public List<SpawnedCreatureProperties> SpawnedCreatures = new List<SpawnedCreatureProperties>();

    [Tooltip("All the bounds that are forbidden for the creatures to spawn when the player is inside one of them.")]
    private List<Collider> forbiddenCollidersList = new List<Collider>();
    /// <summary>
    /// SpawnPosition rejects any candidate position inside one of these bounds.
    /// </summary>
    private List<Collider> forbiddenSpawnArea = new List<Collider>();

    [SerializeField]
    [Tooltip("Rules to spawn the creatures in the nightmare levels")]
    CreatureGeneratorSpawnerRules creatureGeneratorNightmare;

    /// <summary>
    /// The level found from the generator's position at start; it is compared with the player's
    /// level when matchPlayerSceneContainerWithGenerator is set.
    /// </summary>
    private LevelManager.AllLevels GeneratorLevel { get; set; }

    /// <summary>
    /// Set at the end of GameplayAfterStart; until then GameplayAfterOnEnable returns at once.
    /// </summary>
    private bool IsGeneratorAlreadyLoaded { get; set; }

    /// <summary>
    /// Reruns the whole start setup when the object is enabled again after a completed start. Each
    /// rerun clears and rebuilds SpawnedCreatures and may start another spawn coroutine.
    /// </summary>
    public override void GameplayAfterOnEnable()
    {
        if (!IsGeneratorAlreadyLoaded) return;
        base.GameplayAfterOnEnable();
        GameplayAfterStart();
    }

    public override void GameplayAfterStart()
    {
        GeneratorLevel = ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(transform.position);

        // At least one source of creatures must be assigned, or start throws.
        if (creatureToSpawn == null && creatureGeneratorNightmare == null)
            throw new MissingReferenceException("array creatureToSpawn hasn't been assigned and creatureGeneratorNightmare is null!");

        if (creatureGeneratorNightmare != null)
        {
            // When a rules object is assigned it replaces any inspector array; if no rule matches
            // the current nightmare level the inspector array is kept.
            creatureToSpawn = creatureGeneratorNightmare.creatureNightmareRules
                                     .Where(x => x.nightmareLevel == NightmareManager.Instance.myLevelToLoad)
                                     .Select(x => x.nightmareCreatures)
                                     .FirstOrDefault() ?? creatureToSpawn;
        }

        if (GeneratorHPStatus == 0)
            GeneratorHPStatus = generatorHP;

        // Example: 3 prefabs with nbOfCreatureToSpawn 2 raises the count to 3, so each prefab can
        // be spawned once.
        if(forceEachCreatureToSpawn)
        {
            if(creatureToSpawn.Length > nbOfCreatureToSpawn)
                nbOfCreatureToSpawn = creatureToSpawn.Length;

            foreach(var myCreature in creatureToSpawn)
                dictOfForcedSpawned.TryAdd(myCreature, true);
        }

        // Registers this generator with the save system, then reads back the creature ids stored
        // for it.
        SerializationManager.Instance.AddItemToCreatureGeneratorList(this);
        List<string> generatorNonSpawnedCreaturesIds = SerializationManager.Instance.ReturnCreatureIdsFromGeneratorList(this);

        // Every BehaviorTree in the scene is matched by _Id against the saved ids. Matches are
        // taken back as this generator's creatures, so after a reload they count toward the limit.
        List<BehaviorTree> myCreatures = FindObjectsByType<BehaviorTree>(FindObjectsSortMode.None).ToList();

        SpawnedCreatures.Clear();
        
        for (int i = 0; i < myCreatures.Count; i++)
        {
            if (generatorNonSpawnedCreaturesIds.Contains(myCreatures[i]._Id))
            {
                SpawnedCreatures.Add(new SpawnedCreatureProperties()
                {
                    spawnedCreature = myCreatures[i].gameObject,
                    iD = myCreatures[i]._Id
                });
            }
        }

        if (autoStartGenerator)
            StartCoroutine(StartSpawn());
        else
            StartCoroutine(DelaySpawnOnReload());

        // The list is cleared before refilling it from the pause volume.
        if (pauseSpawnAreaVolumes != null && pauseSpawnAreaVolumes.activeSelf)
        {
            forbiddenCollidersList.Clear();
            forbiddenCollidersList.AddRange(pauseSpawnAreaVolumes.GetComponentsInChildren<Collider>().ToList());
        }

        // Objects with the tag are found across the whole scene; GetComponent returns the first
        // Collider on each one.
        var generatorPauseCreatureSpawn = GameObject.FindGameObjectsWithTag(this.generatorPauseCreatureSpawn.ToString());

        if (generatorPauseCreatureSpawn.Length != 0)
            forbiddenCollidersList.AddRange(generatorPauseCreatureSpawn.Select(x => x.GetComponent<Collider>()).ToList());

        // forbiddenSpawnArea is cleared and refilled here only when a forbidden volume is
        // assigned.
        if (forbiddenCreatureAreaVolumes != null)
        {
            forbiddenSpawnArea.Clear();
            forbiddenSpawnArea.AddRange(forbiddenCreatureAreaVolumes.GetComponentsInChildren<Collider>().ToList());
        }

        IsGeneratorAlreadyLoaded = true;
    }

    /// <summary>
    /// Delays the base start logic by spawnDelayOnReload; it does not start StartSpawn itself.
    /// </summary>
    IEnumerator DelaySpawnOnReload()
    {
        yield return new WaitForSeconds(spawnDelayOnReload);
        base.GameplayAfterStart();
        yield return null;
    }

    /// <summary>
    /// On reload, whether to spawn is decided through UpdateGamePlay.
    /// </summary>
    public override void EnableGameplayOnReload()
    {
        UpdateGamePlay();
    }

    /// <summary>
    /// Starts a new StartSpawn when the gameplay controller confirms this generator's requirement.
    /// Otherwise it stops every coroutine on this component, including a pending
    /// DelaySpawnOnReload.
    /// </summary>
    public override void UpdateGamePlay()
    {
        if (GamePlayController.Instance.ConfirmTriggerGameplayRequirement(this))
            StartCoroutine(StartSpawn());
        else
            StopAllCoroutines();
    }

    IEnumerator StartSpawn()
    {
        // Nothing spawns while the nightmare intro is playing.
        while (NightmareManager.Instance.NightmareIntroIsPlaying)
            yield return null;

        if (IsGeneratorDestroyed)
            yield break; 

        if (isSpawnInfinite)
            nbOfCreatureToSpawn = maxNbOfCreatures;

        if (DebugPrintManager.Instance.enableCreatureGeneratorDebug)
            Utils.DebugCustomDisplay(true, this.gameObject,
                    Utils.DebugCode.Combat, "StartSpawn - nbOfCreatureToSpawn - maxNbOfCreatures: " + nbOfCreatureToSpawn.ToString() + " " + maxNbOfCreatures.ToString(),
                    Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "");

        // Example: initialSpawnDelay 0 with {3, 8} waits a random 3 to 8 seconds, while
        // initialSpawnDelay 4 waits 4 seconds whatever the array holds.
        if (initialSpawnDelay < 0.01f && initialSpawnRandomDelay.Length == 2)
            yield return new WaitForSeconds(UnityEngine.Random.Range(initialSpawnRandomDelay[0], initialSpawnRandomDelay[1]));
        else if (initialSpawnDelay > 0)
            yield return new WaitForSeconds(initialSpawnDelay);

        if (DebugPrintManager.Instance.enableCreatureGeneratorDebug)
            Utils.DebugCustomDisplay(true, this.gameObject,
                    Utils.DebugCode.Combat, "StartSpawn After Delay - nbOfCreatureToSpawn - maxNbOfCreatures: " + nbOfCreatureToSpawn.ToString() + " " + maxNbOfCreatures.ToString(),
                    Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "");

        while (nbOfCreatureToSpawn > 0)
        {
            // CHecks if player is moving and/ or falling to avoid unwanted spawning
            while (PlayerMovement.Instance.IsMoving || PlayerMovement.Instance.IsFalling)
                yield return null;


            // Some Creatures are only spawn in their own Level Container to reduce nb of spawn in one transition...
            if (!matchPlayerSceneContainerWithGenerator || ScenesManager.Instance.ReturnPlayerCurrentLevel() == GeneratorLevel)
            {
                // Check if player is in a forbidden area
                if (IsPlayerInForbiddenArea())
                {
                    // Tries again after a short wait without using up a spawn and without waiting
                    // delayBetweenSpawn.
                    yield return new WaitForSeconds(frameCheckDelay);
                    continue;
                }

                // Removes destroyed creatures before the new spawn is chosen.
                UpdateSpawnedCreaturesCount();

                GameObject myCreatureToSpawn = creatureToSpawn[UnityEngine.Random.Range(0, creatureToSpawn.Length)];

                if (forceEachCreatureToSpawn)
                {
                    // Returns the next prefab that still owes a forced spawn, or null once all
                    // have spawned, which keeps the random pick.
                    GameObject tempCreatureToSpawn = ReturnCreatureFromDict();
                    if (tempCreatureToSpawn != null)
                        myCreatureToSpawn = tempCreatureToSpawn;
                }

                // The whole transform is kept, not just its position, because the distance check
                // after spawning compares against it.
                Transform tempSpawnPoint = ReturnSelectedSpawnPoint();

                Vector3 mySpawnPoint = tempSpawnPoint.position;
                Quaternion myRotationValue = tempSpawnPoint.rotation;

                bool canSpawn = true;

                if (isSpawnCloseToPlayer)
                {
                    // Null means no tile in range qualified; canSpawn then becomes false and the
                    // loop waits frameCheckDelay before trying again.
                    Vector3? tempSpawn = SpawnPosition();
                    canSpawn = tempSpawn != null ? true : false;

                    mySpawnPoint = SpawnPosition() ?? mySpawnPoint;
                    // Keeps the player's pitch and roll but reverses the yaw, so the creature
                    // faces back toward the player's last known facing.
                    myRotationValue = Quaternion.Euler(new Vector3(
                        PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownRotation.eulerAngles.x,
                        PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownRotation.eulerAngles.y - 180,
                        PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownRotation.eulerAngles.z));
                }

                if (!canSpawn)
                {
                    yield return new WaitForSeconds(frameCheckDelay);
                    continue;
                }

                GameObject go =  Instantiate(myCreatureToSpawn, mySpawnPoint, myRotationValue);
                go.name = myCreatureToSpawn.name;
                nbOfCreatureToSpawn--;

                // In nightmare mode a shared counter on NightmareManager counts spawns across
                // generators, and the limit check below uses that counter instead of this list.
                if (NightmareManager.Instance.IsPlayerInNightmareMode)
                    NightmareManager.Instance.CurrentCreaturesSpawnedByGenerator += 1;


                // We wait that the creature spawn in the world to check the spawning list and generator capacity
                yield return new WaitForEndOfFrame();

                AddCreatureToSpawnList(go);


                if (NightmareManager.Instance.IsPlayerInNightmareMode)
                {
                    // This loop never changes the counter; it only moves on once
                    // CurrentCreaturesSpawnedByGenerator drops to maxNbOfTotalCreaturesInLevel or
                    // below.
                    while (NightmareManager.Instance.CurrentCreaturesSpawnedByGenerator > maxNbOfTotalCreaturesInLevel)
                    {
                        yield return new WaitForSeconds(frameCheckDelay);
                        yield return null;
                    }
                }                
                else
                {
                    // Removes destroyed creatures on each pass to free space; for example, a limit
                    // of 20 with 21 alive waits until one is destroyed.
                    while (SpawnedCreatures.Count > maxNbOfTotalCreaturesInLevel)
                    {
                        yield return new WaitForSeconds(frameCheckDelay);
                        UpdateSpawnedCreaturesCount();
                        yield return null;
                    }
                }

                // For fixed spawn points the next spawn waits until this creature has moved more
                // than 2.5 units from its chosen spawn point or been destroyed, so spawns do not
                // stack.
                if (go != null && !isSpawnCloseToPlayer)
                {
                    bool isNearSpawnPoint = true;
                    Transform mycreatureTr = go.transform;
                    
                    while (isNearSpawnPoint)
                    {
                        // go != null is checked first because a destroyed Unity object compares
                        // equal to null, so the cached transform is only read while the object is
                        // alive.
                        if (go != null)
                            isNearSpawnPoint = Utils.ArePositionsAlmostEqual(mycreatureTr.position, tempSpawnPoint.position, 2.5f);
                        else
                            isNearSpawnPoint = false;
                        yield return null;
                    }
                }


            }

            // Checked after each pass so a destroyed generator ends the coroutine before the next
            // delay.
            if (IsGeneratorDestroyed)
                yield break;

            yield return new WaitForSeconds(delayBetweenSpawn);

            if (DebugPrintManager.Instance.enableCreatureGeneratorDebug)
                Utils.DebugCustomDisplay(true, this.gameObject,
                    Utils.DebugCode.Combat, "nbOfCreatureToSpawn - maxNbOfCreatures: " + nbOfCreatureToSpawn.ToString() + " " + maxNbOfCreatures.ToString(),
                    Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "");

            yield return null;
        }

        if (DebugPrintManager.Instance.enableCreatureGeneratorDebug)
            Utils.DebugCustomDisplay(true, this.gameObject,
                    Utils.DebugCode.Combat, "Generator has ended!",
                    Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "");

        yield return null;
    }

    /// <summary>
    /// Uses ReturnClosestTransform with the player's transform when spawnPoints has entries, and
    /// falls back to the single spawnPoint otherwise.
    /// </summary>
    Transform ReturnSelectedSpawnPoint()
    {
        if (spawnPoints.Count > 0)
            return spawnPoints.ReturnClosestTransform(PlayerMovement.Instance.playerTr, false);
        return spawnPoint;
    }

    /// <summary>
    /// Bounds.Contains tests the axis-aligned bounding box, so a rotated or non-box collider covers
    /// a wider area than its shape.
    /// </summary>
    private bool IsPlayerInForbiddenArea()
    {
        for (int i = 0; i < forbiddenCollidersList.Count; i++)
        {
            if (forbiddenCollidersList[i].bounds.Contains(PlayerMovement.Instance.playerTr.position))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Same bounding-box test as IsPlayerInForbiddenArea, applied to a candidate spawn position
    /// instead of the player.
    /// </summary>
    private bool IsCreatureSpawnPositionInForbiddenArea(Vector3 position)
    {
        for (int i = 0; i < forbiddenSpawnArea.Count; i++)
        {
            if (forbiddenSpawnArea[i].bounds.Contains(position))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Walks the tiles straight ahead of the player from the max distance down to the min. A tile
    /// is accepted when TileManager reports it available, AStar does not mark it weighted, it lies
    /// outside forbiddenSpawnArea, and a raycast along the player's forward direction hits nothing
    /// in the mask before reaching it. Example: max 6, min 2 and grid 2 try 12, 10, 8, 6 and then 4
    /// units ahead.
    /// </summary>
    private Vector3? SpawnPosition()
    {
        Transform tr = PlayerMovement.Instance.playerTr;
        // The grid size is cut to an int, so a size of 1.5 steps 1 unit per tile.
        int intGridSize = (int)PlayerMovement.Instance.gridSize;
        for (int i = maxSpawnTileDistanceFromPlayer; i >= minSpawnTileDistanceFromPlayer; i--)
        {
            // The ray starts rayCastHeigth above the player, so it looks for obstacles at that
            // height rather than at ground level.
            Vector3 rayCastPosition = tr.position + Vector3.up * PlayerMovement.Instance.rayCastHeigth;
            
            Vector3 trueGridPosition = tr.position;

            // A distance of 0 uses the player's own position.
            if (i != 0)
                trueGridPosition += tr.TransformDirection(Vector3.forward) * i * intGridSize;

            bool isInForbiddenArea = IsCreatureSpawnPositionInForbiddenArea(trueGridPosition);
                        
            if (TileManager.instance.ReturnIfTileIsAvailable(trueGridPosition)
                && !AStarManager.Instance.ReturnIfPositionIsOnWeightedTile(trueGridPosition) && !isInForbiddenArea
                && !Physics.Raycast(rayCastPosition, tr.TransformDirection(Vector3.forward), out var hit, (i * intGridSize), creatureGeneratorSpawningLayerMask)
                )
            {
                return trueGridPosition;
            }
        }
        return null;
    }

    /// <summary>
    /// Uses up the first entry still set to true, in dictionary enumeration order. It returns right
    /// after changing that entry, so enumeration never continues over the changed dictionary.
    /// </summary>
    GameObject ReturnCreatureFromDict()
    {
        foreach (var kvp in dictOfForcedSpawned)
        {
            if(kvp.Value == true)
            {
                dictOfForcedSpawned[kvp.Key] = false;
                return kvp.Key;
            }
        }
        return null;
    }

    /// <summary>
    /// Deactivates spawned creatures rather than destroying them; they stay in SpawnedCreatures and
    /// are not reactivated here.
    /// </summary>
    void OnDisable()
    {
        for (int i = 0; i < SpawnedCreatures.Count; i++)
        {
            if (SpawnedCreatures[i].spawnedCreature != null)
                SpawnedCreatures[i].spawnedCreature.SetActive(false);
        }
    }

    /// <summary>
    /// Removes destroyed creatures first, then records the new one with the id from its
    /// GUIDGenerator and saves that id with the generator so a reload can take it back.
    /// </summary>
    private void AddCreatureToSpawnList(GameObject creature)
    {
        UpdateSpawnedCreaturesCount();

        SpawnedCreatures.Add(new SpawnedCreatureProperties()
        {
            spawnedCreature = creature,
            iD = creature.GetComponent<GUIDGenerator>()._id
        });

        SerializationManager.Instance.UpdateItemToCreatureGeneratorList(this, SpawnedCreatures[SpawnedCreatures.Count - 1].iD);
        
        if (DebugPrintManager.Instance.enableCreatureGeneratorDebug)
            Utils.DebugCustomDisplay(true, this.gameObject,
                    Utils.DebugCode.Combat, "Creature has been added to the Serialization: " + creature.name + " guid: " + SpawnedCreatures[SpawnedCreatures.Count - 1].iD,
                    Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "");
    }

    /// <summary>
    /// Removes the saved id of each destroyed creature before dropping the null entries. This order
    /// matters because each id is read from the entry that is about to be removed.
    /// </summary>
    void UpdateSpawnedCreaturesCount()
    {
        if (DebugPrintManager.Instance.enableCreatureGeneratorDebug)
            Utils.DebugCustomDisplay(true, this.gameObject,
                    Utils.DebugCode.Combat, "BEFORE -> Checking Creature List Count: " + SpawnedCreatures.Count.ToString(),
                    Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "");

        for (int i = 0; i < SpawnedCreatures.Count; i++)
        {
            if (SpawnedCreatures[i].spawnedCreature == null)
            {
                SerializationManager.Instance.RemoveCreatureIdFromGeneratorList(this, SpawnedCreatures[i].iD);

                if (DebugPrintManager.Instance.enableCreatureGeneratorDebug)
                    Utils.DebugCustomDisplay(true, this.gameObject,
                                    Utils.DebugCode.Combat, "Creature has been removed from the Serialization - guid: " + SpawnedCreatures[i].iD,
                                    Utils.DebugCode.Informative, "",
                                    Utils.DebugCode.Informative, "",
                                    Utils.DebugCode.Informative, "");
            }
        }

        SpawnedCreatures.RemoveAll(x => x.spawnedCreature == null);
        if (DebugPrintManager.Instance.enableCreatureGeneratorDebug)
            Utils.DebugCustomDisplay(true, this.gameObject,
                    Utils.DebugCode.Combat, "AFTER -> Checking Creature List Count: " + SpawnedCreatures.Count.ToString(),
                    Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "");
    }

    /// <summary>
    /// Marks the generator destroyed when generatorHP is 0 or less, then saves the generator state
    /// with an empty id.
    /// </summary>
    private void GeneratorHPProgression()
    {
        if (generatorHP <= 0)
            IsGeneratorDestroyed = true;

        SerializationManager.Instance.UpdateItemToCreatureGeneratorList(this, string.Empty);
    }

}
