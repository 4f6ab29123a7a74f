using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using UnityEngine;

public class LootGenerator : MonoBehaviour
{
    #region Variables

    [Space(6)]
    [Header("--- Loot Properties ---")]

    [Tooltip("This is the max number of spawned items in the volumes / level.")]
    [SerializeField]
    int maxLootSpawn = 10;
    
    [Tooltip("This is the nb of tiles that will separate the spawned items.")]
    [SerializeField]
    public int minSpaceBetweenLootInTiles = 10;

    [SerializeField]
    [Tooltip("We need a delay before we spawn the items, otherwise they will spawn twice.\nActually, we need to wait for the serializer to be done, otherwise the items are registered before the serializer can respawn the items.")]
    float spawnDelay = .1f;

    [Space(6)]
    [Header("--- Loot ---")]
    [Tooltip("Will look in the list and spawn the items accordingly")]
    public List<LootGeneratorProperties> itemsToSpawn = new();
    
    [Tooltip("If the scriptable object loot generator items is empty, we use the list of items in the loot generator class")]
    public LootGeneratorSO lootGeneratorItems;

    [SerializeField]
    List<GameObject> chestsToSpawn = new();
    [Space(6)]
    [Header("--- Chests ---")]
    [SerializeField]
    [Tooltip("If TRUE, will spawn a chest in the level")]
    bool shouldSpawnChest;

    [Space(6)]
    [Header("--- Properties ---")]
    [SerializeField]
    GameObject spawnBounds;
    [SerializeField]
    public List<GeneratedLootProperties> generatedLootProperties = new();
    [SerializeField]
    GameObject chestLocations;
    [SerializeField]
    GUIDGenerator gUIDGenerator;

    List<Bounds> myBoxColliders = new();
    List<Bounds> myForbiddenBoxColliders = new();

    [SerializeField]
    public List<Vector3> spawnedPositions = new();
    List<Transform> chestPositions = new();
    
    [HideInInspector]
    public List<string> myRawPrefixNames = new()
    {
        "cinder",
        "ember",
        "flower",
        "fragment",
        "gland",
        "mushroom",
        "petal",
        "scale",
        "shard",
        "wood",
    };

    LevelManager.AllLevels myCurrentLevel = LevelManager.AllLevels.None;
    
    const int currentSecondFactorValue = 60;
    
    List<Vector3Int> positionsInsideBounds = new();
    
    #endregion
    
    #region Private Methods

    /// <summary>
    /// Subscribes on every enable with no matching unsubscribe shown, so each re-enable adds
    /// another handler for the same event.
    /// </summary>
    void OnEnable()
    {
        SerializationManager.ItemHasBeenDestroyed += ItemHasBeenDestroyed;

        //If we have a scriptable object in the generator, we set the default properties
        SetDefaultLootProperties();
        
        AddColliders();
        
        AddChestLocations();
        
        // Must run after AddColliders, because it filters tiles against the spawn and forbidden
        // bounds gathered there.
        CollectPositions();
        
        // Spawning waits for managers and serialization, so it happens at least spawnDelay seconds
        // after enable, never in the same frame.
        StartCoroutine(WaitForResourceManager());
    }

    List<LootGeneratorProperties> ReturnLootGeneratorItemList()
    {
        if (lootGeneratorItems == null || lootGeneratorItems.itemsToSpawn.Count <= 0)
            return itemsToSpawn;
        
        return lootGeneratorItems.itemsToSpawn;
    }
    
    void SetDefaultLootProperties()
    {
        //If the scriptable object is not set, we exit the method
        if (lootGeneratorItems == null)
            return;
        
        //We set the default properties if the scriptable object is set
        maxLootSpawn = lootGeneratorItems.maxLootSpawn;
        minSpaceBetweenLootInTiles = lootGeneratorItems.minSpaceBetweenLootInTiles;
        spawnDelay = lootGeneratorItems.spawnDelay;
        
        //We don't assign the chest, because there is no chest scriptable objects for the moment / might add it later in the future
    }

