using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds the team slots and keeps them ordered. Each spawned prefab holds one portrait and one
/// empty slot, and every prefab sits in one of the four characterPositions.
/// </summary>
public class UICharacterInGamePosition : MonoBehaviour
{
    #region Variables

    public static UICharacterInGamePosition Instance;

    [SerializeField] private GameObject characterInGamePrefab;

    //If we assign a new Character, we need to check for the key of this list and set the proper value on the right player
    //so the dragging can work properly
    [SerializeField] public List<CharacterPosition> charactersPlayerOrder = new List<CharacterPosition>();

    public List<TutorialManager.TutorialSection> tutorialSections = new List<TutorialManager.TutorialSection>() { TutorialManager.TutorialSection.CharacterMovePosition };

    //This keep in mind the added tiles so when we spawn next time it will the tiles that are needed.
    //Default value is 0, 1, 2, 3
    private List<int> addedTiles = new List<int>() { 0, 1, 2, 3 };


    #region Animatic

    //The position on the screen
    [HideInInspector]
    public Vector2[] characterPositions = new Vector2[] 
    { 
        new Vector2(0, 0), 
        new Vector2(200, 0), 
        new Vector2(0, -165), 
        new Vector2(200, -165) 
    };

    #endregion


    public Transform MyTransform { get; set; }

    #endregion

    #region Classes

    [System.Serializable]
    public class Players
    {
        public PlayerManager.Player player;
        public GameObject go;
        public UICharacterInGame uICharacterInGame;
        public UICharacterInGameEmpty uICharacterInGameEmpty;
    }

    [System.Serializable]
    public class CharacterPosition
    {
        public int position;
        public GameObject go;
        public PlayerManager.Player player;
        public UICharacterInGame uICharacterInGame;
        public UIcharacterChat uIcharacterChat;
        public UICharacterInGameUpdate uICharacterInGameUpdate;
        public UICharacterInGameEmpty uICharacterInGameEmpty;
    }
    #endregion

    #region Default Unity Methods

