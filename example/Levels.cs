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

    // ---- level objects the party jobs act on, placed in the loaded level by the tests ----

    /// <summary>A companion waiting to be recruited [AddNewNPC.Start: the NPC of that name, or a new one,
    /// shown on its PlayerNPC's in-level body; NPCReturnGroup.ReturnToGroup (isNPCPlacedInLevel) finds the
    /// AddNewNPC above the body's parent tagged NPCPlayer]; the sign above it [AddNewNPC hides the sign's
    /// holder]. Returns the body's NPCReturnGroup.</summary>
    public static NPCReturnGroup BuildRecruit(string npcName, Vector3 position)
    {
        var root = new GameObject("AddNewNPC_" + npcName);
        root.SetActive(false);
        root.transform.position = position;
        var recruit = root.AddComponent<AddNewNPC>();
        recruit._guidGenerator = root.AddComponent<GUIDGenerator>();
        recruit.npcName = npcName;
        Set(recruit, "linkedGo", new GameObject[0]);
        Set(recruit, "signNPC", Add<Sign>("Sign", Child("SignHolder", root.transform)));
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
        var patrols = Child("Patrols", root.transform);
        Child("Patrol0", patrols).localPosition = new Vector3(3, 0, 0);
        Set(village, "patrols", patrols.gameObject);
        var villager = PlayerLoop.CreatePrefab("PlayerNPCVillage").AddComponent<PlayerNPC>();
        var body = PlayerLoop.CreatePrefab("VillagerBody");
        VillagerBody(body.transform);
        Set(villager, "playerPrefabVillage", body);
        NameLabel(villager);
        Set(village, "characterPrefab", villager.gameObject);
        var location = Add<PlayerLocation>("PlayerLocation", root.transform);
        location.currentPlayerLocation = PlayerLocation.PlayerLocationEnum.Village;
        location.gameObject.AddComponent<BoxCollider>().size = new Vector3(9, 3, 9);
        root.SetActive(true);
        return location;
    }

    // [NPCReturnGroup.ReturnToGroup] a body with its renderer (a blank material), found by PlayerNPC.SetCharacter;
    // [NPCDropLocation.AddCharacterToGroup] its Fade, which takes the body away once its character rejoins.
    static NPCReturnGroup VillagerBody(Transform parent)
    {
        var body = Add<NPCReturnGroup>("Body", parent);
        body.gameObject.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material((Shader)null);
        body.gameObject.AddComponent<Fade>();
        body.gameObject.AddComponent<CapsuleCollider>();
        return body;
    }

    static Transform Child(string name, Transform parent)
    {
        var child = new GameObject(name).transform;
        child.SetParent(parent, false);
        return child;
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
        volume.gameObject.AddComponent<BoxCollider>();
        var trigger = volume.gameObject.AddComponent<Dravivan.Environment.JournalTrigger>();
        trigger.journalEntries = new JournalManager.JournalEntries { chapterIndex = chapterIndex, journalEntry = entry, entryTitleId = entry + "_title", entryContentId = entry + "_content" };
        volume.TriggerEnter.AddListener(trigger.EnteredTrigger);
        return volume;
    }

    /// <summary>A trap that deals its damage to every member when the party enters it [TrapDeathDamages.OnTriggerEnter
    /// with the party's collider].</summary>
    public static TrapDeathDamages BuildDeathTrap(Vector3 position, int damage)
    {
        var trap = Add<BoxCollider>("DeathTrap");
        trap.transform.position = position;
        var damages = trap.gameObject.AddComponent<TrapDeathDamages>();
        Set(damages, "deathDamages", damage);
        return damages;
    }

    /// <summary>A resurrection altar [Resurrection.OnTriggerEnter: the corpse laid on it; Gameplay.Awake: its id] and the
    /// button beside it that calls on it [ButtonClick, clicked (Gameplay.OnMouseDown) within reach: its press sets its
    /// state to the one the altar requires, and the altar revives the corpse's character (UpdateGamePlay)]. Returns the
    /// button.</summary>
    public static ButtonClick BuildResurrectionAltar(Vector3 position)
    {
        var root = new GameObject("ResurrectionAltar");
        root.SetActive(false);
        root.transform.position = position;
        root.AddComponent<GUIDGenerator>();
        root.AddComponent<BoxCollider>();
        var altar = root.AddComponent<Resurrection>();
        var button = Child("Button", root.transform).gameObject;
        button.AddComponent<GUIDGenerator>();
        button.AddComponent<BoxCollider>();
        var click = button.AddComponent<ButtonClick>();
        click.button = button.transform;
        click.objectToTrigger = new Gameplay[] { altar };
        click.currentTriggerState = GameplayTrigger.TriggerStateCurrent.Off;
        Set(click, "AudioSource", button.AddComponent<AudioSource>());
        BlankArt(click);
        root.SetActive(true);
        return click;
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
    /// Sign.OnMouseClick as the scene wires it: the sign popup with the message's text, Messages/ + its id].</summary>
    public static CustomMouseEvents BuildSign(string textMessageID, Vector3 position)
    {
        var sign = Add<BoxCollider>("Sign_" + textMessageID);
        sign.gameObject.SetActive(false);
        sign.transform.position = position;
        var text = sign.gameObject.AddComponent<Sign>();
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
        var root = new GameObject("Whispers");
        root.SetActive(false);
        root.transform.position = position;
        root.AddComponent<GUIDGenerator>();
        var whispers = root.AddComponent<Dravivan.Environment.Whispers>();
        whispers.currentTriggerState = GameplayTrigger.TriggerStateCurrent.Off;
        whispers.itemToUse = new ResourcesEnum.LootableItems { bookType = book };
        Set(whispers, "myAudioSource", root.AddComponent<AudioSource>());
        Set(whispers, "delayBetweenWhispers", new[] { 2f });
        BlankArt(whispers);
        var voice = Add<ColliderEvent>("VoiceBounds", root.transform);
        voice.gameObject.AddComponent<BoxCollider>().size = new Vector3(9, 3, 9);
        voice.TriggerEnter.AddListener(whispers.PlayerEntersVoiceHearing);
        voice.TriggerExit.AddListener(whispers.PlayerLeavesVoiceHearing);
        Set(whispers, "voiceTriggerBoundsGroup", voice.gameObject);
        var spot = Add<ColliderEvent>("ItemTrigger", root.transform);
        spot.gameObject.AddComponent<BoxCollider>();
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
}
