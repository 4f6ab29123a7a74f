// The host's part: the prefabs the game instantiates or the scenes hold as prefab instances (engine prefab
// files are not part of the project), built in code as the prefab holds them. See GameHost.cs.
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

    // [QuitGame.WantsToQuit] the scene's popup tagged ConfirmQuitMessage: Yes quits [UIQuitGame.Quit
    // confirming], No closes it.
    static void BuildQuitPopup()
    {
        var quit = Ui("QuitPopup", null);
        quit.tag = Tag(TagsList.TagsLists.ConfirmQuitMessage);
        quit.AddComponent<UIPopupSetPosition>();
        quit.SetActive(false);
        var yes = Add<Button>("Yes", quit.transform);
        var quitGame = yes.gameObject.AddComponent<UIQuitGame>();
        quitGame.isConfirmQuitting = true;
        yes.onClick.AddListener(quitGame.Quit);
        CloseButton("No", quit);
    }

    // ---- the save list, held by the menu (load) and the in-game options (save, load) ----

    // [UISaveGamePanel.SetMenuForSaveGame] a slot per save, cloned from the slot prefab: the slot
    // [UISaveGameInstance: a click loads it or opens the overwrite popup] and its delete button
    // [UIConfirmPopupDeleteSaveGame: opens the delete popup]; its close button; and, where the list
    // saves, the button that opens the new-save popup [UIButtonSaveGameController CreateNewSave, shown
    // only when saving].
    static GameObject BuildSaveGamePanel(string name, Transform parent, GameObject newSavePopup)
    {
        var panel = Ui(name, parent);
        var list = panel.AddComponent<UISaveGamePanel>();
        var slot = PlayerLoop.CreatePrefab("SaveGameSlot");
        slot.AddComponent<Button>();
        var slotInstance = slot.AddComponent<UISaveGameInstance>();
        var delete = new GameObject("Delete", typeof(Button));
        delete.transform.SetParent(slot.transform, false);
        Set(delete.AddComponent<UIConfirmPopupDeleteSaveGame>(), "uISaveGameInstance", slotInstance);
        Set(list, "saveGameInstancePrefab", slotInstance);
        Set(list, "saveGameListParent", panel.transform);
        // [UIMainMenu.OpenSaveGameMenu closes an open list through it]
        CloseButton("Close", panel);
        if (newSavePopup == null) return panel;
        var createNew = Ui("CreateNewSave", panel.transform);
        createNew.AddComponent<Button>();
        var controller = createNew.AddComponent<UIButtonSaveGameController>();
        controller.startGameMode = UIButtonSaveGameController.StartGame.CreateNewSave;
        Set(controller, "linkedMenu", newSavePopup);
        return panel;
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

    // ---- the party portraits ----

    // [UICharacterInGamePosition.CreateCharacter] one slot: the portrait [UICharacterInGame: its button and
    // image; UICharacterInGameVitals: HP and MP; UICharacterInGameUpdate, with PlayerAttack, PlayerHarvest and
    // PlayerUseWeapon (its slashes prefab), reads each hand's images, texts and panels, the death overlay, the
    // feedback texts, the spell and projectile panels], the two hand buttons [UICharacterOnClick: a click
    // uses or takes the hand's item; UISetImageBackground colours the hand's background], the sibling empty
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
        foreach (var hand in new[] { "Left", "Right" })
        {
            var button = Ui(hand + "Hand", portrait.transform);
            var onClick = button.AddComponent<UICharacterOnClick>();
            onClick.isRightHandSlot = hand == "Right";
            Set(onClick, hand.ToLower() + "HandShortcut", Add<TextMeshProUGUI>("Shortcut", button.transform));
            Set(update, "default" + hand + "HandSprite", Add<Image>("Default", button.transform));
            var sprite = Add<Image>("item", button.transform);
            Add<TextMeshProUGUI>("Count", sprite.transform);
            Set(update, hand.ToLower() + "HandSprite", sprite);
            var background = Add<Image>("Background", button.transform);
            Set(update, hand.ToLower() + "HandBackground", background);
            var setBackground = button.AddComponent<UISetImageBackground>();
            Set(setBackground, "backgroundImage", background);
            BlankArt(setBackground);
            Set(update, "uISetImageBackground" + hand, setBackground);
            Set(update, hand.ToLower() + "HandUsePanel", Add<Image>("UsePanel", button.transform));
            var twoHand = Add<Image>("TwoHand", button.transform);
            twoHand.gameObject.SetActive(false);
            Set(update, "twoHand" + hand + "Panel", twoHand.gameObject);
            Set(update, "twoHand" + hand + "PanelImage", twoHand);
            Set(update, "feedbackAttackText" + hand, Add<TextMeshProUGUI>("Feedback", button.transform).gameObject);
        }
        var bothHands = Add<Image>("BothHandUsePanel", portrait.transform);
        bothHands.gameObject.SetActive(false);
        Set(update, "bothHandUsePanel", bothHands);
        Set(update, "deathPlayerUIOverlay", Add<Image>("DeathOverlay", portrait.transform));
        Set(update, "feedbackAttackText", Add<TextMeshProUGUI>("Feedback", portrait.transform).gameObject);
        foreach (var panel in new[] { "spellPanel", "projectilePanel" })
        {
            var go = Ui(panel, portrait.transform);
            go.SetActive(false);
            Set(update, panel, go);
        }
        CharacterRemove(portrait);
        CharacterDeath(character);
        var chat = Ui("Chat", slot.transform).AddComponent<UIcharacterChat>();
        Set(chat, "UICharacterInGame", character);
        Set(chat, "chatIcon", Ui("ChatIcon", chat.transform));
        return slot;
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
            Set(slashes, slash, Add<Image>(slash, prefab.transform).gameObject);
        }
        foreach (var effect in new[] { "shieldEffect", "magicalEffect", "regularEffect", "fireEffect", "iceEffect", "poisonEffect", "lightEffect" })
        {
            Set(slashes, effect, PlayerLoop.CreatePrefab(effect));
        }
        BlankArt(slashes);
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
        Set(information, "applyButton", Add<Button>("Apply", popup.transform));
        Set(information, "cancelButton", Add<Button>("Cancel", popup.transform));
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

    // [AssetsManager.itemProjectileContainer: PlayerDeath.SpawnDeadBody drops a dead member's corpse in it] an item
    // lying in the world: its id [GUIDGenerator], the item it holds [LootRandomInstantiate], its drop [ProjectileThrow
    // with ProjectilePush], its pickup and removal [LootGrab], and the child collider that altars feel enter
    // [Resurrection.OnTriggerEnter: GetComponentInParent<LootRandomInstantiate>].
    static GameObject ItemProjectilePrefab()
    {
        var prefab = PlayerLoop.CreatePrefab("ItemProjectileContainer");
        prefab.tag = Tag(TagsList.TagsLists.Projectiles);
        var guid = prefab.AddComponent<GUIDGenerator>();
        var loot = prefab.AddComponent<LootRandomInstantiate>();
        Set(loot, "myGUIDGenerator", guid);
        loot.projectileThrow = prefab.AddComponent<Dravivan.Items.ProjectileThrow>();
        prefab.AddComponent<LootGrab>();
        Add<BoxCollider>("Collider", prefab.transform).gameObject.tag = Tag(TagsList.TagsLists.Projectiles);
        return prefab;
    }
}
