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
    }
    // ---- level objects of the combat jobs ----

    // [CreatureGenerator: Gameplay.Start → GameplayAfterStart → StartSpawn] a creature generator in the
    // loaded level: its GUIDGenerator [Gameplay.Awake], the creatures it spawns, its spawn point, count
    // and delay, started with the level [autoStartGenerator]. Returns it once its scripts have woken.
    public static CreatureGenerator AddCreatureGenerator(LevelManager.AllLevels level, Vector3 spawnPoint, int count, float delay, params GameObject[] creatures)
    {
        var go = new GameObject("CreatureGenerator");
        go.AddComponent<GUIDGenerator>();
        var generator = go.AddComponent<CreatureGenerator>();
        generator.creatureToSpawn = creatures;
        generator.spawnPoint = new GameObject("SpawnPoint").transform;
        generator.spawnPoint.SetParent(go.transform, false);
        generator.spawnPoint.position = spawnPoint;
        generator.nbOfCreatureToSpawn = count;
        generator.delayBetweenSpawn = delay;
        generator.autoStartGenerator = true;
        SceneManager.MoveGameObjectToScene(go, SceneManager.GetSceneByName(level.ToString()));
        return generator;
    }
    // [BossFightManager: the boss's pounce event raises columns around the party; BossFightBehavior:
    // the stages; CreatureDeath → CreatureEndGame → PlayerEndGame] the boss arena in the loaded level:
    // the boss (the BossFight creature, with its stage list, its Pounce clip and the collider that breaks
    // columns), its floor tiles
    // [BossFightManager.OnEnable], the pool of columns, each breakable [FractureMesh.MeshIsFractured →
    // RaiseColumn.ColumnIsDestroyed, as the scene wires it], and CreatureEndGame. Returns the boss.
    public static GameObject AddBossArena(LevelManager.AllLevels level, Vector3 bossPosition, int columns)
    {
        var scene = SceneManager.GetSceneByName(level.ToString());
        var boss = CreaturePrefab("BossFight", CreatureAnimController.AnimationType.Pounce);
        JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("BossFightStages").text, boss.AddComponent<BossFightBehavior>());
        boss.GetComponent<BehaviorTree>().minRoadMapDistanceAttack = 2;
        // [FractureMesh.OnTriggerEnter] what breaks a column: the boss's body
        var breaker = Add<BoxCollider>("ColumnBreaker", boss.transform).gameObject;
        breaker.tag = Tag(TagsList.TagsLists.FracturedColliderDetector);
        breaker.layer = LayerMask.NameToLayer("Ignore Raycast");

        var arena = new GameObject("BossArena");
        arena.SetActive(false);
        var manager = arena.AddComponent<BossFightManager>();
        var tiles = new GameObject("ArenaTiles");
        tiles.transform.SetParent(arena.transform, false);
        foreach (var tile in FloorTiles.listOfTiles.Where(t => t.myTileLevel == level).SelectMany(t => t.myTileProperties))
        {
            var group = new GameObject("TileGroup");
            group.transform.SetParent(tiles.transform, false);
            var floor = Add<TileVisibility>("Tile", group.transform);
            floor.transform.position = tile.tilePositionInWorld;
            floor.parentTransform = floor.transform;
        }
        Set(manager, "arenaGroupTiles", tiles);
        var pool = Get<System.Collections.Generic.List<GameObject>>(manager, "raisingColumnsPool");
        for (int i = 0; i < columns; i++)
        {
            var raise = Add<RaiseColumn>("Column" + i, arena.transform);
            Set(raise, "audioSource", raise.gameObject.AddComponent<AudioSource>());
            Set(raise, "clipColumnShake", new AudioClip { name = "ColumnShake" });
            var column = new GameObject("Column");
            column.transform.SetParent(raise.transform, false);
            column.SetActive(false);
            Set(raise, "column", column);
            var vfx = new GameObject("Vfx");
            vfx.transform.SetParent(raise.transform, false);
            vfx.SetActive(false);
            Set(raise, "vfxsGroup", vfx);
            var vfxCollider = vfx.AddComponent<BoxCollider>();
            vfxCollider.enabled = false;
            Set(raise, "vfxCollider", vfxCollider);
            column.AddComponent<GUIDGenerator>();
            column.AddComponent<BoxCollider>();
            var fracture = column.AddComponent<FractureMesh>();
            fracture.ignoreGuidRegistration = true;
            fracture.myParticles = new GameObject("Particles");
            fracture.myParticles.transform.SetParent(column.transform, false);
            fracture.MeshIsFractured.AddListener(raise.ColumnIsDestroyed);
            pool.Add(raise.gameObject);
        }
        arena.AddComponent<CreatureEndGame>();
        SceneManager.MoveGameObjectToScene(arena, scene);
        arena.SetActive(true);
        return UnityEngine.Object.Instantiate(boss, bossPosition, Quaternion.Euler(0, 270, 0), scene.GetRootGameObjects()[0].transform);
    }
}
