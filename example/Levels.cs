// The host's part: the game levels the jobs load. Engine scene files are not part of the project, so each
// level named in the level data (LevelStreamingSO's groups and spawn points, the nightmare levels) is
// registered as a scene whose builder makes what the level scene holds: a root tagged InitializeLevel
// (LevelManager.EnableSceneRootPrefab shows or hides it) with its SceneContainer box around the level's
// floor tiles (TileManagerSO). See GameHost.cs.
using System;
using System.Linq;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static partial class GameHost
{
    /// <summary>The level data the levels are built from (LevelManager.levelStreamingSO reads the same asset).</summary>
    static LevelStreamingSO LevelStreaming { get { return Resources.Load<LevelStreamingSO>("LevelStreamings"); } }

    static TileManagerSO FloorTiles { get { return Resources.Load<TileManagerSO>("TileManager"); } }

    static TileManagerSO NightmareTiles { get { return Resources.Load<TileManagerSO>("TileManagerNightmare"); } }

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
        var spawn = LevelStreaming.levelSpawnPointProperties.Where(p => p.myLevel == level).Select(p => (Vector3)p.position).ToList();
        if (level.ToString().StartsWith("Nightmare_")) spawn.Add(BuildNightmareLevel(level));
        // [ProjectilePhysical.ResetProjectileToSpawnPoint: an item fallen off the map is put back on the ground below the
        // first of these it finds] the level's starting point and its throws' reset point, at its spawn point
        foreach (var at in spawn)
            foreach (var point in new[] { TagsList.TagsLists.StartingPoint, TagsList.TagsLists.ThrowResetFreeFallPosition })
            {
                var go = Child(point.ToString(), root.transform);
                go.tag = Tag(point);
                go.transform.position = at;
            }
        var tiles = FloorTiles.listOfTiles.Where(t => t.myTileLevel == level).SelectMany(t => t.myTileProperties).Select(t => (Vector3)t.tilePositionInWorld).ToList();
        if (tiles.Count == 0) return;
        // Its tiles and the cells beside them, down to the deepest ground a drop from them finds
        // [PlayerMovement.maxDetectionFallDistance]: the grounds it holds below its ledges and holes
        var min = tiles.Aggregate(Vector3.Min) - new Vector3(4.5f, 33, 4.5f);
        var max = tiles.Aggregate(Vector3.Max) + new Vector3(4.5f, 3, 4.5f);
        var box = Add<BoxCollider>("Container", root.transform);
        box.gameObject.tag = Tag(TagsList.TagsLists.SceneContainerCollider);
        box.gameObject.layer = VolumeLayer;
        box.transform.position = (min + max) / 2;
        box.size = max - min;
        container.boxCollider = box;
        // [AreaLocation.OnEnable: the party at the spawn point stands in it, PlayerManager.AreaLocationName, which a save
        // records; its banner names it] the level's area, of its name, over the whole level (the castle's outdoors)
        var area = (AreaLocation.AreaLocationName)Enum.Parse(typeof(AreaLocation.AreaLocationName), level.ToString());
        var type = level == LevelManager.AllLevels.CastleCourtyard ? AreaLocation.AreaType.Exterior : AreaLocation.AreaType.Interior;
        var areaBox = BuildAreaLocation(box.transform.position, area, type, level).GetComponent<BoxCollider>();
        areaBox.size = box.size;
        areaBox.gameObject.layer = VolumeLayer;
        if (level == LevelManager.AllLevels.PrisonCells)
        {
            BuildPuzzles(root.transform);
            BuildMiniPuzzles(root.transform);
            BuildQuestGiver(root.transform);
            BuildQuestHint(root.transform);
            // [TriggerCallParent.OnTriggerEnter: a thrown item stops at an Environment collider and falls on its side] the
            // cells' wall past the row's last tile, facing the row (its map side on that tile)
            BuildWall(new Vector3(13.5f, 1.5f, 3)).transform.eulerAngles = new Vector3(0, 270, 0);
            // [NewAreaDiscovered.ShowAreaMessage: PlayerMenus early in PrisonCells] the first tutorials, on the tile left of the
            // spawn point (off the row ahead, along which the party throws)
            BuildTutorialVolume(new Vector3(3, 0, 6), new[] { TutorialManager.TutorialSection.PlayerMvt, TutorialManager.TutorialSection.PlayerMenus, TutorialManager.TutorialSection.WorldMap });
        }
        foreach (var tile in tiles) BuildFloor(root.transform, tile);
    }

    // ---- PrisonCells' level objects ----

    // [Gameplay.OnMouseDown → Animate; GameplayTrigger.Start registers each trigger with its door in
    // GamePlayController.registerGameplay, and Lever, KeyHole and SocketItemGroup their state in
    // LockedItemManager: what a save holds] the puzzles beside the spawn point, each opening its door: a
    // lever, a key hole taking an IronKey, a pressure plate [OnTriggerEnter/Exit], and two sockets
    // [SocketItem.OnMouseDown] taking a SilverKey and a CopperKey. Their GUIDs are fixed, as the scene
    // holds them, so the level rebuilt on a reload finds its saved state. The lever, the key hole and the
    // sockets hang side by side on the wall right of the party, within reach of the spawn point
    // [maxInteractionDistance], each with its small collider, clear of the row ahead and of one another's
    // clicks; the doors stand in a cell off the tiles.
    static void BuildPuzzles(Transform level)
    {
        PuzzleLever("Lever", level, new Vector3(3.5f, 0.5f, 2), PuzzleDoor("DoorLever", level));

        var keyHole = PuzzleTrigger<KeyHole>("KeyHole", level, new Vector3(4, 0.5f, 2), "DoorKeyHole");
        keyHole.gameObject.AddComponent<BoxCollider>().size = WallPropSize;
        keyHole.isLocked = true;
        keyHole.keyNeeded = ResourcesEnum.KeyType.IronKey;
        Set(keyHole, "useKey", new AudioClip { name = "UseKey" });
        Set(keyHole, "lockedHole", new AudioClip { name = "LockedHole" });
        keyHole.gameObject.SetActive(true);

        var plate = PuzzleTrigger<PressurePlate>("PressurePlate", level, new Vector3(3, 0, 6), "DoorPlate");
        Volume(plate.gameObject.AddComponent<BoxCollider>(), Vector3.one);
        plate.pressurePlate = Child("Plate", plate.transform);
        // [TileVisibilityPressurePlate: the world map's plate icon on its tile, none for a hidden plate]
        var plateIcon = plate.gameObject.AddComponent<TileVisibilityPressurePlate>();
        plateIcon.tileType = TileVisibility.TileType.PressurePlate;
        plateIcon.parentTransform = plate.transform;
        plate.gameObject.SetActive(true);

        var sockets = PuzzleTrigger<SocketItemGroup>("Sockets", level, new Vector3(3, 0, 2), "DoorSockets");
        Socket(sockets, "SocketSilverKey", ResourcesEnum.KeyType.SilverKey, new Vector3(4.5f, 0.5f, 2));
        Socket(sockets, "SocketCopperKey", ResourcesEnum.KeyType.CopperKey, new Vector3(5, 0.5f, 2));
        sockets.gameObject.SetActive(true);

        // The stretch of wall the key hole and the sockets hang on, right behind them (below the sight line over it to
        // the cell beyond), that a click with the key on the cursor meets after them.
        PropWall(level, new Vector3(4.6f, 0.375f, 1.9f), new Vector3(1.8f, 0.45f, 0.1f));
    }

    // [Throw.Update: a click with an item on the cursor meeting, on the ground layer within reach, a GamePlay-tagged
    // collider (TagsList.ReturnIfCanThrowItem) leaves the item on the cursor, as the brasero does
    // (BuildResurrectionAltar)] a wall behind props that take an item.
    static void PropWall(Transform parent, Vector3 position, Vector3 size)
    {
        var wall = Add<BoxCollider>("Wall", parent);
        wall.gameObject.tag = Tag(TagsList.TagsLists.GamePlay);
        wall.gameObject.layer = GroundLayer;
        wall.transform.position = position;
        wall.size = size;
    }

    // A socket of the group, keyed by its name, taking the key [SocketItem: its GUID, its collider, what it reveals once
    // filled].
    static SocketItem Socket(SocketItemGroup group, string name, ResourcesEnum.KeyType key, Vector3 position)
    {
        var socket = Add<GUIDGenerator>(name, group.transform);
        socket._id = name;
        socket.transform.position = position;
        socket.gameObject.AddComponent<BoxCollider>().size = WallPropSize;
        var item = socket.gameObject.AddComponent<SocketItem>();
        item.challengeItem.keyType = key;
        Set(item, "onCompleteRevealItem", Child("Revealed", socket.transform));
        Set(item, "onCompleteRevealEffect", Child("Glow", socket.transform));
        return item;
    }

    // A small prop on a wall: thin, so a click on its neighbour along the wall passes it by.
    static readonly Vector3 WallPropSize = new Vector3(0.4f, 0.4f, 0.1f);

    // A trigger (off, operating when on) and the door it opens, each inactive with its GUID until the
    // caller has set its fields and turns the trigger on.
    static T PuzzleTrigger<T>(string name, Transform level, Vector3 position, string door) where T : GameplayTrigger
    {
        return PuzzleTrigger<T>(name, level, position, PuzzleDoor(door, level));
    }

    // A trigger firing the targets given (a door, a validator, a spawner...).
    static T PuzzleTrigger<T>(string name, Transform level, Vector3 position, params Gameplay[] targets) where T : GameplayTrigger
    {
        var trigger = LevelObject(name, level, position, name).AddComponent<T>();
        trigger.gameObject.AddComponent<AudioSource>();
        trigger.currentTriggerState = GameplayTrigger.TriggerStateCurrent.Off;
        // [EventActivationToggle.UpdateGamePlay: its parents' state] the toggle of each door's sides (PuzzleDoor) follows it
        var toggles = targets.OfType<Door>().Select(door => door.GetComponentInChildren<EventActivationToggle>(true)).ToArray();
        trigger.objectToTrigger = targets.Concat(toggles).ToArray();
        foreach (var toggle in toggles) toggle.parentsTrigger = toggle.parentsTrigger.Append(trigger).ToArray();
        return trigger;
    }

    // A lever on a wall, a small prop, with its Down and Up clips, its rod and its sound, switching its target (a door...).
    static Lever PuzzleLever(string name, Transform level, Vector3 position, Gameplay target)
    {
        var lever = PuzzleTrigger<Lever>(name, level, position, target);
        lever.gameObject.AddComponent<BoxCollider>().size = WallPropSize;
        lever.AudioSource = lever.GetComponent<AudioSource>();
        lever.animationItem = Clips(lever.gameObject, "Down", "Up");
        Set(lever, "rod", Child("Rod", lever.transform));
        lever.gameObject.SetActive(true);
        return lever;
    }

    // [Door.Animate/ActivateDoor] its Open and Close clips, its gate collider [on while the door is shut; PlayerMovement.
    // ReturnPlayerFacingDoor refuses a step whose ray, at rayCastHeigth (1.5) on doorLayerMask, meets it within 3: a box
    // on the door layer at that height; tagged Door, which a push (TagsList.ReturnIfPlayerCanBePushed) and a spell
    // (TagsList.ReturnSpellsIgnoreCollidersTag) meet as a door] and its audio source; on its tile, its world map icon
    // [TileVisibilityDoor: turned the door's way] and its area [IsPlayerInsideDoorArea: a trigger over the tile, which it
    // lists with its sides' tiles among those kept from fire camps in its level, TileManager.
    // ForbiddenPositionsForCampFire, which FireCampManager checks; while the party is inside, PlayerPositionManager.
    // IsPlayerInsideDoorArea keeps creatures from teleporting or digging to it]; its two sides [DoorOpenAccess: while the
    // door is shut, the party entering one makes the other's tile unwalkable, which the creatures' paths read
    // (TileManager), and the creatures inside one are tracked], a volume on the tile before it and one behind it along its
    // facing, each the other's opposite, and the toggle that opens and closes both as the door opens and closes
    // [EventActivationToggle: its true and false events; PuzzleTrigger makes it a target and its parent of each trigger of
    // the door].
    static Door PuzzleDoor(string name, Transform level, Vector3? tile = null)
    {
        var door = LevelObject(name, level, tile ?? new Vector3(9, 0, 0), name).AddComponent<Door>();
        // off the tiles, it faces along the row, so its sides lie in the cells beside its own, off the tiles too
        if (tile == null) door.transform.eulerAngles = new Vector3(0, 90, 0);
        door.animationItem = Clips(door.gameObject, "Open", "Close");
        door.gateCollider = Add<BoxCollider>("Gate", door.transform);
        door.gateCollider.center = Vector3.up * 1.5f;
        door.gateCollider.gameObject.layer = DoorLayer;
        door.gateCollider.gameObject.tag = Tag(TagsList.TagsLists.Door);
        Set(door, "AudioSource", door.gameObject.AddComponent<AudioSource>());
        door.gameObject.AddComponent<TileVisibilityDoor>().parentTransform = door.transform;
        var area = TriggerBox("DoorArea", door.transform, new Vector3(3, 3, 3));
        var keptFromCamps = Get<System.Collections.Generic.List<Transform>>(area.gameObject.AddComponent<IsPlayerInsideDoorArea>(), "forbiddenPositionsInsideDoorArea");
        keptFromCamps.Add(door.transform);
        var sides = new[] { -3, 3 }.Select(z =>
        {
            var side = TriggerBox("Side" + z, door.transform, new Vector3(3, 3, 3)).gameObject.AddComponent<DoorOpenAccess>();
            side.transform.localPosition = Vector3.forward * z;
            side.myDoor = door;
            return side;
        }).ToArray();
        keptFromCamps.AddRange(sides.Select(side => side.transform));
        sides[0].oppositeSide = sides[1].transform;
        sides[1].oppositeSide = sides[0].transform;
        var toggle = LevelObject("SidesToggle", door.transform, door.transform.position, name + "SidesToggle").AddComponent<EventActivationToggle>();
        toggle.objectToTrigger = toggle.parentsTrigger = new Gameplay[0];
        toggle.eventsToExecuteOnGameplayTrue = new[] { SidesEvent(sides, nameof(DoorOpenAccess.OpenBothSides)) };
        toggle.eventsToExecuteOnGameplayFalse = new[] { SidesEvent(sides, nameof(DoorOpenAccess.CloseBothSides)) };
        toggle.gameObject.SetActive(true);
        door.gameObject.SetActive(true);
        return door;
    }

    // An event calling the method on each of a door's sides, as the inspector wires it.
    static UnityEngine.Events.UnityEvent SidesEvent(DoorOpenAccess[] sides, string method)
    {
        var sidesEvent = new UnityEngine.Events.UnityEvent();
        foreach (var side in sides) PlayerLoop.AddPersistentListener(sidesEvent, side, method);
        return sidesEvent;
    }

    /// <summary>A door on a tile of the loaded level, as the puzzles' doors are built (PuzzleDoor: its clips, gate, sound,
    /// its map icon, its area and its sides), keyed by its place.</summary>
    public static Door BuildDoor(Vector3 tile, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        return PuzzleDoor("Door" + tile, LevelRoot(level), tile);
    }

    // An object of a level's prefab (or one the scene holds at its root, level null): built inactive under the level
    // at the position, keyed by its id [GUIDGenerator: Gameplay.Awake, what a save holds; a fixed id where the scene
    // holds one], its fields set by the caller, then woken as Unity instantiates a prefab.
    static GameObject LevelObject(string name, Transform level, Vector3 position, string id = "")
    {
        var go = Child(name, level);
        go.SetActive(false);
        go.transform.position = position;
        go.AddComponent<GUIDGenerator>()._id = id;
        return go;
    }

    // An Animation holding a blank clip under each name (the clips are missing art).
    static Animation Clips(GameObject go, params string[] names)
    {
        var animation = go.AddComponent<Animation>();
        foreach (var name in names) animation.AddClip(new AnimationClip { name = name }, name);
        return animation;
    }

    // ---- puzzle parts a test adds to the loaded PrisonCells, each wired to its door or target as BuildPuzzles' are ----

    static Transform Cells { get { return LevelRoot(LevelManager.AllLevels.PrisonCells); } }

    /// <summary>A button sequence on a wall [PuzzleSequence, a GameplayTrigger keyed by its id, opening DoorSequence]: its
    /// buttons [PuzzleSequenceIndex, children of the sequence, each on its own collider: a click within reach pushes it
    /// (buttonPress) and reports its index, OnMouseClick → IsBehaviorUpdated; a pushed button waits for the next try,
    /// disableButtonOnClick], button i at buttons[i]. The order given opens the door; a full wrong one
    /// [isFailingGivesDamage: OnGameplayFail → PuzzleFail.InflictDamages] casts a poison cloud on the party from in front of
    /// it and resets the buttons.</summary>
    public static PuzzleSequence BuildPuzzleSequence(Vector3[] buttons, params int[] order)
    {
        return BuildPuzzleSequence(buttons, true, order);
    }

    /// <summary>A button sequence as above; without disableButtonOnClick a pushed button takes the next click at once, so
    /// the order may push one button more than once.</summary>
    public static PuzzleSequence BuildPuzzleSequence(Vector3[] buttons, bool disableButtonOnClick, params int[] order)
    {
        var sequence = PuzzleTrigger<PuzzleSequence>("PuzzleSequence", Cells, buttons[0], "DoorSequence");
        Set(sequence, "puzzleSequenceIndexOrder", order.ToList());
        Set(sequence, "buttonPress", sequence.GetComponent<AudioSource>());
        Set(sequence, "isFailingGivesDamage", true);
        var fail = sequence.gameObject.AddComponent<PuzzleFail>();
        Set(fail, "spellName", ResourcesEnum.SpellName.PoisonExplosion_AOE);
        sequence.OnGameplayFail.AddListener(fail.InflictDamages);
        for (int i = 0; i < buttons.Length; i++)
        {
            var button = Add<BoxCollider>("SequenceButton" + i, sequence.transform);
            button.size = WallPropSize;
            button.transform.position = buttons[i];
            var index = button.gameObject.AddComponent<PuzzleSequenceIndex>();
            Set(index, "indexOrder", i);
            Set(index, "disableButtonOnClick", disableButtonOnClick);
            index.OnMouseClick.AddListener(sequence.IsBehaviorUpdated);
        }
        sequence.gameObject.SetActive(true);
        return sequence;
    }

    /// <summary>A wall button opening its door [ButtonClick: a click within reach (Gameplay.OnMouseDown → Animate) fires its
    /// targets, pushing its button and playing its sound]; with a validator, only once all the validator's sources are on
    /// [isUsingGameplayValidator].</summary>
    public static ButtonClick BuildButton(Vector3 position, string door, GameplayValidator validator = null)
    {
        var button = Button("Button" + door, position, PuzzleDoor(door, Cells));
        button.isUsingGameplayValidator = validator != null;
        button.gameplayValidator = validator;
        button.gameObject.SetActive(true);
        return button;
    }

    // A ButtonClick firing the targets: its collider, the button it pushes, its audio source and blank clips.
    static ButtonClick Button(string name, Vector3 position, params Gameplay[] targets)
    {
        var button = PuzzleTrigger<ButtonClick>(name, Cells, position, targets);
        button.gameObject.AddComponent<BoxCollider>().size = WallPropSize;
        button.button = Child("Button", button.transform).transform;
        Set(button, "AudioSource", button.GetComponent<AudioSource>());
        BlankArt(button);
        return button;
    }

    /// <summary>A pull chain opening its door [Chain: a click within reach (Gameplay.OnMouseDown → Animate) plays its pull
    /// sound and clip and fires its targets].</summary>
    public static Chain BuildChain(Vector3 position, string door)
    {
        var chain = PullChain("Chain" + door, position, PuzzleDoor(door, Cells));
        chain.gameObject.SetActive(true);
        return chain;
    }

    // A Chain firing the targets: its collider, audio source, blank pull clip and its animation playing its blank Pull clip.
    static Chain PullChain(string name, Vector3 position, params Gameplay[] targets)
    {
        var chain = PuzzleTrigger<Chain>(name, Cells, position, targets);
        chain.gameObject.AddComponent<BoxCollider>().size = WallPropSize;
        Set(chain, "audioSource", chain.GetComponent<AudioSource>());
        var pull = chain.gameObject.AddComponent<Animation>();
        pull.clip = new AnimationClip { name = "Pull" };
        Set(chain, "myAnimation", pull);
        BlankArt(chain);
        return chain;
    }

    /// <summary>A gate of several conditions [GameplayValidator, a Gameplay keyed by its id: complete once every source
    /// registered to it in GamePlayController is on]: a pull chain at each source position feeding it, and a button
    /// (BuildButton) that opens DoorValidator only while it is complete. Returns the validator.</summary>
    public static GameplayValidator BuildGameplayValidator(Vector3 buttonPosition, params Vector3[] sources)
    {
        var validator = LevelObject("GameplayValidator", Cells, buttonPosition, "GameplayValidator").AddComponent<GameplayValidator>();
        validator.gameObject.SetActive(true);
        for (int i = 0; i < sources.Length; i++) PullChain("ValidatorChain" + i, sources[i], validator).gameObject.SetActive(true);
        BuildButton(buttonPosition, "DoorValidator", validator);
        return validator;
    }

    /// <summary>A receptacle that a spell of its type opens [SpellReceptacle, a GameplayTrigger keyed by its id, opening
    /// DoorReceptacle + type: OnTriggerEnter of a spell's collider whose ProjectileOwner holds a spell of that type]: a
    /// trigger at the height the party's spells fly (PlayerMovement.offsetSpellSpawnUp), on the Ignore Raycast layer,
    /// with the kinematic body that lets a flying spell's trigger meet it.</summary>
    public static SpellReceptacle BuildSpellReceptacle(Vector3 position, ResourcesEnum.SpellType type)
    {
        var receptacle = PuzzleTrigger<SpellReceptacle>("SpellReceptacle" + type, Cells, position, "DoorReceptacle" + type);
        receptacle.spellType = type;
        receptacle.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        receptacle.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        receptacle.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        receptacle.gameObject.SetActive(true);
        return receptacle;
    }

    // A puzzle trigger standing as a walk-in volume over a tile (Volume), firing the targets; the caller wires its relay
    // and turns it on.
    static T TileVolume<T>(string name, Vector3 tile, params Gameplay[] targets) where T : GameplayTrigger
    {
        var trigger = PuzzleTrigger<T>(name, Cells, tile, targets);
        Volume(trigger.gameObject.AddComponent<BoxCollider>(), new Vector3(3, 3, 3));
        return trigger;
    }

    /// <summary>A weight plate on a tile opening DoorWeight [WeightTrigger: when the party steps on with empty hands, its
    /// carried weight within [min, max] (PlayerManager.ReturnAllCharactersWeightInTeam) fires it after half a second; it
    /// rechecks every 0.1 s while the party stands there, firing again once the weight leaves the range], with the relay
    /// its scene wires [ColliderEvent → PlayerEntersTrigger / PlayerExitsTrigger, for the party only: not an item].</summary>
    public static Dravivan.Environment.Weight.WeightTrigger BuildWeightPlate(Vector3 tile, float minWeight, float maxWeight)
    {
        var plate = TileVolume<Dravivan.Environment.Weight.WeightTrigger>("WeightPlate", tile, PuzzleDoor("DoorWeight", Cells));
        Set(plate, "minWeightAllowed", minWeight);
        Set(plate, "maxWeightAllowed", maxWeight);
        Set(plate, "delayBeforeActivation", 0.5f);
        Relay(plate.gameObject, plate.PlayerEntersTrigger, plate.PlayerExitsTrigger, true);
        plate.gameObject.SetActive(true);
        return plate;
    }

    /// <summary>A volume on a tile that a creature of the type opens DoorCreature from [CreatureTrigger: the first such
    /// creature to enter fires it, the last to leave fires it again], with the relay its scene wires [ColliderEvent →
    /// EnteredTrigger / ExitedTrigger].</summary>
    public static CreatureTrigger BuildCreatureTrigger(Vector3 tile, Creatures.CreatureType type)
    {
        var trigger = TileVolume<CreatureTrigger>("CreatureTrigger", tile, PuzzleDoor("DoorCreature", Cells));
        Get<System.Collections.Generic.List<Creatures.CreatureType>>(trigger, "listOfCreatureTargetType").Add(type);
        Relay(trigger.gameObject, trigger.EnteredTrigger, trigger.ExitedTrigger);
        trigger.gameObject.SetActive(true);
        return trigger;
    }

    /// <summary>A floor tile that gives way under the party [TileWalkabilityUpdate on the tile's floor, listed by an
    /// ItemActivationToggle (a Gameplay keyed by its id) that follows its source both ways: walkable while the source is
    /// on]. The source is the tile's walk-in volume [VolumeTrigger, on at the start, its relay ColliderEvent →
    /// EnteredTrigger / ExitedTrigger]: delay seconds after the party steps in it turns off, the tile leaves TileManager,
    /// its floor collider goes off and its hole's comes on [Hole for an invisible floor, with its navigation volume of
    /// type Hole (HoleVolume), its trigger off while the floor stands]: the party on it falls depth below. The tile is one of the level's
    /// (BuildFloor).</summary>
    public static TileWalkabilityUpdate BuildCrumblingTile(Vector3 tile, float depth, float delay)
    {
        var root = Cells;
        var hole = HoleVolume("CrumblingHole", root, tile, depth);
        hole.GetComponent<BoxCollider>().enabled = false;
        hole.isUsedForInvisibleFloorOnly = true;
        var ground = root.Cast<Transform>().First(t => t.name == "Floor" && t.position.RoundPosition() == tile).gameObject;
        ground.SetActive(false);
        var floor = ground.AddComponent<TileWalkabilityUpdate>();
        Set(floor, "holeForDisabledTile", hole);
        hole.gameObject.SetActive(true);
        ground.SetActive(true);

        var activation = LevelObject("CrumblingTile", root, tile, "CrumblingTile").AddComponent<ItemActivationToggle>();
        activation.tilesToActivate = new[] { floor };
        var volume = TileVolume<VolumeTrigger>("CrumblingVolume", tile, activation);
        volume.currentTriggerState = GameplayTrigger.TriggerStateCurrent.On;
        Set(volume, "triggerType", VolumeTrigger.TriggerType.EnterOnly);
        Set(volume, "delayTrigger", true);
        Set(volume, "delayOnEnter", delay);
        Relay(volume.gameObject, volume.EnteredTrigger, volume.ExitedTrigger);
        activation.gameObject.SetActive(true);
        volume.gameObject.SetActive(true);
        return floor;
    }

    /// <summary>Sockets that one click tries the item on the mouse on [SocketItemMultiple: their own colliders off, the
    /// click on its frame, CustomMouseEvents.onMouseDownEvent → CheckAllSockets, as the scene wires it], in a group opening
    /// DoorSocketsMultiple once each holds its key [SocketItemGroup, each socket keyed by its own id], side by side along
    /// the wall from the position, the wall (PropWall) behind them on the +z side. Returns the frame.</summary>
    public static SocketItemMultiple BuildSocketsMultiple(Vector3 position, params ResourcesEnum.KeyType[] keys)
    {
        var group = PuzzleTrigger<SocketItemGroup>("SocketsMultiple", Cells, position, "DoorSocketsMultiple");
        var frame = Add<BoxCollider>("SocketsFrame", group.transform);
        frame.transform.position = position + Vector3.right * 0.25f * (keys.Length - 1);
        frame.size = new Vector3(0.5f * keys.Length, WallPropSize.y, WallPropSize.z);
        var multiple = frame.gameObject.AddComponent<SocketItemMultiple>();
        multiple.socketItems = keys.Select((key, i) => Socket(group, "MultipleSocket" + key + i, key, position + Vector3.right * 0.5f * i)).ToList();
        frame.gameObject.AddComponent<CustomMouseEvents>().onMouseDownEvent.AddListener(multiple.CheckAllSockets);
        // The stretch of wall right behind the frame, as the key hole's and the sockets' (BuildPuzzles).
        PropWall(Cells, frame.transform.position + new Vector3(0, -0.125f, 0.1f), new Vector3(0.5f * keys.Length, 0.45f, 0.1f));
        group.gameObject.SetActive(true);
        return multiple;
    }

    /// <summary>A button that puts an item in the level [ButtonClick → SpawnItems, a Gameplay keyed by its id: each click
    /// spawns its items at their points, under the level]: the item lying in the world [the world item prefab
    /// (AssetsManager.itemProjectileContainer) as a level's prefab holds it, LootRandomInstantiate forcing the item] at
    /// the point given.</summary>
    public static SpawnItems BuildSpawnItems(Vector3 buttonPosition, Vector3 at, ResourcesEnum.LootableItems item)
    {
        var spawner = LevelObject("SpawnItems", Cells, at, "SpawnItems").AddComponent<SpawnItems>();
        var prefab = WorldItemPrefab();
        var loot = prefab.GetComponent<LootRandomInstantiate>();
        loot.forceItemClassToSpawn = true;
        loot.itemToSpawn = item;
        Get<System.Collections.Generic.List<SpawnItems.ItemsProperties>>(spawner, "itemsToSpawn").Add(new SpawnItems.ItemsProperties { itemToSpawn = prefab, itemTransform = spawner.transform });
        spawner.gameObject.SetActive(true);
        Button("SpawnButton", buttonPosition, spawner).gameObject.SetActive(true);
        return spawner;
    }

    /// <summary>A pull chain (BuildChain) whose targets run the events the scene wires to them: an EventActivation showing
    /// Revealed on each pull [eventsToExecute: GameObject.SetActive(true)], and an EventActivationToggle [parentsTrigger:
    /// the chain; its state kept by ActionMonitoringManager] showing Lit while the chain is on and hiding it when off.
    /// Returns the chain.</summary>
    public static Chain BuildEventActivations(Vector3 chainPosition)
    {
        var once = LevelObject("EventActivation", Cells, chainPosition, "EventActivation").AddComponent<EventActivation>();
        once.eventsToExecute = new[] { ShowEvent(Child("Revealed", once.transform), true) };
        var toggle = LevelObject("EventActivationToggle", Cells, chainPosition, "EventActivationToggle").AddComponent<EventActivationToggle>();
        var lit = Child("Lit", toggle.transform);
        toggle.eventsToExecuteOnGameplayTrue = new[] { ShowEvent(lit, true) };
        toggle.eventsToExecuteOnGameplayFalse = new[] { ShowEvent(lit, false) };
        var chain = PullChain("EventChain", chainPosition, once, toggle);
        toggle.parentsTrigger = new Gameplay[] { chain };
        foreach (var go in new Component[] { once, toggle, chain }) go.gameObject.SetActive(true);
        return chain;
    }

    /// <summary>A pull chain (BuildChain) whose target hides a barrier while the chain is on and shows it again when off
    /// [ItemActivationToggle, a Gameplay keyed by its id: the barrier among its itemsToDeactivate]. Returns the barrier.</summary>
    public static GameObject BuildBarrierToggle(Vector3 chainPosition)
    {
        var toggle = LevelObject("ItemActivationToggle", Cells, chainPosition, "ItemActivationToggle").AddComponent<ItemActivationToggle>();
        var barrier = Child("Barrier", toggle.transform);
        toggle.itemsToDeactivate = new[] { barrier };
        var chain = PullChain("BarrierChain", chainPosition, toggle);
        foreach (var go in new Component[] { toggle, chain }) go.gameObject.SetActive(true);
        return barrier;
    }

    /// <summary>A door that opens once the puzzle is solved and its trap runs no more [ActionMonitoring, a GameplayTrigger
    /// keyed by its id, opening DoorMonitoring]: a trap that its lever switches on and off (BuildTrapGeneric), its
    /// StartRotating and StopRotating wired to DisableBehaviorEvent and EnableBehaviorEvent (a behaviour running, then
    /// stopped), and the solution, a pull chain whose EventActivation raises SuccessBehaviorEvent, as the inspector wires
    /// them. Returns the trap's lever.</summary>
    public static Lever BuildActionMonitoring(Vector3 trapPosition, Vector3 leverPosition, Vector3 chainPosition)
    {
        var monitoring = PuzzleTrigger<ActionMonitoring>("ActionMonitoring", Cells, chainPosition, "DoorMonitoring");
        monitoring.gameObject.SetActive(true);
        var lever = BuildTrapGeneric(trapPosition, leverPosition);
        var trap = (TrapGeneric)lever.objectToTrigger[0];
        PlayerLoop.AddPersistentListener(trap.StartRotating, monitoring, nameof(ActionMonitoring.DisableBehaviorEvent));
        PlayerLoop.AddPersistentListener(trap.StopRotating, monitoring, nameof(ActionMonitoring.EnableBehaviorEvent));
        var solution = LevelObject("MonitoringSolution", Cells, chainPosition, "MonitoringSolution").AddComponent<EventActivation>();
        solution.eventsToExecute = new[] { new UnityEngine.Events.UnityEvent() };
        PlayerLoop.AddPersistentListener(solution.eventsToExecute[0], monitoring, nameof(ActionMonitoring.SuccessBehaviorEvent));
        var chain = PullChain("MonitoringChain", chainPosition, solution);
        foreach (var go in new Component[] { solution, chain }) go.gameObject.SetActive(true);
        return lever;
    }

    // A hidden object, and an event that shows or hides it as the inspector wires it [GameObject.SetActive].
    static UnityEngine.Events.UnityEvent ShowEvent(GameObject target, bool show)
    {
        target.SetActive(false);
        var shown = new UnityEngine.Events.UnityEvent();
        PlayerLoop.AddPersistentListener(shown, target, nameof(GameObject.SetActive), show);
        return shown;
    }

    // The mini-puzzles' panels in the level's canvas, closed until the player clicks their terminal (a
    // prop whose CustomMouseEvents.onMouseDownEvent shows the panel, as the inspector wires it; on a wall
    // of the tile ahead, within its reach from the spawn point):
    // [FindWord.OnEnable] builds the word's slots and the shuffled letters from its two prefabs (a
    // letter moves on a right click [QuickSetLetterPosition.OnPointerDown]); its timer labels, result
    // label, Exit and Force Hack buttons. [Sudoku.Start] clones its first cell (an input field with its
    // placeholder and text, children 0 and 1) into the grid of the GridLayoutGroup's constraint count;
    // its Solve and Clear buttons [Sudoku.Solve, ClearSudoku] and its Exit [UICloseMenu]. The canvas's raycaster finds
    // the panels under the mouse [UIUtils.IsCursorOverUserInterface: a right click there starts no camera look].
    static void BuildMiniPuzzles(Transform level)
    {
        var canvas = Ui("PuzzleCanvas", level);
        RootCanvas(canvas);
        canvas.AddComponent<GraphicRaycaster>();
        var findWord = Ui("FindWord", canvas.transform);
        findWord.SetActive(false);
        var puzzle = findWord.AddComponent<FindWord>();
        foreach (var field in new[] { "accessCode", "timerTextMinSec", "timerTextMillliSec" })
        {
            Set(puzzle, field, Ui(field, findWord.transform).AddComponent<TextMeshProUGUI>());
        }
        // The word's slots in a row above the panel's labels, the letters in a row below it, each slot's letter in its
        // slot (a letter moved keeps its place until its new slot lays it out)
        foreach (var (field, name, y) in new[] { ("parentWord", "Word", 300), ("parentLetter", "Letters", 150) })
        {
            var slots = Ui(name, findWord.transform);
            Place(slots, -400, y);
            slots.AddComponent<HorizontalLayoutGroup>();
            Set(puzzle, field, slots);
        }
        var wordSlot = PlayerLoop.CreatePrefab("WordSlot");
        wordSlot.AddComponent<RectTransform>();
        wordSlot.AddComponent<Image>(); // the slot's button, under its letter
        wordSlot.AddComponent<HorizontalLayoutGroup>();
        Ui("Letter", wordSlot.transform).AddComponent<TextMeshProUGUI>();
        Set(puzzle, "wordInstanceButton", wordSlot);
        var letterSlot = PlayerLoop.CreatePrefab("LetterSlot");
        letterSlot.AddComponent<RectTransform>();
        letterSlot.AddComponent<Image>();
        letterSlot.AddComponent<HorizontalLayoutGroup>();
        var letter = Ui("Letter", letterSlot.transform);
        letter.AddComponent<TextMeshProUGUI>();
        letter.AddComponent<QuickSetLetterPosition>();
        Set(puzzle, "letterInstanceButton", letterSlot);
        // Exit and Force Hack side by side below the letters, on the panel's left
        Set(puzzle, "exitButton", Drawn(Ui("Exit", findWord.transform).AddComponent<Button>(), -700, -300));
        Set(puzzle, "forceHackButton", Drawn(Ui("ForceHack", findWord.transform).AddComponent<Button>(), -550, -300));
        Terminal("FindWordTerminal", level, new Vector3(6, 0, 2), findWord);

        var sudokuPanel = Ui("Sudoku", canvas.transform);
        sudokuPanel.SetActive(false);
        var grid = Ui("Grid", sudokuPanel.transform);
        Place(grid, 400, -50); // the cells in rows of four from the screen's middle right, below FindWord's rows
        Rows(grid, 4);
        var sudoku = grid.AddComponent<Sudoku>();
        sudoku.lerpTime = 0.05f;
        var cell = Ui("Cell", grid.transform);
        Ui("Placeholder", cell.transform).AddComponent<Text>();
        sudoku.inputField = cell.AddComponent<InputField>();
        sudoku.inputField.contentType = InputField.ContentType.IntegerNumber;
        sudoku.inputField.textComponent = Ui("Text", cell.transform).AddComponent<Text>();
        // Solve, Clear and, apart, the panel's Exit one below the other right of the grid
        Drawn(Ui("Solve", sudokuPanel.transform).AddComponent<Button>(), 850, -50).onClick.AddListener(sudoku.Solve);
        Drawn(Ui("Clear", sudokuPanel.transform).AddComponent<Button>(), 850, -150).onClick.AddListener(sudoku.ClearSudoku);
        Drawn(CloseButton("Exit", sudokuPanel), 850, -350);
        Terminal("SudokuTerminal", level, new Vector3(6, 0, 4), sudokuPanel);
    }

    static void Terminal(string name, Transform level, Vector3 position, GameObject panel)
    {
        var terminal = Child(name, level);
        terminal.transform.position = position;
        terminal.AddComponent<BoxCollider>();
        terminal.AddComponent<CustomMouseEvents>().onMouseDownEvent.AddListener(() => panel.SetActive(true));
    }

    // ---- secrets, illusions, challenges and movable blocks: a test adds them to the loaded level ----

    /// <summary>A secret door: a lever [as BuildPuzzles' lever] opens a puzzle door holding its DoorSecret [Door.Animate:
    /// its gameplay complete, DoorSecret.SecretIsFound marks its grounds' tiles found on the world map (WorldMapManager.
    /// UpdateSpriteTileNameSecret), shows their hidden tiles and counts CompleteSecret01 and CompleteSecret10]. Returns
    /// the lever.</summary>
    public static Lever BuildSecretDoor(Vector3 leverPosition, Vector3[] secretTiles, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var root = LevelRoot(level);
        var door = PuzzleDoor("DoorSecret", root);
        var lever = PuzzleLever("SecretLever", root, leverPosition, door);
        Secret(door.gameObject, secretTiles, root);
        return lever;
    }

    // [DoorSecret.groundsAccess, each with its TileVisibility child] the secret's grounds, one on each of its tiles, with
    // their map icon [TileVisibilitySecret.AddSpriteTileName: the tile stays off the map until the secret is found].
    static DoorSecret Secret(GameObject holder, Vector3[] tiles, Transform level)
    {
        var secret = holder.AddComponent<DoorSecret>();
        var grounds = new Transform[tiles.Length];
        for (int i = 0; i < tiles.Length; i++)
        {
            grounds[i] = Child("SecretGround", level).transform;
            grounds[i].position = tiles[i];
            var icon = Add<TileVisibilitySecret>("MapIcon", grounds[i]);
            icon.tileType = TileVisibility.TileType.Secret;
            icon.parentTransform = grounds[i];
            icon.IsTileInSecretRoom = true;
        }
        Set(secret, "groundsAccess", grounds);
        return secret;
    }

    /// <summary>An illusory wall between two tiles (at a wall's height, facing yaw) hiding secret tiles
    /// [IllusionaryWall, a Gameplay keyed by its id, its own target: UpdateGamePlay fades it, then disables its wall
    /// (an Environment collider, as BuildWall's) and finds its DoorSecret]; its trigger on the tile before it
    /// [IllusionaryWallTrigger: with the party inside, a weapon swing facing the wall (PlayerUseWeapon.PlayerSwingsWeapon)
    /// calls the wall's UpdateBehaviour], a volume on the Ignore Raycast layer.</summary>
    public static IllusionaryWall BuildIllusionaryWall(Vector3 position, float yaw, Vector3[] secretTiles, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var root = LevelRoot(level);
        var go = LevelObject("IllusionaryWall", root, position, "IllusionaryWall");
        go.transform.rotation = Quaternion.Euler(0, yaw, 0);
        var wall = go.AddComponent<IllusionaryWall>();
        wall.currentTriggerState = GameplayTrigger.TriggerStateCurrent.Off;
        wall.objectToTrigger = new Gameplay[] { wall };
        Set(wall, "audioSource", go.AddComponent<AudioSource>());
        Set(wall, "fade", go.AddComponent<Fade>());
        var body = Add<BoxCollider>("Wall", go.transform);
        body.size = new Vector3(3, 3, 0.2f);
        body.gameObject.tag = Tag(TagsList.TagsLists.Environment);
        Set(wall, "wallToDisable", body.gameObject);
        Set(wall, "doorSecret", Secret(go, secretTiles, root));
        var volume = TriggerBox("Trigger", go.transform, new Vector3(3, 3, 3));
        volume.transform.localPosition = new Vector3(0, -1.5f, -1.5f);
        Set(volume.gameObject.AddComponent<IllusionaryWallTrigger>(), "illusionaryWall", wall);
        go.SetActive(true);
        return wall;
    }

    /// <summary>A fake item [IllusionItem, a Gameplay keyed by its id, its own target (off, operating when on): a click
    /// within reach (Gameplay.OnMouseDown → Animate) turns its model's Fade on, which hides it (shouldFadeOnEnable,
    /// startFaded); a load with its target reached hides the model, EnableGameplayOnReload], and its collider.</summary>
    public static IllusionItem BuildIllusionItem(Vector3 position, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelObject("IllusionItem", LevelRoot(level), position, "IllusionItem");
        go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        var item = go.AddComponent<IllusionItem>();
        item.currentTriggerState = GameplayTrigger.TriggerStateCurrent.Off;
        item.objectToTrigger = new Gameplay[] { item };
        var model = Add<MeshRenderer>("Model", go.transform);
        model.material = new Material(Shader.Find("Standard")) { color = Color.white };
        var fade = model.gameObject.AddComponent<Fade>();
        fade.shouldFadeOnEnable = fade.startFaded = true;
        fade.enabled = false;
        Set(item, "fadeEfect", fade);
        go.SetActive(true);
        return item;
    }

    /// <summary>A naked challenge on a tile [NakedChallenge, a Gameplay keyed by its id: the party entering its volume
    /// (the relay its scene wires, ColliderEvent → EnteredTrigger) keeps and empties the team's inventories and hands its
    /// drop point to InventoryManager.NakedChallengeUpdate; its source complete (UpdateGamePlay) gives them back], its
    /// source a lever [as BuildPuzzles' lever].</summary>
    public static NakedChallenge BuildNakedChallenge(Vector3 tile, Vector3 leverPosition, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelVolume("NakedChallenge", tile, new Vector3(3, 3, 3), level, true);
        go.AddComponent<GUIDGenerator>()._id = "NakedChallenge";
        var challenge = go.AddComponent<NakedChallenge>();
        Set(challenge, "dropppedItemsPosition", Child("DropPosition", go.transform).transform);
        Relay(go, challenge.EnteredTrigger, null);
        PuzzleLever("NakedLever", LevelRoot(level), leverPosition, challenge);
        return challenge;
    }

    /// <summary>A pedestal and the item lying on it [PickUpItem, a GameplayTrigger on its trigger box (on, operating when
    /// off): the item of itemsOnAltar leaving it (its model, named like the item, tagged Projectiles) fires its door];
    /// the item is one the level holds [LootRandomInstantiate: isLoadedInScene, the item forced, keyed by its id].</summary>
    public static PickUpItem BuildPickUpItem(Vector3 position, ResourcesEnum.LootableItems item, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var root = LevelRoot(level);
        var pedestal = PuzzleTrigger<PickUpItem>("Pedestal", root, position, "DoorPedestal");
        pedestal.GetComponent<BoxCollider>().isTrigger = true;
        pedestal.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        pedestal.itemsOnAltar = item;
        pedestal.currentTriggerState = GameplayTrigger.TriggerStateCurrent.On;
        pedestal.triggerStateToOperate = GameplayTrigger.TriggerStateRequired.Off;
        pedestal.gameObject.SetActive(true);
        var loot = UnityEngine.Object.Instantiate(AssetsManager.Instance.itemProjectileContainer, position, Quaternion.identity, root).GetComponent<LootRandomInstantiate>();
        Get<GUIDGenerator>(loot, "myGUIDGenerator")._id = "PedestalItem";
        loot.isLoadedInScene = loot.forceItemClassToSpawn = true;
        loot.itemToSpawn = item;
        return pedestal;
    }

    /// <summary>
    /// A movable block on a tile, facing yaw, and its receptacle on another tile of its row [Movable, tagged Movable
    /// and keyed by its id: SerializationManager keeps its place (AddItemToMovableList, ItemMoved) and puts it back on a
    /// load; a click on a handle of the face before the party (CustomMouseEvents → MovableState.TriggerMouseDown → OnMouseDownReady)
    /// pushes or pulls it a tile within its area (movableAreaBounds) with the party, or turns it; its sounds; its tile
    /// kept from the party, TileSetCustomTile]. Its rotate handle is locked until it stands in the rotation zone on the
    /// receptacle [MovableRotationActivator, with the receptacle's turntable]. The receptacle [MovableReceptacle, a
    /// GameplayTrigger with its MovableMatchType: a block of its match ending its move inside opens its door]. The
    /// block's body is a kinematic Rigidbody, so the engine sends the receptacle and the zone its contacts.
    /// </summary>
    public static Movable BuildMovableBlock(Vector3 tile, float yaw, Vector3 receptacleTile, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var root = LevelRoot(level);
        var go = LevelObject("MovableBlock", root, tile, "MovableBlock");
        go.tag = Tag(TagsList.TagsLists.Movable);
        go.transform.rotation = Quaternion.Euler(0, yaw, 0);
        var body = go.AddComponent<BoxCollider>();
        body.center = new Vector3(0, 1.5f, 0);
        body.size = new Vector3(2.8f, 2.8f, 2.8f);
        go.AddComponent<Rigidbody>().isKinematic = true;
        go.AddComponent<TileSetCustomTile>();
        go.AddComponent<MovableMatchType>().matchType = MovableMatchType.MatchType.Alpha;
        var movable = go.AddComponent<Movable>();
        Add<AudioSource>("Audio", go.transform);
        Set(movable, "pushMovable", new[] { new AudioClip { name = "Push" } });
        Set(movable, "rotateMovable", new[] { new AudioClip { name = "Rotate" } });
        movable.disableRotationOnEnable = true;
        // its area: the tiles from its own to the receptacle's
        var area = Vector3.Max(tile - receptacleTile, receptacleTile - tile) + new Vector3(3, 3, 3);
        movable.movableAreaBounds = LevelVolume("MovableArea", (tile + receptacleTile) / 2, area, level, true).GetComponent<BoxCollider>();
        // its push and pull handles on each of its four faces, found from whichever side the party stands; its one rotate
        // handle [MovableRotationActivator unlocks the block's first] on its back face
        foreach (var face in new[] { 0f, 90f, 180f, 270f })
        foreach (var (state, height) in new[] { (MovableState.MovableStates.Push, 1.8f), (MovableState.MovableStates.Pull, 1.2f), (MovableState.MovableStates.Rotate, 0.6f) })
        {
            if (state == MovableState.MovableStates.Rotate && face != 0) continue;
            var handle = Add<MovableState>(state.ToString(), go.transform);
            handle.transform.localRotation = Quaternion.Euler(0, face, 0);
            handle.transform.localPosition = handle.transform.localRotation * new Vector3(0, height, -1.5f);
            handle.gameObject.AddComponent<BoxCollider>().size = WallPropSize;
            handle.movableStates = state;
            handle.movableScript = movable;
            handle.gameObject.AddComponent<CustomMouseEvents>().onMouseDownEvent.AddListener(handle.TriggerMouseDown);
        }

        var receptacle = PuzzleTrigger<MovableReceptacle>("Receptacle", root, receptacleTile, "DoorReceptacle");
        receptacle.GetComponent<MovableMatchType>().matchType = MovableMatchType.MatchType.Alpha;
        var zone = receptacle.gameObject.AddComponent<BoxCollider>();
        zone.isTrigger = true;
        receptacle.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        Set(receptacle.gameObject.AddComponent<MovableRotationActivator>(), "rotatingTransform", Child("Turntable", receptacle.transform).transform);
        receptacle.gameObject.SetActive(true);
        go.SetActive(true);
        return movable;
    }

    // Joymanda, who offers the quest FindTheKey [QuestNPCController, a controller on a non-team NPC: it
    // finds her quests by her name, gives her actor and the quest's conversation to her DialogueActor and
    // DialogueSystemTrigger and turns them and her Usable on; the party's Selector sends OnUse to her
    // collider; its chat highlight (CustomEvents, turned on while her quest is offered or once its entries
    // are done) shows the glow over her, as the inspector wires its events], and the quest's two volumes
    // [ColliderEvent.OnTriggerEnter, for the party only, wired to QuestTriggerCustomEntry.FireQuestEntryOnEvent:
    // an entry of FindTheKey succeeds].
    static void BuildQuestGiver(Transform level)
    {
        var npc = Child("Joymanda", level);
        npc.SetActive(false);
        // beside the tile ahead of the spawn point, off the party's path: the party's rays at eye height
        // (PlayerMovement.rayCastHeigth: the ledge check, a swing, a click ahead) pass her by
        npc.transform.position = new Vector3(6, 0, 5);
        // her body, as tall as the party's eyes
        var body = npc.AddComponent<BoxCollider>();
        body.center = new Vector3(0, 1, 0);
        body.size = new Vector3(1, 2, 1);
        var controller = npc.AddComponent<QuestNPCController>();
        Set(controller, "NPC", npc);
        Set(controller, "isQuestControllerOnNonNPC", true);
        Set(controller, "dialogueActor", npc.AddComponent<DialogueActor>());
        Set(controller, "dialogueSystemTrigger", npc.AddComponent<DialogueSystemTrigger>());
        Set(controller, "usable", npc.AddComponent<Usable>());
        var glow = Child("ChatHighlight", npc.transform);
        glow.SetActive(false);
        var highlight = npc.AddComponent<CustomEvents>();
        highlight.enabled = false;
        highlight.OnEnableGameObject = new UnityEngine.Events.UnityEvent();
        highlight.OnEnableGameObject.AddListener(() => glow.SetActive(true));
        highlight.OnDisableGameObject = new UnityEngine.Events.UnityEvent();
        highlight.OnDisableGameObject.AddListener(() => glow.SetActive(false));
        Set(controller, "chatHightlightCustomEvent", highlight);
        npc.SetActive(true);

        foreach (var (name, entry) in new[] { ("OldCells", 1), ("KeyCell", 2) })
        {
            var volume = Child(name, level);
            volume.transform.position = new Vector3(6, 0, 3);
            Volume(volume.AddComponent<BoxCollider>(), Vector3.one);
            var questEntry = volume.AddComponent<QuestTriggerCustomEntry>();
            questEntry.customQuestEntry = new QuestTriggerCustomEntry.CustomQuestEntry { questName = "FindTheKey", questEntry = entry, questState = QuestState.Success };
            var colliderEvent = volume.AddComponent<ColliderEvent>();
            Set(colliderEvent, "triggerForPlayerOnly", true);
            colliderEvent.TriggerEnter.AddListener(_ => questEntry.FireQuestEntryOnEvent());
        }
    }

    /// <summary>A place of PrisonCells where a quest's item is used, shown only while the quest is active
    /// [QuestGameplayController]: in its volume [ColliderEvent, for the party only, → QuestItemIsUsed.
    /// UpdatePlayerInsideTriggerVolumeEvent] the item used from a hand (a whispering item: UICharacterInGameUpdate.
    /// GameplayItemIsUsed) while the quest is active flashes the screen and takes it [QuestItemIsUsed]; its event, as the
    /// scene wires it, opens a door [QuestTriggerGameplay, once] and lifts the creatures' tile weights off the passage
    /// [QuestUnlockPassage], again when the place is built with the quest done [triggerEventsOnQuestCompleted: a load];
    /// after the flash the quest's first entry succeeds and, its entries done, the quest [IncrementOnDestroyGeneric,
    /// shouldCompleteQuestAutomatically: QuestManager.SetQuestCompleted, its alert and rewards]. With onClick, a click on
    /// its altar in the volume [its collider, CustomMouseEvents.onMouseDownEvent → TriggerOnMouseClick, as the scene wires
    /// it] does this instead of the item [isActivationOnMouseClick, no item required]. Returns the
    /// QuestItemIsUsed; the door is its QuestTriggerGameplay's target.</summary>
    public static QuestItemIsUsed BuildQuestItemPlace(Vector3 position, string quest, ResourcesEnum.QuestType item, bool onClick = false)
    {
        var level = LevelRoot(LevelManager.AllLevels.PrisonCells);
        var place = Child("QuestItemPlace", level);
        place.SetActive(false);
        var volume = TriggerBox("Volume", place.transform, new Vector3(3, 3, 3));
        volume.transform.position = position;
        var used = volume.gameObject.AddComponent<QuestItemIsUsed>();
        Relay(volume.gameObject, _ => used.UpdatePlayerInsideTriggerVolumeEvent(true), _ => used.UpdatePlayerInsideTriggerVolumeEvent(false), true);
        var step = volume.gameObject.AddComponent<IncrementOnDestroyGeneric>();
        step.questAttributes.Add(new IncrementOnDestroyGeneric.QuestAttributes { questName = quest, shouldUpdateQuestManagerOnActiveQuestOnly = true, shouldCompleteQuestAutomatically = true, questEntry = 1 });
        var trigger = PuzzleTrigger<QuestTriggerGameplay>("QuestTrigger", level, position, "DoorQuest");
        // [QuestItemIsUsed.OnEnable: on a load its event fires the trigger before any Start, and a toggle reads the state its
        // Start registers (EventActivationToggle.UpdateProperties)] the trigger opens the door alone, not its sides' toggle
        trigger.objectToTrigger = trigger.objectToTrigger.Take(1).ToArray();
        trigger.isTriggerOnce = true;
        trigger.gameObject.SetActive(true);
        var passage = place.AddComponent<QuestUnlockPassage>();
        Get<System.Collections.Generic.List<GameObject>>(passage, "creatureTileWeights").Add(Add<CreatureTilesWeight>("CreatureTilesWeight", place.transform).gameObject);
        var requirement = new QuestItemIsUsed.QuestRequirement { requiredQuestName = quest, requiredQuestState = QuestState.Active, isItemRequired = !onClick, isActivationOnMouseClick = onClick, requiredItemType = item, isTriggeringFlash = true, OnQuestItemUsed = new UnityEngine.Events.UnityEvent(), triggerEventsOnQuestCompleted = true, OnPostFlashEvent = new UnityEngine.Events.UnityEvent() };
        requirement.OnPostFlashEvent.AddListener(step.IncrementOnCustomGameplayEvent);
        requirement.OnQuestItemUsed.AddListener(trigger.ActivateGameplay);
        requirement.OnQuestItemUsed.AddListener(passage.UnlockPassage);
        used.questRequirements.Add(requirement);
        if (onClick)
        {
            var altar = Add<BoxCollider>("Altar", place.transform);
            altar.transform.position = position + Vector3.up * 0.5f;
            altar.size = Vector3.one * 0.5f;
            altar.gameObject.AddComponent<CustomMouseEvents>().onMouseDownEvent.AddListener(used.TriggerOnMouseClick);
        }
        place.AddComponent<QuestGameplayController>().questItemProperties.Add(new QuestGameplayController.QuestItemProperties { questName = quest, requestedQuestState = QuestState.Active, itemsToSpawns = { volume.gameObject } });
        place.SetActive(true);
        return used;
    }

    // ---- level objects of the combat jobs ----

    // [CreatureGenerator: Gameplay.Start → GameplayAfterStart → StartSpawn] a creature generator in the
    // loaded level: its GUIDGenerator [Gameplay.Awake], the creatures it spawns (in a nightmare level, its rules for that
    // level [CreatureGeneratorSpawnerRules, creatureGeneratorNightmare: the creatures of the nightmare level loaded]), its
    // spawn point, count and delay, started with the level [autoStartGenerator], and its room's patrol group. Returns it once its scripts have woken.
    public static CreatureGenerator AddCreatureGenerator(LevelManager.AllLevels level, Vector3 spawnPoint, int count, float delay, params GameObject[] creatures)
    {
        var go = new GameObject("CreatureGenerator");
        go.AddComponent<GUIDGenerator>();
        var generator = go.AddComponent<CreatureGenerator>();
        if (level.ToString().StartsWith("Nightmare_"))
        {
            var rules = go.AddComponent<CreatureGeneratorSpawnerRules>();
            rules.creatureNightmareRules.Add(new CreatureGeneratorSpawnerRules.CreatureNightmareRules { nightmareCreatures = creatures, nightmareLevel = level });
            Set(generator, "creatureGeneratorNightmare", rules);
        }
        else generator.creatureToSpawn = creatures;
        generator.spawnPoint = new GameObject("SpawnPoint").transform;
        generator.spawnPoint.SetParent(go.transform, false);
        generator.spawnPoint.position = spawnPoint;
        generator.nbOfCreatureToSpawn = count;
        generator.delayBetweenSpawn = delay;
        generator.autoStartGenerator = true;
        AddPatrolGroup(go.transform, spawnPoint);
        SceneManager.MoveGameObjectToScene(go, SceneManager.GetSceneByName(level.ToString()));
        return generator;
    }
    // [BossFightManager: the boss's pounce event raises columns around the party; BossFightBehavior:
    // the stages; CreatureDeath → CreatureEndGame → PlayerEndGame] the boss arena in the loaded level:
    // the boss (the BossFight creature, with its stage list, its Pounce clip and the collider that breaks
    // columns), its floor tiles
    // [BossFightManager.OnEnable], the pool of columns, each breakable [FractureMesh.MeshIsFractured →
    // RaiseColumn.ColumnIsDestroyed, as the scene wires it], CreatureEndGame, the way on past the arena, shown once
    // this cycle's boss is recorded killed and until its New Game+ starts [NewGameTrigger.Awake], and its patrol
    // group. Returns the boss.
    public static GameObject AddBossArena(LevelManager.AllLevels level, Vector3 bossPosition, int columns)
    {
        var scene = SceneManager.GetSceneByName(level.ToString());
        var boss = CreaturePrefab("BossFight", CreatureAnimController.AnimationType.Pounce, CreatureAnimController.AnimationType.Spin);
        JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("BossFightStages").text, boss.AddComponent<BossFightBehavior>());
        BossSpin(boss);
        boss.GetComponent<BehaviorTree>().minRoadMapDistanceAttack = 2;
        // [FractureMesh.OnTriggerEnter] what breaks a column: the boss's root joint, which its pounce moves a tile ahead
        var breaker = Add<BoxCollider>("ColumnBreaker", boss.GetComponent<CreatureComponents>().rootJointTr);
        breaker.isTrigger = true;
        breaker.tag = Tag(TagsList.TagsLists.FracturedColliderDetector);
        breaker.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");

        var arena = new GameObject("BossArena");
        arena.SetActive(false);
        var manager = arena.AddComponent<BossFightManager>();
        var tiles = Child("ArenaTiles", arena.transform);
        foreach (var tile in FloorTiles.listOfTiles.Where(t => t.myTileLevel == level).SelectMany(t => t.myTileProperties))
        {
            var group = Child("TileGroup", tiles.transform);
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
            var column = Child("Column", raise.transform);
            column.SetActive(false);
            Set(raise, "column", column);
            var vfx = Child("Vfx", raise.transform);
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
        var wayOn = Child("WayOn", arena.transform);
        wayOn.SetActive(false);
        Child("NewGameTrigger", arena.transform).AddComponent<NewGameTrigger>().gameObjectsToActivate.Add(wayOn);
        AddPatrolGroup(arena.transform, bossPosition);
        SceneManager.MoveGameObjectToScene(arena, scene);
        arena.SetActive(true);
        return UnityEngine.Object.Instantiate(boss, bossPosition, Quaternion.Euler(0, 270, 0), scene.GetRootGameObjects()[0].transform);
    }

    // [CreatureAttackEvent.CreatureAttackClose360: the spin clip's events turn its detection on and off] the boss's spin:
    // the tail its Spin clip sweeps round from its back to the tile ahead and back (CreatureClips), a trigger with its own
    // kinematic body on the Ignore Raycast layer, whose relay [ColliderEvent, for the party only, wired as the scene wires
    // it] tells CreatureSpinDetection the party was met; that pushes the party back from the boss [PushPlayer: a stun,
    // CameraEffects and PostProcessManager, then a slide of a tile along the grid].
    static void BossSpin(GameObject boss)
    {
        var tail = Add<BoxCollider>("Tail", boss.GetComponent<CreatureComponents>().rootJointTr);
        tail.transform.localPosition = new Vector3(0, 0, -3);
        tail.center = new Vector3(0, 1.5f, 0);
        tail.size = new Vector3(2, 3, 2);
        tail.isTrigger = true;
        tail.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        tail.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        var detection = tail.gameObject.AddComponent<CreatureSpinDetection>();
        Set(detection, "creatureTransform", boss.transform);
        Set(detection, "pushPlayer", tail.gameObject.AddComponent<PushPlayer>());
        Set(boss.GetComponentInChildren<CreatureAttackEvent>(true), "myCreatureSpinDetection", detection);
        PlayerLoop.AddPersistentListener(Relay(tail.gameObject, null, null, true).TriggerEnter, detection, nameof(CreatureSpinDetection.TriggerEntered));
    }

    /// <summary>[CreatureArenas: a source starts the challenge, the team is put in combat and its door closes; its rounds'
    /// creatures wake one round after the other (CreatureTriggerGameplay.UpdateGamePlay), the next round once the last
    /// one's are dead; cleared, its door opens again] an arena in the loaded level: its lever on the wall left of the spawn
    /// point [Lever → the arena, its only target], the arena's door (a PuzzleDoor open until the arena turns it,
    /// isDoorOpenedByDefault), a round a spider waiting hidden at each position given, facing the spawn point
    /// [forceHiddenCreature: hidden and still while nothing has woken it], and their patrol group. Returns the arena.</summary>
    public static CreatureArenas AddCreatureArena(LevelManager.AllLevels level, params Vector3[] rounds)
    {
        var root = LevelRoot(level);
        var arena = PuzzleTrigger<CreatureArenas>("Arena", root, new Vector3(9, 0, 0), "DoorArena");
        Set(arena.objectToTrigger[0], "isDoorOpenedByDefault", true);
        // the door shut while the arena is on: its sides' toggle closes them then, and opens them as the door opens
        var toggle = arena.objectToTrigger[0].GetComponentInChildren<EventActivationToggle>(true);
        (toggle.eventsToExecuteOnGameplayTrue, toggle.eventsToExecuteOnGameplayFalse) = (toggle.eventsToExecuteOnGameplayFalse, toggle.eventsToExecuteOnGameplayTrue);
        var spider = CreaturePrefab("Spider");
        spider.GetComponent<CreatureTriggerGameplay>().forceHiddenCreature = true;
        foreach (var position in rounds)
        {
            var creature = UnityEngine.Object.Instantiate(spider, position, Quaternion.Euler(0, 270, 0), root);
            arena.listOfArenaRules.Add(new CreatureArenas.AreanRules { maxNbOfCreaturesAtOnce = 1,
                selectedCreaturesToActivate = { creature.GetComponent<CreatureTriggerGameplay>() } });
        }
        AddPatrolGroup(arena.transform, rounds[0]);
        arena.gameObject.SetActive(true);
        BuildLever(new Vector3(5, 0.5f, 4), arena, level);
        return arena;
    }

    // ---- level objects the party jobs act on, placed in the loaded level by the tests ----

    /// <summary>A companion waiting to be recruited [AddNewNPC.Start: the NPC of that name, or a new one,
    /// shown on its PlayerNPC's in-level body; NPCReturnGroup.ReturnToGroup (isNPCPlacedInLevel) finds the
    /// AddNewNPC above the body's parent tagged NPCPlayer]; the sign above it, describing the NPC [AddNewNPC hides the sign's
    /// holder and closes its description, Sign.CloseNPCUIMenu; a click on it, CustomMouseEvents.onMouseDownEvent wired to
    /// Sign.OnMouseClick, shows the description]. Returns the body's NPCReturnGroup.</summary>
    public static NPCReturnGroup BuildRecruit(string npcName, Vector3 position)
    {
        var root = new GameObject("AddNewNPC_" + npcName);
        root.SetActive(false);
        root.transform.position = position;
        var recruit = root.AddComponent<AddNewNPC>();
        recruit._guidGenerator = root.AddComponent<GUIDGenerator>();
        recruit.npcName = npcName;
        Set(recruit, "linkedGo", new GameObject[0]);
        var holder = Child("SignHolder", root.transform).transform;
        holder.localPosition = Vector3.up * 2;
        var sign = Add<Sign>("Sign", holder);
        sign.gameObject.AddComponent<BoxCollider>();
        sign.gameObject.AddComponent<CustomMouseEvents>().onMouseDownEvent.AddListener(sign.OnMouseClick);
        Set(sign, "isUINPCDescription", true);
        sign.npc = recruit;
        Set(recruit, "signNPC", sign);
        var npc = Add<PlayerNPC>("NPC", root.transform);
        npc.gameObject.tag = Tag(TagsList.TagsLists.NPCPlayer);
        var body = VillagerBody(npc.transform);
        body.isNPCPlacedInLevel = true;
        body.gameObject.SetActive(false);
        Set(npc, "playerPrefabNewNPC", body.gameObject);
        Set(recruit, "characterPrefab", body.gameObject);
        Set(recruit, "playerNpc", npc);
        NameLabel(npc);
        root.SetActive(true);
        return body;
    }

    /// <summary>A story NPC recruited through dialogue: BuildRecruit's companion whose body holds the conversation
    /// [QuestNPCController: its quests (nPCQuestsSO, set in the inspector, Resources/Quests) give DialogueSystemTrigger
    /// the current quest's conversation and QuestEvents the quest, and turn on the Usable the party's Selector uses;
    /// DialogueActor] and [QuestEvents.OnConversationEnd: a completed quest that adds the NPC to the team raises
    /// QuestCompletedAddNPCToGroup, wired to AddNewNPC.QuestCompleted as the scene wires it; NPCReturnGroupCallbacks:
    /// the conversant whose ReturnToGroup it then calls]; [NPCReturnGroup.isPartOfQuestRecruitment: a click on her body
    /// does not add her, its capsule turned off] the collider under it that the Selector finds her Usable by. Returns
    /// the body.</summary>
    public static NPCReturnGroup BuildStoryRecruit(string npcName, string quests, Vector3 position)
    {
        var body = BuildRecruit(npcName, position);
        var go = body.gameObject;
        var controller = go.AddComponent<QuestNPCController>();
        controller.nPCQuestsSO = Resources.Load<MyNPCQuestsSO>("Quests/" + quests);
        var actor = go.AddComponent<DialogueActor>();
        Set(controller, "dialogueActor", actor);
        Set(controller, "dialogueSystemTrigger", go.AddComponent<DialogueSystemTrigger>());
        Set(controller, "usable", go.AddComponent<Usable>());
        var events = go.AddComponent<QuestEvents>();
        events.QuestCompletedAddNPCToGroup = new MyQuestEvent();
        PlayerLoop.AddPersistentListener(events.QuestCompletedAddNPCToGroup, body.transform.root.GetComponent<AddNewNPC>(), nameof(AddNewNPC.QuestCompleted));
        Set(controller, "questEvents", events);
        go.AddComponent<NPCReturnGroupCallbacks>().dialogueActor = actor;
        body.isPartOfQuestRecruitment = true;
        Add<CapsuleCollider>("Usable", go.transform).center = Vector3.up; // her body, standing on the floor
        return body;
    }

    /// <summary>A village where companions can be left [PlayerLocation.OnTriggerEnter with the party's
    /// collider: the location Village and the object tagged Village; UICharacterRemove and
    /// UICharacterRemoveInformation drop into it; Village.SpawnCharacterAtPosition clones its PlayerNPC
    /// prefab, whose villager body NPCReturnGroup.ReturnToGroup brings back]. Returns its location box.</summary>
    public static PlayerLocation BuildVillage(Vector3 position)
    {
        var root = new GameObject("Village") { tag = Tag(TagsList.TagsLists.Village) };
        root.SetActive(false);
        root.transform.position = position;
        var village = root.AddComponent<Village>();
        village._guidGenerator = root.AddComponent<GUIDGenerator>();
        var patrols = Child("Patrols", root.transform).transform;
        Child("Patrol0", patrols).transform.localPosition = new Vector3(3, 0, 0);
        Set(village, "patrols", patrols.gameObject);
        Set(village, "characterPrefab", CompanionPrefab("PlayerNPCVillage", "playerPrefabVillage"));
        var location = Add<PlayerLocation>("PlayerLocation", root.transform);
        location.currentPlayerLocation = PlayerLocation.PlayerLocationEnum.Village;
        Volume(location.gameObject.AddComponent<BoxCollider>(), new Vector3(9, 3, 9));
        root.SetActive(true);
        return location;
    }

    // [NPCDropLocation.characterPrefab: Village and FireCamp.SpawnCharacterAtPosition clone it; PlayerNPC.SetCharacter
    // clones the body of the place, bodyField, under it] a companion left at a village or camp, its body and name.
    static GameObject CompanionPrefab(string name, string bodyField)
    {
        var companion = PlayerLoop.CreatePrefab(name).AddComponent<PlayerNPC>();
        var body = PlayerLoop.CreatePrefab("VillagerBody");
        VillagerBody(body.transform);
        Set(companion, bodyField, body);
        NameLabel(companion);
        return companion.gameObject;
    }

    // [NPCReturnGroup.ReturnToGroup] a body with its renderer (a blank material), found by PlayerNPC.SetCharacter, and
    // its click [CustomMouseEvents.onMouseDownEvent, wired to ReturnToGroup as the prefab wires it];
    // [NPCDropLocation.AddCharacterToGroup] its Fade, which takes the body away once its character rejoins.
    static NPCReturnGroup VillagerBody(Transform parent)
    {
        var body = Add<NPCReturnGroup>("Body", parent);
        body.gameObject.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material((Shader)null);
        body.gameObject.AddComponent<Fade>();
        body.gameObject.AddComponent<CapsuleCollider>();
        PlayerLoop.AddPersistentListener(body.gameObject.AddComponent<CustomMouseEvents>().onMouseDownEvent, body, nameof(NPCReturnGroup.ReturnToGroup));
        return body;
    }

    // [PlayerNPC.SetCharacter] the name over the character's head.
    static void NameLabel(PlayerNPC npc)
    {
        npc.characterNameCanvas = Add<Canvas>("NameCanvas", npc.transform);
        npc.characterName = npc.characterNameCanvas.gameObject.AddComponent<TMPro.TextMeshPro>();
    }

    /// <summary>A journal volume [ColliderEvent.OnTriggerEnter → its TriggerEnter, wired to
    /// JournalTrigger.EnteredTrigger as the scene wires it] that adds its entry when the party enters.</summary>
    public static ColliderEvent BuildJournalVolume(int chapterIndex, JournalManager.JournalEntry entry, Vector3 position)
    {
        var volume = Add<ColliderEvent>("JournalTrigger_" + entry);
        volume.transform.position = position;
        Volume(volume.gameObject.AddComponent<BoxCollider>(), Vector3.one);
        var trigger = volume.gameObject.AddComponent<Dravivan.Environment.JournalTrigger>();
        trigger.journalEntries = new JournalManager.JournalEntries { chapterIndex = chapterIndex, journalEntry = entry, entryTitleId = entry + "_title", entryContentId = entry + "_content" };
        volume.TriggerEnter.AddListener(trigger.EnteredTrigger);
        return volume;
    }

    // ---- the level objects of the world jobs (walls, floors, triggers, stairs, traps...): a level
    // scene holds them; a test adds the few it needs to the loaded level through these builders ----

    /// <summary>User layers of the level's floors (the game's ground layer, 8: LootManager.creatureLootSpawnLayerMask,
    /// Throw.layerMask), navigation objects [PlayerMovement.groundLayerMask, navigationLayerMask] and the level-wide
    /// volumes (its SceneContainer box and area), which thrown items on the default layer don't meet (LoadBaseLevel); a
    /// click or a ray from within the level starts inside them, so passes through them. The other volumes: Volume. The
    /// doors' gates [PlayerMovement.doorLayerMask: PuzzleDoor]. Unity's Water layer: the water and the party's water
    /// trigger, which meet no other layer (LoadBaseLevel) and lie under their floor, where rays meet the floor first.</summary>
    public const int GroundLayer = 8, NavigationLayer = 11, VolumeLayer = 12, DoorLayer = 13, WaterLayer = 4;

    /// <summary>The root of a loaded level, where its objects live.</summary>
    public static Transform LevelRoot(LevelManager.AllLevels level)
    {
        return SceneManager.GetSceneByName(level.ToString()).GetRootGameObjects().First(r => r.GetComponent<SceneContainer>()).transform;
    }

    // A box of the level (a wall, a floor slab, a trigger volume, Volume) at the position, of the size.
    static GameObject LevelVolume(string name, Vector3 position, Vector3 size, LevelManager.AllLevels level, bool isTrigger = false)
    {
        var box = isTrigger ? TriggerBox(name, LevelRoot(level), size) : Add<BoxCollider>(name, LevelRoot(level));
        box.transform.position = position;
        if (!isTrigger) box.size = size; // a trigger's box is its volume's
        return box.gameObject;
    }

    // A trigger box under the parent, of the size, a volume (Volume); the caller places it on the floor it covers.
    static BoxCollider TriggerBox(string name, Transform parent, Vector3 size)
    {
        return Volume(Add<BoxCollider>(name, parent), size);
    }

    // The box of a volume the party stands in, of the size: a trigger on the Ignore Raycast layer, which clicks and the
    // game's rays pass through (their default mask) and whose contact a flying item's own flight skips
    // [ProjectilePhysical.CustomOnTriggerEnter], though the volume's own script still hears it (a moving platform's
    // volume); its box, of the size across, lies from its object's place, the floor, to half a unit above it, so the
    // party's body (0 to 3 above its floor) and an item lying there (0.5 either side of the floor) or coming down meet it,
    // while a party on the storey below (its body up to this floor) or above (3 up) does not, nor the box of a thrown item
    // at its start (1.04 to 2.04 above the floor, Throw.offsetPrefabY), which lies wholly above it
    // [BombBehavior.OnTriggerEnter goes off on any contact].
    static BoxCollider Volume(BoxCollider box, Vector3 size)
    {
        box.size = new Vector3(size.x, 0.5f, size.z);
        box.center = Vector3.up * 0.25f;
        box.isTrigger = true;
        box.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        return box;
    }

    /// <summary>A wall [PlayerMovement.ValidatePath, IsCharacterInFrontOfWall: an Environment collider
    /// ahead refuses the step], on the world map a wall on the side of the tile before it, at its foot
    /// [TileVisibilityFence, a Wall: its side from the wall's orientation].</summary>
    public static GameObject BuildWall(Vector3 position, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var wall = LevelVolume("Wall", position, new Vector3(3, 3, 0.2f), level);
        wall.tag = Tag(TagsList.TagsLists.Environment);
        var icon = wall.AddComponent<TileVisibilityFence>();
        icon.fenceType = TileVisibility.FenceType.Wall;
        icon.parentTransform = Child("MapTile", wall.transform).transform;
        icon.parentTransform.localPosition = new Vector3(0, -1.5f, 1.5f);
        return wall;
    }

    /// <summary>A floor where the level's tiles have none (BuildFloor) [PlayerMovement.ReturnIsPlayerCanFallFromLedge:
    /// a floor found more than a tile below the next cell makes a ledge].</summary>
    public static GameObject BuildGround(Vector3 position, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        return BuildFloor(LevelRoot(level), position);
    }

    /// <summary>An area's trigger [AreaLocation.OnTriggerEnter, or OnEnable with the party inside: the banner, the
    /// visited list and the party's location].</summary>
    public static AreaLocation BuildAreaLocation(Vector3 position, AreaLocation.AreaLocationName area, AreaLocation.AreaType type, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelVolume("Area" + area, position, new Vector3(3, 3, 3), level, true);
        go.tag = Tag(TagsList.TagsLists.AreaLocation);
        go.SetActive(false);
        var location = go.AddComponent<AreaLocation>();
        location.currentAreaLocationName = area;
        location.currentAreaTypeName = type;
        Set(location, "shouldDisplayAreaBanner", true);
        go.SetActive(true);
        return location;
    }

    /// <summary>A streaming volume with the relay its scene wires [ColliderEvent.TriggerEnter →
    /// StreamingVolume.TriggerEnterCalled, for the party's collider only: not its water trigger, nor an item]: the
    /// levels it loads (shown or hidden) and unloads.</summary>
    public static StreamingVolume BuildStreamingVolume(Vector3 position, LevelManager.AllLevels[] toStream, LevelManager.AllLevels[] toUnstream, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelVolume("StreamingVolume", position, new Vector3(3, 3, 3), level, true);
        var volume = go.AddComponent<StreamingVolume>();
        volume.levelToStream.AddRange(toStream);
        volume.levelToUnstream.AddRange(toUnstream);
        Relay(go, volume.TriggerEnterCalled, null, true);
        return volume;
    }

    /// <summary>A binding stone [BindingStone: its id in BindingStonesSO, its effects, floating stone and blank clips;
    /// the click its scene relays, CustomMouseEvents.onMouseDownEvent → BindingStone.OnMouseDownEvent].</summary>
    public static BindingStone BuildBindingStone(Vector3 position, string id, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelObject("BindingStone", LevelRoot(level), position, id);
        go.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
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

    // The trigger relay a level scene wires in the inspector: ColliderEvent's enter and exit events (each listener given,
    // or none for a caller adding persistent ones), for the party's collider only if playerOnly [triggerForPlayerOnly].
    static ColliderEvent Relay(GameObject go, UnityEngine.Events.UnityAction<Collider> enter, UnityEngine.Events.UnityAction<Collider> exit, bool playerOnly = false)
    {
        var relay = go.AddComponent<ColliderEvent>();
        if (playerOnly) Set(relay, "triggerForPlayerOnly", true);
        relay.TriggerEnter = new MyColliderEvent();
        if (enter != null) relay.TriggerEnter.AddListener(enter);
        relay.TriggerExit = new MyColliderEvent();
        if (exit != null) relay.TriggerExit.AddListener(exit);
        return relay;
    }

    /// <summary>A hazard cloud (poison, lava, snow) with its relay [ColliderEvent → PlayerHazardDetection
    /// EnteredTrigger / ExitedTrigger: WaterManager's hazard, the portraits' gauges; a delay above zero sets delayTrigger
    /// and delayOnEnter: the hazard takes hold that many seconds after the party enters].</summary>
    public static PlayerHazardDetection BuildHazard(Vector3 position, WaterManager.HazardEnumType type, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells, float delay = 0)
    {
        var go = LevelVolume("Hazard" + type, position, new Vector3(3, 3, 3), level, true);
        var hazard = go.AddComponent<PlayerHazardDetection>();
        Set(hazard, "hazardType", type);
        Set(hazard, "delayTrigger", delay > 0);
        Set(hazard, "delayOnEnter", delay);
        Relay(go, hazard.EnteredTrigger, hazard.ExitedTrigger);
        return hazard;
    }

    /// <summary>A damage area (lava, a spray) with its relay, for the party's collider only [ColliderEvent →
    /// TrapDamageOverTime.StartDamages / StopDamages: the damage to each member on entering, again every dmgEverySeconds
    /// while the party stays inside, shouldTheDmgLoopOverTime].</summary>
    public static TrapDamageOverTime BuildDamageArea(Vector3 position, int damage, float everySeconds, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelVolume("DamageArea", position, new Vector3(3, 3, 3), level, true);
        var trap = go.AddComponent<TrapDamageOverTime>();
        Set(trap, "damages", damage);
        Set(trap, "dmgEverySeconds", everySeconds);
        Set(trap, "shouldTheDmgLoopOverTime", true);
        Relay(go, trap.StartDamages, trap.StopDamages, true);
        return trap;
    }

    /// <summary>A navigation volume [NavigationSet.OnTriggerEnter/Exit: NavigationManager's current
    /// navigation while the party is inside].</summary>
    public static NavigationSet BuildNavigationSet(Vector3 position, NavigationManager.NavigationType type, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var set = LevelVolume("NavigationSet" + type, position, new Vector3(3, 3, 3), level, true).AddComponent<NavigationSet>();
        set.navigationType = type;
        return set;
    }

    /// <summary>Stairs or a ladder on a tile, on the navigation layer, facing the party that climbs it
    /// [PlayerMovement.ValidatePath finds it ahead, SetMove climbs it: NavigationGameplay.ClimbLevel, a
    /// tile forward and offsetVertical up or down].</summary>
    public static T BuildNavigation<T>(Vector3 position, float yaw, NavigationGameplay.DirectionNav direction, float offsetVertical, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells) where T : NavigationGameplay
    {
        var go = LevelVolume(typeof(T).Name, position + Vector3.up * 1.5f, new Vector3(3, 3, 3), level);
        go.layer = NavigationLayer;
        go.transform.rotation = Quaternion.Euler(0, yaw, 0);
        var navigation = go.AddComponent<T>();
        navigation.direction = direction;
        navigation.offsetVertical = offsetVertical;
        if (navigation is Ladder)
        {
            // [TileVisibilityLadder: the world map's ladder icon] on its tile
            var icon = go.AddComponent<TileVisibilityLadder>();
            icon.tileType = direction == NavigationGameplay.DirectionNav.Down ? TileVisibility.TileType.LadderDown : TileVisibility.TileType.LadderUp;
            icon.parentTransform = Child("MapTile", go.transform).transform;
            icon.parentTransform.position = position;
        }
        return navigation;
    }

    /// <summary>A slope from a floor tile (its foot) to the tile ahead, height above it (yaw its way up): its two ramps at
    /// the border of the tiles [PlayerMovement.ValidatePath: a HeightModifier-tagged collider ahead with
    /// PlayerHeightDirection lets the step through and lifts its end by the elevationOffset], the one going up on at
    /// first; a trigger on each of the two tiles [PlayerHeightModifier: the party entering it sets the elevation of the
    /// tiles its steps check, PlayerElevationOffset, the foot's tiles from the top, and turns on the ramp leaving it,
    /// off the other]. Returns the ramp going up.</summary>
    public static PlayerHeightDirection BuildSlope(Vector3 foot, float yaw, int height, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var rotation = Quaternion.Euler(0, yaw, 0);
        var forward = rotation * Vector3.forward * 3;
        var top = foot + forward + Vector3.up * height;
        var up = Ramp("SlopeUp", foot + forward / 2, rotation, height, level);
        var down = Ramp("SlopeDown", top - forward / 2, rotation, -height, level);
        down.enabled = false;
        foreach (var (tile, offset, on, off) in new[] { (foot, 0, up, down), (top, -height, down, up) })
        {
            var modifier = LevelVolume("SlopeEnd", tile, new Vector3(3, 3, 3), level, true).AddComponent<PlayerHeightModifier>();
            Set(modifier, "playerElevationOffset", offset);
            Set(modifier, "myColliderToEnable", on);
            Set(modifier, "oppositeColliderToDisable", off);
        }
        return up.GetComponent<PlayerHeightDirection>();
    }

    // A slope's ramp across the border of two tiles, at the party's eye height above the lower one, lifting a step by height.
    static BoxCollider Ramp(string name, Vector3 border, Quaternion rotation, int height, LevelManager.AllLevels level)
    {
        var ramp = LevelVolume(name, border + Vector3.up * 1.5f, new Vector3(3, 3, 0.2f), level);
        ramp.transform.rotation = rotation;
        ramp.tag = Tag(TagsList.TagsLists.HeightModifier);
        Set(ramp.AddComponent<PlayerHeightDirection>(), "elevationOffset", Vector3.up * height);
        return ramp.GetComponent<BoxCollider>();
    }

    /// <summary>An elevator: its parent with the id a save keys it by, the lever with its Up and Down clips
    /// that the player clicks [Elevator.OnMouseDown, within maxInteractionDistance], the platform and its
    /// roof, the start and end stops with their colliders, its sound and blank clips; the platform rides
    /// offsetVertical up. A lever at each stop [Elevator.levelIsDown]: the foot's (returned) and the top's,
    /// which rides the platform back down; a transition area on each stop's landing.</summary>
    public static Elevator BuildElevator(Vector3 position, float offsetVertical, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var parent = LevelObject("Elevator", LevelRoot(level), position);
        var lever = Clips(Add<BoxCollider>("Lever", parent.transform).gameObject, "Up", "Down");
        // on the wall ahead of the platform at hand height, apart from the stops' colliders
        lever.transform.localPosition = new Vector3(1, 1, 0);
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
        var top = UnityEngine.Object.Instantiate(elevator, parent.transform);
        top.transform.localPosition = lever.transform.localPosition + Vector3.up * offsetVertical;
        top.offsetVertical = -offsetVertical;
        elevator.levelIsDown = true;
        // [ElevatorTransitionArea: NavigationManager.IsinElevatorTransitionArea while the party is inside, where a lever
        // click starts no ride (Elevator.OnMouseDown) and a level transition waits for the party to leave it
        // (NavigationGameplay.StreamLevel)] the landing before each stop, across from the lever
        foreach (var height in new[] { 0, offsetVertical })
        {
            var area = TriggerBox("TransitionArea", parent.transform, new Vector3(3, 3, 3));
            area.transform.localPosition = new Vector3(-3, height, 0);
            area.gameObject.AddComponent<ElevatorTransitionArea>();
        }
        parent.SetActive(true);
        return elevator;
    }

    /// <summary>A spike trap on a tile, starting by itself and looping [TrapSpikes: the spikes rise
    /// (the tile turns unwalkable, TrapDamage hurts) for secondsUp, then sink for secondsDown]; the
    /// spikes' collider relays its trigger as the scene wires it [ColliderEvent → TrapDamage.StartDamages].
    /// A Gameplay, keyed by its id.</summary>
    public static TrapSpikes BuildSpikeTrap(Vector3 tile, float secondsUp, float secondsDown, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelObject("TrapSpikes", LevelRoot(level), tile);
        var trap = go.AddComponent<TrapSpikes>();
        trap.autoStart = true;
        trap.trapMovementOrientation = TrapSpikes.TrapMovementOrientation.YAxis;
        trap.delayBetweenMovement = secondsUp;
        trap.delayBetweenAttack = secondsDown;
        var spikes = Add<BoxCollider>("Spikes", go.transform);
        spikes.size = new Vector3(3, 2.5f, 3);
        spikes.isTrigger = true;
        trap.movableTrap = spikes.transform;
        Add<AudioSource>("Audio", go.transform);
        var damage = go.AddComponent<TrapDamage>();
        Set(damage, "trapSpikesRef", trap);
        Set(damage, "trapSpikesDamagesList", new System.Collections.Generic.List<TrapDamage.SpikeDifficultyDamages>());
        Relay(spikes.gameObject, damage.StartDamages, null);
        go.SetActive(true);
        return trap;
    }

    /// <summary>Spikes in groups raised in turn [TrapSpikesMulti, a Gameplay keyed by its id, starting by itself: its
    /// children tagged TrapGroup, each holding spikes tagged Trap; every trapDelay seconds it raises the next group's
    /// spikes once (OverrideGamePlay), then starts again]: one group a tile, each BuildSpikeTrap's spikes, up for half
    /// the delay and driven by the group alone.</summary>
    public static TrapSpikesMulti BuildSpikeTrapsMulti(float trapDelay, LevelManager.AllLevels level, params Vector3[] tiles)
    {
        var go = LevelObject("TrapSpikesMulti", LevelRoot(level), tiles[0]);
        var multi = go.AddComponent<TrapSpikesMulti>();
        multi.autoStart = true;
        multi.trapDelay = trapDelay;
        foreach (var tile in tiles)
        {
            var group = Child("TrapGroup", go.transform);
            group.tag = Tag(TagsList.TagsLists.TrapGroup);
            var spikes = BuildSpikeTrap(tile, trapDelay / 2, 0, level);
            spikes.autoStart = false;
            spikes.isLooping = false;
            spikes.tag = Tag(TagsList.TagsLists.Trap);
            spikes.transform.SetParent(group.transform, true);
        }
        go.SetActive(true);
        return multi;
    }

    /// <summary>A projectile trap in a wall, its hole at the position shooting along yaw [ProjectileSingleHole, a
    /// Gameplay keyed by its id, starting by itself (autoStart): a wooden arrow every delayBeforeNextLoop seconds
    /// (SingleProjectileLoop) from its child tagged ProjectileHole, offsetWall ahead; ProjectileHole: the projectile's item
    /// and model, the pool's creature projectiles, BuildCreatureProjectiles].</summary>
    public static ProjectileSingleHole BuildProjectileHole(Vector3 hole, float yaw, float seconds, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var trap = ProjectileTrap<ProjectileSingleHole>(yaw, seconds, ProjectileHole.Repeater.SingleProjectileLoop, level, new[] { hole });
        trap.autoStart = true;
        trap.gameObject.SetActive(true);
        return trap;
    }

    /// <summary>A projectile trap with a hole at each position, shooting along yaw through its holes in turn,
    /// delayBetweenProjectileInSerie apart, while its lever is on [ProjectileMultiHole: UpdateGamePlay, the requirement
    /// met, starts MultiHoleSingleShot; the holes, its children tagged ProjectileHole, as BuildProjectileHole's]. Returns
    /// the lever.</summary>
    public static Lever BuildProjectileHolesMulti(float yaw, float seconds, Vector3 leverPosition, LevelManager.AllLevels level, params Vector3[] holes)
    {
        var trap = ProjectileTrap<ProjectileMultiHole>(yaw, seconds, ProjectileHole.Repeater.MultiHoleSingleShot, level, holes);
        trap.gameObject.SetActive(true);
        return BuildLever(leverPosition, trap, level);
    }

    // A projectile trap shooting wooden arrows every seconds, its holes tagged ProjectileHole and turned its way; inactive.
    static T ProjectileTrap<T>(float yaw, float seconds, ProjectileHole.Repeater repeater, LevelManager.AllLevels level, Vector3[] holes) where T : ProjectileHole
    {
        var trap = LevelObject(typeof(T).Name, LevelRoot(level), holes[0]).AddComponent<T>();
        Set(trap, "projectile", ResourcesEnum.ProjectileType.WoodenArrow);
        trap.repeater = repeater;
        trap.delayBeforeNextLoop = seconds;
        trap.delayBetweenProjectileInSerie = seconds;
        foreach (var position in holes)
        {
            var hole = Child("Hole", trap.transform);
            hole.tag = Tag(TagsList.TagsLists.ProjectileHole);
            hole.transform.position = position;
            hole.transform.rotation = Quaternion.Euler(0, yaw, 0);
        }
        return trap;
    }

    /// <summary>A trap that a lever switches on and off [TrapGeneric, a Gameplay keyed by its id: UpdateGamePlay raises
    /// StartRotating and plays its loop on its child's audio source, or raises StopRotating and stops it], its blade
    /// [TrapRotate, wired to those events as the inspector wires them: it turns while the trap is on]. Returns the
    /// lever.</summary>
    public static Lever BuildTrapGeneric(Vector3 position, Vector3 leverPosition, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelObject("TrapGeneric", LevelRoot(level), position);
        var trap = go.AddComponent<TrapGeneric>();
        Add<AudioSource>("Audio", go.transform);
        BlankArt(trap);
        var blade = Add<TrapRotate>("Blade", go.transform);
        Set(blade, "rotateOnStart", false);
        PlayerLoop.AddPersistentListener(trap.StartRotating, blade, nameof(TrapRotate.StartRotation));
        PlayerLoop.AddPersistentListener(trap.StopRotating, blade, nameof(TrapRotate.StopRotation));
        go.SetActive(true);
        return BuildLever(leverPosition, trap, level);
    }

    /// <summary>A dark area [DarkArea.OnTriggerEnter/Exit: the party's light dims to half inside, keyed
    /// by the area's id].</summary>
    public static DarkArea BuildDarkArea(Vector3 position, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelObject("DarkArea", LevelRoot(level), position);
        Volume(go.AddComponent<BoxCollider>(), new Vector3(3, 3, 3));
        var dark = go.AddComponent<DarkArea>();
        go.SetActive(true);
        return dark;
    }

    /// <summary>A flickering lamp [FlickeringLightDistance: within flickerDistance of the party its light flickers
    /// (FlickeringLight) and casts its soft shadows; farther it does neither], its light set to soft shadows and the
    /// lamp's mesh that FlickeringLight watches.</summary>
    public static FlickeringLightDistance BuildFlickeringLamp(Vector3 position, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelObject("FlickeringLamp", LevelRoot(level), position);
        go.AddComponent<Light>().shadows = LightShadows.Soft;
        go.AddComponent<FlickeringLight>().attachedMesh = Add<MeshRenderer>("Lamp", go.transform);
        var lamp = go.AddComponent<FlickeringLightDistance>();
        go.SetActive(true);
        return lamp;
    }

    /// <summary>A teleport pad on a tile, on from the start [TeleportPlayer, a Gameplay keyed by its id:
    /// its trigger child, TeleportTrigger.OnTriggerEnter, sends the party that stops on it to the
    /// destination, facing its way], with its sounds; the same trigger, tagged Teleport, sends a thrown item or a spell
    /// entering it out of the destination at eye height, flying its way [TeleportProjectiles: redirectArrow, whose local
    /// rotation it takes, under the pad's unturned root], and puts an item dropped in it on the destination
    /// [spawnArrow].</summary>
    public static TeleportPlayer BuildTeleportPad(Vector3 tile, Vector3 destination, float yaw, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelObject("TeleportPad", LevelRoot(level), tile);
        var pad = go.AddComponent<TeleportPlayer>();
        pad.isTeleportEnabled = true;
        pad.teleportEffects = new GameObject[0];
        var trigger = Add<BoxCollider>("Trigger", go.transform);
        trigger.size = new Vector3(3, 3, 3);
        trigger.isTrigger = true;
        var teleportTrigger = trigger.gameObject.AddComponent<TeleportTrigger>();
        teleportTrigger.teleportPlayer = pad;
        Set(teleportTrigger, "teleportEnter", trigger.gameObject.AddComponent<AudioSource>());
        Set(teleportTrigger, "defaultTeleportIdleSound", Add<AudioSource>("Idle", trigger.transform));
        pad.teleportTrigger = trigger.gameObject;
        pad.teleportDestination = new GameObject("Destination").transform;
        pad.teleportDestination.SetParent(go.transform, false);
        pad.teleportDestination.position = destination;
        pad.teleportDestination.rotation = Quaternion.Euler(0, yaw, 0);
        trigger.tag = Tag(TagsList.TagsLists.Teleport);
        var projectiles = trigger.gameObject.AddComponent<TeleportProjectiles>();
        projectiles.isTeleportRedirectProjectiles = true;
        foreach (var (arrow, height) in new[] { ("redirectArrow", 1.5f), ("spawnArrow", 0f) })
        {
            var point = Child(arrow, go.transform).transform;
            point.position = destination + Vector3.up * height;
            point.rotation = pad.teleportDestination.rotation;
            Set(projectiles, arrow, point);
        }
        go.SetActive(true);
        return pad;
    }

    /// <summary>BuildTeleportPad's pad moving from point to point once its lever is on [TeleportPlayer with
    /// isTeleportMoving, off until its source turns it on: its trigger shown and TeleportMove, which moves the trigger
    /// (teleport) to each child of teleportPointsLocation in turn, delayBetweenMoves seconds at each]. Returns the
    /// lever.</summary>
    public static Lever BuildMovingTeleport(Vector3[] points, Vector3 destination, float yaw, Vector3 leverPosition, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var pad = BuildTeleportPad(points[0], destination, yaw, level);
        pad.isTeleportEnabled = false;
        pad.isTeleportMoving = true;
        pad.teleportMoveScript = pad.gameObject.AddComponent<TeleportMove>();
        pad.teleportMoveScript.teleport = pad.teleportTrigger;
        pad.teleportMoveScript.teleportPointsLocation = Child("Points", pad.transform);
        foreach (var point in points) Child("Point", pad.teleportMoveScript.teleportPointsLocation.transform).transform.position = point;
        return BuildLever(leverPosition, pad, level);
    }

    /// <summary>A volume whose event teleports the party [ColliderEvent → PlayerTeleportEvent.TeleportPlayerOnCustomEvent,
    /// for the party only, as the scene wires it: once the step ends, the resurrection's white flash
    /// (ResurrectionManager), the party at the destination facing its way, then OnPostTeleportEvent].</summary>
    public static PlayerTeleportEvent BuildTeleportEvent(Vector3 position, Vector3 destination, float yaw, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelVolume("TeleportEvent", position, new Vector3(3, 3, 3), level, true);
        go.SetActive(false);
        var teleport = go.AddComponent<PlayerTeleportEvent>();
        Set(teleport, "teleportDestination", Destination(go, destination, yaw));
        Set(teleport, "shouldMatchDestinationOrientation", true);
        Set(teleport, "isTriggeringFlash", true);
        Relay(go, _ => teleport.TeleportPlayerOnCustomEvent(), null, true);
        go.SetActive(true);
        return teleport;
    }

    // A teleport's destination, a child of the teleport at the point, facing yaw.
    static Transform Destination(GameObject teleport, Vector3 point, float yaw)
    {
        var destination = Child("Destination", teleport.transform).transform;
        destination.position = point;
        destination.rotation = Quaternion.Euler(0, yaw, 0);
        return destination;
    }

    /// <summary>A teleport the player clicks [CustomMouseEvents.onMouseDownEvent → TeleportGeneric.TeleportPlayer, as the
    /// scene wires it: TeleportManager takes the party through a black fade to the destination, facing its way].</summary>
    public static TeleportGeneric BuildTeleportGeneric(Vector3 position, Vector3 destination, float yaw, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelVolume("TeleportGeneric", position, new Vector3(1, 2, 1), level);
        var teleport = go.AddComponent<TeleportGeneric>();
        Set(teleport, "destinationPoint", Destination(go, destination, yaw));
        Set(teleport, "fadeColor", Color.black);
        go.AddComponent<CustomMouseEvents>().onMouseDownEvent.AddListener(teleport.TeleportPlayer);
        return teleport;
    }

    /// <summary>A hatch that takes the party to a destination where some levels are shown [the scene
    /// wires its click, CustomMouseEvents.onMouseDownEvent, to TeleportStreaming.TeleportPlayerToNewArea
    /// with its first destination].</summary>
    public static TeleportStreaming BuildTeleportHatch(Vector3 position, Vector3 destination, float yaw, LevelManager.AllLevels[] levelsToShow, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelVolume("Hatch", position, new Vector3(1, 1, 1), level);
        var hatch = go.AddComponent<TeleportStreaming>();
        Set(hatch, "destinationPoint01", Destination(go, destination, yaw));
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
        var go = HoleVolume("TrapHole", LevelRoot(level), tile, depth).gameObject;
        var trap = go.AddComponent<TrapHoleSingle>();
        trap.animationItem = Clips(go, "Open", "Close");
        Add<AudioSource>("Audio", go.transform);
        BlankArt(trap);
        go.SetActive(true);
        return trap;
    }

    // A hole on a tile, built inactive, dropping to depth below: its navigation volume of type Hole and its box, the hole.
    static Hole HoleVolume(string name, Transform level, Vector3 tile, float depth)
    {
        var go = LevelObject(name, level, tile + Vector3.up * 1.5f);
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(3, 3, 3);
        box.isTrigger = true;
        go.AddComponent<NavigationSet>().navigationType = NavigationManager.NavigationType.Hole;
        var hole = go.AddComponent<Hole>();
        hole.direction = NavigationGameplay.DirectionNav.Down;
        hole.offsetHorizontal = 0;
        hole.offsetVertical = -depth;
        Set(hole, "navigationSetBoxCollider", box);
        // [Hole.AssignTransforms] its tile, where nothing may be placed [TagsList.ReturnForbiddenPlacement]
        var navigationTile = Add<BoxCollider>("NavigationTile", go.transform);
        navigationTile.tag = Tag(TagsList.TagsLists.NavigationTile);
        Set(hole, "navigationTile", navigationTile.gameObject);
        return hole;
    }

    /// <summary>Trap holes in groups that close in turn [TrapHoleMulti, a Gameplay keyed by its id: its children tagged
    /// TrapGroup, each holding holes tagged Trap; once its lever is on (UpdateGamePlay, the requirement met), the flap
    /// sequence closes a group for trapDelay seconds, then the next, and again]: one group a tile, each BuildTrapHole's
    /// hole, open and driven by the group alone [isControlledByMultiGroup], and the lever the player clicks. Returns the
    /// lever.</summary>
    public static Lever BuildTrapHolesMulti(float trapDelay, Vector3 leverPosition, LevelManager.AllLevels level, params Vector3[] tiles)
    {
        var go = LevelObject("TrapHoleMulti", LevelRoot(level), tiles[0]);
        var multi = go.AddComponent<TrapHoleMulti>();
        Set(multi, "isTrapSetupFlap", true);
        Set(multi, "trapDelay", trapDelay);
        foreach (var tile in tiles)
        {
            var group = Child("TrapGroup", go.transform);
            group.tag = Tag(TagsList.TagsLists.TrapGroup);
            var hole = BuildTrapHole(tile, 3, level);
            hole.isControlledByMultiGroup = true;
            hole.tag = Tag(TagsList.TagsLists.Trap);
            hole.transform.SetParent(group.transform, true);
        }
        go.SetActive(true);
        return BuildLever(leverPosition, multi, level);
    }

    /// <summary>A travel point whose destinations the travel menu lists [the scene wires its click,
    /// CustomMouseEvents.onMouseDownEvent, to TravelMenuActivation.EnableTravelMenuEvent(true), and the party leaving its
    /// reach, a volume of maxInteractionDistance around it, to EnableTravelMenuEvent(false) (ColliderEvent.TriggerExit, for
    /// the party only)]: one loading a level at its spawn point per level given, available or not.</summary>
    public static TravelMenuActivation BuildTravelPoint(Vector3 position, (LevelManager.AllLevels level, bool isAvailable)[] destinations, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelVolume("TravelPoint", position, new Vector3(1, 2, 1), level);
        var travel = go.AddComponent<TravelMenuActivation>();
        foreach (var destination in destinations)
        {
            travel.travelProperties.Add(new TravelMenuActivation.TravelProperties { destinationName = destination.level.ToString(), isAvailable = destination.isAvailable, isLoadingLevel = true, levelToLoad = destination.level });
        }
        var mouse = go.AddComponent<CustomMouseEvents>();
        Set(mouse, "ignorePlayerDistance", false); // [CustomMouseEvents.OnMouseDown: a click from within its reach]
        mouse.onMouseDownEvent.AddListener(() => travel.EnableTravelMenuEvent(true));
        var reach = TriggerBox("Reach", go.transform, Vector3.one * 2 * Get<float>(mouse, "maxInteractionDistance"));
        Relay(reach.gameObject, null, other => travel.EnableTravelMenuEvent(false), true);
        return travel;
    }

    /// <summary>A body of water [WaterDetection.OnTriggerEnter/Exit, with the party's water collider:
    /// WaterManager's hazard, the portraits' gauges; its caustics projector; WaterAudio's source and blank
    /// clips], on the Water layer, its box 0.25 to 0.75 below its floor, where the party's water trigger meets it.</summary>
    public static WaterDetection BuildWater(Vector3 position, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelVolume("Water", position, new Vector3(3, 3, 3), level, true);
        go.layer = WaterLayer;
        go.GetComponent<BoxCollider>().center = Vector3.down * 0.5f;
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
        var go = LevelVolume("AirPocket", position, new Vector3(3, 3, 3), level, true);
        var air = go.AddComponent<BreathingArea>();
        Relay(go, air.EnteredTrigger, air.ExitedTrigger);
        return air;
    }

    // [NightmareManager.SetupNightmare, EnableRandomNightmareLevel: the NightmareLevels of the loaded
    // nightmare scene] a root beside the level's, which a load leaves as it is: [NightmareSettings] the
    // spawn point, [NightmareEffectTransition] its fog volume, one setup whose Level0 the sequence turns
    // on, holding the exit on the level's last floor tile [ColliderEvent → NightmareEndLevel.TriggerEnter: a success
    // exit brings the party back to its camp], and the floor under its tiles (TileManagerNightmare); returns its spawn point.
    static Vector3 BuildNightmareLevel(LevelManager.AllLevels level)
    {
        var levels = new GameObject("NightmareLevels").AddComponent<NightmareLevels>();
        levels.nightmareLevel = level;
        levels.nightmareSettings = Add<NightmareSettings>("Settings", levels.transform);
        levels.nightmareSettings.nightmareSpawnpoint = new GameObject("SpawnPoint").transform;
        levels.nightmareSettings.nightmareSpawnpoint.SetParent(levels.transform, false);
        levels.nightmareSettings.nightmareSpawnpoint.position = new Vector3(30, 0, 30);
        levels.nightmareEffectTransition = Add<NightmareEffectTransition>("Effect", levels.transform);
        Set(levels.nightmareEffectTransition, "auraVolume", levels.nightmareEffectTransition.gameObject.AddComponent<Aura2API.AuraVolume>());
        var setup = Child("Setup0", levels.transform);
        setup.SetActive(false);
        var level0 = Child("Level0", setup.transform);
        level0.SetActive(false);
        var exit = Add<BoxCollider>("Exit", level0.transform);
        exit.isTrigger = true;
        foreach (var tile in NightmareTiles.listOfTiles.Where(t => t.myTileLevel == level).SelectMany(t => t.myTileProperties).Select(t => (Vector3)t.tilePositionInWorld))
        {
            BuildFloor(levels.transform, tile);
            exit.transform.position = tile;
        }
        var end = exit.gameObject.AddComponent<NightmareEndLevel>();
        Set(end, "isSuccessExit", true);
        var trigger = exit.gameObject.AddComponent<ColliderEvent>();
        trigger.TriggerEnter = new MyColliderEvent();
        trigger.TriggerEnter.AddListener(end.TriggerEnter);
        levels.initializeGroup.Add(setup);
        return levels.nightmareSettings.nightmareSpawnpoint.position;
    }

    /// <summary>A crafting station of the type (Blacksmith, Woodworking, Enchanting...) at the tier, as a
    /// level holds one: its building [BuildingClass: a click on its collider opens the building menu; its fixed id, as a scene
    /// object's, finds its saved tier in BuildingManager after a load] and the crafting area
    /// around it, over the tiles beside it [PlayerCraftingLocation; a trigger volume on the Ignore Raycast layer], placed at
    /// the position in the level that is loaded there.
    /// Returns the crafting area.</summary>
    public static PlayerCraftingLocation AddStation(BuildingClass.BuildingType type, BuildingClass.BuildingLevel level, BuildingClass.BuildingLevel max, Vector3 position)
    {
        var building = Building(type, level, max, LevelRoot(ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(position)), type + "Building" + position);
        building.transform.position = position;
        var body = building.gameObject.AddComponent<BoxCollider>();
        body.center = Vector3.up;
        body.size = Vector3.one * 2;
        var area = TriggerBox(type + "Area", building.transform, new Vector3(9, 3, 9));
        return CraftingArea(area, building, (ResourcesEnum.CraftingToolRequirement)System.Enum.Parse(typeof(ResourcesEnum.CraftingToolRequirement), type.ToString()));
    }

    /// <summary>A broken object of the level at the position [BrokenItem, a GameplayTrigger with its
    /// GUIDGenerator and BoxCollider: a click with the raw material it needs on the cursor mends it
    /// (Animate), hiding its broken part, showing its repaired one and playing its sound; tagged GamePlay on the ground
    /// layer, where the click's throw meets it and keeps the rest on the cursor (Throw, TagsList.ReturnIfCanThrowItem)].</summary>
    public static BrokenItem AddBrokenItem(ResourcesEnum.RawType part, Vector3 position)
    {
        var go = LevelObject("Broken" + part, LevelRoot(ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(position)), position);
        go.tag = Tag(TagsList.TagsLists.GamePlay);
        go.layer = GroundLayer;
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

    // [Throw: a click on the floor drops the item there; ProjectilePhysical.RayCastProjectile and
    // LootManager.RaycastLootPosition put items on the ground below them; PlayerMovement and HoleDetection look
    // for it below the next cell; CreatureDeath: a dead spider settles at the height of the floor's object] the
    // level's floor under a tile, a Ground-tagged collider on the ground layer, its object and its top at the tile's
    // height.
    static GameObject BuildFloor(Transform level, Vector3 tile)
    {
        var floor = Add<BoxCollider>("Floor", level);
        floor.gameObject.tag = Tag(TagsList.TagsLists.Ground);
        floor.gameObject.layer = GroundLayer;
        floor.transform.position = tile;
        floor.center = new Vector3(0, -0.05f, 0);
        floor.size = new Vector3(3, 0.1f, 3);
        return floor.gameObject;
    }

    // ---- level objects the item jobs act on: a test adds them to the loaded level ----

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
    /// takes dropped items [Throw: a Ground-tagged collider on the ground layer]. With a recipe it exchanges [itemsToExchange,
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
        go.layer = GroundLayer;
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
            // [ExchangeItems.StartFlash: the reward spawns at exchangedItemPosition] a point on the altar's top
            var top = Child("RewardPosition", go.transform).transform;
            top.localPosition = new Vector3(0, 0.5f, 0);
            altar.itemsToExchange.Add(new Altar.ItemsToExchange { name = recipe, exchangedItem = reward, exchangeItemScript = exchange, exchangedItemPosition = top });
            altar.itemsToExchange[0].itemsOnAltar.AddRange(offering);
        }
        go.SetActive(true);
        return altar;
    }

    /// <summary>A recipe book lying in the level [Recipes: the recipes of its list learnt, with the "new recipe" message when
    /// one was not known; its lootItems, an empty list here, would name them instead] that the player reads with a click
    /// [its collider; CustomMouseEvents.onMouseDownEvent wired to UpdatePlayerRecipesKnowledge, as the scene wires it].</summary>
    public static Recipes BuildRecipeBook(Transform level, Vector3 position, params ResourcesEnum.LootableItems[] recipes)
    {
        var go = LevelObject("RecipeBook", level, position);
        go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.2f, 0.5f);
        var book = go.AddComponent<Recipes>();
        book.recipesList.AddRange(recipes);
        book.lootItems = ScriptableObject.CreateInstance<LootItemsSO>();
        book.lootItems.lootItems = new System.Collections.Generic.List<ResourcesEnum.LootableItems>();
        PlayerLoop.AddPersistentListener(go.AddComponent<CustomMouseEvents>().onMouseDownEvent, book, nameof(Recipes.UpdatePlayerRecipesKnowledge));
        go.SetActive(true);
        return book;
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
        go.layer = GroundLayer;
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
    /// building [myBuildingBankClass: BuildingClass with its tier states]; inside, what unlocks it in its network once
    /// its level is loaded [HideoutNetworkUpdates, for this door] and the hideout's furnishings, whose tier follows the
    /// hideout's [HideoutNetworkTierIncrease: HideoutManager.HideoutHasLevelledUp, which a bank's upgrade raises].
    /// </summary>
    public static BankHideout BuildHideoutDoor(Transform level, Vector3 position, string id, Vector3 inside, Vector3 outside)
    {
        var go = LevelObject("HideoutDoor", level, position, id);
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
        Set(door, "myBuildingBankClass", Building(BuildingClass.BuildingType.Bank, BuildingClass.BuildingLevel.Tier1, BuildingClass.BuildingLevel.Tier1, go.transform));
        Set(Add<HideoutNetworkUpdates>("HideoutNetworkUpdates", go.transform), "bankHideout", door);
        Building(BuildingClass.BuildingType.Bank, BuildingClass.BuildingLevel.Tier1, BuildingClass.BuildingLevel.Tier2, go.transform, "", typeof(HideoutNetworkTierIncrease)).transform.position = inside;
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

    /// <summary>A trap that deals its damage to every member when the party enters it [TrapDeathDamages.OnTriggerEnter
    /// with the party's collider].</summary>
    public static TrapDeathDamages BuildDeathTrap(Vector3 position, int damage)
    {
        var trap = Volume(Add<BoxCollider>("DeathTrap"), Vector3.one);
        trap.transform.position = position;
        var damages = trap.gameObject.AddComponent<TrapDeathDamages>();
        Set(damages, "deathDamages", damage);
        return damages;
    }

    /// <summary>A resurrection altar [Resurrection.OnTriggerEnter: the corpse laid on it, placed from the cursor in its alcove on
    /// the ground layer (Throw, PressurePlateForcePlaceItem); Gameplay.Awake: its id] and its
    /// brasero [Brasero, a GameplayTrigger that can be lit and put out (canToggleBraseroEffect: "the Resurrection Altar
    /// must set the Brasero On/Off"): clicked within reach with a lit torch on the cursor (Gameplay.OnMouseDown → Animate,
    /// EnableMissingPuzzleItem.CanLitTorchHolder) it lights, its state turns to the one the altar requires and the altar
    /// revives the corpse's character (UpdateGamePlay)], with its fire, light and sound; the brasero stands beside the altar
    /// on its own collider, tagged GamePlay on the ground layer, where the click's throw meets it and keeps the torch on the
    /// cursor (Throw, TagsList.ReturnIfCanThrowItem). Returns the altar.</summary>
    public static Resurrection BuildResurrectionAltar(Vector3 position)
    {
        var root = LevelObject("ResurrectionAltar", null, position);
        root.AddComponent<BoxCollider>();
        root.tag = Tag(TagsList.TagsLists.AlcoveForProjectile);
        root.layer = GroundLayer;
        root.AddComponent<PressurePlateForcePlaceItem>();
        var altar = root.AddComponent<Resurrection>();
        altar.objectToTrigger = new Gameplay[0];
        var go = Child("Brasero", root.transform).gameObject;
        go.transform.localPosition = Vector3.forward;
        go.tag = Tag(TagsList.TagsLists.GamePlay);
        go.layer = GroundLayer;
        go.AddComponent<GUIDGenerator>();
        var bowl = go.AddComponent<BoxCollider>();
        bowl.center = Vector3.up * 0.5f;
        bowl.size = new Vector3(0.5f, 1, 0.5f);
        var brasero = go.AddComponent<Brasero>();
        Set(brasero, "canToggleBraseroEffect", true);
        brasero.objectToTrigger = new Gameplay[] { altar };
        brasero.currentTriggerState = GameplayTrigger.TriggerStateCurrent.Off;
        brasero.fireEffect = Child("Fire", go.transform);
        brasero.lightMapLights = Child("LightmapLights", go.transform);
        var light = Add<Light>("Light", go.transform);
        light.gameObject.AddComponent<FlickeringLight>();
        Set(brasero, "braseroDyanimcLight", light);
        Set(brasero, "litFire", go.AddComponent<AudioSource>());
        BlankArt(brasero);
        root.SetActive(true);
        return altar;
    }

    /// <summary>An object whose click within reach barks a hint [HintBark.OnMouseDown: its own hint, then a cooldown].</summary>
    public static HintBark BuildHintBark(HintManager.HintType hint, Vector3 position)
    {
        var bark = Add<BoxCollider>("HintBark_" + hint);
        bark.gameObject.SetActive(false);
        bark.transform.position = position;
        var hintBark = bark.gameObject.AddComponent<HintBark>();
        Set(hintBark, "disableHintLinkToBrokenItem", true);
        Set(hintBark, "hintType", hint);
        bark.gameObject.SetActive(true);
        return hintBark;
    }

    /// <summary>A sign whose click shows its message [CustomMouseEvents.OnMouseDown → its OnMouseDownEvent, wired to
    /// Sign.OnMouseClick as the scene wires it: the sign popup with the message's text, Messages/ + its id]; a quest's
    /// sign starts its quest once read [Sign.isQuest: WaitForQuestTrigger].</summary>
    public static CustomMouseEvents BuildSign(string textMessageID, Vector3 position, string quest = null)
    {
        var sign = Add<BoxCollider>("Sign_" + textMessageID);
        sign.gameObject.SetActive(false);
        sign.transform.position = position;
        var text = sign.gameObject.AddComponent<Sign>();
        text.isQuest = quest != null;
        text.questName = quest;
        Set(text, "textMessageID", textMessageID);
        Set(text, "textToDisplayMsg", Add<TMPro.TextMeshPro>("Text", sign.transform));
        var mouse = sign.gameObject.AddComponent<CustomMouseEvents>();
        mouse.onMouseDownEvent.AddListener(text.OnMouseClick);
        sign.gameObject.SetActive(true);
        return mouse;
    }

    /// <summary>A whispering place [Whispers: entering its voice volume starts the whispers (its ColliderEvent, wired to
    /// PlayerEntersVoiceHearing / PlayerLeavesVoiceHearing), its item volume marks the spot (PlayerEntersItemTrigger /
    /// PlayerExitsItemTrigger); the whispering book used there sets its state to the one required, which shows what
    /// it hides (ItemActivation)]. Returns the whispers; the hidden object is its ItemActivation's first item.</summary>
    public static Dravivan.Environment.Whispers BuildWhisperingPlace(ResourcesEnum.BookType book, Vector3 position)
    {
        var root = LevelObject("Whispers", null, position);
        var whispers = root.AddComponent<Dravivan.Environment.Whispers>();
        whispers.currentTriggerState = GameplayTrigger.TriggerStateCurrent.Off;
        whispers.itemToUse = new ResourcesEnum.LootableItems { bookType = book };
        Set(whispers, "myAudioSource", root.AddComponent<AudioSource>());
        Set(whispers, "delayBetweenWhispers", new[] { 2f });
        BlankArt(whispers);
        var voice = Add<ColliderEvent>("VoiceBounds", root.transform);
        Volume(voice.gameObject.AddComponent<BoxCollider>(), new Vector3(9, 3, 9));
        voice.TriggerEnter.AddListener(whispers.PlayerEntersVoiceHearing);
        voice.TriggerExit.AddListener(whispers.PlayerLeavesVoiceHearing);
        Set(whispers, "voiceTriggerBoundsGroup", voice.gameObject);
        var spot = Add<ColliderEvent>("ItemTrigger", root.transform);
        Volume(spot.gameObject.AddComponent<BoxCollider>(), Vector3.one);
        spot.TriggerEnter.AddListener(whispers.PlayerEntersItemTrigger);
        spot.TriggerExit.AddListener(whispers.PlayerExitsItemTrigger);
        var reveal = Child("Reveal", root.transform).gameObject;
        reveal.AddComponent<GUIDGenerator>();
        var activation = reveal.AddComponent<ItemActivation>();
        Set(activation, "isActivationSilent", true);
        activation.itemsToActivate = new[] { Child("Hidden", reveal.transform).gameObject };
        whispers.objectToTrigger = new Gameplay[] { activation };
        root.SetActive(true);
        return whispers;
    }

    // ---- more level objects of the world jobs (platforms, grinders, torch holders, heat, dungeon entrances, rifts) ----

    /// <summary>A platform that a lever moves [MovingPlatform, a Gameplay keyed by its id: the lever's trigger
    /// (Lever.Animate → UpdateBehaviour → UpdateGamePlay) moves it from its start to its end over movingSpeed seconds,
    /// its tile leaving the start and walkable at the end (TileManager)], with its sound and blank clips, and the lever
    /// [Lever: its Down and Up clips, its rod and sound] the player clicks (Gameplay.OnMouseDown, within reach). On the
    /// moving part, its floor and the volume of the items dropped there [LootAutoParenting: an item entering it rides the
    /// platform, its saved place updated when the platform stops]. Returns the lever.</summary>
    public static Lever BuildMovingPlatform(Vector3 start, Vector3 end, Vector3 leverPosition, float seconds, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelObject("MovingPlatform", LevelRoot(level), start);
        var platform = go.AddComponent<MovingPlatform>();
        var stops = new[] { Child("Start", go.transform).transform, Child("End", go.transform).transform };
        stops[1].position = end;
        var moving = Child("Platform", go.transform).transform;
        Set(platform, "platform", moving);
        BuildFloor(moving, start);
        var volume = TriggerBox("Loot", moving, new Vector3(3, 2, 3));
        var loot = volume.gameObject.AddComponent<LootAutoParenting>();
        Set(loot, "parentItem", moving);
        Set(platform, "lootAutoParenting", loot);
        Set(platform, "startPosition", stops[0]);
        Set(platform, "endPosition", stops[1]);
        Set(platform, "movingSpeed", seconds);
        Set(platform, "audioSource", go.AddComponent<AudioSource>());
        platform.additionalPlatforms = new System.Collections.Generic.List<Transform>();
        BlankArt(platform);
        go.SetActive(true);
        return BuildLever(leverPosition, platform, level);
    }

    /// <summary>A platform that a lever turns a quarter about its pivot [RotatingPlatform, a Gameplay keyed by its id: once
    /// its lever is on (UpdateGamePlay → Animate) its rotatingPoint turns by defaultRotationAngle over rotationSpeed
    /// seconds; its platformPositions, children of the pivot, are the tiles it makes walkable where they stand (TileManager,
    /// its saved rotation in GamePlayController)], with its floor there, its sound and blank clips, and the lever the
    /// player clicks. Returns the lever.</summary>
    public static Lever BuildRotatingPlatform(Vector3 pivot, Vector3 tile, Vector3 leverPosition, float seconds, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelObject("RotatingPlatform", LevelRoot(level), pivot);
        var platform = go.AddComponent<RotatingPlatform>();
        platform.rotatingPoint = Child("Pivot", go.transform).transform;
        var position = Child("PlatformPosition", platform.rotatingPoint).transform;
        position.position = tile;
        BuildFloor(platform.rotatingPoint, tile);
        Set(platform, "platformPositions", new[] { position });
        Set(platform, "rotationSpeed", seconds);
        Set(platform, "audioSource", go.AddComponent<AudioSource>());
        BlankArt(platform);
        go.SetActive(true);
        return BuildLever(leverPosition, platform, level);
    }

    /// <summary>A mine cart on its track, heading along -x from start [MovableCartTrack, keyed by its fixed id: StartMineCart
    /// (its lever's ItemActivation event, as the scene wires it) plays, after moveDelayOnLoad, the clip of its next
    /// direction on its animated cart (the clips' curves move the cart a tile), then moves its root where the clip ended,
    /// saved with MovingItemManager; MovableTrackDirection, the track's triggers, tell the MineCart-tagged collider on the
    /// animated cart its next move as it enters them]: a straight piece, a junction [MovableTrackManager: only the branch
    /// chosen, its right one, keeps its trigger], a straight piece past the turn and the stop after it [shoulStopCart: the
    /// cart stops at the end of the clip that reaches it, once its root is moved]; its blank sound and the lever
    /// the player clicks. Returns the lever.</summary>
    public static Lever BuildMineCart(Vector3 start, Vector3 leverPosition, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var root = LevelRoot(level);
        var go = LevelObject("MineCart", root, start, "MineCart");
        go.AddComponent<Rigidbody>().isKinematic = true;
        var cart = go.AddComponent<MovableCartTrack>();
        cart.MyNextTrackDirection = MovableCartTrack.TrackDirection.Straight;
        var animated = Add<Animation>("Cart", go.transform);
        foreach (var (field, z) in new[] { ("moveForward", 0f), ("turnRight", 3f), ("turnLeft", -3f) })
        {
            var clip = new AnimationClip { name = field, length = 1 };
            clip.SetCurve("", typeof(Transform), "localPosition.x", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, -3)));
            clip.SetCurve("", typeof(Transform), "localPosition.z", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, z)));
            animated.AddClip(clip, field);
            Set(cart, field, clip);
        }
        Set(cart, "animatedItem", animated);
        animated.gameObject.AddComponent<BoxCollider>().tag = Tag(TagsList.TagsLists.MineCart);
        Set(cart, "movingCartAudioSource", go.AddComponent<AudioSource>());
        go.SetActive(true);

        var track = Child("Track", root).transform;
        TrackPiece(track, start + new Vector3(-3, 0, 0), MovableCartTrack.TrackDirection.Straight, 0);
        var junction = Add<MovableTrackManager>("Junction", track);
        junction.gameObject.SetActive(false);
        junction.mySelectedTrackDirection = MovableCartTrack.TrackDirection.TurnRight;
        junction.trackDirectionRight = TrackPiece(junction.transform, start + new Vector3(-6, 0, 0), MovableCartTrack.TrackDirection.TurnRight, 3).gameObject;
        junction.trackDirectionLeft = TrackPiece(junction.transform, start + new Vector3(-6, 0, 0), MovableCartTrack.TrackDirection.TurnLeft, -3).gameObject;
        junction.gameObject.SetActive(true);
        TrackPiece(track, start + new Vector3(-9, 0, 3), MovableCartTrack.TrackDirection.Straight, 0);
        TrackPiece(track, start + new Vector3(-9, 0, 6), MovableCartTrack.TrackDirection.Straight, 0).shoulStopCart = true;

        var activation = LevelObject("MineCartStart", root, start).AddComponent<ItemActivation>();
        activation.eventsToExecute = new[] { new UnityEngine.Events.UnityEvent() };
        PlayerLoop.AddPersistentListener(activation.eventsToExecute[0], cart, nameof(MovableCartTrack.StartMineCart));
        activation.gameObject.SetActive(true);
        return BuildLever(leverPosition, activation, level);
    }

    // A piece of a cart's track [MovableTrackDirection: a trigger, along the track, with its id], the move it gives and,
    // for a turn, the distance it goes aside.
    static MovableTrackDirection TrackPiece(Transform track, Vector3 position, MovableCartTrack.TrackDirection direction, float aside)
    {
        var piece = TriggerBox("Track" + direction, track, Vector3.one * 2);
        piece.transform.position = position;
        piece.transform.rotation = Quaternion.Euler(0, 90, 0);
        var trackDirection = piece.gameObject.AddComponent<MovableTrackDirection>();
        Set(trackDirection, "myGUID", piece.gameObject.AddComponent<GUIDGenerator>());
        trackDirection.myTrackDirection = direction;
        trackDirection.travelDistanceZ = aside;
        return trackDirection;
    }

    /// <summary>The lever the player clicks, off at first, its trigger turning its target on and off (Lever.Animate →
    /// UpdateBehaviour → UpdateGamePlay): a puzzle lever, keyed by its target's name.</summary>
    public static Lever BuildLever(Vector3 position, Gameplay target, LevelManager.AllLevels level)
    {
        return PuzzleLever(target.name + "Lever", LevelRoot(level), position, target);
    }

    /// <summary>A grinder on its rail across a row of tiles, running by itself [TrapGrinder, a Gameplay keyed by its id:
    /// autoStart; its grinder (the grinders' child) slides to the rail's end ahead of the trap (yaw), back to its other
    /// end and again, spinning; the rail and navigation tile scaled to its length in tiles, the tiles kept from camps
    /// (forbiddenCreatureTile, cloned along the rail), its sound]. The grinder's collider relays its trigger as the
    /// scene wires it [ColliderGrinderEvent with its TrapGrinderPosition → TrapGrinderDamage.StartDamages /
    /// StopDamages: damage every dmgEverySeconds while the party is touched]. With sawDelays, a saw [isSaw: its grinder
    /// found among the grinders' children, a TrapRotate spinning it, setting off after its delay].</summary>
    public static TrapGrinder BuildGrinderTrap(Vector3 tile, float yaw, int lengthInTiles, float speed, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells, float[] sawDelays = null)
    {
        var go = LevelObject("TrapGrinder", LevelRoot(level), tile);
        go.transform.rotation = Quaternion.Euler(0, yaw, 0);
        var trap = go.AddComponent<TrapGrinder>();
        var orientation = Field(typeof(TrapGrinder), "grinderOrientation");
        orientation.SetValue(trap, Enum.Parse(orientation.FieldType, Mathf.Abs(Mathf.Sin(yaw * Mathf.Deg2Rad)) > 0.5f ? "DirectionX" : "DirectionZ"));
        Set(trap, "grinderLength", lengthInTiles);
        Set(trap, "trGrinders", new Transform[0]);
        trap.grinderMoveSpeed = speed;
        trap.grinderRails = Child("Rails", go.transform);
        Set(trap, "navigationTile", Child("NavigationTile", go.transform));
        Set(trap, "forbiddenCreatureTile", Child("ForbiddenTile", Child("ForbiddenTiles", go.transform).transform));
        Set(trap, "myAudioSource", Add<AudioSource>("Audio", go.transform));
        BlankArt(trap);
        trap.grinders = Child("Grinders", go.transform);
        var grinder = Add<BoxCollider>("Grinder", trap.grinders.transform);
        grinder.size = new Vector3(0.5f, 2, 2);
        grinder.isTrigger = true;
        grinder.gameObject.AddComponent<TrapGrinderPosition>().grinderPosition = TrapGrinderPosition.GrinderPosition.Center;
        var damage = go.AddComponent<TrapGrinderDamage>();
        var relay = grinder.gameObject.AddComponent<ColliderGrinderEvent>();
        relay.TriggerEnterGrinderPosition = new MyCollidersEvent();
        relay.TriggerEnterGrinderPosition.AddListener(damage.StartDamages);
        relay.TriggerExitGrinderPosition = new MyCollidersEvent();
        relay.TriggerExitGrinderPosition.AddListener(damage.StopDamages);
        if (sawDelays != null)
        {
            trap.isSaw = true;
            Set(trap, "delays", sawDelays);
            grinder.gameObject.AddComponent<TrapRotate>();
        }
        go.SetActive(true);
        return trap;
    }

    /// <summary>A torch holder on a wall [TorchWall, a Gameplay keyed by its id: its first start registers its torch
    /// with TorchWallManager (isTorchOnHolder); a click within reach (Gameplay.OnMouseDown → Animate) takes the torch
    /// onto the cursor, or puts the torch on the cursor there], its plain and ornate torch models, its flame and its
    /// three sounds, and the wall it hangs on at its back (its forward: turn the holder to face the party).</summary>
    public static TorchWall BuildTorchWall(Vector3 position, string id, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelObject("TorchWall", LevelRoot(level), position, id);
        go.AddComponent<BoxCollider>();
        PropWall(go.transform, position + new Vector3(0, 0, 0.55f), new Vector3(1.2f, 1.2f, 0.1f));
        var holder = go.AddComponent<TorchWall>();
        holder.objectToTrigger = new Gameplay[0];
        foreach (var sound in new[] { "fireLoop", "putTorchOnHolder", "grabTorchFromHolder" }) Set(holder, sound, Add<AudioSource>(sound, go.transform));
        foreach (var model in new[] { "torch", "torchOrnate", "torchVFX" }) Set(holder, model, Child(model, go.transform));
        go.SetActive(true);
        return holder;
    }

    /// <summary>A heat zone [TriggerHeatEffect.OnTriggerEnter/Exit with the party's collider: CameraEffects' heat
    /// distortion while the party is inside one zone or more].</summary>
    public static TriggerHeatEffect BuildHeatZone(Vector3 position, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        return LevelVolume("HeatZone", position, new Vector3(3, 3, 3), level, true).AddComponent<TriggerHeatEffect>();
    }

    /// <summary>A dungeon entrance in its level [DungeonEntrance: the click its scene relays, CustomMouseEvents.
    /// onMouseDownEvent → CallbackOnMouseDown, takes the party through a fade to the target's spawn point that
    /// LevelStreamingSO.dungeonSpawnPointProperties gives, showing the target's levels].</summary>
    public static DungeonEntrance BuildDungeonEntrance(Vector3 position, LevelManager.AllLevels target, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelVolume("DungeonEntrance", position, new Vector3(1, 2, 1), level);
        var entrance = go.AddComponent<DungeonEntrance>();
        entrance.currentDungeonEntrance = level;
        entrance.targetDungeonEntrance = target;
        go.AddComponent<CustomMouseEvents>().onMouseDownEvent.AddListener(entrance.CallbackOnMouseDown);
        return entrance;
    }

    /// <summary>A rift [RiftTransition: the mouse events its scene relays, CustomMouseEvents → OnPlayerMouseEnter /
    /// OnPlayerMouseExit stretch its effect (scalableItems), OnPlayerMouseClick takes the party through a fade to its
    /// spawn point, showing its levels].</summary>
    public static RiftTransition BuildRift(Vector3 position, Vector3 spawn, float yaw, LevelManager.AllLevels[] levelsToShow, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelVolume("Rift", position, new Vector3(1, 2, 1), level);
        go.SetActive(false);
        var rift = go.AddComponent<RiftTransition>();
        rift.levelsToShow.AddRange(levelsToShow);
        var point = Child("SpawnPoint", go.transform).transform;
        point.position = spawn;
        point.rotation = Quaternion.Euler(0, yaw, 0);
        Set(rift, "destinationSpawnPoint", point);
        Get<System.Collections.Generic.List<GameObject>>(rift, "scalableItems").Add(Child("RiftEffect", go.transform));
        var mouse = go.AddComponent<CustomMouseEvents>();
        mouse.onMouseDownEvent.AddListener(rift.OnPlayerMouseClick);
        mouse.OnMouseEnterEvent.AddListener(rift.OnPlayerMouseEnter);
        mouse.OnMouseExitEvent.AddListener(rift.OnPlayerMouseExit);
        go.SetActive(true);
        return rift;
    }

    // [QuestTriggerUpdate: a change of a quest re-fires the volume's ColliderEvent for the party standing in it;
    // ColliderEvent.TriggerEnter → QuestTriggerBark.TriggerBark, wired as the inspector does: while FindTheKey
    // is Active, the party's hint that the key is missing (HintManager.PlayHintBark), once] a hint volume
    // around the spawn point, where the party talks to Joymanda, a volume (Volume) as the others are.
    static void BuildQuestHint(Transform level)
    {
        var volume = Child("KeyHint", level);
        volume.transform.position = new Vector3(3, 0, 3);
        Volume(volume.AddComponent<BoxCollider>(), Vector3.one);
        var bark = volume.AddComponent<QuestTriggerBark>();
        Set(bark, "hintType", HintManager.HintType.ItemMissing);
        bark.questName = "FindTheKey";
        bark.currentValideQuestState = QuestState.Active;
        bark.ifFalsePlayBarkVariable = "KeyHintPlayed";
        var colliderEvent = volume.AddComponent<ColliderEvent>();
        Set(colliderEvent, "triggerForPlayerOnly", true);
        colliderEvent.TriggerEnter.AddListener(_ => bark.TriggerBark());
        volume.AddComponent<QuestTriggerUpdate>();
    }

    /// <summary>A tutorial volume with the relay its scene wires [ColliderEvent → DisplayTutorial.EnteredTrigger: the
    /// party entering it shows its tutorials, once].</summary>
    public static DisplayTutorial BuildTutorialVolume(Vector3 position, TutorialManager.TutorialSection[] sections, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelVolume("TutorialVolume", position, new Vector3(3, 3, 3), level, true);
        var display = go.AddComponent<DisplayTutorial>();
        display.tutorialToDisplay = sections.ToList();
        Relay(go, display.EnteredTrigger, null);
        return display;
    }

    /// <summary>A secret's achievement volume with the relay its scene wires [ColliderEvent →
    /// SteamworksAchievementTrigger.TriggerEnteredEvent: the party entering it raises its stat and achievement].</summary>
    public static SteamworksAchievementTrigger BuildAchievementVolume(Vector3 position, SteamworksAchievements.AchievementEnums achievement, LevelManager.AllLevels level = LevelManager.AllLevels.PrisonCells)
    {
        var go = LevelVolume("SecretArea", position, new Vector3(3, 3, 3), level, true);
        var trigger = go.AddComponent<SteamworksAchievementTrigger>();
        Set(trigger, "achievement", achievement);
        Relay(go, trigger.TriggerEnteredEvent, null);
        return trigger;
    }

    // [CreaturePatrol.RefreshPatrolGroup: the nearest group tagged Patrol, its points and the tiles around them]
    // the patrol group of a room where creatures spawn, its point there.
    static void AddPatrolGroup(Transform room, Vector3 point)
    {
        var patrol = Child("PatrolGroup", room);
        patrol.tag = Tag(TagsList.TagsLists.Patrol);
        patrol.AddComponent<PatrolType>().patrolSetType = PatrolType.PatrolEnumType.Creatures;
        Child("PatrolPoint", patrol.transform).transform.position = point;
    }
}
