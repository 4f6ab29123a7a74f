// The host's part: the game levels the jobs load. Engine scene files are not part of the project, so each
// level named in the level data (LevelStreamingSO's groups and spawn points, the nightmare levels) is
// registered as a scene whose builder makes what the level scene holds: a root tagged InitializeLevel
// (LevelManager.EnableSceneRootPrefab shows or hides it) with its SceneContainer box around the level's
// floor tiles (TileManagerSO). See GameHost.cs.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class GameHost
{
    /// <summary>The level data the levels are built from (LevelManager.levelStreamingSO reads the same asset).</summary>
    static LevelStreamingSO LevelStreaming { get { return Resources.Load<LevelStreamingSO>("LevelStreamings"); } }

    static TileManagerSO FloorTiles { get { return Resources.Load<TileManagerSO>("TileManager"); } }

    // [LevelManager.LoadAsync] a level group loads its levels by name; [LevelManager.InjectNightmareLevel]
    // adds the nightmare level NightmareManager picks.
    static void RegisterLevels()
    {
        var streaming = LevelStreaming;
        var levels = streaming.levelStreamingReferences.SelectMany(r => r.visibleLevels.Concat(r.hiddenLevels))
            .Concat(streaming.levelSpawnPointProperties.Select(p => p.myLevel))
            .Concat(Enum.GetValues(typeof(LevelManager.AllLevels)).Cast<LevelManager.AllLevels>().Where(l => l.ToString().StartsWith("Nightmare_")))
            .Distinct();
        foreach (var level in levels)
        {
            PlayerLoop.RegisterScene(level.ToString(), scene => BuildLevel(level));
        }
    }

    // [LevelManager.EnableSceneRootPrefab] the root tagged InitializeLevel; [SceneContainer.OnEnable]
    // registers the level's box with ScenesManager, which ScenesManager.ReturnPlayerCurrentLevel
    // (the save's current level) and NavigationBase.SceneIsLoaded read.
    static void BuildLevel(LevelManager.AllLevels level)
    {
        var root = new GameObject(level.ToString()) { tag = Tag(TagsList.TagsLists.InitializeLevel) };
        var container = root.AddComponent<SceneContainer>();
        container.currentLevel = level;
        var tiles = FloorTiles.listOfTiles.Where(t => t.myTileLevel == level).SelectMany(t => t.myTileProperties).Select(t => (Vector3)t.tilePositionInWorld).ToList();
        if (tiles.Count == 0) return;
        var min = tiles.Aggregate(Vector3.Min) - new Vector3(1.5f, 1, 1.5f);
        var max = tiles.Aggregate(Vector3.Max) + new Vector3(1.5f, 3, 1.5f);
        var box = Add<BoxCollider>("Container", root.transform);
        box.gameObject.tag = Tag(TagsList.TagsLists.SceneContainerCollider);
        box.transform.position = (min + max) / 2;
        box.size = max - min;
        container.boxCollider = box;
        BuildFloor(root.transform, tiles);
    }

    // [Throw: a click on the floor drops the item there; ProjectilePhysical.RayCastProjectile and
    // LootManager.RaycastLootPosition put items on the ground below them] the level's floor, a Ground-tagged
    // collider on layer 8 (the ground) under each tile, its top at the tile's height.
    static void BuildFloor(Transform level, System.Collections.Generic.List<Vector3> tiles)
    {
        foreach (var tile in tiles)
        {
            var floor = Add<BoxCollider>("Floor", level);
            floor.gameObject.tag = Tag(TagsList.TagsLists.Ground);
            floor.gameObject.layer = 8;
            floor.transform.position = tile + new Vector3(0, -0.05f, 0);
            floor.size = new Vector3(3, 0.1f, 3);
        }
    }

    // ---- level objects the item jobs act on: a test adds them to the loaded level ----

    /// <summary>The root of a loaded level, where its objects live (BuildLevel).</summary>
    public static Transform LevelRoot(LevelManager.AllLevels level)
    {
        return SceneManager.GetSceneByName(level.ToString()).GetRootGameObjects()[0].transform;
    }

    // An object of a level's prefab: built inactive under the level, its fields set, then woken as Unity
    // instantiates a prefab.
    static GameObject LevelObject(string name, Transform level, Vector3 position)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(level, false);
        go.transform.position = position;
        go.AddComponent<GUIDGenerator>();
        return go;
    }

    /// <summary>
    /// A chest [ChestBox: Gameplay.OnMouseDown → Animate] with its loot table [lootItems, a LootItemsSO in
    /// Resources/Loot], locked with a key unless None; the player stands at standPosition to use it [playerPosition],
    /// the loot spawns around its inside [chestLootPosition] and its lid turns [chestTop]; its collider
    /// [chestBoxesColliders], its audio source and blank clips [PlayAudio, the waits on useKey and breakLock].
    /// </summary>
    public static ChestBox BuildChest(Transform level, Vector3 position, Vector3 standPosition, string lootTable, ResourcesEnum.KeyType key)
    {
        var go = LevelObject("Chest", level, position);
        var chest = go.AddComponent<ChestBox>();
        Set(chest, "chestBoxesColliders", new System.Collections.Generic.List<BoxCollider> { go.AddComponent<BoxCollider>() });
        Add<AudioSource>("Audio", go.transform);
        Set(chest, "playerPosition", new GameObject("PlayerPosition").transform);
        Set(chest, "chestLootPosition", new GameObject("LootPosition").transform);
        Set(chest, "chestTop", new GameObject("Lid").transform);
        foreach (var field in new[] { "playerPosition", "chestLootPosition", "chestTop" }) Get<Transform>(chest, field).SetParent(go.transform, false);
        Get<Transform>(chest, "playerPosition").position = standPosition;
        Get<Transform>(chest, "chestLootPosition").localPosition = new Vector3(0, 0.5f, 0);
        BlankArt(chest);
        chest.lootItems = Resources.Load<LootItemsSO>("Loot/" + lootTable);
        chest.isLocked = key != ResourcesEnum.KeyType.None;
        chest.keyNeeded = key;
        go.SetActive(true);
        return chest;
    }

    /// <summary>
    /// An offering altar [Altar: its trigger counts the world items that enter it, OnTriggerEnter] whose surface
    /// takes dropped items [Throw: a Ground-tagged collider on layer 8]. With a recipe it exchanges [itemsToExchange,
    /// ExchangeItems on the altar: the items on it, the reward spawned at exchangedItemPosition; it compares
    /// every offering, isUnlimitedOffering]; else it fires once
    /// the offering lies on it [itemsOnAltar, GameplayTrigger.UpdateBehaviour, no object to trigger].
    /// </summary>
    public static Altar BuildAltar(Transform level, Vector3 position, ResourcesEnum.LootableItems[] offering, string recipe = null, ResourcesEnum.LootableItems reward = null)
    {
        var go = LevelObject("Altar", level, position);
        var surface = go.AddComponent<BoxCollider>();
        surface.size = new Vector3(1, 1, 1);
        go.tag = Tag(TagsList.TagsLists.Ground);
        go.layer = 8;
        var altar = go.AddComponent<Altar>();
        altar.objectToTrigger = new Gameplay[0];
        if (recipe == null)
        {
            altar.itemsOnAltar.AddRange(offering);
        }
        else
        {
            // an exchange station compares every new offering [isUnlimitedOffering]
            Set(altar, "isUnlimitedOffering", true);
            var exchange = go.AddComponent<ExchangeItems>();
            Set(altar, "exchangeItems", exchange);
            altar.itemsToExchange.Add(new Altar.ItemsToExchange { name = recipe, exchangedItem = reward, exchangeItemScript = exchange, exchangedItemPosition = go.transform });
            altar.itemsToExchange[0].itemsOnAltar.AddRange(offering);
        }
        go.SetActive(true);
        return altar;
    }

    /// <summary>A spot of ground a shovel digs [DigManager: the collider tagged DigLocation one tile ahead of the party,
    /// Dig with canDigHole], with or without a secret.</summary>
    public static Dig BuildDigSpot(Transform level, Vector3 position, Dig.DigType type, bool isSecret)
    {
        var go = LevelObject("DigSpot", level, position);
        go.tag = Tag(TagsList.TagsLists.DigLocation);
        go.AddComponent<BoxCollider>().size = new Vector3(3, 0.2f, 3);
        var dig = go.AddComponent<Dig>();
        Set(dig, "digType", type);
        dig.canDigHole = true;
        dig.isHoleSecret = isSecret;
        go.SetActive(true);
        return dig;
    }

    /// <summary>
    /// A node to harvest [HarvestingProgress on the ground layer, tagged Harvesting, with its HarvestingType: the tool it
    /// asks (Alchemist: a click picks it, OnMouseDown; else a weapon's swing, PlayerUseWeapon.IsPlayerHarvesting), its
    /// size (the hits it takes) and the raw item it gives]: one mesh a step of its wear [allSteps] and blank sounds.
    /// </summary>
    public static HarvestingProgress BuildHarvestNode(Transform level, Vector3 position, ResourcesEnum.CraftingToolRequirement tool, ResourcesEnum.RawType gives, int steps)
    {
        var go = LevelObject("HarvestNode", level, position);
        go.tag = Tag(TagsList.TagsLists.Harvesting);
        go.layer = 8;
        go.AddComponent<BoxCollider>();
        var type = go.AddComponent<HarvestingType>();
        type.harvestingClass = tool;
        type.HarvestingCustomSize = HarvestingType.HarvestingSize.Small;
        type.HarvestingCustomItemTypeRaw = gives;
        var node = go.AddComponent<HarvestingProgress>();
        node.allSteps = new GameObject[steps];
        for (int i = 0; i < steps; i++) node.allSteps[i] = new GameObject("Step" + i);
        foreach (var step in node.allSteps) step.transform.SetParent(go.transform, false);
        Set(node, "allVfxStages", new Transform[0]);
        BlankArt(node);
        go.SetActive(true);
        return node;
    }

    /// <summary>
    /// The door of a hideout [BankHideout: the first click inside discovers it, HideoutManager.AddHideoutToDict under
    /// its id, the hideout of Resources/Hideouts]: its click [CustomMouseEvents.onMouseDownEvent wired to
    /// CallbackOnMouseDown(true), as the scene wires it], the places inside and outside and the hideout's bank
    /// building [myBuildingBankClass: BuildingClass with its tier states].
    /// </summary>
    public static BankHideout BuildHideoutDoor(Transform level, Vector3 position, string id, Vector3 inside, Vector3 outside)
    {
        var go = LevelObject("HideoutDoor", level, position);
        go.GetComponent<GUIDGenerator>()._id = id;
        go.AddComponent<BoxCollider>();
        var door = go.AddComponent<BankHideout>();
        door.guidGenerator = go.GetComponent<GUIDGenerator>();
        door.myCurrentNetworkGroup = HideoutNetworkGroup.HideoutNetwork.TheCastleNetwork;
        // None: its level is found from its place when it starts
        door.myHideoutName = LevelManager.AllLevels.None;
        foreach (var (field, at) in new[] { ("positionInside", inside), ("positionOutside", outside), ("positionFromNavigation", outside) })
        {
            var point = new GameObject(field).transform;
            point.SetParent(go.transform, false);
            point.position = at;
            Set(door, field, point);
        }
        var building = Add<BuildingClass>("Bank", go.transform);
        building.buildingType = BuildingClass.BuildingType.Bank;
        building.buildingLevel = building.buildingLevelMaxCapacity = BuildingClass.BuildingLevel.Tier1;
        foreach (var group in new[] { "StateGroup", "BuidingSizeGroup", "MapBusyTileGroup" })
        {
            var tiers = new GameObject(group);
            tiers.transform.SetParent(building.transform, false);
            new GameObject(BuildingClass.BuildingLevel.Tier1.ToString()).transform.SetParent(tiers.transform, false);
            Set(building, group, tiers);
        }
        Set(door, "myBuildingBankClass", building);
        var click = go.AddComponent<CustomMouseEvents>();
        click.onMouseDownEvent.AddListener(() => door.CallbackOnMouseDown(true));
        go.SetActive(true);
        return door;
    }

    /// <summary>
    /// A loot generator [LootGenerator: once the level is ready, spawns its table's items (lootGeneratorItems, a
    /// LootGeneratorSO in Resources/Loot) on free floor tiles inside its spawn bounds, registered with LootManager],
    /// with its bounds, no chest places and its id.
    /// </summary>
    public static LootGenerator BuildLootGenerator(Transform level, Vector3 center, Vector3 size, string table)
    {
        var go = LevelObject("LootGenerator", level, center);
        var generator = go.AddComponent<LootGenerator>();
        generator.lootGeneratorItems = Resources.Load<LootGeneratorSO>("Loot/" + table);
        var bounds = Add<BoxCollider>("SpawnBounds", go.transform);
        bounds.size = size;
        Set(generator, "spawnBounds", bounds.gameObject);
        Set(generator, "chestLocations", new GameObject("ChestLocations"));
        Get<GameObject>(generator, "chestLocations").transform.SetParent(go.transform, false);
        Set(generator, "gUIDGenerator", go.GetComponent<GUIDGenerator>());
        go.SetActive(true);
        return generator;
    }
}
