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

    // ---- the level objects of the world jobs (walls, floors, triggers, stairs, traps...): a level
    // scene holds them; a test adds the few it needs to the loaded level through these builders ----

    /// <summary>User layers of the level's floors and navigation objects [PlayerMovement.groundLayerMask,
    /// navigationLayerMask].</summary>
    public const int GroundLayer = 10, NavigationLayer = 11;

    /// <summary>The root of a loaded level, where its objects live.</summary>
    public static Transform LevelRoot(LevelManager.AllLevels level)
    {
        return SceneManager.GetSceneByName(level.ToString()).GetRootGameObjects().First(r => r.GetComponent<SceneContainer>()).transform;
    }

    static GameObject LevelObject(string name, Vector3 position, Vector3 size, LevelManager.AllLevels level)
    {
        var box = Add<BoxCollider>(name, LevelRoot(level));
        box.transform.position = position;
        box.size = size;
        return box.gameObject;
    }

    // A gameplay object of the level, keyed by its id [Gameplay.Awake, Elevator.AfterOnEnable: its
    // GUIDGenerator], inactive until its builder has set it up.
    static GameObject GameplayObject(string name, Vector3 position, LevelManager.AllLevels level)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(LevelRoot(level), false);
        go.transform.position = position;
        go.AddComponent<GUIDGenerator>();
        return go;
    }

    /// <summary>A wall [PlayerMovement.ValidatePath, IsCharacterInFrontOfWall: an Environment collider
    /// ahead refuses the step].</summary>
    public static GameObject BuildWall(Vector3 position, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var wall = LevelObject("Wall", position, new Vector3(3, 3, 0.2f), level);
        wall.tag = Tag(TagsList.TagsLists.Environment);
        return wall;
    }

    /// <summary>A floor slab on the ground layer [PlayerMovement.ReturnIsPlayerCanFallFromLedge: a floor
    /// found more than a tile below the next cell makes a ledge].</summary>
    public static GameObject BuildGround(Vector3 position, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var ground = LevelObject("Ground", position + Vector3.down * 0.1f, new Vector3(3, 0.2f, 3), level);
        ground.layer = GroundLayer;
        return ground;
    }

    /// <summary>An area's trigger [AreaLocation.OnTriggerEnter: the banner, the visited list and the
    /// party's location].</summary>
    public static AreaLocation BuildAreaLocation(Vector3 position, AreaLocation.AreaLocationName area, AreaLocation.AreaType type, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var location = LevelObject("Area" + area, position, new Vector3(3, 3, 3), level).AddComponent<AreaLocation>();
        location.currentAreaLocationName = area;
        location.currentAreaTypeName = type;
        Set(location, "shouldDisplayAreaBanner", true);
        return location;
    }

    /// <summary>A streaming volume with the relay its scene wires [ColliderEvent.TriggerEnter →
    /// StreamingVolume.TriggerEnterCalled]: the levels it loads (shown or hidden) and unloads.</summary>
    public static StreamingVolume BuildStreamingVolume(Vector3 position, LevelManager.AllLevels[] toStream, LevelManager.AllLevels[] toUnstream, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelObject("StreamingVolume", position, new Vector3(3, 3, 3), level);
        var volume = go.AddComponent<StreamingVolume>();
        volume.levelToStream.AddRange(toStream);
        volume.levelToUnstream.AddRange(toUnstream);
        Relay(go, volume.TriggerEnterCalled, null);
        return volume;
    }

    /// <summary>A binding stone [BindingStone: its id in BindingStonesSO, its effects, floating stone and blank clips;
    /// the click its scene relays, CustomMouseEvents.onMouseDownEvent → BindingStone.OnMouseDownEvent].</summary>
    public static BindingStone BuildBindingStone(Vector3 position, string id, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelObject("BindingStone", position, new Vector3(1, 2, 1), level);
        go.SetActive(false);
        go.AddComponent<GUIDGenerator>()._id = id;
        var stone = go.AddComponent<BindingStone>();
        Set(stone, "guidGenerator", go.GetComponent<GUIDGenerator>());
        Set(stone, "bounceEffect", go.AddComponent<FloatingBounceEffect>());
        Set(stone, "randomRotation", go.AddComponent<RandomRotation>());
        var floating = Add<MeshRenderer>("FloatingStone", go.transform);
        floating.material = new Material(Shader.Find("Standard"));
        Set(stone, "floatingStone", floating.gameObject);
        Set(stone, "myAudioSource", go.AddComponent<AudioSource>());
        BlankArt(stone);
        var mouse = go.AddComponent<CustomMouseEvents>();
        mouse.onMouseDownEvent.AddListener(stone.OnMouseDownEvent);
        go.SetActive(true);
        return stone;
    }

    // The trigger relay a level scene wires in the inspector: ColliderEvent's enter and exit events.
    static void Relay(GameObject go, UnityEngine.Events.UnityAction<Collider> enter, UnityEngine.Events.UnityAction<Collider> exit)
    {
        var relay = go.AddComponent<ColliderEvent>();
        relay.TriggerEnter = new MyColliderEvent();
        relay.TriggerEnter.AddListener(enter);
        relay.TriggerExit = new MyColliderEvent();
        if (exit != null) relay.TriggerExit.AddListener(exit);
    }

    /// <summary>A hazard cloud (poison, lava, snow) with its relay [ColliderEvent → PlayerHazardDetection
    /// EnteredTrigger / ExitedTrigger: WaterManager's hazard, the portraits' gauges].</summary>
    public static PlayerHazardDetection BuildHazard(Vector3 position, WaterManager.HazardEnumType type, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelObject("Hazard" + type, position, new Vector3(3, 3, 3), level);
        var hazard = go.AddComponent<PlayerHazardDetection>();
        Set(hazard, "hazardType", type);
        Relay(go, hazard.EnteredTrigger, hazard.ExitedTrigger);
        return hazard;
    }

    /// <summary>A navigation volume [NavigationSet.OnTriggerEnter/Exit: NavigationManager's current
    /// navigation while the party is inside].</summary>
    public static NavigationSet BuildNavigationSet(Vector3 position, NavigationManager.NavigationType type, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var set = LevelObject("NavigationSet" + type, position + Vector3.up * 1.5f, new Vector3(3, 3, 3), level).AddComponent<NavigationSet>();
        set.navigationType = type;
        return set;
    }

    /// <summary>Stairs or a ladder on a tile, on the navigation layer, facing the party that climbs it
    /// [PlayerMovement.ValidatePath finds it ahead, SetMove climbs it: NavigationGameplay.ClimbLevel, a
    /// tile forward and offsetVertical up or down].</summary>
    public static T BuildNavigation<T>(Vector3 position, float yaw, NavigationGameplay.DirectionNav direction, float offsetVertical, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells) where T : NavigationGameplay
    {
        var go = LevelObject(typeof(T).Name, position + Vector3.up * 1.5f, new Vector3(3, 3, 3), level);
        go.layer = NavigationLayer;
        go.transform.rotation = Quaternion.Euler(0, yaw, 0);
        var navigation = go.AddComponent<T>();
        navigation.direction = direction;
        navigation.offsetVertical = offsetVertical;
        return navigation;
    }

    /// <summary>An elevator: its parent with the id a save keys it by, the lever with its Up and Down clips
    /// that the player clicks [Elevator.OnMouseDown, within maxInteractionDistance], the platform and its
    /// roof, the start and end stops with their colliders, its sound and blank clips; the platform rides
    /// offsetVertical up.</summary>
    public static Elevator BuildElevator(Vector3 position, float offsetVertical, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var parent = GameplayObject("Elevator", position, level);
        var lever = Add<BoxCollider>("Lever", parent.transform).gameObject.AddComponent<Animation>();
        foreach (var clip in new[] { "Up", "Down" })
        {
            lever.AddClip(new AnimationClip { name = clip }, clip);
        }
        var elevator = lever.gameObject.AddComponent<Elevator>();
        elevator.direction = NavigationGameplay.DirectionNav.UpDown;
        elevator.offsetHorizontal = 0;
        elevator.offsetVertical = offsetVertical;
        elevator.elevatorParent = parent.transform;
        elevator.lever = lever;
        elevator.elevatorPlatform = new GameObject("Platform").transform;
        elevator.elevatorPlatform.SetParent(parent.transform, false);
        elevator.elevatorPlatformRoof = new GameObject("Roof").transform;
        elevator.elevatorPlatformRoof.SetParent(parent.transform, false);
        elevator.elevatorPlatformRoof.localPosition = Vector3.up * offsetVertical;
        Set(elevator, "startPosElevator", Add<BoxCollider>("Start", parent.transform).transform);
        var end = Add<BoxCollider>("End", parent.transform);
        end.transform.localPosition = Vector3.up * offsetVertical;
        Set(elevator, "endPosElevator", end.transform);
        Set(elevator, "myAudioSource", parent.AddComponent<AudioSource>());
        BlankArt(elevator);
        parent.SetActive(true);
        return elevator;
    }

    /// <summary>A spike trap on a tile, starting by itself and looping [TrapSpikes: the spikes rise
    /// (the tile turns unwalkable, TrapDamage hurts) for secondsUp, then sink for secondsDown]; the
    /// spikes' collider relays its trigger as the scene wires it [ColliderEvent → TrapDamage.StartDamages].
    /// A Gameplay, keyed by its id.</summary>
    public static TrapSpikes BuildSpikeTrap(Vector3 tile, float secondsUp, float secondsDown, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = GameplayObject("TrapSpikes", tile, level);
        var trap = go.AddComponent<TrapSpikes>();
        trap.autoStart = true;
        trap.trapMovementOrientation = TrapSpikes.TrapMovementOrientation.YAxis;
        trap.delayBetweenMovement = secondsUp;
        trap.delayBetweenAttack = secondsDown;
        var spikes = Add<BoxCollider>("Spikes", go.transform);
        spikes.size = new Vector3(3, 2.5f, 3);
        trap.movableTrap = spikes.transform;
        Add<AudioSource>("Audio", go.transform);
        var damage = go.AddComponent<TrapDamage>();
        Set(damage, "trapSpikesRef", trap);
        Set(damage, "trapSpikesDamagesList", new System.Collections.Generic.List<TrapDamage.SpikeDifficultyDamages>());
        Relay(spikes.gameObject, damage.StartDamages, null);
        go.SetActive(true);
        return trap;
    }

    /// <summary>A dark area [DarkArea.OnTriggerEnter/Exit: the party's light dims to half inside, keyed
    /// by the area's id].</summary>
    public static DarkArea BuildDarkArea(Vector3 position, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelObject("DarkArea", position, new Vector3(3, 3, 3), level);
        go.SetActive(false);
        go.AddComponent<GUIDGenerator>();
        var dark = go.AddComponent<DarkArea>();
        go.SetActive(true);
        return dark;
    }

    /// <summary>A teleport pad on a tile, on from the start [TeleportPlayer, a Gameplay keyed by its id:
    /// its trigger child, TeleportTrigger.OnTriggerEnter, sends the party that stops on it to the
    /// destination, facing its way], with its sounds.</summary>
    public static TeleportPlayer BuildTeleportPad(Vector3 tile, Vector3 destination, float yaw, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = GameplayObject("TeleportPad", tile, level);
        var pad = go.AddComponent<TeleportPlayer>();
        pad.isTeleportEnabled = true;
        pad.teleportEffects = new GameObject[0];
        var trigger = Add<BoxCollider>("Trigger", go.transform);
        trigger.size = new Vector3(3, 3, 3);
        var teleportTrigger = trigger.gameObject.AddComponent<TeleportTrigger>();
        teleportTrigger.teleportPlayer = pad;
        Set(teleportTrigger, "teleportEnter", trigger.gameObject.AddComponent<AudioSource>());
        Set(teleportTrigger, "defaultTeleportIdleSound", Add<AudioSource>("Idle", trigger.transform));
        pad.teleportTrigger = trigger.gameObject;
        pad.teleportDestination = new GameObject("Destination").transform;
        pad.teleportDestination.SetParent(go.transform, false);
        pad.teleportDestination.position = destination;
        pad.teleportDestination.rotation = Quaternion.Euler(0, yaw, 0);
        go.SetActive(true);
        return pad;
    }

    /// <summary>A hatch that takes the party to a destination where some levels are shown [the scene
    /// wires its click, CustomMouseEvents.onMouseDownEvent, to TeleportStreaming.TeleportPlayerToNewArea
    /// with its first destination].</summary>
    public static TeleportStreaming BuildTeleportHatch(Vector3 position, Vector3 destination, float yaw, LevelManager.AllLevels[] levelsToShow, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelObject("Hatch", position, new Vector3(1, 1, 1), level);
        var hatch = go.AddComponent<TeleportStreaming>();
        var point = new GameObject("Destination").transform;
        point.SetParent(go.transform, false);
        point.position = destination;
        point.rotation = Quaternion.Euler(0, yaw, 0);
        Set(hatch, "destinationPoint01", point);
        Get<TeleportStreaming.TeleportDestination>(hatch, "teleportDestination01").levelsToUnhide.AddRange(levelsToShow);
        go.AddComponent<CustomMouseEvents>().onMouseDownEvent.AddListener(() => hatch.TeleportPlayerToNewArea(true));
        return hatch;
    }

    /// <summary>An open trap hole on a tile, dropping to depth below: one object holding the navigation
    /// volume of type Hole [NavigationSet] and its box [Hole.navigationSetBoxCollider: the party must stand
    /// inside it], the hole [Hole.OnTriggerEnter: the fall once the party stops] and the trap [TrapHoleSingle,
    /// a Gameplay keyed by its id, with its Open and Close clips and its sound].</summary>
    public static TrapHoleSingle BuildTrapHole(Vector3 tile, float depth, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelObject("TrapHole", tile + Vector3.up * 1.5f, new Vector3(3, 3, 3), level);
        go.SetActive(false);
        go.AddComponent<GUIDGenerator>();
        go.AddComponent<NavigationSet>().navigationType = NavigationManager.NavigationType.Hole;
        var hole = go.AddComponent<Hole>();
        hole.direction = NavigationGameplay.DirectionNav.Down;
        hole.offsetHorizontal = 0;
        hole.offsetVertical = -depth;
        Set(hole, "navigationSetBoxCollider", go.GetComponent<BoxCollider>());
        var trap = go.AddComponent<TrapHoleSingle>();
        trap.animationItem = go.AddComponent<Animation>();
        foreach (var clip in new[] { "Open", "Close" })
        {
            trap.animationItem.AddClip(new AnimationClip { name = clip }, clip);
        }
        Add<AudioSource>("Audio", go.transform);
        BlankArt(trap);
        go.SetActive(true);
        return trap;
    }

    /// <summary>A travel point whose destinations the travel menu lists [the scene wires its click,
    /// CustomMouseEvents.onMouseDownEvent, to TravelMenuActivation.EnableTravelMenuEvent]: one loading a
    /// level at its spawn point per level given, available or not.</summary>
    public static TravelMenuActivation BuildTravelPoint(Vector3 position, (LevelManager.AllLevels level, bool isAvailable)[] destinations, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelObject("TravelPoint", position, new Vector3(1, 2, 1), level);
        var travel = go.AddComponent<TravelMenuActivation>();
        foreach (var destination in destinations)
        {
            travel.travelProperties.Add(new TravelMenuActivation.TravelProperties { destinationName = destination.level.ToString(), isAvailable = destination.isAvailable, isLoadingLevel = true, levelToLoad = destination.level });
        }
        go.AddComponent<CustomMouseEvents>().onMouseDownEvent.AddListener(() => travel.EnableTravelMenuEvent(true));
        return travel;
    }

    /// <summary>A body of water [WaterDetection.OnTriggerEnter/Exit, with the party's water collider:
    /// WaterManager's hazard, the portraits' gauges; its caustics projector; WaterAudio's source and blank
    /// clips].</summary>
    public static WaterDetection BuildWater(Vector3 position, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelObject("Water", position, new Vector3(3, 3, 3), level);
        go.SetActive(false);
        var water = go.AddComponent<WaterDetection>();
        Set(water, "projector", new GameObject("Projector"));
        Get<GameObject>(water, "projector").transform.SetParent(go.transform, false);
        go.AddComponent<AudioSource>();
        var audio = go.AddComponent<WaterAudio>();
        BlankArt(audio);
        Set(water, "waterAudio", audio);
        go.SetActive(true);
        return water;
    }

    /// <summary>An air pocket in the water with its relay [ColliderEvent → BreathingArea.EnteredTrigger /
    /// ExitedTrigger: the gauges empty inside].</summary>
    public static BreathingArea BuildAirPocket(Vector3 position, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelObject("AirPocket", position, new Vector3(3, 3, 3), level);
        var air = go.AddComponent<BreathingArea>();
        Relay(go, air.EnteredTrigger, air.ExitedTrigger);
        return air;
    }
}