    void ItemHasBeenDestroyed(string _Id)
    {
        if (generatedLootProperties == null)
            return;
        
        var item = generatedLootProperties.Where(x => x.itemGUID == _Id).FirstOrDefault();

        if (item == null)
            return;
        
        // A name with no match in the active item list leaves currentItem null, and reading its
        // respawn delay then throws.
        var currentItem = ReturnLootGeneratorItemList().Where(x => x.name == item.itemName).FirstOrDefault();
                    
        var saveGameStats = SaveGameManager.ReturnCurrentSaveGameInfo();

        var currentTimeInGame = SaveGameManager.ReturnTimeSpentInGameSinceLastSave();

        if (saveGameStats != null)
            currentTimeInGame = saveGameStats.timeSpentInGame + SaveGameManager.ReturnTimeSpentInGameSinceLastSave();

        item.timeOfGrab = currentTimeInGame;

        // Respawn time is in seconds of game time, e.g. grab at 300 s with a 10 minute delay gives
        // 300 + 10 * 60 = 900 s.
        item.timeOfRespawn = currentTimeInGame + (currentItem.respawnDelayInMinutes * currentSecondFactorValue);

        // Keeps the slot with only its timers, so UpdateListBasedOnFreeSlots can reuse it once
        // timeOfRespawn has passed.
        item.ClearItemInfo();
    }
    
    bool ReturnIfItemCanBeRespawned(float itemRespawnDelay)
    {
        var currentTimeInGame = SaveGameManager.ReturnCurrentTimeInGame();
        
        //Check if what we have in game, since last save is over than time spent in game
        return itemRespawnDelay <= currentTimeInGame;
    }

    IEnumerator WaitForResourceManager()
    {
        yield return new WaitUntil(() => ResourceManager.Instance);
        
        yield return new WaitUntil(() => ResourceManager.Instance.IsDictOfResourcesBuilt == true);
        
        yield return new WaitUntil(() => TileManager.instance != null);
        
        yield return new WaitUntil(() => TileManager.instance.IsTileManagerDictCompleted);
        
        yield return new WaitUntil(() => LootManager.Instance != null);

        //We are waiting for the serialization to be done to prevent items to be duplicated!
        yield return new WaitUntil(() => SerializationManager.IsSerializationComplete == true);

        // The extra wait runs after serialization reports complete, so restored items are in place
        // before new ones register.
        yield return new WaitForSeconds(spawnDelay);
        
        // Registration must come before spawning, since the loot manager may hand back the saved
        // list that the spawn checks read.
        RegisterToLootManager();
        
        if(shouldSpawnChest)
            SpawnChests();
        
        SpawnItems();
    }

    void RegisterToLootManager()
    {
        //We register to loot manager to get the new loot generated properties
        var newGeneratedLootPropertiesList = LootManager.Instance.AddLootGenerator(gUIDGenerator._id, generatedLootProperties);
        
        if(newGeneratedLootPropertiesList != null)
            generatedLootProperties = newGeneratedLootPropertiesList;
    }

