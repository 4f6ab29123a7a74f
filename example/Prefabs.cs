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
}
