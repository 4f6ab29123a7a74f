/*
 * Keeps the saved state of level objects (dropped items, movable props, creatures, creature
 * generators, elevators and gameplay triggers) in six lists of protobuf-contract records, and
 * reapplies that state when a level scene loads. Public Add, Update, Moved, Dropped and Destroyed
 * methods create or refresh records keyed by a string _Id. Several of them also move the object's
 * GameObject under the active InitializeLevel root of its level scene. On each scene load,
 * OnSceneLoaded starts WaitForLevel, which waits for ScenesManager and then runs
 * ScanSerializedAssets only for the level the player stands in, restoring one category per frame.
 * IsSerializationComplete is cleared when a load begins and set again by SerializationIsComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;
using System.Linq;
using Solvetec;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs as a scene component; the static Instance and static events let other code reach it without
/// holding a reference.
/// </summary>
public class SerializationManager : MonoBehaviour
{
    /// <summary>
    /// Raised from CreatureMoved, with the creature's BehaviorTree, after that creature's record
    /// has moved to a different level.
    /// </summary>
    public delegate void OnCreatureChangedLevel(BehaviorTree behaviorTree);
    public static event OnCreatureChangedLevel CreatureHasChangedLevel;
    /// <summary>
    /// Raised from ItemIsDestroyed with the _Id of a dropped-item record that was removed. It is
    /// not raised for level items, which are only marked grabbed.
    /// </summary>
    public delegate void OnItemDestroyed(string _Id);
    public static event OnItemDestroyed ItemHasBeenDestroyed;


    /// <summary>
    /// Set by the first instance that is enabled; later instances leave it unchanged, and disabling
    /// does not clear it.
    /// </summary>
    public static SerializationManager Instance;

    /// <summary>
    /// Cleared when a scene load starts a restore pass. SerializationIsComplete sets it back to
    /// true, either after ScanSerializedAssets finishes or when WaitForLevel skips a level the
    /// player is not in.
    /// </summary>
    public static bool IsSerializationComplete { get; set; }
    /// <summary>
    /// Factor that turns minute values into the time units stored in respawnTime. With 60, a
    /// five-minute respawn delay adds 300.
    /// </summary>
    [Tooltip("We multiply the value by the respawn time. Represents the actual time in minutes.")]
    [SerializeField] private float respawnTimerConversion = 60;

    /// <summary>
    /// Guards OnSceneLoaded so that only the first of several scene loads in a row clears
    /// IsSerializationComplete; SerializationIsComplete resets it to false.
    /// </summary>
    private bool AreLevelsLoading { get; set; }

    /// <summary>
    /// When true, addTimeModifierInMinutes times respawnTimerConversion is added to the reload
    /// threshold in ScanSerializedAssets, so more dead creatures fail the stay-dead test and come
    /// back.
    /// </summary>
    [Tooltip("If we want the creature to respawn faster")]
    public bool shouldOverrideRespawyDelay;
    [Tooltip("We override the delay to respawn - Increase it to make the creature respawn faster")]
    [ConditionalHide("shouldOverrideRespawyDelay", true)]
    public float addTimeModifierInMinutes;

    /// <summary>
    /// Sets instances
    /// </summary>
    private void OnEnable()
    {
        // Only the first enabled manager becomes the singleton.
        if (Instance == null)
        {
            Instance = this;
        }

        // Make sure we are only subscribing the event one time
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    /// <summary>
    /// Mirrors OnEnable so that a disabled manager no longer restores objects on scene loads.
    /// </summary>
    private void OnDisable()
    {
        // We can unsubscribe when exiting the scene
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// Reset necessary lists from stored values.
    /// </summary>
    public void Reset()
    {
        // Empties every saved record list. Unity also calls a method with this name in the editor
        // when the component is added or reset from the inspector, which wipes lists edited there.
        itemsDroppedList.Clear();
        movablesItemsList.Clear();
        creaturesItemsList.Clear();
        navigationsItemsList.Clear();
        creatureGeneratorLists.Clear();
        gameplayTriggerLists.Clear();
    }

    /// <summary>
    /// The six record lists hold everything this manager saves. Each record is matched to live
    /// objects by _Id, and ScanSerializedAssets replaces a null list with an empty one instead of
    /// restoring from it.
    /// </summary>
    [Space(12)]
    public List<DropItems> itemsDroppedList;
    public List<MovableItems> movablesItemsList;
    public List<CreaturesItems> creaturesItemsList;
    public List<NavigationItems> navigationsItemsList;
    public List<CreatureGeneratorList> creatureGeneratorLists;
    public List<GameplayTriggerList> gameplayTriggerLists;


    /// <summary>
    /// Record of a gameplay trigger's fired state. ProtoMember numbers are the protobuf field tags,
    /// so changing one stops data written under the old tag from being read into that member.
    /// </summary>
    [System.Serializable, ProtoContract]
    public class GameplayTriggerList
    {
        [ProtoMember(1)] public string itemName;
        [ProtoMember(2)] public bool isTriggered;
        [ProtoMember(3)] public string _Id;

    }

    /// <summary>
    /// Record of a creature generator. remainingCreatures is restored only when isSpawnUnlimited is
    /// false, and myCreatureGUIDs collects the ids passed to UpdateItemToCreatureGeneratorList.
    /// </summary>
    [System.Serializable, ProtoContract]
    public class CreatureGeneratorList
    {
        [ProtoMember(1)] public string itemName;
        [ProtoMember(2)] public int remainingCreatures;
        [ProtoMember(3)] public string _Id;
        [ProtoMember(4)] public bool isDestroyed;
        [ProtoMember(5)] public int remainingHP;
        [ProtoMember(6)] public List<string> myCreatureGUIDs = new List<string>();
        [ProtoMember(7)] public bool isSpawnUnlimited;
    }
    
    /// <summary>
    /// Record of an elevator. myPos is the platform position, and the two lever flags are stored
    /// apart so that each levelIsDown side keeps its own lever state.
    /// </summary>
    [System.Serializable, ProtoContract]
    public class NavigationItems
    {
        [ProtoMember(1)] public string itemName;
        [ProtoMember(2)] public Vector3 myPos;
        [ProtoMember(3)] public string _Id;
        [ProtoMember(4)] public bool isLeverUpOn;
        [ProtoMember(5)] public bool isLeverDownOn;
    }

    /// <summary>
    /// Record of a creature. respawnTime is timeOfDeath plus the creature's respawn delay in
    /// converted units; currentLevel decides which scene load restores it; the clone fields are
    /// reapplied when the creature is rebuilt.
    /// </summary>
    [System.Serializable, ProtoContract]
    public class CreaturesItems
    {
        [ProtoMember(1)] public string CreatureTypeName;
        [ProtoMember(2)] public Vector3 myPos;
        [ProtoMember(3)] public Quaternion myRot;
        [ProtoMember(4)] public string _Id;
        [ProtoMember(5)] public float respawnTime;
        [ProtoMember(6)] public bool isDead;
        [ProtoMember(7)] public LevelManager.AllLevels currentLevel;
        [ProtoMember(8)] public float timeOfDeath;
        [ProtoMember(9)] public bool isClone;
        [ProtoMember(10)] public string cloneParentID;
        [ProtoMember(11)][Tooltip("Can the creature respawn once it died once.")] public bool canCreatureRespawnOnDeath;
   
    }

    /// <summary>
    /// Record of a dropped item. Entries with isFromLevel are never re-instantiated and only get
    /// isGrabbed set when picked up. Other entries are rebuilt from ResourceItemDropped each time
    /// currentLevel loads.
    /// </summary>
    [Serializable, ProtoContract]
    public class DropItems
    {
        [ProtoMember(2)] public Vector3 myPos;
        [ProtoMember(3)] public Quaternion myRot;
        [ProtoMember(4)] public string _Id;
        [ProtoMember(5)] public Vector3 myScale;
        [ProtoMember(7)] public bool isFromLevel;
        [ProtoMember(8)] public bool isGrabbed;
        [ProtoMember(9)] public LevelManager.AllLevels currentLevel;
        [ProtoMember(10)] public ResourcesItem ResourceItemDropped;

    }

    /// <summary>
    /// Record of a movable object's last position and rotation, reapplied through
    /// UpdatePositionOnReload.
    /// </summary>
    [System.Serializable, ProtoContract]
    public class MovableItems
    {
        [ProtoMember(1)] public string _Id;
        [ProtoMember(2)] public Vector3 myPos;
        [ProtoMember(3)] public Quaternion myRot;

    }

    /// <summary>
    /// Unity invokes this for every loaded scene, including scenes loaded additively.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Only the first load in a batch clears the completion flag; later loads that arrive
        // before SerializationIsComplete leave it alone.
        if (AreLevelsLoading == false)
        {
            AreLevelsLoading = true;
            IsSerializationComplete = false;
        }
        // BaseLevel and MainMenu are never restored. Returning here leaves IsSerializationComplete
        // false until a level scene's pass sets it.
        if (scene.name == LevelManager.AllLevels.BaseLevel.ToString() || scene.name == LevelManager.AllLevels.MainMenu.ToString())
        {
            return;
        }
        // Restoring is deferred to a coroutine that first waits on ScenesManager.
        StartCoroutine(WaitForLevel(scene));
    }

    private IEnumerator WaitForLevel(Scene scene)
    {
        // Waits until ScenesManager's container coroutine finishes, so the level lookup below runs
        // only after it.
        yield return StartCoroutine(ScenesManager.Instance.ReturnWhenContainerIsNotEmpty());

        //If this level is not the same as the loading zone, we don't serialize the items + Refresh
        if (ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(PlayerMovement.Instance.playerTr.position).ToString() != scene.name)
        {
            // A loaded level that is not the one at the player's position is marked complete
            // without restoring anything. Its records stay in the lists for a later load.
            SerializationIsComplete();
            yield break;
        }
        // The scan is started rather than yielded, so WaitForLevel ends while the scan carries on
        // over several frames.
        StartCoroutine(ScanSerializedAssets(scene));
    }

    /// <summary>
    /// Scans all the items of the selected tags.
    /// </summary>
    private IEnumerator ScanSerializedAssets(Scene scene)
    {
        // Cleared again here, so the flag reads false for the whole scan even if an earlier pass
        // had set it.
        IsSerializationComplete = false;
        
        //Delay needed because the player is not at his destination when SerializationManager tries to create the item next to it.

        if (DragHandler.ItemDraggedToSave != null)
        {
            // An item in the middle of a drag gets its icon rebuilt from its resource item and
            // stack count. A dragged entry without a resource item is cleared from DragHandler
            // instead.
            if (DragHandler.ItemDraggedToSave.resourceItem != null)
            {
                // No icon is made for a resource item whose name is empty.
                if (DragHandler.ItemDraggedToSave.resourceItem.itemName != string.Empty)
                    UIUtils.CreateIconFromLoot(DragHandler.ItemDraggedToSave.resourceItem, DragHandler.ItemDraggedToSave.resourceItem.currentStackable);
            }
            else
            {
                DragHandler.ItemDraggedToSave = null;
            }
        }
        // Each category is restored in its own frame, with WaitForEndOfFrame between steps, which
        // spreads the work over several frames.
        yield return new WaitForEndOfFrame();

        #region CreatureGenerator

        // A null list is replaced with an empty one, and nothing is restored for that category on
        // this pass.
        if (creatureGeneratorLists == null)
        {
            creatureGeneratorLists = new List<CreatureGeneratorList>();
        }
        else
        {
            // Every object tagged CreatureGenerator, mapped to its CreatureGenerator component.
            // Each record is checked against each generator, so the cost grows with records times
            // generators.
            var creatureGenerators = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.CreatureGenerator)).Select(x => x.GetComponent<CreatureGenerator>()).ToArray();

            for (int x = 0; x < creatureGeneratorLists.Count; x++)
            {
                foreach (var creatureGeneratorItem in creatureGenerators)
                {
                    if (creatureGeneratorItem._Id == creatureGeneratorLists[x]._Id)
                    {
                        // HP and the destroyed flag always come from the record.
                        creatureGeneratorItem.GeneratorHPStatus = creatureGeneratorLists[x].remainingHP;
                        creatureGeneratorItem.IsGeneratorDestroyed = creatureGeneratorLists[x].isDestroyed;
                        // Unlimited generators keep the spawn count set on the component, because
                        // the saved remainingCreatures is not applied to them.
                        if (creatureGeneratorLists[x].isSpawnUnlimited == false)
                        {
                            creatureGeneratorItem.nbOfCreatureToSpawn = creatureGeneratorLists[x].remainingCreatures;
                        }

                    }
                }
            }
        }
        #endregion

        yield return new WaitForEndOfFrame();

        #region Movable

        if (movablesItemsList == null)
        {
            movablesItemsList = new List<MovableItems>();
        }
        else
        {
            // GetComponent returns null for a tagged object that has no Movable, which the null
            // check in the inner loop handles.
            var movables = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Movable)).Select(x => x.GetComponent<Movable>()).ToArray();
            for (var x = 0; x < movablesItemsList.Count; x++)
            {
                foreach (Movable movableItem in movables)
                {
                    if (movableItem != null && movableItem._Id == movablesItemsList[x]._Id)
                    {
                        // Every movable with a matching _Id is moved; the inner loop does not stop
                        // at the first match.
                        movableItem.UpdatePositionOnReload(movablesItemsList[x].myPos, movablesItemsList[x].myRot);
                    }
                }
            }

        }
        #endregion

        //Dropped Items

        #region Items

        if (itemsDroppedList == null)
        {
            itemsDroppedList = new List<DropItems>();
        }
        else
        {
            //Dropped items are recreated each time.
            for (var x = 0; x < itemsDroppedList.Count; x++)
            {
                // Only records that have not been picked up are considered.
                if (itemsDroppedList[x].isGrabbed == false)
                {
                    if (!itemsDroppedList[x].isFromLevel || itemsDroppedList[x].isGrabbed == true)
                    {
                        // Records that belong to another level wait until that level is the one
                        // being scanned.
                        if (itemsDroppedList[x].currentLevel.ToString() != scene.name)
                        {
                            continue;
                        }
                    
                        // If item was from level container, we don't destroy it, we just disable it.
                        // Otherwise we recreate it every level reload
                        var go = Instantiate(AssetsManager.Instance.itemProjectileContainer, itemsDroppedList[x].myPos, itemsDroppedList[x].myRot);
                        // The instance is named after the resource item and given the saved _Id
                        // through its GUIDGenerator, so later ItemIsDropped and ItemIsDestroyed
                        // calls find the same record.
                        go.name = itemsDroppedList[x].ResourceItemDropped.itemName;
                        go.GetComponentInChildren<GUIDGenerator>()._id = itemsDroppedList[x]._Id;
                        // ProjectileMovement is enabled and flagged as manually spawned before the
                        // loot data is set.
                        go.GetComponent<ProjectileMovement>().enabled = true;
                        go.GetComponent<ProjectileMovement>().IsProjectileManuallySpawned = true;
                        LootRandomInstantiate ps = go.GetComponent<LootRandomInstantiate>();

                        // SetItemFromSaveGame receives the resource class as text, and then the
                        // full saved ResourcesItem is assigned.
                        ps.SetItemFromSaveGame(itemsDroppedList[x].ResourceItemDropped.resourceClass.ToString());
                        ps.ResourceItemAssigned = itemsDroppedList[x].ResourceItemDropped;

                        // A zero scale, which is the default on a record whose scale was never
                        // set, falls back to Vector3.one so the item is not collapsed to nothing.
                        go.transform.localScale = itemsDroppedList[x].myScale != Vector3.zero ? itemsDroppedList[x].myScale : Vector3.one;
                        // Places the rebuilt item under the record's level scene.
                        MoveGameObjectToScene(go, itemsDroppedList[x].currentLevel);
                    }
                }

            }
        }
        #endregion

        yield return new WaitForEndOfFrame();

        #region Creatures

        Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Informative, "Ready to check the creatures! " + Time.realtimeSinceStartup, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        if (creaturesItemsList == null)
        {
            creaturesItemsList = new List<CreaturesItems>();
        }
        else
        {
            // All objects tagged Enemy in the loaded scenes. Records are matched against them by
            // the _Id on each object's own GUIDGenerator.
            var myCreature = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Enemy));
            // The difficulty modifier times respawnTimerConversion; a missing difficulty profile
            // gives 0. Example: a modifier of 2 with a conversion of 60 gives 120.
            var respawnDelay = (DifficultyLevelManager.Instance.ReturnDifficultyProperties()?.modifierCreatureRespawnReduceDelay ?? 0) * respawnTimerConversion;

            for (var x = 0; x < creaturesItemsList.Count; x++)
            {
                // Stays true when no live creature matches this record, or when the matched
                // creature's position could not be resolved. In either case the record may be
                // instantiated below.
                var tryToRecreate = true;

                // Records of other levels are left for their own scene load.
                if (creaturesItemsList[x].currentLevel.ToString() != scene.name)
                {
                    continue;
                }

                foreach (var t in myCreature)
                {
                    //We want to move the creature to the last saved position
                    if (t.GetComponent<GUIDGenerator>()._id == creaturesItemsList[x]._Id)
                    {
                        var creatureHP = t.GetComponent<CreatureHP>();
                        // Threshold = current in-game time + difficulty delay, plus the optional
                        // override. A dead record whose respawnTime is at or above this value
                        // stays dead.
                        var realRespawnDelay = SaveGameManager.ReturnCurrentTimeInGame() + respawnDelay;
                        if (shouldOverrideRespawyDelay)
                        {
                            realRespawnDelay += addTimeModifierInMinutes * respawnTimerConversion;
                        }
                        if (DebugPrintManager.Instance.enableSaveGameDebug)
                        {
                            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.SaveData, "creaturesItemsList[x].isDead && creaturesItemsList[x].respawnTime: " + creaturesItemsList[x].isDead + " " + creaturesItemsList[x].respawnTime + " respawnDelay: " + realRespawnDelay, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                        }

                        // Example: a death at 1000 with a 5-minute delay and a conversion of 60
                        // gives respawnTime 1300. At current time 1200 with no difficulty delay,
                        // the threshold is 1200 and 1300 >= 1200, so the creature is set dead. At
                        // 1400 the test fails, and the creature is revived and repositioned. A
                        // record with canCreatureRespawnOnDeath false stays dead whenever isDead
                        // is true.
                        if ((creatureHP && creaturesItemsList[x].isDead && creaturesItemsList[x].respawnTime >= realRespawnDelay && creaturesItemsList[x].canCreatureRespawnOnDeath) || (creaturesItemsList[x].canCreatureRespawnOnDeath == false && creaturesItemsList[x].isDead))
                        {
                            if (creatureHP)
                            {
                                // Without a CreatureHP the record still counts as matched, but no
                                // death is applied.
                                creatureHP.SetDeathOnReload(creaturesItemsList[x]._Id);
                            }
                        }
                        else
                        {
                            // Moves the target off the player's destination tile when the two
                            // nearly coincide.
                            var myCreaturePos = ReturnCreaturePosition(creaturesItemsList[x].myPos, t);
                            // A zero result is treated as no usable tile. The break leaves
                            // tryToRecreate true, so a living record falls through to the
                            // recreation step, which repeats the lookup without the creature's
                            // AStar.
                            if (myCreaturePos == Vector3.zero)
                            {
                                break;
                            }
                            bool isBusy;
                            //If creature is dead and close to the campfire, we kill it and we don't respawn it!
                            if (creaturesItemsList[x].isDead && creatureHP && FireCampManager.Instance.ReturnIfCampFireIsCloseFromPositionAndBusy(scene.name, creaturesItemsList[x].myPos, out isBusy))
                            {
                                if (DebugPrintManager.Instance.enableSaveGameDebug)
                                {
                                    Utils.DebugCustomDisplay(true, null, Utils.DebugCode.SaveData, "Creature is close to a campfire so we don't respawn it! " + creaturesItemsList[x].CreatureTypeName + " " + creaturesItemsList[x]._Id, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                                }
                                // The campfire case ends the match with tryToRecreate false, so
                                // the creature is neither revived nor rebuilt.
                                creatureHP.SetDeathOnReload(creaturesItemsList[x]._Id);
                                tryToRecreate = false;
                                break;
                            }
                            if (DebugPrintManager.Instance.enableSaveGameDebug)
                            { 
                                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.SaveData, "creaturesItemsList[x].isDead: " + creaturesItemsList[x].isDead + " creaturesItemsList[x].CreatureTypeName: " + creaturesItemsList[x].CreatureTypeName + " creaturesItemsList[x]._Id: " + creaturesItemsList[x]._Id, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                            }
                            // Reaching this point with isDead set means the threshold test passed.
                            // The existing creature is revived instead of a new one being made,
                            // and the record's death flag is cleared.
                            if (creaturesItemsList[x].isDead)
                            {
                                //We make sure the unique item won't spawn again
                                if (creatureHP)
                                {
                                    creatureHP.MyCreature.isUniqueItemSpawned = true;
                                    creatureHP.CreatureAbility.isTutorialCreature = false;
                                }

                                //We reset death parameters
                                creaturesItemsList[x].isDead = false;
                            }
                            // TileManager is called with true at the old position and with false
                            // at the new one, so both ends of the move are reported.
                            TileManager.instance.UpdateTileStateInDictionary(t.transform.position, true);
                            t.transform.position = myCreaturePos;
                            t.transform.rotation = creaturesItemsList[x].myRot;
                            TileManager.instance.UpdateTileStateInDictionary(t.transform.position, false);
                        }

                        // Once a creature has matched, it is never instantiated again for this
                        // record, whichever branch ran.
                        tryToRecreate = false;
                        break;
                    }
                }

                // Only living records with no matching creature in the scene are instantiated;
                // dead records without a live creature are left as they are.
                if (tryToRecreate && !creaturesItemsList[x].isDead)
                {
                    //Here we recreate the creature
                    var myCreaturePos = ReturnCreaturePosition(creaturesItemsList[x].myPos, null);
                    if (myCreaturePos == Vector3.zero)
                    {
                        continue;
                    }
                    var creatureType = creaturesItemsList[x].CreatureTypeName;
                    // The prefab is chosen by CreatureTypeName from AssetsManager's creature
                    // assets. The saved _Id is written to the new GUIDGenerator so that the record
                    // and the object stay linked.
                    var go = Instantiate(AssetsManager.Instance.ReturnSelectedGameObject(creatureType, AssetsManager.Instance.myCreaturesAssets), myCreaturePos, creaturesItemsList[x].myRot);
                    go.GetComponentInChildren<GUIDGenerator>()._id = creaturesItemsList[x]._Id;

                    //Set a bunch of parameters for the creature clone
                    if (creaturesItemsList[x].isClone)
                    {
                        // Clone setup: the trigger is found even on inactive children, and both
                        // spawn playback and forced hiding are turned off for the rebuilt clone.
                        var trigger = go.GetComponentInChildren<CreatureTriggerGameplay>(true);
                        trigger.shouldPlayOnSpawn = false;
                        trigger.forceHiddenCreature = false;

                        // The clone's parent link is restored from cloneParentID. A clone prefab
                        // without CreatureCloneEvent only logs an error.
                        var checker = go.GetComponentInChildren<CreatureCloneEvent>(true);
                        if (checker)
                        {
                            checker.parentID = creaturesItemsList[x].cloneParentID;
                            
                        }
                        else
                        {
                            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "No Clone Event script found on the creature clone! creaturesItemsList[x].CreatureTypeName: " + creaturesItemsList[x].CreatureTypeName + " creaturesItemsList[x]._Id: " + creaturesItemsList[x]._Id, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                        }
                    }

                    // Named after the type string, then placed under the record's level scene.
                    go.name = creatureType;

                    MoveGameObjectToScene(go, creaturesItemsList[x].currentLevel);
                }
            }
        }
        #endregion

        #region Navigation

        yield return new WaitForEndOfFrame();

        if (navigationsItemsList == null)
        {
            navigationsItemsList = new List<NavigationItems>();
        }
        else
        {
            // Objects tagged Elevator may hold several NavigationGameplay components in their
            // children. All of them are gathered, and only those that are Elevator instances are
            // restored.
            GameObject[] elevators = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Elevator));
            List<NavigationGameplay> navigationGameplayItems = new List<NavigationGameplay>(); ;

            foreach (var item in elevators)
            {
                navigationGameplayItems.AddRange(item.GetComponentsInChildren<NavigationGameplay>().ToList());
            }

            for (var x = 0; x < navigationsItemsList.Count; x++)
            {
                foreach (var i in navigationGameplayItems)
                {
                    //We want to move the elevator to the last saved position
                    if (i._Id == navigationsItemsList[x]._Id && i is Elevator elevatorItem)
                    {
                        // UpdateTileManager is called once before and once after the platform
                        // moves, so it sees both the old and the new platform position.
                        elevatorItem.UpdateTileManager();
                        elevatorItem.elevatorPlatform.position = navigationsItemsList[x].myPos;
                        elevatorItem.UpdateTileManager();

                        // The elevator's levelIsDown picks which of the two saved lever flags
                        // applies, matching how AddItemToNavigationList and
                        // UpdateItemToNavigationList store them.
                        if (elevatorItem.levelIsDown)
                        {
                            elevatorItem.IsLeverOn = navigationsItemsList[x].isLeverDownOn;
                        }
                        else
                        {
                            elevatorItem.IsLeverOn = navigationsItemsList[x].isLeverUpOn;
                        }

                        // ReloadLever runs as a separate coroutine on this manager, so the pass is
                        // marked complete without waiting for it to finish.
                        StartCoroutine(elevatorItem.ReloadLever());
                    }
                }
            }
        }
        #endregion

        // Marks completion after every category has been processed.
        SerializationIsComplete();
        yield return null;
    }

    /// <summary>
    /// Simple method called when we are done with the serialization. 
    /// </summary>
    private void SerializationIsComplete()
    {
        // Also reopens OnSceneLoaded, so the next scene load clears IsSerializationComplete again.
        IsSerializationComplete = true;
        AreLevelsLoading = false;
    }

    /// <summary>
    /// Gets creature position close to the destination so they don't collide with the player position and end up on blocked tiles.
    /// </summary>
    private Vector3 ReturnCreaturePosition(Vector3 creaturePosition, GameObject myCreatureGO)
    {
        // Only positions within 0.25 units of the player's move-to target are changed. Example: a
        // saved position 0.1 from that target is replaced with the closest tile TileManager finds
        // within 2.5 of it, while a position 1 unit away is returned unchanged.
        if (Utils.ArePositionsAlmostEqual(creaturePosition, PlayerPositionManager.Instance.MyPlayer.PlayerMoveToPosition, 0.25f))
        {
            // The creature's AStar is passed when a live creature is given; for a creature about
            // to be instantiated it is null.
            var aStar = myCreatureGO != null ? myCreatureGO.GetComponent<AStar>() : null;
            creaturePosition = TileManager.instance.ReturnClosestTileAroundPoint(aStar, creaturePosition, 2.5f);
        }

        return creaturePosition;
    }

    public void AddItemToGameplayTriggerList(GameplayTrigger gameplayTrigger, out bool isAlreadyTriggered)
    {
        // A trigger is added only once per _Id. An existing record keeps its saved isTriggered
        // rather than taking the component's current value.
        if (ReturnGameplayTriggerFromList(gameplayTrigger) == null)
        {
            GameplayTriggerList item = new GameplayTriggerList
            {
                _Id = gameplayTrigger._Id,
                itemName = gameplayTrigger.name,
                isTriggered = gameplayTrigger.IsTriggered
            };

            gameplayTriggerLists.Add(item);
        }

        // Example: a trigger saved as triggered reports true here, even when the freshly loaded
        // component is not triggered.
        isAlreadyTriggered = ReturnIfGameplayHasBeenTriggered(gameplayTrigger);
    }

    public void UpdateItemToGameplayTriggerList(GameplayTrigger gameplayTrigger)
    {
        // Unregistered triggers are ignored; no record is created here.
        GameplayTriggerList item = ReturnGameplayTriggerFromList(gameplayTrigger);

        if (item != null)
        {
            item.isTriggered = gameplayTrigger.IsTriggered;
        }
    }


    /// <summary>
    /// Returns false for an unknown trigger; otherwise it returns the stored flag after a second
    /// lookup.
    /// </summary>
    private bool ReturnIfGameplayHasBeenTriggered(GameplayTrigger gameplayTrigger)
    {
        if (ReturnGameplayTriggerFromList(gameplayTrigger) == null)
        {
            return false;
        }

        return ReturnGameplayTriggerFromList(gameplayTrigger).isTriggered;
    }

    /// <summary>
    /// Linear search by _Id; the first match is returned, and null when none matches.
    /// </summary>
    private GameplayTriggerList ReturnGameplayTriggerFromList(GameplayTrigger gameplayTrigger)
    {
        for (int x = 0; x < gameplayTriggerLists.Count; x++)
        {
            if (gameplayTriggerLists[x]._Id == gameplayTrigger._Id)
            {
                return gameplayTriggerLists[x];
            }
        }

        return null;
    }


    public void AddItemToCreatureGeneratorList(CreatureGenerator creatureGeneratorItem)
    {
        // Registers a generator once. Its spawn count, HP and destroyed state are taken from the
        // component at that moment, and its GUID list starts empty.
        if (ReturnCreatureGeneratorFromList(creatureGeneratorItem) == null)
        {
            CreatureGeneratorList item = new CreatureGeneratorList()
            {
                _Id = creatureGeneratorItem._Id,
                itemName = creatureGeneratorItem.name,
                isDestroyed = creatureGeneratorItem.IsGeneratorDestroyed,
                remainingCreatures = creatureGeneratorItem.nbOfCreatureToSpawn,
                remainingHP = creatureGeneratorItem.GeneratorHPStatus,
                myCreatureGUIDs = new List<string>(),
                isSpawnUnlimited = creatureGeneratorItem.isSpawnInfinite
            };

            creatureGeneratorLists.Add(item);
        }
    }

    /// <summary>
    /// Returns the stored list itself, not a copy, so changes made by the caller change the saved
    /// data. Returns null for an unregistered generator.
    /// </summary>
    public List<string> ReturnCreatureIdsFromGeneratorList(CreatureGenerator creatureGeneratorItem)
    {
        CreatureGeneratorList item = ReturnCreatureGeneratorFromList(creatureGeneratorItem);
        if (item != null)
        {
            return item.myCreatureGUIDs;
        }
        return null;
    }

    /// <summary>
    /// Does nothing when the generator is unregistered or the id is not in its list.
    /// </summary>
    public void RemoveCreatureIdFromGeneratorList(CreatureGenerator creatureGeneratorItem, string id)
    {
        CreatureGeneratorList item = ReturnCreatureGeneratorFromList(creatureGeneratorItem);
        
        if (item != null)
        {
            if (item.myCreatureGUIDs.Contains(id))
            {
                item.myCreatureGUIDs.Remove(id);
            }
        }
    }

    /// <summary>
    /// Copies the destroyed flag, spawn count and HP from the component on every call. A non-empty
    /// id is appended to myCreatureGUIDs; a null or empty id only refreshes the state.
    /// </summary>
    public void UpdateItemToCreatureGeneratorList(CreatureGenerator creatureGeneratorItem, string id)
    {
        CreatureGeneratorList item = ReturnCreatureGeneratorFromList(creatureGeneratorItem);

        if (item != null)
        {
            item.isDestroyed = creatureGeneratorItem.IsGeneratorDestroyed;
            item.remainingCreatures = creatureGeneratorItem.nbOfCreatureToSpawn;
            item.remainingHP = creatureGeneratorItem.GeneratorHPStatus;
            if (!string.IsNullOrEmpty(id))
            {
                item.myCreatureGUIDs.Add(id);
            }
            
        }
    }

    /// <summary>
    /// Linear search by _Id, returning the first match or null.
    /// </summary>
    private CreatureGeneratorList ReturnCreatureGeneratorFromList(CreatureGenerator creatureGenerator)
    {
        for (int x = 0; x < creatureGeneratorLists.Count; x++)
        {
            if (creatureGeneratorLists[x]._Id == creatureGenerator._Id)
            {
                return creatureGeneratorLists[x];
            }
        }

        return null;
    }
    
    
    /// <summary>
    /// Registers once per _Id. An Elevator saves its parent's name, its platform position and the
    /// lever flag for its current side; any other NavigationGameplay gets a record holding only its
    /// _Id.
    /// </summary>
    public void AddItemToNavigationList(NavigationGameplay navigationGameplay)
    {
        NavigationItems item = ReturnNavigationFromList(navigationGameplay);

        Elevator elevator = navigationGameplay as Elevator;
        if (item == null)
        {
            NavigationItems navigationItem = new NavigationItems
            {
                _Id = navigationGameplay._Id
            };
            if (elevator != null)
            {
                navigationItem.itemName = elevator.elevatorParent.name;
                navigationItem.myPos = elevator.elevatorPlatform.position;
                if (elevator.levelIsDown)
                {
                    navigationItem.isLeverDownOn = elevator.IsLeverOn;
                }
                else
                {
                    navigationItem.isLeverUpOn = elevator.IsLeverOn;
                }
            }

            navigationsItemsList.Add(navigationItem);
        }
    }

    /// <summary>
    /// Only elevators with an existing record are updated: the lever flag for the current
    /// levelIsDown side and the platform position. The other side's flag keeps its last value.
    /// </summary>
    public void UpdateItemToNavigationList(NavigationGameplay navigationGameplay)
    {
        NavigationItems item = ReturnNavigationFromList(navigationGameplay);
        Elevator elevator = navigationGameplay as Elevator;
        if (item != null && elevator != null)
        {
            if (elevator.levelIsDown)
            {
                item.isLeverDownOn = elevator.IsLeverOn;
            }
            else
            {
                item.isLeverUpOn = elevator.IsLeverOn;
            }
            item.myPos = elevator.elevatorPlatform.position;
        }
    }

    /// <summary>
    /// Linear search by _Id, returning the first match or null.
    /// </summary>
    private NavigationItems ReturnNavigationFromList(NavigationGameplay navigationGameplay)
    {
        for (int x = 0; x < navigationsItemsList.Count; x++)
        {
            if (navigationsItemsList[x]._Id == navigationGameplay._Id)
            {
                return navigationsItemsList[x];
            }
        }

        return null;
    }
    public void AddItemToCreatureList(BehaviorTree creature)
    {
        Creatures.CreatureType type = creature.CreatureAbility.MyCreature.creatureType;

        // A creature is registered only once. Its level comes from ScenesManager's lookup of its
        // position, and its GameObject is then moved under that level scene.
        if (ReturnCreatureIDFromList(creature) == null)
        {
            var position = creature.transform.position;
            var currentLevel = ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(position);
            // Clones store the parentID from the CreatureCloneEvent on the creature's own
            // GameObject, and other creatures store an empty string. The respawn flag is copied
            // from the creature's CreatureHP.
            CreaturesItems item = new CreaturesItems
            {
                _Id = creature._Id,
                myPos = creature.transform.position,
                myRot = creature.transform.rotation,
                CreatureTypeName = type.ToString(),
                currentLevel = currentLevel,
                isClone = creature.CreatureSpecialAbility.isCreatureClone,
                cloneParentID = creature.CreatureSpecialAbility.isCreatureClone ? creature.gameObject.GetComponent<CreatureCloneEvent>().parentID : string.Empty,
                canCreatureRespawnOnDeath = creature.CreatureComponents.creatureHP.canCreatureRespawnOnDeath,
            };

            creaturesItemsList.Add(item);
            MoveGameObjectToScene(creature.gameObject, currentLevel);
        }
    }


    /// <summary>
    /// Clones and nightmare deaths remove the record entirely, so nothing is saved for them and
    /// nothing is rebuilt later.
    /// </summary>
    public void SetCreatureDead(BehaviorTree creature, bool isFromNightmare = false, bool canCreatureRespawnOnDeath = true)
    {

        //We don't want to save any clones in the nightmares or otherwise.
        if (creature.CreatureSpecialAbility.isCreatureClone || isFromNightmare)
        {
            RemoveCreatureIDFromList(creature);
            return;
        }

        // Unregistered creatures are ignored.
        CreaturesItems item = ReturnCreatureIDFromList(creature);
        if (item != null)
        {
            item.isDead = true;

            
            // Time of death is the time played since the last save, plus the saved total when save
            // info exists. Example: a saved total of 900 and 100 since the last save give
            // timeOfDeath 1000; with respawnDelayInMinutes 5 and a conversion of 60, respawnTime
            // becomes 1300.
            SaveGameManager.SaveGameStats savedInfo = SaveGameManager.ReturnCurrentSaveGameInfo();
            var currentTime = SaveGameManager.ReturnTimeSpentInGameSinceLastSave();
            if (savedInfo != null)
            {
                currentTime = savedInfo.timeSpentInGame + SaveGameManager.ReturnTimeSpentInGameSinceLastSave();
            }

            item.timeOfDeath = currentTime;
            item.respawnTime = item.timeOfDeath + (creature.CreatureAbility.MyCreature.respawnDelayInMinutes * respawnTimerConversion);
            // The caller's flag overwrites the one stored at registration. With false,
            // ScanSerializedAssets keeps the creature dead no matter how much time has passed.
            item.canCreatureRespawnOnDeath = canCreatureRespawnOnDeath;

        }
    }

    public void CreatureMoved(BehaviorTree creature)
    {
        CreaturesItems item = ReturnCreatureIDFromList(creature);

        if (creaturesItemsList == null)
        {
            //We need to stop everything if there is any missing reference
            throw new MissingReferenceException("MovableItem can'T be found in the list");
        }

        // Saves the creature's current transform on each call; the creature must already have a
        // record.
        item.myPos = creature.transform.position;
        item.myRot = creature.transform.rotation;
        // The level is recomputed from the new position. When it differs from the stored level,
        // the GameObject is moved under the new level scene, the record is updated, and
        // CreatureHasChangedLevel is raised, in that order.
        var currentLevel = ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(creature.transform.position);

        //Here we are checking if the creature has changed scene, and if yes, then we update the reference.
        if (currentLevel != item.currentLevel)
        {

            MoveGameObjectToScene(creature.gameObject, currentLevel);
            item.currentLevel = currentLevel;
            CreatureHasChangedLevel?.Invoke(creature);
        }
    }
    /// <summary>
    /// Removes only the first record with the creature's _Id.
    /// </summary>
    private void RemoveCreatureIDFromList(BehaviorTree creature)
    {
        for (int x = 0; x < creaturesItemsList.Count; x++)
        {
            if (creaturesItemsList[x]._Id == creature._Id)
            {
                creaturesItemsList.Remove(creaturesItemsList[x]);
                return;
            }
        }
    }
    /// <summary>
    /// Lookup by _Id; returns null when the creature has no record.
    /// </summary>
    public CreaturesItems ReturnCreatureIDFromList(BehaviorTree creature)
    {
        for (int x = 0; x < creaturesItemsList.Count; x++)
        {
            if (creaturesItemsList[x]._Id == creature._Id)
            {
                return creaturesItemsList[x];
            }
        }

        return null;
    }

    public void AddItemToMovableList(Movable movable)
    {
        // Registers a movable once, with its transform at that moment.
        if (ReturnMovableFromList(movable) == null)
        {
            MovableItems item = new MovableItems
            {
                myPos = movable.transform.position,
                myRot = movable.transform.rotation,
                _Id = movable._Id
            };

            movablesItemsList.Add(item);
        }
    }

    public void ItemMoved(Movable movable)
    {
        // An unregistered movable throws, so AddItemToMovableList must be called before ItemMoved.
        MovableItems item = ReturnMovableFromList(movable);
        if (item == null)
        {
            //We need to stop everything if there is any missing reference
            throw new MissingReferenceException("MovableItem can'T be found in the list");
        }

        item.myPos = movable.transform.position;
        item.myRot = movable.transform.rotation;

    }

    /// <summary>
    /// Linear search by _Id, returning the first match or null.
    /// </summary>
    public MovableItems ReturnMovableFromList(Movable movable)
    {
        for (var x = 0; x < movablesItemsList.Count; x++)
        {
            if (movablesItemsList[x]._Id == movable._Id)
            {
                return movablesItemsList[x];
            }
        }
        return null;
    }


    /* 
     * Items are dropped outside or in the player inventory.
     * They can be picked again.
     * 
     */
    public void ItemIsDropped(ProjectileMovement item, bool isProjectileFromLevel, ResourcesItem resourceItem, Vector3? tempPosition = null, Quaternion? forcedRotationFromChestLoot = null)
    {
        //We store the projectile game object from the nightmare, so we can destroy it when exiting the night.
        if (NightmareManager.Instance != null && NightmareManager.Instance.IsPlayerInNightmareMode)
        {
            // In nightmare mode the item is handed to NightmareManager's list and is not saved at
            // all.
            NightmareManager.Instance.DroppedItemsInLevel.Add(item.gameObject);
            return;
        }

        // Items without a GUID could not be matched on a later load, so they are logged and not
        // saved.
        if (item._Id == string.Empty)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "We are trying to add an item to the serializer, but there is no guid associated! " + item.name, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }

        // An item that is already recorded keeps its resource data and isFromLevel; only position,
        // rotation, scale and level are refreshed. A given tempPosition replaces the transform
        // position and a forced rotation replaces the transform rotation, but the level always
        // comes from the transform position.
        if (ReturnIfDroppedItemExists(item._Id, out DropItems itemsDropped))
        {
            //We just update the position instead.
            itemsDropped.myPos = tempPosition == null ? item.transform.position : (Vector3)tempPosition;
            itemsDropped.myRot = ((forcedRotationFromChestLoot != null) && forcedRotationFromChestLoot != null) ? (Quaternion)forcedRotationFromChestLoot : item.transform.rotation;
            itemsDropped.myScale = item.transform.localScale;
            itemsDropped.currentLevel = ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(item.transform.position);
            return;
        }

        // The new record is built here but is added only after the resource class has been
        // validated.
        DropItems droppedItem = new DropItems
        {
            ResourceItemDropped = resourceItem,
            myPos = tempPosition == null ? item.transform.position : (Vector3)tempPosition,
            myRot = ((forcedRotationFromChestLoot != null) && forcedRotationFromChestLoot != null) ? (Quaternion)forcedRotationFromChestLoot : item.transform.rotation,
            myScale = item.transform.localScale,
            _Id = item._Id
        };

        // A resource class that ResourceManager cannot map to a type aborts the drop, leaving the
        // item in its current scene with no record.
        if (ResourceManager.Instance.ReturnItemTypeFromTypeString(resourceItem.resourceClass) == null)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "The Json file is probably not loaded or the item is invalid! Aborting: " + item.name, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }

        droppedItem.isFromLevel = isProjectileFromLevel;

        droppedItem.currentLevel = ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(item.transform.position);

        itemsDroppedList.Add(droppedItem);

        //We want to store the player position so we can load it later.
        if (resourceItem.isCharacterDead)
        {
            // A dead character's item also records the death location, which ItemIsDestroyed
            // clears again by passing false.
            PlayerManager.Instance.SetPlayerDeathLocation(resourceItem.deadCharacterGUID, true);
        }

        // The item is placed under the level scene found from its transform position.
        MoveGameObjectToScene(item.gameObject, droppedItem.currentLevel);
    }

    /// <summary>
    /// Updates every record with this _Id, not just the first.
    /// </summary>
    public void UpdateDroppedItemPositions(string _Id, Transform itemTransform)
    {
        for (var x = 0; x < itemsDroppedList.Count; x++)
        {
            if (itemsDroppedList[x]._Id == _Id)
            {
                itemsDroppedList[x].myPos = itemTransform.position;
                itemsDroppedList[x].myRot = itemTransform.rotation;
                itemsDroppedList[x].myScale = itemTransform.localScale;
            }
        }
    }


    public void ItemIsDestroyed(ProjectileMovement item)
    {
        // Items with an empty id were never recorded, so there is nothing to remove.
        if (item._Id == string.Empty) { return; }

        // Placeholder record, used only when shouldDestroy becomes true.
        DropItems itemToRemove = new DropItems();
        bool shouldDestroy = false;
        for (int x = 0; x < itemsDroppedList.Count; x++)
        {
            if (item._Id == itemsDroppedList[x]._Id)
            {
                // A level item keeps its record and is marked grabbed, so later scans skip it and
                // ReturnIfItemIsPickedFromLevel reports it as picked. No event is raised for it.
                if (itemsDroppedList[x].isFromLevel)
                {
                    itemsDroppedList[x].isGrabbed = true;
                    return;
                }

                itemToRemove = itemsDroppedList[x];
                shouldDestroy = true;

                if (itemsDroppedList[x].ResourceItemDropped.isCharacterDead)
                {
                    PlayerManager.Instance.SetPlayerDeathLocation(itemsDroppedList[x].ResourceItemDropped.deadCharacterGUID, false);
                }
                break;
            }
        }
        // Removal happens after the loop, and the event is raised only for a record that was
        // actually removed.
        if (shouldDestroy)
        {
            itemsDroppedList.Remove(itemToRemove);
            ItemHasBeenDestroyed?.Invoke(item._Id);
        }

    }

    /// <summary>
    /// Changes only the position of every record with this _Id; rotation and scale are left as they
    /// were.
    /// </summary>
    public void UpdateItemPosition(Vector3 pos, string _Id)
    {
        for (var x = 0; x < itemsDroppedList.Count; x++)
        {
            if (itemsDroppedList[x]._Id == _Id)
            {
                itemsDroppedList[x].myPos = pos;
            }
        }
    }

    /// <summary>
    /// The first match wins. On a miss, the out value is null and false is returned.
    /// </summary>
    public bool ReturnIfDroppedItemExists(string _Id, out DropItems itemsDropped)
    {
        for (var x = 0; x < itemsDroppedList.Count; x++)
        {
            if (itemsDroppedList[x]._Id == _Id)
            {
                itemsDropped = itemsDroppedList[x];
                return true;
            }
        }

        itemsDropped = null;
        return false;
    }

    /// <summary>
    /// Changes only the rotation of every record with this _Id.
    /// </summary>
    public void UpdateDroppedItemRotation(string _Id, Quaternion quaternion)
    {
        for (var x = 0; x < itemsDroppedList.Count; x++)
        {
            if (itemsDroppedList[x]._Id == _Id)
            {
                itemsDroppedList[x].myRot = quaternion;
            }
        }
    }

    /// <summary>
    /// True only for a level item that has been marked grabbed. Unknown ids and dropped (non-level)
    /// items return false.
    /// </summary>
    public bool ReturnIfItemIsPickedFromLevel(string _Id)
    {
        for (var x = 0; x < itemsDroppedList.Count; x++)
        {
            if (itemsDroppedList[x]._Id == _Id)
            {
                if (itemsDroppedList[x].isFromLevel == true)
                {
                    return itemsDroppedList[x].isGrabbed;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Reparents an object under the level scene that contains its position.
    /// </summary>
    public void SetAssetToCorrectRootScene(GameObject go)
    {
        var currentLevel = ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(go.transform.position);
        MoveGameObjectToScene(go, currentLevel);
    }

    public void MoveGameObjectToScene(GameObject gameObjectToMove, LevelManager.AllLevels currentScene)
    {
        // Objects with the player tag are never moved between scenes.
        if (gameObjectToMove.CompareTag(TagsList.ReturnPlayerTag()))
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "The gameobject (character player?) :" + gameObjectToMove.name + " can't be moved in the scene: " + currentScene.ToString() + "\n Aborting.", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }

        //When we move the scene, we need to check the parent of the moved object, which cannot be another gameobject scene
        if (gameObjectToMove.transform.parent != null)
        {
            // Unity's SceneManager.MoveGameObjectToScene only accepts root objects, so the parent
            // is cleared first. This happens even when the move is then aborted for
            // LevelManager.AllLevels.None.
            gameObjectToMove.transform.parent = null;
        }
        if (currentScene == LevelManager.AllLevels.None)
        {
            var identifier = gameObjectToMove.GetComponentInChildren<GUIDGenerator>();
            var guid = identifier != null ? identifier._id : string.Empty;
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "The gameobject :" + gameObjectToMove.name + " (id: " + guid + ") required the move in the invalid scene: " + currentScene.ToString() + "\n Aborting.", Utils.DebugCode.HighWarning,
                gameObjectToMove.scene.name, Utils.DebugCode.LowWarning, "Transform position for the item: " + gameObjectToMove.transform.position, Utils.DebugCode.Informative, "");
            return;
        }

        // The scene is looked up by the enum value's name, so each level value must match a loaded
        // scene's name. The InitializeLevel roots are collected before the move, and only active
        // ones count.
        var scene = SceneManager.GetSceneByName(currentScene.ToString());
        var initializeLevels = scene.GetRootGameObjects().Where(x => (x.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.InitializeLevel)) && x.activeSelf == true)).ToList();

        //Moves the arrived object in the current scene
        SceneManager.MoveGameObjectToScene(gameObjectToMove, scene);


        // The first active InitializeLevel root becomes the parent. Without one, the object stays
        // at the scene root and an error is logged.
        if (initializeLevels.Count > 0)
        {
            gameObjectToMove.transform.parent = initializeLevels[0].transform;
        }
        else
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "No InitializeLevel folder found! Are you missing the Prefab or the tag :\" InitializeLevel \"", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }
    }


}