    void AddColliders()
    {
        //We need to activate the game object that store the bounds
        if (!spawnBounds.activeSelf)
            spawnBounds.SetActive(true);

        // Bounds are read while the object is forced active, then it is turned off again below so
        // the volumes stay hidden in play.
        myBoxColliders = spawnBounds.GetComponentsInChildren<BoxCollider>(true).Select(x => x.bounds).ToList();

        var myGameObjects = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.LootSpawnForbiddenArea)).ToList();

        var myMovableGameObjects = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.BoundingBoxMovableArea)).ToList();

        // Every tagged object needs a BoxCollider in its children, otherwise reading its bounds
        // fails.
        myForbiddenBoxColliders = myGameObjects.Select(x => x.GetComponentInChildren<BoxCollider>(true))
                .Select(x => x.bounds)
                .ToList();
        
        myForbiddenBoxColliders.AddRange(myMovableGameObjects.Select(x => x.GetComponentInChildren<BoxCollider>(true))
            .Select(x => x.bounds)
            .ToList());
        
        if(myBoxColliders.Count < 1)
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "myBoxColliders is empty! Cannot spawn items");
        
        spawnBounds.SetActive(false);
    }
    
    void AddChestLocations()
    {
        for (int i = 0; i < chestLocations.transform.childCount; i++)
        {
            chestPositions.Add(chestLocations.transform.GetChild(i).transform);
        }
    }
    
    void SpawnItems()
    {
        //If we have player, we directly remove the position around where it is currently (so we don't spawn where the player is located)
        if (PlayerPositionManager.Instance && PlayerPositionManager.Instance.MyPlayer != null)
            positionsInsideBounds = RemoveTilesFromSelection(PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition, positionsInsideBounds);

        // Each live item or item still waiting to respawn in the list takes one slot of the budget
        // and clears its surrounding tiles.
        if (generatedLootProperties.Count > 0)
        {
            for (int i = 0; i < generatedLootProperties.Count; i++)
            {
                if (!generatedLootProperties[i].isChest)
                {
                    if (generatedLootProperties[i].timeOfRespawn <= 0)
                    {
                        //If the loot is not respawnable, we remove the current position from selection
                        positionsInsideBounds = RemoveTilesFromSelection(generatedLootProperties[i].itemPosition, positionsInsideBounds);
                        
                        // Decrementing maxLootSpawn is lasting for this component, so a second
                        // SpawnItems run would start from the lower budget.
                        maxLootSpawn--;
                    }
                    else
                    {
                        //If the item can't be respawned yet, we remove the current position from selection
                        if (!ReturnIfItemCanBeRespawned(generatedLootProperties[i].timeOfRespawn))
                        {
                            positionsInsideBounds =
                                RemoveTilesFromSelection(generatedLootProperties[i].itemPosition, positionsInsideBounds);
                            maxLootSpawn--;
                        }
                    }
                }
            }
        }
        
        //We create a generic list with all the resources available
        var itemsToSpawnList = new List<ResourcesItem>();
        var itemsFromSpawnList = ReturnLootGeneratorItemList();

        for (int i = 0; i < itemsFromSpawnList.Count; i++)
        {
            var itemToAdd = (ResourcesItem)ResourceManager.Instance.ReturnResourcesItemNewSerialized(itemsFromSpawnList[i].name);
                
            //We make sure that we don't add quest object, object that are not already unlocked, or an item whose roll
            //misses its probability to spawn
            if (itemToAdd.isQuestItem || itemToAdd.isRecipeDisabled ||
                itemsFromSpawnList[i].probabilityPercent < UnityEngine.Random.Range(0f, 1f))
                continue;
            
            if (!itemToAdd.stackable)
                itemToAdd.currentStackable = 1;
            else
            {
                var randomCount = 0;
                
                // A null countRange does not match this pattern and reaches the Range call below.
                // The int overload excludes the upper bound, so { 1, 3 } yields 1 or 2.
                if (itemsFromSpawnList[i].countRange is { Length: not 2 })
                    randomCount = 1;
                else
                {
                    randomCount = UnityEngine.Random.Range(
                        itemsFromSpawnList[i].countRange[0],
                        itemsFromSpawnList[i].countRange[1]);
                }
                    
                itemToAdd.currentStackable = randomCount;
            }    
                
            itemsToSpawnList.Add(itemToAdd);
        }
        
        //We make sure to shuffle the list to have different item spawning for each run
        var shuffledItemToSpawnList = Utils.ShuffleList(itemsToSpawnList);

        //If the shuffled item count has less objects than the max loot spawn, we make sure to limit the loop to avoid an overflow exception
        if (shuffledItemToSpawnList.Count < maxLootSpawn)
            maxLootSpawn = shuffledItemToSpawnList.Count;
        
        //We loop through this shuffled list and we spawn objects at the positions from the positionsInsideBounds list
        for (int i = 0; i < maxLootSpawn; i++)
        {
            //If there is no position to spawn loot into, we break out of the loop
            if (positionsInsideBounds.Count <= 0)
                break;
            
            // The int overload of Random.Range excludes the maximum, so the index is always valid
            // while the list is non-empty.
            var pos = positionsInsideBounds[UnityEngine.Random.Range(0, positionsInsideBounds.Count)];

            //We raycast to make sure there is "collision" for each position
            if (LootManager.Instance.RaycastLootPosition(pos, out var hitInfo) && !TagsList.ReturnForbiddenPlacement(hitInfo.collider))
            {
                //We check if the position is inside one of the forbidden area
                if (myForbiddenBoxColliders.Any(bounds => bounds.Contains(pos)))
                {
                    //If the position is inside one of the bound, we skip the spawning and continue in the loop
                    Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Loot, "Skipping! The position is inside a forbidden area! Loot Container Name: " + gameObject.name + " Guid: " + GetComponent<GUIDGenerator>()._id);
                }
                else
                {
                    var spawnedPos = LootManager.Instance.ReturnLootPosition(hitInfo.point);
                    
                    LootSpawn.SpawnItem(null, spawnedPos, out var outSpawnedItemID, new()
                    {
                        shuffledItemToSpawnList[i]
                    });
                    
                    //Add the loot if it's not a chest
                    AddLootToList(false, shuffledItemToSpawnList[i].itemName, pos, Quaternion.identity, shuffledItemToSpawnList[i].currentStackable, outSpawnedItemID.Count > 0 ? outSpawnedItemID[0] : string.Empty);

                    //We remove this position and the surrounding ones from the positionsInsideBounds to make sure there is space between each loot in the level
                    positionsInsideBounds = RemoveTilesFromSelection(pos, positionsInsideBounds);
                }
            }
        }
    }
    
    void CollectPositions()
    {
        //First we sort all the tiles position in scene, this will give us a bounds to be able to spawn containers in this area, we create a dictionary of tiles and true if there is a tile, false if empty
        
        //We look for a level in the tile manager dictionary, if the scene was not augmented, we will use the current scene name to get our current level
        
        if (myCurrentLevel == LevelManager.AllLevels.None)
        {
            var levelFromGenerator = gameObject.scene.name;
            
            //We parse the gameObject scene name string into a Level Manager enum
            if (Enum.TryParse(levelFromGenerator, out LevelManager.AllLevels currentLevel))
                myCurrentLevel = currentLevel;
        }
        
        if (myCurrentLevel == LevelManager.AllLevels.None)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "Can't spawn loot generator! No Scene container found! Loot Container Name: " + gameObject.name + " Guid: " + GetComponent<GUIDGenerator>()._id);
            // Without a level, positionsInsideBounds stays empty and SpawnItems places nothing.
            return;
        }

        var myCurrentLevelTileDics = TileManager.instance.ReturnLevelTileMap(myCurrentLevel);

        //We are getting unwanted positions near other elements that we don't want to spawn loot (chest, movable objects, etc...)

        var chestsList = FindObjectsByType<TileSetCustomTile>(FindObjectsInactive.Include, FindObjectsSortMode.None)?.Select(x => x.transform.position.ToVector3Int()).ToList();
        
        var exitTeleportObjects = FindObjectsByType<TeleportPlayer>(FindObjectsInactive.Include, FindObjectsSortMode.None)?.Select(x => x.transform.position.ToVector3Int()).ToList();
        
        var unavailableTiles = FindObjectsByType<TileVisibility>(FindObjectsInactive.Include, FindObjectsSortMode.None)?.Where(x => x.tileType != TileVisibility.TileType.None).Select(x => x.parentTransform.position.ToVector3Int()).ToList();

        // Keeps only occupied tiles that lie inside at least one spawn volume and outside every
        // forbidden volume.
        positionsInsideBounds = myCurrentLevelTileDics.Where(pair => pair.Value && myBoxColliders.Any(bounds => bounds.Contains(pair.Key)))
                .Where(pair => pair.Value && !myForbiddenBoxColliders.Any(bounds => bounds.Contains(pair.Key)))
                .Select(pair => pair.Key.ToVector3Int())
                .ToList();
        
        if(chestsList != null)
            positionsInsideBounds = positionsInsideBounds.Except(chestsList).ToList();
        
        if(unavailableTiles != null)
            positionsInsideBounds = positionsInsideBounds.Except(unavailableTiles).ToList();
        
        if(exitTeleportObjects != null)
            positionsInsideBounds = positionsInsideBounds.Except(exitTeleportObjects).ToList();
    }
    
    List<Vector3Int> RemoveTilesFromSelection(Vector3 currentPos, List<Vector3Int> listOfPositions)
    {
        var tilesToRemove = TileManager.instance.ReturnAllTileAroundPoint(currentPos, minSpaceBetweenLootInTiles, true);
        // Adds the centre point itself so it is excluded even when the surrounding query leaves it
        // out.
        tilesToRemove.Add(currentPos);
        
        var convertedAllTilesAroundPoint = tilesToRemove.Select(x => x.ToVector3Int()).ToList();
        
        // Except also removes duplicates from the remaining list.
        return listOfPositions.Except(convertedAllTilesAroundPoint).ToList();
    }
    
    void SpawnChests()
    {
        //If we already have a chest in the scene that we didn't opened, we don't spawn any chest
        if (generatedLootProperties.Any(x => x.isChest))
            return;
        
        // Both lists must be non-empty; with zero elements Range returns 0 and indexing throws.
        var chestToSpawn = chestsToSpawn[UnityEngine.Random.Range(0, chestsToSpawn.Count)];
        var chestPos = chestPositions[UnityEngine.Random.Range(0, chestPositions.Count)];
        
        var chestGO = Instantiate(chestToSpawn, chestPos.position, chestPos.rotation);
        chestGO.transform.SetParent(transform);
        
        //We make sure the chest guid has a proper guid
        var guidGenerator = chestGO.GetComponentInChildren<GUIDGenerator>();
        // The id is read below even when no GUIDGenerator exists, which throws in that case.
        if (guidGenerator && string.IsNullOrEmpty(guidGenerator._id))
            guidGenerator.ForceGenerateID();

        // A stack of -1 stands for a chest, which has no item count.
        AddLootToList(true, chestGO.name, chestPos.position, chestPos.rotation, -1, guidGenerator._id);
        
        //When we spawn the chest, we make sure to update the dictionary at all chest locations to true (to make sure we don't overlap with another chest if it's 5 meters away)
        for (int i = 0; i < chestPositions.Count; i++)
        {
            if (chestPositions[i] != chestPos)
            {
                // Marks every other chest spot as occupied so loot avoids those tiles too.
                TileManager.instance.UpdateTileStateInDictionary(chestPositions[i].position, true);
            }
        }
    }

    void AddLootToList(bool isChest, string itemName, Vector3 position, Quaternion quaternion, int currentStack, string itemGUID)
    {
        //We create a new generatedLootProperties and save that in our loot generator list
        var currentLootProperties = new GeneratedLootProperties()
        {
            isChest = isChest,
            itemName = itemName,
            itemPosition = position,
            itemRotation = quaternion,
            lootGeneratorGUID = gUIDGenerator._id,
            itemStackValue = currentStack,
            itemGUID = itemGUID,
            timeOfGrab = 0,
            timeOfRespawn = 0
        };
        
        //We save the new properties in our list
        if (isChest)
            generatedLootProperties.Add(currentLootProperties);
        else
            UpdateListBasedOnFreeSlots(currentLootProperties);
        
        //We create a list of spawned items, we save thig but we don't need for the moment
        spawnedPositions.Add(position);
    }

    /// <summary>
    /// Reuses the first slot whose respawn time has passed; otherwise it appends, so the list grows
    /// only when no slot is free.
    /// </summary>
    void UpdateListBasedOnFreeSlots(GeneratedLootProperties generatedLoot)
    {
        for (int i = 0; i < generatedLootProperties.Count; i++)
        {
            if (generatedLootProperties[i].timeOfRespawn > 0)
            {
                if (ReturnIfItemCanBeRespawned(generatedLootProperties[i].timeOfRespawn))
                {
                    generatedLootProperties[i] = generatedLoot;
                    return;
                }
            }
        }
        
        //If we can't use any free slot, we simply add the item to the list
        generatedLootProperties.Add(generatedLoot);
    }
    #endregion
    
    #region Custom Serializable Class

    [Serializable]
    [ProtoContract]
    public class GeneratedLootProperties
    {
        [ProtoMember(1)]
        public string itemName;
        [ProtoMember(2)]
        public Vector3 itemPosition;
        [ProtoMember(3)]
        public Quaternion itemRotation;
        [ProtoMember(4)]
        public int itemStackValue;
        [ProtoMember(5)]
        public string lootGeneratorGUID;
        [ProtoMember(6)]
        public string itemGUID;
        /// <summary>
        /// Proto field numbers must stay unchanged, or saved data will no longer map onto these
        /// fields.
        /// </summary>
        [ProtoMember(10)]
        public bool isChest;
        [ProtoMember(20)]
        public float timeOfGrab;
        [ProtoMember(21)]
        public float timeOfRespawn;

        public void ClearItemInfo()
        {
            itemName = string.Empty; 
            itemPosition = Vector3.zero;
            itemRotation = Quaternion.identity;
            itemStackValue = 0;
            lootGeneratorGUID = string.Empty;
            itemGUID = string.Empty;
            isChest = false;
            
            //We don't change the properties timeOfRespawn and timeOfGrab, they are needed for the respawning items
        }
    }

    [Serializable]
    public class LootGeneratorProperties
    {
        public string name;
        public ResourcesEnum.RawType itemToSpawn;
        
        [ConditionalEnumHide(nameof(itemToSpawn), (int)ResourcesEnum.RawType.None, HideInInspector = false)]
        public ResourcesEnum.RefinedType refinedItemToSpawn;
        
        [Tooltip("Min / Max amount")]
        public int[] countRange = { 1, 3 };

        [Space(4)] [Tooltip("Probability to Spawn")] [Range(0, 1)]
        public float probabilityPercent = .75f;

        [Space(4)] [Tooltip("Respawn Delay in minutes")] [Range(1, 60)]
        public int respawnDelayInMinutes = 10;
    }

    #endregion
}