    void OnEnable()
    {
        if (Instance == null) { Instance = this; }
        if (!MyTransform) { MyTransform = transform; }

        UICharacterInGame.CharacterChangedPosition -= CharacterChangedPosition;
        PlayerManager.CharacterGroupChange -= CharacterGroupHasChanged;
        SceneManager.sceneLoaded -= OnSceneLoaded;

        UICharacterInGame.CharacterChangedPosition += CharacterChangedPosition;
        PlayerManager.CharacterGroupChange += CharacterGroupHasChanged;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDisable()
    {
        UICharacterInGame.CharacterChangedPosition -= CharacterChangedPosition;
        PlayerManager.CharacterGroupChange -= CharacterGroupHasChanged;
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    #endregion

    #region Set Values

    private void CharacterGroupHasChanged(bool isRemoved, PlayerManager.Player player)
    {
        //Update the positions when the player has removed or added someone from the group
        TutorialManager.Instance.TriggerTutorialEvent(tutorialSections);

        //If the character is removed we strictly need to call the update position, for the new character element on the list of character we add it afterwards, thus we don't need redundancy
        for (int i = 0; i < charactersPlayerOrder.Count; i++)
        {
            if (isRemoved)
            {
                if (charactersPlayerOrder[i].player._Id == player._Id)
                {
                    charactersPlayerOrder[i].uICharacterInGame.gameObject.SetActive(false);
                    charactersPlayerOrder[i].uIcharacterChat.gameObject.SetActive(false);
                    charactersPlayerOrder[i].uICharacterInGameEmpty.UpdateCanvasGroup(true, true);
                }
            }
        }

        if (!isRemoved)
        {
            //When we spawn the character, we first need to find an empty slot, so we can assign it to the proper character
            GameObject emptySlot = ReturnFirstUnusedSlot(out int position);
            // Null means the player is not in charactersInfo. That case throws, and the empty slot
            // stays as it is.
            int? positionInList = PlayerManager.Instance.ReturnCharacterPositionInList(player);

            if (positionInList != null)
            {
                //Destory the values of the said empty slot
                Destroy(emptySlot);

                //Assign it to the proper position
                PlayerManager.Instance.SetCharacterNewPositionInGame(player, position);

                //Create character on the specified position
                CreateCharacter(player, (int)positionInList, position);
                // Reordering waits until the end of the frame, so the destroyed slot has been
                // removed from the children by then.
                StartCoroutine(WaitForCheck());
            }
            else
            {
                throw new MissingReferenceException("The index value hasn't been found for the specified character");
            }
        }
    }

    private GameObject ReturnFirstUnusedSlot(out int slot)
    {
        //It stores the values and position of every character that aren't used
        Dictionary<int, GameObject> characterInGameEmpty = new Dictionary<int, GameObject>();

        //First we get for every game objects that are not used
        for (int i = 0; i < MyTransform.childCount; i++)
        {
            GameObject CharacterEmptySlot = MyTransform.GetChild(i).gameObject;

            if (!CharacterEmptySlot.GetComponentInChildren<UICharacterInGame>(true).gameObject.activeSelf)
            {
                // Inactive portraits mark free slots, and they are keyed by the empty slot's
                // position. Two free slots with the same position would make Add throw.
                slot = CharacterEmptySlot.GetComponentInChildren<UICharacterInGameEmpty>().characterInGameSlotCurrentPosition;
                characterInGameEmpty.Add(slot, CharacterEmptySlot);
            }
        }
        //if we've found at least one, we return the index position, this way we can get the empty one with the lower index number

        if (characterInGameEmpty.Count > 0)
        {
            //The GameObjects that are free are ordered by their position
            IOrderedEnumerable<KeyValuePair<int, GameObject>> SortedEmptierPlayerSlots = characterInGameEmpty.OrderBy(d => d.Key);

            //First value of the pair will be the position, so we retrieve the position stored
            slot = SortedEmptierPlayerSlots.First().Key;

            return SortedEmptierPlayerSlots.First().Value;
        }
        // Returns null with slot 0 when the team already fills every slot.
        slot = 0;
        return null;
    }

    #endregion

    #region Scene Loader

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Rebuilds only when the level is not ready yet or characters must be regenerated. The
        // main menu and base level are always skipped.
        if (LevelManager.Instance.IsLevelReady && !PlayerManager.Instance.shouldGenerateCharacters)
        {
            return;
        }
        if (scene.name != LevelManager.AllLevels.MainMenu.ToString())
        {
            if (scene.name != LevelManager.AllLevels.BaseLevel.ToString())
            {
                StartCoroutine(SceneIsLoaded(scene));
            }
        }
    }

    IEnumerator SceneIsLoaded(Scene scene)
    {
        //Wait for the level to load
        yield return StartCoroutine(ScenesManager.Instance.ReturnWhenContainerIsNotEmpty());

        // Gives up if the player is standing in a different level from the one that just loaded.
        if (ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(PlayerMovement.Instance.playerTr.position).ToString() != scene.name)
        {
            yield break;
        }

        yield return StartCoroutine(ClearCharacterOnLoad());

        while (!SerializationManager.IsSerializationComplete)
        {
            yield return null;
        }
        while (!PlayerManager.AreCharactersCreated)
        {
            yield return null;
        }

        for (int i = 0; i < PlayerManager.Instance.charactersInfo.Count; i++)
        {
            if (PlayerManager.Instance.charactersInfo[i].attributes.isInTeam)
            {
                //Remove the number in the list
                addedTiles.Remove(PlayerManager.Instance.charactersInfo[i].attributes.characterInGameSlot);
                // Each team member's saved slot is removed from addedTiles, and whatever slots
                // remain are filled with empty placeholders.
                CreateCharacter(PlayerManager.Instance.charactersInfo[i], i, PlayerManager.Instance.charactersInfo[i].attributes.characterInGameSlot);
            }
        }
        for (int i = 0; i < addedTiles.Count; i++)
        {
            GameObject obj = CreateCharacter(null, -1, addedTiles[i]);
            obj.GetComponentInChildren<UICharacterInGame>().gameObject.SetActive(false);
            obj.GetComponentInChildren<UICharacterInGameEmpty>().UpdateCanvasGroup(true, true);
            obj.GetComponentInChildren<UICharacterInGameEmpty>().characterInGameSlotCurrentPosition = addedTiles[i];
        }

        addedTiles.Clear();
        addedTiles.AddRange(new List<int>() { 0, 1, 2, 3 });
        CharacterChangedPosition();
    }

    private IEnumerator ClearCharacterOnLoad()
    {
        //First delete every characters that was present before so we keep only the one needed
        for (int i = 0; i < MyTransform.childCount; i++)
        {
            Destroy(MyTransform.GetChild(i).gameObject);
        }
        // Destroy is deferred until the end of the frame, so the old children still count in
        // childCount until this wait is over.
        yield return new WaitForEndOfFrame();
    }
    /// <summary>
    /// characterIndex is the index into charactersInfo and is stored as indexPosInCharactersList. A null player
    /// leaves it at -1.
    /// </summary>
    private GameObject CreateCharacter(PlayerManager.Player player, int characterIndex, int inGameSlot)
    {
        GameObject charEm = Instantiate(characterInGamePrefab, transform);
        if (player != null)
        {
            charEm.GetComponentInChildren<UICharacterInGame>().CharacterInGameSlotCurrentPosition = player.attributes.characterInGameSlot;
            charEm.GetComponentInChildren<UICharacterInGame>().indexPosInCharactersList = characterIndex;
            charEm.GetComponentInChildren<UICharacterInGame>().characterImage.sprite = player.attributes.SpriteImage;
            charEm.name = player.attributes.name;
        }        

        charEm.GetComponent<RectTransform>().anchoredPosition = characterPositions[inGameSlot];
        return charEm;
    }
    #endregion

    #region Position Change

    IEnumerator WaitForCheck()
    {
        yield return new WaitForEndOfFrame();
        CharacterChangedPosition();
    }

    private void CharacterChangedPosition()
    {
        // The order is rebuilt from the children. The portrait lookup skips inactive objects, so
        // slots with hidden portraits are left out.
        charactersPlayerOrder.Clear();
        for (int i = 0; i < MyTransform.childCount; i++)
        {
            if (MyTransform.GetChild(i).gameObject.GetComponentInChildren<UICharacterInGame>() != null)
            {
                charactersPlayerOrder.Add(new CharacterPosition()
                {
                    position = MyTransform.GetChild(i).gameObject.GetComponentInChildren<UICharacterInGame>().CharacterInGameSlotCurrentPosition,
                    uICharacterInGame = MyTransform.GetChild(i).gameObject.GetComponentInChildren<UICharacterInGame>(true),
                    uICharacterInGameUpdate = MyTransform.GetChild(i).gameObject.GetComponentInChildren<UICharacterInGameUpdate>(true),
                    uICharacterInGameEmpty = MyTransform.GetChild(i).gameObject.GetComponentInChildren<UICharacterInGameEmpty>(true),
                    uIcharacterChat = MyTransform.GetChild(i).gameObject.GetComponentInChildren<UIcharacterChat>(true),
                    go = MyTransform.GetChild(i).gameObject,
                    player = MyTransform.GetChild(i).gameObject.GetComponentInChildren<UICharacterInGame>().MyPlayer
                });
            }
        }

        for (int i = 0; i < charactersPlayerOrder.Count; i++)
        {
            // Sets the portrait's sibling index within its own prefab, not the order of the
            // prefabs.
            charactersPlayerOrder[i].uICharacterInGame.transform.SetSiblingIndex(charactersPlayerOrder[i].position);
        }

        for (int i = 0; i < charactersPlayerOrder.Count; i++)
        {
            PlayerManager.Instance.SetCharacterNewPositionInGame(charactersPlayerOrder[i].uICharacterInGame.MyPlayer, charactersPlayerOrder[i].position);
        }

        //Reorder them one last time
        charactersPlayerOrder = charactersPlayerOrder.OrderBy(o => o.position).ToList();
        // Empty slots respond by moving back to first sibling.
        CharacterPositionUpdate?.Invoke();
    }
    #endregion

    #region Events 

    public delegate void OnCharacterPositionUpdate();
    public static event OnCharacterPositionUpdate CharacterPositionUpdate;

    #endregion

}
