// The host's part: the prefabs the game instantiates or the scenes hold as prefab instances (engine prefab
// files are not part of the project), built in code as the prefab holds them. See GameHost.cs.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameHost
{
    // ---- prefabs SingletonLoader instantiates ----

    // [SingletonLoader.OnEnable] instantiated when PlayerPositionManager.Instance is missing.
    // [PlayerPositionManager.OnEnable] finds the party (BuildParty) when it wakes; [PlayerManager] holds
    // the characters [UIButtonsCustomization.ClickStartGame: CreateCharacter; the save].
    static GameObject PlayerManagerPrefab()
    {
        var prefab = PlayerLoop.CreatePrefab("PlayerManager");
        prefab.AddComponent<PlayerPositionManager>();
        prefab.AddComponent<PlayerManager>();
        return prefab;
    }

    // [SingletonLoader.OnEnable] instantiated when GameManager.instance is missing.
    static GameObject GameManagerPrefab()
    {
        var prefab = PlayerLoop.CreatePrefab("GameManager");
        prefab.AddComponent<GameManager>();
        return prefab;
    }

    // ---- messages ----

    // [UIMessageContainer.OnEnable] clones its message prefab into a pool: [UIMessage] the text, the
    // item image and its count; [UIMessageWarning], [UIMessageDuration] and its fade.
    static GameObject MessagePrefab()
    {
        var prefab = PlayerLoop.CreatePrefab("Message");
        prefab.AddComponent<RectTransform>();
        prefab.AddComponent<CanvasGroup>();
        var message = prefab.AddComponent<UIMessage>();
        Set(message, "text", prefab.AddComponent<TextMeshProUGUI>());
        Set(message, "createdItemSprite", Add<Image>("ItemImage", prefab.transform));
        Set(message, "TextMeshProUGUI", Add<TextMeshProUGUI>("ItemCount", prefab.transform));
        Set(prefab.AddComponent<UIMessageWarning>(), "textWarning", Add<TextMeshProUGUI>("Warning", prefab.transform).gameObject);
        prefab.AddComponent<UIMessageDuration>();
        prefab.AddComponent<UIFade>().autoFadeOn = false;
        return prefab;
    }

    // ---- the quit popup, one in BaseLevel and one in MainMenu ----

    // [QuitGame.WantsToQuit] the scene's popup tagged ConfirmQuitMessage, on its own canvas over the scene's others, its
    // buttons taking the pointer: Yes quits [UIQuitGame.Quit confirming], No closes it.
    static void BuildQuitPopup()
    {
        var quit = Ui("QuitPopup", null);
        quit.tag = Tag(TagsList.TagsLists.ConfirmQuitMessage);
        RootCanvas(quit);
        quit.AddComponent<GraphicRaycaster>();
        quit.AddComponent<UIPopupSetPosition>();
        quit.SetActive(false);
        var yes = Drawn(Add<Button>("Yes", quit.transform), -80, 0);
        var quitGame = yes.gameObject.AddComponent<UIQuitGame>();
        quitGame.isConfirmQuitting = true;
        yes.onClick.AddListener(quitGame.Quit);
        Drawn(CloseButton("No", quit), 80, 0);
    }

    // ---- the save list, held by the menu (load) and the in-game options (save, load) ----

    // [UISaveGamePanel.SetMenuForSaveGame] a slot per save, cloned from the slot prefab into the list, one below the
    // other from its top: the slot [UISaveGameInstance: a click loads it or opens the overwrite popup] and, on
    // its right end, its delete button [UIConfirmPopupDeleteSaveGame: opens the delete popup]; its close button in the
    // top right corner; and, where the list saves, below it the button that opens the new-save popup
    // [UIButtonSaveGameController CreateNewSave, shown only when saving].
    static GameObject BuildSaveGamePanel(string name, Transform parent, GameObject newSavePopup)
    {
        var panel = Ui(name, parent);
        var list = panel.AddComponent<UISaveGamePanel>();
        var slot = PlayerLoop.CreatePrefab("SaveGameSlot");
        slot.AddComponent<Image>().rectTransform.sizeDelta = new Vector2(600, 100);
        slot.AddComponent<Button>();
        var slotInstance = slot.AddComponent<UISaveGameInstance>();
        // [UISaveGameInstance.SetSaveGame] the save's description and area above its date and play time, left of Delete
        string[] texts = { "saveGameDescText", "areaNameText", "lastTimePlayedText", "timeSpentInGameText" };
        for (int i = 0; i < texts.Length; i++)
        {
            var text = Add<TextMeshProUGUI>(texts[i], slot.transform);
            text.rectTransform.sizeDelta = new Vector2(200, 40);
            Place(text.gameObject, -180 + 220 * (i % 2), 25 - 50 * (i / 2));
            Set(slotInstance, texts[i], text);
        }
        var delete = Drawn(Add<Button>("Delete", slot.transform), 250, 0);
        delete.GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
        Set(delete.gameObject.AddComponent<UIConfirmPopupDeleteSaveGame>(), "uISaveGameInstance", slotInstance);
        // The list's place is the scene's scroll view, a slot a wheel step, its content laying the slots out
        var slots = Ui("Slots", panel.transform);
        Place(slots, 0, 100);
        ((RectTransform)slots.transform).sizeDelta = new Vector2(600, 600);
        var content = Ui("Content", slots.transform);
        content.AddComponent<VerticalLayoutGroup>();
        ScrollView(slots, content, 100);
        Set(list, "saveGameInstancePrefab", slotInstance);
        Set(list, "saveGameListParent", content.transform);
        // [UIMainMenu.OpenSaveGameMenu closes an open list through it]
        Drawn(CloseButton("Close", panel), 700, 380);
        if (newSavePopup == null) return panel;
        var createNew = Ui("CreateNewSave", panel.transform);
        Drawn(createNew.AddComponent<Button>(), 0, -400);
        var controller = createNew.AddComponent<UIButtonSaveGameController>();
        controller.startGameMode = UIButtonSaveGameController.StartGame.CreateNewSave;
        Set(controller, "linkedMenu", newSavePopup);
        return panel;
    }
    // ---- creatures ----

    // [CreatureGenerator.StartSpawn instantiates it] a creature as its prefab holds it, on the Enemy tag
    // and layer [CreatureAttack's and the party's rays]: GUIDGenerator first [Gameplay.Awake,
    // CreatureGenerator.AddCreatureToSpawnList]; its collider [CreatureHP.Start, CreatureAnimController.Awake];
    // the creature scripts with every reference the prefab sets [CreatureHP.Start throws without them;
    // CreatureComponents, CreatureBase's fields]; its data [CreatureAbility.MyCreatureSO]; CreaturePatrol
    // [BehaviorTree.StartMovement]; the audio [CreatureTriggerGameplay.SetCreatureState: AudioRandom,
    // AudioFadeMultiple, HideChildrenOnAwake]; the damage text [CreatureHP.creatureDmgInfo]; the model
    // under its Animator, whose clips [CreatureAnimController.Awake] send the attack events to
    // CreatureAttackEvent; its Fade [CreatureDeath.OnDeath].
    public static GameObject CreaturePrefab(string creature, params CreatureAnimController.AnimationType[] moves)
    {
        var prefab = PlayerLoop.CreatePrefab(creature);
        prefab.tag = Tag(TagsList.TagsLists.Enemy);
        prefab.layer = LayerMask.NameToLayer("Enemy");
        prefab.AddComponent<GUIDGenerator>();
        var box = prefab.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 1.5f, 0);
        box.size = new Vector3(2, 3, 2);
        // [CreatureHP.OnTriggerEnter: what reaches the body, whose moves CreatureMove makes]
        prefab.AddComponent<Rigidbody>().isKinematic = true;
        // [CreaturePlayerFall.OnTriggerEnter: the party falling onto the creature kills it] the trigger on its head, above the
        // flight of what is shot at its body
        var head = Add<BoxCollider>("Head", prefab.transform);
        head.center = new Vector3(0, 3.25f, 0);
        head.size = new Vector3(2, 0.5f, 2);
        head.isTrigger = true;
        head.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast"); // a volume, as the host's others
        prefab.AddComponent<CreaturePlayerFall>();
        var parts = prefab.AddComponent<CreatureComponents>();
        var data = Resources.Load<CreaturesSO>("Creatures/" + creature);
        // [BehaviorTree.Start, CreatureSpecialAbility's required CreatureAttack: a creature that shoots (its data's
        // attackCenter) attacks through CreatureAttackRange, its attack clip launching its projectiles (below)]
        bool ranged = data.myItem.attackCenter != null && data.myItem.attackCenter.Length > 0;
        if (ranged) prefab.AddComponent<CreatureAttackRange>();
        parts.creatureAbility = prefab.AddComponent<CreatureAbility>();
        parts.creatureAbility.MyCreatureSO = data;
        // [CreatureTrigger.ReturnCreatureType: the volumes that listen for this type]
        parts.creatureAbility.MyCreatureType = parts.creatureAbility.MyCreatureSO.myItem.creatureType;
        parts.behaviorTree = prefab.GetComponent<BehaviorTree>();
        parts.astar = parts.behaviorTree;
        // [CreatureRotate.ShouldCreatureRotate: a creature facing the party attacks instead of turning]
        parts.behaviorTree.navigationLayerMask = LayerMask.GetMask("Default", "Player", "Enemy");
        parts.creatureSpecialAbility = prefab.GetComponent<CreatureSpecialAbility>();
        parts.creatureAttack = prefab.GetComponent<CreatureAttack>();
        parts.creatureMove = prefab.AddComponent<CreatureMove>();
        parts.creatureRotate = prefab.AddComponent<CreatureRotate>();
        parts.creatureHP = prefab.AddComponent<CreatureHP>();
        parts.creatureTriggerGameplay = prefab.AddComponent<CreatureTriggerGameplay>();
        parts.creatureSecondaryEffects = prefab.AddComponent<CreatureSecondaryEffects>();
        parts.creatureSecondaryEffects.parentCreature = prefab;
        // [CreatureSecondaryEffects.FreezeCreature, Freeze: the ice on the creature as it freezes and thaws;
        // CreatureExplodesInShards: the shards it bursts into when killed while frozen]
        Set(parts.creatureSecondaryEffects, "frozenImpact", PlayerLoop.CreatePrefab("FrozenImpact"));
        Set(parts.creatureSecondaryEffects, "frozenExplosion", PlayerLoop.CreatePrefab("FrozenExplosion"));
        parts.creatureBloodEffect = prefab.AddComponent<CreatureBloodEffect>();
        Set(parts.creatureBloodEffect, "CreatureSecondaryEffects", parts.creatureSecondaryEffects);
        parts.creatureAnimController = prefab.AddComponent<CreatureAnimController>();
        parts.creatureAnimController.creatureComponents = parts;
        var death = prefab.AddComponent<CreatureDeath>();
        // [CreatureDeath.SpawnLoot (CreatureDeath.cs:222)] its loot table, empty unless the prefab lists drops
        prefab.AddComponent<CreatureLoot>();
        // [CreatureDeath.StartDeath: a kamikaze creature bursts into its kamikazeDmgEffect spell as it dies]
        if (data.myItem.isKamikaze) prefab.AddComponent<CreatureKamikaze>();
        // [CreatureForbiddenTiles.Start: the tiles of the level's traps (tagged Trap) and ForbiddenCreatureTile objects are kept
        // off its paths, AStar.restrictedFloorTiles]
        prefab.AddComponent<CreatureForbiddenTiles>();
        prefab.AddComponent<CreaturePatrol>();
        prefab.AddComponent<HideChildrenOnAwake>().hideAll = false;
        Set(parts.creatureHP, "creatureDmgInfo", DamageTextPrefab());

        var model = Child("Model", prefab.transform);
        parts.animator = model.AddComponent<Animator>();
        var clips = CreatureClips(ranged ? moves.Append(CreatureAnimController.AnimationType.AttackRange).ToArray() : moves);
        parts.animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = clips,
            parameters = System.Array.ConvertAll(clips, c => new AnimatorControllerParameter { name = c.name, type = AnimatorControllerParameterType.Bool }) };
        model.AddComponent<CreatureAttackEvent>();
        if (ranged) parts.creatureAttackRangeEvents = RangedAttack(model);
        model.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        model.AddComponent<Fade>();
        var root = new GameObject("Root") { tag = Tag(TagsList.TagsLists.RootJoint) };
        root.transform.SetParent(model.transform, false);
        parts.rootJointTr = root.transform;
        var audio = root.AddComponent<AudioSource>();
        var sounds = root.AddComponent<AudioRandom>();
        sounds.idlesList.Add(new AudioClip { name = creature + "Idle" });
        Set(sounds, "AudioSource", new[] { audio });
        prefab.AddComponent<AudioFadeMultiple>();
        parts.creatureAudioEvent = root.AddComponent<CreatureAudioEvent>();
        Set(parts.creatureAudioEvent, "AudioSource", audio);

        foreach (var creatureBase in prefab.GetComponents<CreatureBase>())
        {
            creatureBase.RootJointTr = parts.rootJointTr;
            creatureBase.AnimController = parts.creatureAnimController;
            creatureBase.Animator = parts.animator;
            creatureBase.CreatureAbility = parts.creatureAbility;
            creatureBase.BehaviorTree = parts.behaviorTree;
            creatureBase.CreatureMove = parts.creatureMove;
            creatureBase.CreatureRotate = parts.creatureRotate;
            creatureBase.CreatureSpecialAbility = parts.creatureSpecialAbility;
            creatureBase.CreatureHP = parts.creatureHP;
            creatureBase.MyCreatureTriggerGameplay = parts.creatureTriggerGameplay;
            creatureBase.CreatureSecondaryEffects = parts.creatureSecondaryEffects;
            creatureBase.CreatureBloodEffect = parts.creatureBloodEffect;
            creatureBase.CreatureAudioEvent = parts.creatureAudioEvent;
            creatureBase.CreatureAttack = parts.creatureAttack;
            creatureBase.CreatureAttackRangeEvents = parts.creatureAttackRangeEvents;
            creatureBase.AStar = parts.astar;
        }
        foreach (var field in new[] { "creatureComponents" })
        {
            Set(parts.creatureMove, field, parts);
            Set(parts.creatureRotate, field, parts);
            Set(parts.creatureSpecialAbility, field, parts);
            Set(parts.creatureAttack, field, parts);
        }
        return prefab;
    }

    // The creature's animation clips, named as CreatureAnimController.AnimationType names them (art is
    // missing: blank clips of a second), each played through the controller's bool of its name; halfway
    // through, the attack's clip strikes [CreatureAttackEvent.CreatureAttackCloseRange], the ranged attack's
    // launches its projectile ahead [CreatureAttackRangeEvents.AttackRangeEvent, "center"] and the boss's
    // pounce raises its columns [CreatureAttackEvent.CreatureAttackPounce], then lunges: its root joint
    // [CreatureBase.RootJointTr, "Root"] goes a tile ahead and back [CreatureAnimController.StartAnimation]; the
    // boss's spin, from start to end [CreatureAttackEvent.CreatureAttackClose360], sweeps its tail (AddBossArena)
    // from its back to the tile ahead and back.
    static AnimationClip[] CreatureClips(CreatureAnimController.AnimationType[] moves)
    {
        var names = new[] { CreatureAnimController.AnimationType.Idle, CreatureAnimController.AnimationType.Walk,
            CreatureAnimController.AnimationType.AttackPhysicalShort, CreatureAnimController.AnimationType.TurnLeft,
            CreatureAnimController.AnimationType.TurnRight, CreatureAnimController.AnimationType.Hit, CreatureAnimController.AnimationType.Death };
        var events = new System.Collections.Generic.Dictionary<CreatureAnimController.AnimationType, AnimationEvent[]>
        {
            [CreatureAnimController.AnimationType.AttackPhysicalShort] = new[] { ClipEvent(0.5f, nameof(CreatureAttackEvent.CreatureAttackCloseRange)) },
            [CreatureAnimController.AnimationType.AttackRange] = new[] { ClipEvent(0.5f, nameof(CreatureAttackRangeEvents.AttackRangeEvent), "center") },
            [CreatureAnimController.AnimationType.Pounce] = new[] { ClipEvent(0.5f, nameof(CreatureAttackEvent.CreatureAttackPounce)) },
            [CreatureAnimController.AnimationType.Spin] = new[] { ClipEvent(0.1f, nameof(CreatureAttackEvent.CreatureAttackClose360), "start"),
                ClipEvent(0.9f, nameof(CreatureAttackEvent.CreatureAttackClose360), "end") },
        };
        var clips = System.Array.ConvertAll(names.Concat(moves).ToArray(), n => new AnimationClip { name = n.ToString(), length = 1,
            events = events.TryGetValue(n, out var hits) ? hits : new AnimationEvent[0] });
        foreach (var clip in clips.Where(c => c.name == nameof(CreatureAnimController.AnimationType.Pounce)))
            clip.SetCurve("Root", typeof(Transform), "localPosition.z", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0), new Keyframe(0.75f, 3), new Keyframe(1, 0)));
        foreach (var clip in clips.Where(c => c.name == nameof(CreatureAnimController.AnimationType.Spin)))
            clip.SetCurve("Root/Tail", typeof(Transform), "localPosition.z", new AnimationCurve(new Keyframe(0, -3), new Keyframe(0.5f, 3), new Keyframe(1, -3)));
        return clips;
    }

    static AnimationEvent ClipEvent(float time, string function, string parameter = null)
    {
        return new AnimationEvent { time = time, functionName = function, stringParameter = parameter };
    }

    // [CreatureAttackRangeEvents.AttackRangeEvent, on the model the clip's events reach] a ranged creature's launcher:
    // the point its projectile leaves from, two metres ahead of its body [addOffset], and the projectiles of its data
    // [CreatureWeaponLaunchType, required beside it], each flying in a projectile of PoolManager's pool
    // (BuildCreatureProjectiles).
    static CreatureAttackRangeEvents RangedAttack(GameObject model)
    {
        var launcher = model.AddComponent<CreatureAttackRangeEvents>();
        var missile = Child("Missile", model.transform);
        missile.transform.localPosition = new Vector3(0, 1.5f, 0);
        Set(launcher, "missileTransform", missile.transform);
        Set(launcher, "addOffset", true);
        Set(launcher, "offsetSpawnMissile", 2f);
        return launcher;
    }

    // [CreatureHP.DisplayDamage...: instantiated over the creature hit] the floating damage text:
    // [CreatureDisplayDamage] its texts.
    static GameObject DamageTextPrefab()
    {
        var prefab = PlayerLoop.CreatePrefab("DamageText");
        var display = prefab.AddComponent<CreatureDisplayDamage>();
        var damage = Add<TextMeshPro>("Damage", prefab.transform);
        var special = Add<TextMeshPro>("Special", prefab.transform);
        Set(display, "dmgText", damage);
        Set(display, "specialTextMsg", special);
        Set(display, "texts", new[] { damage, special });
        return prefab;
    }

    // ---- tooltips ----

    // [UIToolTip.DisplayTooltip] the tooltip it clones on hover: its text.
    static GameObject TooltipPrefab()
    {
        var prefab = PlayerLoop.CreatePrefab("Tooltip");
        prefab.AddComponent<RectTransform>();
        Add<TextMeshProUGUI>("Text", prefab.transform);
        return prefab;
    }

    // [UIToolTip.DisplayTooltip: an item's icon hands its item to the card, and InstantiateComparisonToolTip a copy a
    // same-type item equipped, IsEquippedSection] an item's tooltip with its card [UIToolTipItemSet.Start: the title
    // (the tooltip's text), the description, the image, the equipped mark and the attribute titles it shows, and the
    // lines of armour, damage, cooldown, durability, properties and weight it adds to its content, each a copy of a
    // plain line].
    static GameObject ItemTooltipPrefab()
    {
        var prefab = TooltipPrefab();
        prefab.AddComponent<CanvasGroup>().blocksRaycasts = false; // shown over the icon, it takes no pointer
        var card = prefab.AddComponent<UIToolTipItemSet>();
        Set(card, "titleText", prefab.GetComponentInChildren<TextMeshProUGUI>(true));
        Set(card, "imageSkill", Add<Image>("Image", prefab.transform));
        foreach (var title in new[] { "equippedSection", "itemAttributeTitle", "requirementTitle" })
        {
            var go = Add<TextMeshProUGUI>(title, prefab.transform).gameObject;
            go.SetActive(false);
            Set(card, title, go);
        }
        var content = Ui("Content", prefab.transform);
        Set(card, "contentGroup", content);
        Set(card, "contentText", Add<TextMeshProUGUI>("Description", content.transform));
        var line = PlayerLoop.CreatePrefab("TooltipLine");
        line.AddComponent<TextMeshProUGUI>();
        foreach (var field in new[] { "propertyTitle", "propertyText", "attributeText", "weightText" }) Set(card, field, line);
        return prefab;
    }

    // ---- the party portraits ----

    // [UICharacterInGamePosition.CreateCharacter] one slot: the portrait [UICharacterInGame: its button and
    // image; UICharacterInGameVitals: HP and MP; UICharacterInGameUpdate, with PlayerAttack, PlayerHarvest and
    // PlayerUseWeapon (its slashes prefab), reads each hand's images, texts and panels, the death overlay, the
    // feedback texts, the spell and projectile panels, the hands' busy panels (BusyHand)], the two hand buttons
    // [UICharacterOnClick: a click uses or takes the hand's item; UISetImageBackground colours the hand's background;
    // UICharacterInGameRemoveItem: the hand shows what its section holds], the sibling empty
    // slot [UICharacterInGameEmpty, UICharacterInGameEmptyLoot] and the chat bubble [UIcharacterChat].
    static GameObject CharacterInGamePrefab()
    {
        var slot = PlayerLoop.CreatePrefab("CharacterInGame");
        slot.AddComponent<RectTransform>();
        var empty = Ui("Empty", slot.transform);
        empty.tag = Tag(TagsList.TagsLists.CharacterUIInGameEmpty);
        empty.AddComponent<Image>();
        empty.AddComponent<UICharacterInGameEmpty>();
        var portrait = Ui("Portrait", slot.transform);
        portrait.tag = Tag(TagsList.TagsLists.CharacterUIInGame);
        var character = portrait.AddComponent<UICharacterInGame>();
        Set(character, "characterButton", portrait.AddComponent<Button>());
        character.characterImage = Add<Image>("CharacterImage", portrait.transform);
        var vitals = portrait.AddComponent<UICharacterInGameVitals>();
        vitals.sliderHP = Add<Slider>("HP", portrait.transform);
        vitals.sliderMP = Add<Slider>("MP", portrait.transform);
        vitals.bloodEffect = Add<TextMeshProUGUI>("BloodEffect", portrait.transform).gameObject;
        vitals.poisonEffect = Add<TextMeshProUGUI>("PoisonEffect", portrait.transform).gameObject;
        var update = portrait.AddComponent<UICharacterInGameUpdate>();
        Set(portrait.GetComponent<PlayerUseWeapon>(), "playerSlashes", PlayerSlashesPrefab());
        // [PlayerUseWeapon.IsPlayerAttacking: a swing hits what its ray meets on these layers]
        Set(portrait.GetComponent<PlayerUseWeapon>(), "myLayerMaskMelee", (LayerMask)LayerMask.GetMask("Default", "Enemy"));
        // [PlayerUseWeapon.IsPlayerHarvesting] a swing harvests the node ahead, on the ground layer (BuildHarvestNode)
        Set(portrait.GetComponent<PlayerUseWeapon>(), "myLayerMaskHarvesting", (LayerMask)(1 << GroundLayer));
        var tooltip = TooltipPrefab();
        foreach (var hand in new[] { "Left", "Right" })
        {
            var right = hand == "Right";
            var button = Ui(hand + "Hand", portrait.transform);
            Place(button, right ? 45 : -45, -80); // side by side below the picture
            var onClick = button.AddComponent<UICharacterOnClick>();
            onClick.isRightHandSlot = right;
            Set(onClick, hand.ToLower() + "HandShortcut", Add<TextMeshProUGUI>("Shortcut", button.transform));
            Set(update, "default" + hand + "HandSprite", Add<Image>("Default", button.transform));
            var sprite = Add<Image>("item", button.transform);
            sprite.gameObject.SetActive(false); // shown while the hand holds an item [UICharacterInGameUpdate]
            // [UIToolTip: hovering the hand's item, its image named after it (UICharacterInGameUpdate), shows its name]
            Set(sprite.gameObject.AddComponent<UIToolTip>(), "toolTip", tooltip);
            Add<TextMeshProUGUI>("Count", sprite.transform);
            Set(update, hand.ToLower() + "HandSprite", sprite);
            var background = Add<Image>("Background", button.transform);
            Set(update, hand.ToLower() + "HandBackground", background);
            var setBackground = button.AddComponent<UISetImageBackground>();
            Set(setBackground, "backgroundImage", background);
            BlankArt(setBackground);
            Set(update, "uISetImageBackground" + hand, setBackground);
            var usePanel = BusyHand("UsePanel", button.transform, character, right ? UICharacterInGameUpdate.PlayerUsingHands.RightHand : UICharacterInGameUpdate.PlayerUsingHands.LeftHand);
            Set(update, hand.ToLower() + "HandUsePanel", usePanel);
            // [UICharacterInGame.RefreshPlayerHands and InventoryManager's nightmare, quest and naked challenge events: the hand
            // shows what its section holds now]
            var removeItem = button.AddComponent<UICharacterInGameRemoveItem>();
            Set(removeItem, "inventorySection", right ? InventoryManager.InventorySection.RightHand : InventoryManager.InventorySection.LeftHand);
            Set(removeItem, "uICharacterInGameUpdate", update);
            var twoHand = Add<Image>("TwoHand", button.transform);
            twoHand.gameObject.SetActive(false);
            Set(update, "twoHand" + hand + "Panel", twoHand.gameObject);
            Set(update, "twoHand" + hand + "PanelImage", twoHand);
            var feedback = Add<TextMeshProUGUI>("Feedback", button.transform);
            Set(update, "feedbackAttackText" + hand, feedback.gameObject);
            // The item's overlays take no pointer: hovering the hand hovers its item
            foreach (var overlay in new Graphic[] { background, usePanel, twoHand, feedback }) overlay.raycastTarget = false;
        }
        Set(update, "bothHandUsePanel", BusyHand("BothHandUsePanel", portrait.transform, character, UICharacterInGameUpdate.PlayerUsingHands.Both));
        Set(update, "deathPlayerUIOverlay", Add<Image>("DeathOverlay", portrait.transform));
        Set(update, "feedbackAttackText", Add<TextMeshProUGUI>("Feedback", portrait.transform).gameObject);
        foreach (var panel in new[] { "spellPanel", "projectilePanel" })
        {
            var go = Ui(panel, portrait.transform);
            Place(go, -700, 0); // left of the portraits, clear of the portrait's images
            go.SetActive(false);
            Set(update, panel, go);
        }
        BuildSpellPanel(Get<GameObject>(update, "spellPanel"), character);
        BuildProjectilePanel(Get<GameObject>(update, "projectilePanel"), character);
        // [HandButtonPressed: a scroll in hand casts through the spell panel's runes]
        Set(update, "uISpellRuneBehavior", Get<GameObject>(update, "spellPanel").GetComponent<UISpellRuneBehavior>());
        // [WaterBreathingLevel: PlayerHazardDetection, WaterDetection and BreathingArea fill and empty its gauge, empty at first]
        var gauge = Add<Image>("HazardGauge", portrait.transform);
        gauge.fillAmount = 0;
        Set(portrait.AddComponent<WaterBreathingLevel>(), "waterLevel", gauge);
        // [PlayerSecondaryEffect: a poison or ice spell the member doesn't resist (PlayerFormulas.SpellDoesSecondaryEffects)
        // poisons it over time or freezes it, the frozen image shown until it thaws]
        var frozen = Add<Image>("Frozen", portrait.transform).gameObject;
        frozen.SetActive(false);
        Set(portrait.AddComponent<PlayerSecondaryEffect>(), "frozenImage", frozen);
        CharacterRemove(portrait);
        CharacterDeath(character);
        var chat = Ui("Chat", slot.transform).AddComponent<UIcharacterChat>();
        Set(chat, "UICharacterInGame", character);
        Set(chat, "chatIcon", Ui("ChatIcon", chat.transform));
        return slot;
    }

    // [UICharacterInGameUpdate.SwitchPanel shows it while a hand (or both) cools down] a hand's busy panel, hidden at first:
    // [UICharacterHandBusyFeedback] while it shows, that hand of the portrait's member is busy (UICharacterSetHandBusy
    // tells UICharacterBusyHandManager, which then refuses the hand's item to the inventory).
    static Image BusyHand(string name, Transform parent, UICharacterInGame character, UICharacterInGameUpdate.PlayerUsingHands hands)
    {
        var panel = Add<Image>(name, parent);
        panel.gameObject.SetActive(false);
        var busy = panel.gameObject.AddComponent<UICharacterHandBusyFeedback>();
        Set(busy, "playerUsingHands", hands);
        Set(busy, "uICharacterInGame", character);
        return panel;
    }

    // [UICharacterInGameUpdate.UpdateSelectedHandForProjectilePanel opens it when an arrow or bolt in a hand is used] the
    // portrait's projectile panel [UIDisplayInvProjectile: a button for each stack of the member's backpack that fits the
    // hand, from its template under its group]; a button [UIProjectileSelection: its image, count, tooltip, canvas group and
    // blank default sprite; its Button's click, OnButtonPressed as the prefab wires it, puts its stack in the hand].
    static void BuildProjectilePanel(GameObject panel, UICharacterInGame character)
    {
        var template = PlayerLoop.CreatePrefab("ProjectileSelection");
        template.AddComponent<RectTransform>();
        var selection = template.AddComponent<UIProjectileSelection>();
        var button = template.AddComponent<Button>();
        Set(selection, "myButton", button);
        PlayerLoop.AddPersistentListener(button.onClick, selection, nameof(UIProjectileSelection.OnButtonPressed));
        Set(selection, "myCanvasGroup", template.AddComponent<CanvasGroup>());
        Set(selection, "projectileImage", template.AddComponent<Image>());
        Set(selection, "projectileCnt", Add<TextMeshProUGUI>("Count", template.transform));
        var tooltip = template.AddComponent<UIToolTip>();
        Set(tooltip, "toolTip", TooltipPrefab());
        Set(selection, "toolTip", tooltip);
        BlankArt(selection);
        var display = panel.AddComponent<UIDisplayInvProjectile>();
        Set(display, "uICharacterInGame", character);
        Set(display, "uICharacterInGameUpdate", character.GetComponent<UICharacterInGameUpdate>());
        Set(display, "projectileQuickSelectTemplate", template);
        var projectiles = Ui("Projectiles", panel.transform);
        projectiles.AddComponent<HorizontalLayoutGroup>(); // the buttons side by side
        Set(display, "parentGroupForItems", projectiles.transform);
        var none = Ui("NoProjectile", panel.transform);
        none.SetActive(false);
        Set(display, "noProjectileAvailableInfo", none);
    }

    // [PlayerUseWeapon.Start] cloned under the PlayersSlashes root for each portrait: [PlayerSlashes] the
    // slash images, the effect prefabs it clones under the party, blank attack sounds.
    static GameObject PlayerSlashesPrefab()
    {
        var prefab = PlayerLoop.CreatePrefab("PlayerSlashes");
        prefab.AddComponent<RectTransform>();
        var slashes = prefab.AddComponent<PlayerSlashes>();
        foreach (var slash in new[] { "slashLeft", "slashRight", "slashUp" })
        {
            var image = Add<Image>(slash, prefab.transform);
            image.raycastTarget = false; // an effect over the view takes no pointer
            Set(slashes, slash, image.gameObject);
        }
        foreach (var effect in new[] { "shieldEffect", "magicalEffect", "regularEffect", "fireEffect", "iceEffect", "poisonEffect", "lightEffect" })
        {
            Set(slashes, effect, PlayerLoop.CreatePrefab(effect));
        }
        BlankArt(slashes);
        return prefab;
    }
    // ---- the spell panel and the spells ----

    // [UICharacterInGameUpdate.HandButtonPressed opens it on an empty hand] the portrait's spell panel:
    // [UISpellRuneBehavior.Awake] a rune button a rune of each category, cloned from the rune prefab
    // [UISpellRuneID: its button and image] under the rune group, the categories as the panel lists
    // them (ClassRune among them: RevertLastRune resets it), the revert button and the Cast button (its
    // image and tooltip [OnEnable]) wired to CastSpell as the scene wires it, the feedback and no-rune
    // messages with their texts, the buff effects [InstantiateSpell: UISpellEffectOnCharacter] and its
    // close button [PlayerIsDead]. The rune sprites are blank (AssetsManager, category SpellRune).
    static void BuildSpellPanel(GameObject panel, UICharacterInGame character)
    {
        var runes = panel.AddComponent<UISpellRuneBehavior>();
        var runePrefab = PlayerLoop.CreatePrefab("Rune");
        runePrefab.AddComponent<RectTransform>();
        runePrefab.AddComponent<Button>();
        Set(runePrefab.AddComponent<UISpellRuneID>(), "runeImage", runePrefab.AddComponent<Image>());
        Set(runes, "runePrefab", runePrefab);
        var runeGroup = Ui("Runes", panel.transform);
        Place(runeGroup, 0, 100); // the runes in a row above Revert, Cast and Memorize
        ((RectTransform)runeGroup.transform).sizeDelta = new Vector2(400, 100);
        runeGroup.AddComponent<HorizontalLayoutGroup>();
        Set(runes, "runeGroup", runeGroup.transform);
        Set(runes, "runeGroupCategory", new System.Collections.Generic.List<UISpellRuneBehavior.RuneCategory> {
            new UISpellRuneBehavior.RuneCategory { runeType = ResourcesEnum.RuneType.PowerRune, nbOfRunes = 1 },
            new UISpellRuneBehavior.RuneCategory { runeType = ResourcesEnum.RuneType.ElementRune, nbOfRunes = 2 },
            new UISpellRuneBehavior.RuneCategory { runeType = ResourcesEnum.RuneType.ClassRune, nbOfRunes = 1 } });
        Set(runes, "revertRuneButton", Drawn(Ui("Revert", panel.transform).AddComponent<Button>(), -150, 0)); // left of Cast
        var cast = Ui("Cast", panel.transform);
        cast.AddComponent<Image>();
        Add<UIToolTip>("Tooltip", cast.transform);
        var castButton = cast.AddComponent<Button>();
        PlayerLoop.AddPersistentListener(castButton.onClick, runes, nameof(UISpellRuneBehavior.CastSpell));
        Set(runes, "castSpell", castButton);
        Set(runes, "defaultCastSpellButtonSprite", new Sprite { name = "CastSpell" });
        Set(runes, "uICharacterInGame", character);
        var effects = Ui("SpellEffects", panel.transform).AddComponent<UISpellEffectOnCharacter>();
        Place(effects.gameObject, 0, -100); // below Cast
        Set(effects, "UICharacterInGame", character);
        Set(runes, "uISpellEffectOnCharacter", effects);
        var feedback = Ui("Feedback", panel.transform);
        feedback.SetActive(false);
        Set(runes, "spellFeedbackGO", feedback);
        Set(runes, "spellFeedbackText", Add<TextMeshProUGUI>("Text", feedback.transform));
        var noRune = Ui("NoRune", panel.transform);
        Add<TextMeshProUGUI>("Text", noRune.transform);
        Set(runes, "noRuneFoundMessage", noRune);
        // the messages over the panel take no pointer
        foreach (var message in new[] { feedback, noRune }) message.GetComponentInChildren<TextMeshProUGUI>(true).raycastTarget = false;
        Drawn(CloseButton("Close", panel), 250, 100); // right of the runes
        BuildMemorizedSpells(panel, runes, character);
    }

    // [AssetsManager: UISpellRuneID.SetRuneInfo reads the rune sprites (SpellRune); UISpellRuneBehavior
    // .InstantiateSpell clones the spell's prefab from mySpellsAssets] the blank rune sprites and, for
    // each spell the catalogue holds, its prefab: a Spell-tagged trigger carrying its ProjectileOwner
    // [CreatureHP.SetProjectileDamages reads the spell from it when it reaches a creature], flying ahead
    // [MoveProjectile] until its spell's duration ends [SpellController] or it meets a wall, where it stops
    // [SpellDestroy; its kinematic body: the engine's contacts of a moving trigger with the walls]; or an area, or a
    // volley.
    static void BuildSpellAssets(AssetsManager assets)
    {
        var sprites = new AssetsManager.SpriteAssets { category = "SpellRune" };
        foreach (var rune in System.Enum.GetNames(typeof(ResourcesEnum.SpellRuneType)))
        {
            sprites.sprites.Add(new Sprite { name = rune });
            sprites.sprites.Add(new Sprite { name = rune + "sel" });
        }
        assets.mySpriteAssets.Add(sprites);
        var volleys = new System.Collections.Generic.List<SpellEffect>();
        foreach (var spell in Resources.LoadAll<SpellsSO>("Spells"))
        {
            var prefab = PlayerLoop.CreatePrefab(spell.myItem.spellName);
            prefab.tag = Tag(TagsList.TagsLists.Spell);
            prefab.AddComponent<ProjectileOwner>();
            prefab.AddComponent<SpellController>();
            assets.mySpellsAssets.Add(prefab);
            if (spell.myItem.spellName.EndsWith("Triple"))
            {
                // A volley (FireBallTriple, IceBoltTriple...) casts three of its spell side by side, a quarter of a
                // second apart, each carrying the caster and the spell [SpellEffect, multi-projectile; its positions]
                var volley = prefab.AddComponent<SpellEffect>();
                Set(volley, "isMultiProjectile", true);
                Set(volley, "positions", new[] { 0f, -1.5f, 1.5f }.Select(x =>
                {
                    var at = Child("Position", prefab.transform).transform;
                    at.localPosition = new Vector3(x, 0, 0);
                    return at;
                }).ToArray());
                volleys.Add(volley);
                continue;
            }
            var volume = prefab.AddComponent<SphereCollider>();
            volume.isTrigger = true;
            if (spell.myItem.spellName.EndsWith("_AOE"))
            {
                // An area (FireExplosion_AOE, PoisonExplosion_AOE...) lingers where it bursts over the tiles around
                // [SpellDamages: who enters it is hit, a poison keeps hurting the party inside, creatures burn or
                // sicken over time]
                volume.radius = 4;
                prefab.AddComponent<SpellDamages>();
            }
            else
            {
                prefab.AddComponent<MoveProjectile>();
                prefab.AddComponent<Rigidbody>().isKinematic = true;
                prefab.AddComponent<SpellDestroy>();
            }
        }
        foreach (var volley in volleys) Set(volley, "projectilePrefab", assets.mySpellsAssets.Find(p => p.name + "Triple" == volley.name));
    }

    // ---- the fire camp ----

    // [FireCampManager.InstanciateFireCamp] the camp the fire-camp item places, tagged CampFire
    // [BuildingClass.EnablePanel finds it from its building]: [FireCamp] its GUID, seat points, effects
    // [FireCampEffects] and rest [FireCampPlayerRest]; its Campfire building at Tier1, its top tier
    // [BuildingClass: the tier visuals, footprints and busy tiles; UICraftingBuilding.MaxReached shows the
    // rest and remove buttons]; the area the party stands in [PlayerLocation CampFire: a click on the
    // building then selects the camp, BuildingClass.EnablePanel; PlayerCraftingLocation: the camp's
    // station, which the open menu watches]; for the rest
    // [FireCampPlayerRest.StartSequence] the exit button it puts on the canvas, the seats of the resting
    // party [PlayerCustomizationFireCamp, FireCampNPCPosition; Player3DCustomization: the character's
    // parts; UICharacterColorCustomization.Start: its renderer] and the tier footprint it hides.
    static GameObject FireCampPrefab()
    {
        var camp = PlayerLoop.CreatePrefab("FireCamp");
        camp.tag = Tag(TagsList.TagsLists.CampFire);
        var fireCamp = camp.AddComponent<FireCamp>();
        fireCamp._guidGenerator = camp.AddComponent<GUIDGenerator>();
        // [FireCamp.SpawnCharacterAtPosition] a companion left at the camp
        Set(fireCamp, "characterPrefab", CompanionPrefab("PlayerNPCFireCamp", "playerPrefabFireCamp"));
        var points = Child("RefPoint", camp.transform);
        // the seats' points, around the fire
        var around = new[] { Vector3.left, Vector3.right, Vector3.forward, Vector3.back };
        for (int i = 0; i < 4; i++) Child("Point" + i, points.transform).transform.localPosition = around[i] * 1.2f;
        Set(fireCamp, "refPoint", points);
        var effects = Add<FireCampEffects>("Effects", camp.transform);
        var flames = Child("Flames", effects.transform);
        flames.SetActive(false);
        Set(effects, "fireEffects", flames);
        Set(effects, "audioFade", Add<AudioSource>("Audio", effects.transform).gameObject.AddComponent<AudioFade>());
        fireCamp.fireCampEffects = effects;

        var building = Building(BuildingClass.BuildingType.Campfire, BuildingClass.BuildingLevel.Tier1, BuildingClass.BuildingLevel.Tier1, camp.transform);
        // [BuildingClass.OnMouseDown; FireCampManager.ReturnIfSpaceForFireCamp: a kit used before it is refused] the fire's collider,
        // the fire's own size within its seats, as tall as the party's eyes
        var fire = building.gameObject.AddComponent<BoxCollider>();
        fire.center = Vector3.up;
        fire.size = new Vector3(1.2f, 2, 1.2f);
        // [TileSetDynamicUpdate: blocks its tile while on, frees it on destroy; BuildingClass.SetDefaultFootPrint turns
        // on the busy tiles up to its top tier] the camp's busy tile, its own, which no step or creature's path enters
        Get<GameObject>(building, "MapBusyTileGroup").transform.GetChild(0).gameObject.AddComponent<TileSetDynamicUpdate>();

        var rest = Add<FireCampPlayerRest>("Rest", camp.transform);
        Set(fireCamp, "fireCampPlayerRest", rest);
        Set(rest, "fireCamp", fireCamp);
        Set(rest, "buildingClass", building);
        Set(rest, "TierFootPrintSection", Get<GameObject>(building, "BuidingSizeGroup").transform);
        var exit = PlayerLoop.CreatePrefab("FireCampExit");
        exit.AddComponent<RectTransform>();
        Drawn(exit.AddComponent<Button>(), 0, -400); // along the bottom of the main canvas, where the rest clones it
        Set(rest, "fireCampButton", exit);
        var seats = Child("Seats", rest.transform);
        seats.SetActive(false);
        for (int i = 0; i < 4; i++)
        {
            var seat = Add<PlayerCustomizationFireCamp>("Seat" + i, seats.transform);
            var character = Add<MeshRenderer>("Character", seat.transform).gameObject;
            // [PlayerCustomizationFireCamp.EnableCharacterSetup shows the seated character and starts its idle, on its
            // Animator]
            character.SetActive(false);
            character.AddComponent<Animator>();
            Set(character.AddComponent<PlayerNPCFireCampAnimation>(), "npcIndex", i);
            Set(seat, "character", character);
            Set(seat.GetComponent<UICharacterColorCustomization>(), "character", character);
            CharacterPartContainers(seat.GetComponent<Player3DCustomization>(), character);
            var position = Add<FireCampNPCPosition>("Position", seat.transform);
            position.npcPosition = points.transform.GetChild(i);
            position.npcIndexPosition = i + 1;
            Set(position, "fireCampTr", camp.transform);
        }
        Set(rest, "defaultCharactersSetup", seats);

        // [FireCampManager.ReturnIfSpaceForFireCamp: the kit's rays ahead and down pass through a volume]
        var area = TriggerBox("CampArea", camp.transform, new Vector3(9, 3, 9));
        area.gameObject.AddComponent<PlayerLocation>().currentPlayerLocation = PlayerLocation.PlayerLocationEnum.CampFire;
        CraftingArea(area, building, ResourcesEnum.CraftingToolRequirement.CampFire);
        // [UIShowFireCampButton.ShowRestButton, no caller in src: the party entering the area selects the camp and
        // shows the rest button, leaving hides it] the area's relay, its listeners persistent as the scene's are
        var show = camp.AddComponent<UIShowFireCampButton>();
        Set(show, "myFireCamp", fireCamp);
        var relay = Relay(area.gameObject, null, null, true);
        PlayerLoop.AddPersistentListener(relay.TriggerEnter, show, nameof(UIShowFireCampButton.ShowRestButton), true);
        PlayerLoop.AddPersistentListener(relay.TriggerExit, show, nameof(UIShowFireCampButton.ShowRestButton), false);
        return camp;
    }

    // [Player3DCustomization.UpdateCharacterSex, UpdateCharacterArmors: the member's parts shown in their category
    // containers] a seated character's blank part containers, under its model.
    static void CharacterPartContainers(Player3DCustomization look, GameObject character)
    {
        foreach (var field in new[] { "maleCharacterParts", "femaleCharacterParts", "maleChests", "maleTrousers", "maleHelmets", "femaleChests", "femaleTrousers",
                     "femaleHelmets", "HeadCoverHairParts", "HeadCoverNoFacialHairParts", "HeadCoverNoHairParts", "HeadHelmetAttachmentParts" })
        {
            Set(look, field, Child(field, character.transform));
        }
        foreach (var field in new[] { "maleGloves", "maleBoots", "maleBracers", "maleShoulders", "femaleGloves", "femaleBoots", "femaleBracers", "femaleShoulders" })
        {
            Set(look, field, new GameObject[0]);
        }
    }

    // ---- buildings and stations ----

    // [BuildingClass: Awake sorts its tier visuals, footprints and busy tiles by their children named
    // after the tiers (SetStateGroup throws when the first two differ), FadeInNewState shows the reached
    // ones; GUIDGenerator (required) keys it in BuildingManager: a scene's building keeps its id] a building of
    // the type, at the tier, with children Tier1 up to its top tier; a BuildingClass or the kind given.
    static BuildingClass Building(BuildingClass.BuildingType type, BuildingClass.BuildingLevel level, BuildingClass.BuildingLevel max, Transform parent = null, string id = "", System.Type kind = null)
    {
        var go = new GameObject(type + "Building");
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        go.AddComponent<GUIDGenerator>()._id = id;
        var building = (BuildingClass)go.AddComponent(kind ?? typeof(BuildingClass));
        building.buildingType = type;
        building.buildingLevel = level;
        building.buildingLevelMaxCapacity = max;
        foreach (var group in new[] { "StateGroup", "BuidingSizeGroup", "MapBusyTileGroup" })
        {
            var holder = Child(group, building.transform);
            for (var tier = BuildingClass.BuildingLevel.Tier1; tier <= max; tier++)
            {
                var state = Child(tier.ToString(), holder.transform);
                state.SetActive(false);
            }
            Set(building, group, holder);
        }
        go.SetActive(true);
        return building;
    }

    // [PlayerCraftingLocation.OnTriggerEnter: the party standing in it crafts at the building's station
    // and tier] the building's crafting area, on a trigger volume.
    static PlayerCraftingLocation CraftingArea(Collider area, BuildingClass building, ResourcesEnum.CraftingToolRequirement tool)
    {
        var station = area.gameObject.AddComponent<PlayerCraftingLocation>();
        Set(station, "buildingClass", building);
        Set(station, "toolLocationForCrafting", tool);
        return station;
    }

    // [UICraftingPlayersInventory.DisplayItems] an item's icon in the crafting panel: its image
    // [UISetImageIcon], tint [UISetImageBackground] and count; [DragHandler] the click that picks it up;
    // [Slot.AddItemToInventory] the slot it is put down in, carried, in the panel's inventory [UISetSlotIndex];
    // [UICraftingManualSlots.AttachDragHandlerSetup, once dropped in a manual slot] its CanvasGroup,
    // tooltip, throw [Dravivan.Player.Throw, off until carried: the world item takes its name] and slot index
    // [UICraftingManualSlotIndex].
    static GameObject CraftingIconPrefab(GameObject worldItem)
    {
        var prefab = PlayerLoop.CreatePrefab("CraftingIcon");
        prefab.AddComponent<RectTransform>();
        prefab.AddComponent<CanvasGroup>();
        Set(prefab.AddComponent<UISetImageIcon>(), "imageSprite", prefab.AddComponent<Image>());
        prefab.AddComponent<DragHandler>();
        Set(prefab.AddComponent<UISetImageBackground>(), "backgroundImage", Add<Image>("Background", prefab.transform));
        Add<TextMeshProUGUI>("Count", prefab.transform);
        Set(prefab.AddComponent<UIToolTip>(), "toolTip", ItemTooltipPrefab());
        var toss = prefab.AddComponent<Dravivan.Player.Throw>();
        toss.projectileTemplate = worldItem;
        toss.enabled = false;
        prefab.AddComponent<UISetSlotIndex>();
        Add<UICraftingManualSlotIndex>("SlotIndex", prefab.transform);
        return prefab;
    }

    // ---- items in the world and on the cursor ----

    // [AssetsManager.itemProjectileContainer: ChestBox.SpawnItem, LootSpawn.SpawnItem, PlayerDeath.SpawnDeadBody; InventoryManager.playerDropLootPrefab:
    // DropItemOnGround; Throw.projectileTemplate] an item lying in the world: its id [GUIDGenerator], the item it holds
    // [LootRandomInstantiate, InventoryManager.SetItemOnGround], its flight or drop [ProjectileThrow with ProjectilePush],
    // its pickup [LootGrab] and its body; the item's model it spawns (BuildArrows, ItemModel) is the one trigger the player
    // clicks [TriggerCallParent.OnMouseDown], that lands it on the floor it meets [TriggerCallParent.OnTriggerEnter] and that
    // altars and exchanges feel enter [Altar/ExchangeItems.OnTriggerEnter: GetComponentInParent<LootRandomInstantiate>, once an item].
    static GameObject WorldItemPrefab()
    {
        var prefab = PlayerLoop.CreatePrefab("ItemProjectileContainer");
        prefab.tag = Tag(TagsList.TagsLists.Projectiles);
        var guid = prefab.AddComponent<GUIDGenerator>();
        var loot = prefab.AddComponent<LootRandomInstantiate>();
        Set(loot, "myGUIDGenerator", guid);
        loot.projectileThrow = prefab.AddComponent<Dravivan.Items.ProjectileThrow>();
        loot.projectileThrow.hitDetectionLayerMask = 1 << GroundLayer;
        loot.projectileThrow.speed = 1f; // [ProjectileThrow.ProjectileBehaviour: the arc falls as fast as it goes ahead]
        // [Throw, UICharacterInGameUpdate.ThrowItem, SerializationManager: turned on for a flight or a drop]
        loot.projectileThrow.enabled = false;
        prefab.AddComponent<LootGrab>();
        prefab.AddComponent<Rigidbody>().isKinematic = true;
        return prefab;
    }

    // [UIUtils.CreateIconFromLoot: Resources "InventorySlotIconFromGround"; UIPlayerInventory.iconSlotInstance] an
    // item's icon: the click that picks it up or puts it down [DragHandler; its slot's index, UISetSlotIndex], the
    // item it shows [UIGrabLoot, UISetImageIcon and its Image, the tint of UISetImageBackground, the stack count's
    // text], while it is on the cursor, the throw or drop of a click in the world [Throw on the icon's root: the world
    // item takes its name] and its durability bar [UIDurability: its length and colour, hidden for an item without].
    static GameObject ItemIconPrefab(GameObject worldItem)
    {
        var prefab = PlayerLoop.CreatePrefab("InventorySlotIconFromGround");
        // [UICharacterWeaponUpdate.DelayOnChildChange: a hand slot shows the sprite of its ItemIcon-tagged image]
        prefab.tag = Tag(TagsList.TagsLists.ItemIcon);
        prefab.AddComponent<RectTransform>();
        prefab.AddComponent<CanvasGroup>();
        Set(prefab.AddComponent<UISetImageIcon>(), "imageSprite", prefab.AddComponent<Image>());
        prefab.AddComponent<DragHandler>();
        prefab.AddComponent<UISetSlotIndex>();
        Set(prefab.AddComponent<UISetImageBackground>(), "backgroundImage", Add<Image>("Background", prefab.transform));
        prefab.AddComponent<UIGrabLoot>();
        var toss = prefab.AddComponent<Dravivan.Player.Throw>();
        toss.projectileTemplate = worldItem;
        toss.enabled = false;
        Add<TextMeshProUGUI>("Count", prefab.transform);
        var durability = Ui("Durability", prefab.transform).AddComponent<UIDurability>();
        Set(durability, "draggedItem", prefab.GetComponent<DragHandler>());
        var bar = Add<Image>("Bar", durability.transform);
        bar.enabled = false;
        Set(durability, "durabilityProgressBar", bar);
        Set(durability, "progressBarRectTr", bar.rectTransform);
        // [UIToolTip: hovering the icon shows its item's card, and the cards of the same-type items equipped]
        Set(prefab.AddComponent<UIToolTip>(), "toolTip", ItemTooltipPrefab());
        return prefab;
    }

    // [Dig.InstantiateHole] a dug hole, put on its tile of the world map [TileVisibilityDigHole at its own place].
    static GameObject DugHolePrefab()
    {
        var prefab = PlayerLoop.CreatePrefab("DugHole");
        var tile = prefab.AddComponent<TileVisibilityDigHole>();
        tile.tileType = TileVisibility.TileType.DugHole;
        tile.parentTransform = prefab.transform;
        return prefab;
    }

    // [UICharacterRemove: a right click on the portrait of a companion at a camp or village clones its
    // confirmation popup under the main canvas] the popup [UICharacterRemoveInformation: the companion's
    // name, Apply (Spawn3DCharacter) and Cancel, its fade].
    static void CharacterRemove(GameObject portrait)
    {
        var popup = PlayerLoop.CreatePrefab("CharacterRemovePopup");
        popup.AddComponent<RectTransform>();
        popup.AddComponent<CanvasGroup>();
        var information = popup.AddComponent<UICharacterRemoveInformation>();
        Set(information, "characterTextName", Add<TextMeshProUGUI>("Name", popup.transform));
        Set(information, "applyButton", Drawn(Add<Button>("Apply", popup.transform), -100, -120)); // side by side below the name
        Set(information, "cancelButton", Drawn(Add<Button>("Cancel", popup.transform), 100, -120));
        Set(portrait.AddComponent<UICharacterRemove>(), "confirmationPopup", popup);
    }

    // [PlayerDeath: a dead member's portrait shows its death picture instead of its own, its corpse is dropped
    // ahead of the party, and with companions the death tutorial shows (DisplayTutorial)] [PlayerSecondChance:
    // the portrait flashes when the member is saved by a second chance].
    static void CharacterDeath(UICharacterInGame character)
    {
        var death = character.gameObject.AddComponent<PlayerDeath>();
        Set(death, "playerPicture", character.characterImage);
        var deathPicture = Add<Image>("DeathPicture", character.transform);
        deathPicture.enabled = false;
        Set(death, "deathPicture", deathPicture);
        Set(death, "UICharacterInGame", character);
        var tutorial = character.gameObject.AddComponent<DisplayTutorial>();
        tutorial.tutorialToDisplay.Add(TutorialManager.TutorialSection.PlayerDeath);
        Set(death, "displayTutorial", tutorial);
        var secondChance = character.gameObject.AddComponent<PlayerSecondChance>();
        Set(secondChance, "uICharacterInGame", character);
        var flash = Fade("SecondChanceFlash", character.transform);
        flash.gameObject.SetActive(false);
        Set(secondChance, "uIFade", flash);
    }

    // [UISpellRuneBehavior.memorizedPanel] the spell panel's memorized spells (after its close button, the one
    // UISpellRuneBehavior.OnEnable finds first), opened and closed by its Memorize button [UIButtonOpenWindow]:
    // [UIDisplayMemorizedSpells.OnEnable] dims the spell panel, clones a slot a level of the Memorization skill from its
    // template under its group and unlocks as many as the character's level, else shows its no-slot message; a slot
    // [UISpellMemorizedSelection: a left click keeps the runes' learnt spell in an empty slot, or puts a kept spell's runes
    // back on the panel and closes the slots through uICloseMenu; its image, canvas group, button, tooltip, blank sprites].
    static void BuildMemorizedSpells(GameObject spellPanel, UISpellRuneBehavior runes, UICharacterInGame character)
    {
        var memorized = Ui("Memorized", spellPanel.transform);
        memorized.SetActive(false);
        Set(runes, "memorizedPanel", memorized);
        Place(memorized, 0, 250); // above the spell panel's runes
        var memorize = Ui("Memorize", spellPanel.transform);
        Drawn(memorize.AddComponent<Button>(), 150, 0); // right of Cast
        Set(memorize.AddComponent<UIButtonOpenWindow>(), "customWindow", memorized);
        var slot = PlayerLoop.CreatePrefab("MemorizedSpell");
        slot.AddComponent<RectTransform>();
        var selection = slot.AddComponent<UISpellMemorizedSelection>();
        Set(selection, "myCanvasGroup", slot.AddComponent<CanvasGroup>());
        Set(selection, "myImage", slot.AddComponent<Image>());
        var button = slot.AddComponent<Button>();
        Set(selection, "myButton", button);
        Set(selection, "memorizedSpellButton", button);
        Set(selection, "uIToolTip", slot.AddComponent<UIToolTip>());
        BlankArt(selection);
        var display = memorized.AddComponent<UIDisplayMemorizedSpells>();
        Set(display, "spellPanel", spellPanel.GetComponent<CanvasGroup>());
        Set(display, "runeBehavior", runes);
        Set(display, "uICharacterInGame", character);
        Set(display, "uICharacterInGameUpdate", character.GetComponent<UICharacterInGameUpdate>());
        Set(display, "spellQuickSelectTemplate", slot);
        var slots = Ui("Slots", memorized.transform);
        slots.AddComponent<HorizontalLayoutGroup>(); // the slots side by side
        Set(display, "parentGroupForItems", slots.transform);
        Set(display, "noMemorizedSlotAvailable", Ui("NoSlot", memorized.transform));
        display.uICloseMenu = Drawn(CloseButton("Close", memorized), -150, 0); // left of the slots
    }
}
