// The host's part: the game levels the jobs load. Engine scene files are not part of the project, so each
// level named in the level data (LevelStreamingSO's groups and spawn points, the nightmare levels) is
// registered as a scene whose builder makes what the level scene holds: a root tagged InitializeLevel
// (LevelManager.EnableSceneRootPrefab shows or hides it) with its SceneContainer box around the level's
// floor tiles (TileManagerSO). See GameHost.cs.
using System;
using System.Linq;
using UnityEngine;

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
        if (level.ToString().StartsWith("Nightmare_")) BuildNightmareLevel(level);
        var tiles = FloorTiles.listOfTiles.Where(t => t.myTileLevel == level).SelectMany(t => t.myTileProperties).Select(t => (Vector3)t.tilePositionInWorld).ToList();
        if (tiles.Count == 0) return;
        var min = tiles.Aggregate(Vector3.Min) - new Vector3(1.5f, 1, 1.5f);
        var max = tiles.Aggregate(Vector3.Max) + new Vector3(1.5f, 3, 1.5f);
        var box = Add<BoxCollider>("Container", root.transform);
        box.gameObject.tag = Tag(TagsList.TagsLists.SceneContainerCollider);
        box.transform.position = (min + max) / 2;
        box.size = max - min;
        container.boxCollider = box;
    }

    // [NightmareManager.SetupNightmare, EnableRandomNightmareLevel: the NightmareLevels of the loaded
    // nightmare scene] a root beside the level's, which a load leaves as it is: [NightmareSettings] the
    // spawn point, [NightmareEffectTransition] its fog volume, one setup whose Level0 the sequence turns
    // on, holding the exit [ColliderEvent → NightmareEndLevel.TriggerEnter: a success exit brings the party
    // back to its camp].
    static void BuildNightmareLevel(LevelManager.AllLevels level)
    {
        var levels = new GameObject("NightmareLevels").AddComponent<NightmareLevels>();
        levels.nightmareLevel = level;
        levels.nightmareSettings = Add<NightmareSettings>("Settings", levels.transform);
        levels.nightmareSettings.nightmareSpawnpoint = new GameObject("SpawnPoint").transform;
        levels.nightmareSettings.nightmareSpawnpoint.SetParent(levels.transform, false);
        levels.nightmareSettings.nightmareSpawnpoint.position = new Vector3(30, 0, 30);
        levels.nightmareEffectTransition = Add<NightmareEffectTransition>("Effect", levels.transform);
        Set(levels.nightmareEffectTransition, "auraVolume", levels.nightmareEffectTransition.gameObject.AddComponent<Aura2API.AuraVolume>());
        var setup = new GameObject("Setup0");
        setup.transform.SetParent(levels.transform, false);
        setup.SetActive(false);
        var level0 = new GameObject("Level0");
        level0.transform.SetParent(setup.transform, false);
        level0.SetActive(false);
        var exit = Add<BoxCollider>("Exit", level0.transform);
        var end = exit.gameObject.AddComponent<NightmareEndLevel>();
        Set(end, "isSuccessExit", true);
        var trigger = exit.gameObject.AddComponent<ColliderEvent>();
        trigger.TriggerEnter = new MyColliderEvent();
        trigger.TriggerEnter.AddListener(end.TriggerEnter);
        levels.initializeGroup.Add(setup);
    }

    /// <summary>A crafting station of the type (Blacksmith, Woodworking, Enchanting...) at the tier, as a
    /// level holds one: its building [BuildingClass: a click opens the building menu] and the crafting area
    /// around it [PlayerCraftingLocation], placed at the position in the level that is loaded there.
    /// Returns the crafting area.</summary>
    public static PlayerCraftingLocation AddStation(BuildingClass.BuildingType type, BuildingClass.BuildingLevel level, BuildingClass.BuildingLevel max, Vector3 position)
    {
        var scene = UnityEngine.SceneManagement.SceneManager.GetSceneByName(ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(position).ToString());
        var root = System.Array.Find(scene.GetRootGameObjects(), r => r.CompareTag(Tag(TagsList.TagsLists.InitializeLevel)));
        var building = Building(type, level, max, root.transform);
        building.transform.position = position;
        var area = Add<BoxCollider>(type + "Area", building.transform);
        area.size = new Vector3(3, 3, 3);
        return CraftingArea(area, building, (ResourcesEnum.CraftingToolRequirement)System.Enum.Parse(typeof(ResourcesEnum.CraftingToolRequirement), type.ToString()));
    }

    /// <summary>A broken object of the level at the position [BrokenItem, a GameplayTrigger with its
    /// GUIDGenerator and BoxCollider: a click with the raw material it needs on the cursor mends it
    /// (Animate), hiding its broken part, showing its repaired one and playing its sound].</summary>
    public static BrokenItem AddBrokenItem(ResourcesEnum.RawType part, Vector3 position)
    {
        var scene = UnityEngine.SceneManagement.SceneManager.GetSceneByName(ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(position).ToString());
        var go = new GameObject("Broken" + part);
        go.SetActive(false);
        go.transform.SetParent(System.Array.Find(scene.GetRootGameObjects(), r => r.CompareTag(Tag(TagsList.TagsLists.InitializeLevel))).transform, false);
        go.transform.position = position;
        go.AddComponent<GUIDGenerator>();
        var broken = go.AddComponent<BrokenItem>();
        broken.isBroken = true;
        Add<AudioSource>("Sound", go.transform);
        Set(broken, "brokenItemProperties", new System.Collections.Generic.List<BrokenItem.BrokenItemProperty>
        {
            new BrokenItem.BrokenItemProperty { isRawItem = true, brokenItemRaw = part, isKeyItem = false, brokenParts = { new GameObject("BrokenPart") }, repairedParts = { new GameObject("RepairedPart") } },
        });
        go.SetActive(true);
        return broken;
    }
}
