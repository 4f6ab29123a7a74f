using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

/// <summary>
/// Portrait of one team member. The drag, drop and click handlers here share the static dragged and
/// hovered objects with UICharacterInGameEmpty, so a drop can land on another portrait or on an
/// empty slot.
/// </summary>
public class UICharacterInGame : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler
{
    #region Variables

    /// <summary>
    /// Set only between OnBeginDrag and OnEndDrag. UICharacterInGameEmptyLoot reads it to stop
    /// slots from fading during a drag.
    /// </summary>
    public static GameObject CurrentDraggedCharacter { get; set; }
    /// <summary>
    /// Whatever slot the pointer is over right now, either a portrait or an empty slot. Pointer
    /// exit clears it, so a drop outside every slot finds it null.
    /// </summary>
    public static GameObject CurrentSelectedCharacter { get; set; }

    //This value is ordered, so we know in the UICharacterInGamePosition in what global order the characters are in the hierarchy
    [SerializeField] private int currentPositionInTeam;
    public int CharacterInGameSlotCurrentPosition
    {
        get
        {
            return currentPositionInTeam;
        }
        set
        {
            currentPositionInTeam = value;
            // The sibling empty slot mirrors this value, so after a swap both objects under the
            // same parent report the same team position.
            UICharacterInGameEmpty.characterInGameSlotCurrentPosition = value;
        }
    }

    //By default the value is set to -1, so we can check when the character is assigned for the quests
    [Tooltip("By default the value is set to -1, so we can check when the character is assigned for the quests")]
    public int indexPosInCharactersList = -1;

    //this value represents the local position of the slot
    private Vector2 rectPosition;
    public Vector2 RectPosition
    {
        get
        {
            return rectPosition;
        }
        set
        {
            rectPosition = value;
            // Mirrored to the empty slot as well, so either object can hand the other the local
            // position to move to.
            UICharacterInGameEmpty.RectPosition = value;
        }
    }

    private CanvasGroup CanvasGroup { get; set; }
    private Transform ParentTr { get; set; }
    private UIMainWindow UIMainWindow { get; set; }
    private UICharacterIconCreation UICharacterSideMenuPosition { get; set; }
    public Image characterImage;
    [SerializeField] private Button characterButton;
    private UICharacterInGameEmpty UICharacterInGameEmpty { get; set; }
    private List<UICharacterInGameRemoveItem> UICharacterInGameRemoveItems { get; set; } = new List<UICharacterInGameRemoveItem>();

    /// <summary>
    /// Null when indexPosInCharactersList is still -1, or past the list (a portrait left from before a
    /// save with fewer characters was loaded, until the level's load replaces it). The drop branch in OpenOrAddToInventory
    /// then refuses the item.
    /// </summary>
    public PlayerManager.Player MyPlayer
    {
        get
        {
            if (indexPosInCharactersList < 0 || indexPosInCharactersList >= PlayerManager.Instance.charactersInfo.Count)
            {
                //This can happen when the character is the quest character, for scengenerators
                return null;
            }

            return PlayerManager.Instance.charactersInfo[indexPosInCharactersList];
        }
    }

    #endregion

    #region Events

    public delegate void OnCharacterChangedPosition();
    public static event OnCharacterChangedPosition CharacterChangedPosition;

    #endregion

    #region Default Unity Methods

    void OnEnable()
    {
        // A lambda is added here, so OnDisable has to remove every listener because this one
        // cannot be removed by reference.
        characterButton.onClick.AddListener(() => OpenOrAddToInventory());

        // The empty slot is a sibling under the same parent, and it may be inactive, which is why
        // the search includes inactive objects.
        UICharacterInGameEmpty = transform.parent.GetComponentInChildren<UICharacterInGameEmpty>(true);
    }

    void OnDisable()
    {
        characterButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Waits until serialization is complete before looking anything up, because MyPlayer and the
    /// team state depend on it.
    /// </summary>
    IEnumerator Start()
    {
        while (!SerializationManager.IsSerializationComplete)
        {
            yield return null;
        }

        UIMainWindow = FindObjectOfType<UIMainWindow>();
        CanvasGroup = GetComponent<CanvasGroup>();
        Canvas canvas = UICanvasManager.instance.Canvas;
        UICharacterSideMenuPosition = canvas.gameObject.GetComponentInChildren<UICharacterIconCreation>(true);

        // Cached so that OnBeginDrag can raise the whole slot, parent included, above the other
        // slots.
        ParentTr = transform.parent;

        UpdatePosition();
        UpdateUICharacterInGameRemoveItems();
    }

    private void UpdateUICharacterInGameRemoveItems()
    {
        UICharacterInGameRemoveItems = new List<UICharacterInGameRemoveItem>(GetComponentsInChildren<UICharacterInGameRemoveItem>());
    }

    /// <summary>
    /// A click does one of two things. With an item being dragged it tries to give that item to
    /// this member; otherwise it opens this member's inventory.
    /// </summary>
    private void OpenOrAddToInventory()
    {
        if (ConsoleCommandUI.IsConsoleCommandOpened)
        {
            return;
        }

        if (Cutscenes.Instance != null && Cutscenes.Instance.IsCutscenePlaying)
        {
            return;
        }
        if (PauseGame.GameIsPaused)
        {
            return;
        }
        if (PlayerMovement.Instance != null)
        {
            if (PlayerMovement.Instance.IsTeamDead)
            {
                return;
            }
            if (PlayerMovement.Instance.IsLoadingScreen)
            {
                return;
            }
        }

        // check if the player is adding an item
        if (DragHandler.ItemBeingDragged != null)
        {
            // no character behind the portrait yet, or the character is dead
            if (MyPlayer == null || MyPlayer.IsPlayerDead)
            {
                UIAudioManager.Instance.PlayForbiddenItem();
                return;
            }

            InventoryManager.Item item = DragHandler.ItemBeingDragged.GetComponent<DragHandler>().Item;
            //Here we check if the item is stackable and if it partially added, then just update the information on screen, without removing it
            InventoryManager.ItemResult itemSucces = null;
            

            // The member is refused only when the inventory is full and no existing stack has room
            // left. itemSucces is filled only by the stack check.
            if (!InventoryManager.Instance.ReturnIfInventoryHasStackableSpaceForItem(MyPlayer, item.resourcesItem, out _, out itemSucces)
                && InventoryManager.Instance.ReturnIfInventoryFull(MyPlayer, out _))
            {
                if (UIMessageManager.Instance)
                {
                    UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.NoMoreInventorySpaceInCharacter);
                }
                return;
            }

            // if the item is stackable, just update the values accordingly
            if (item.resourcesItem.stackable)
            {
                // A stackable item is merged into an existing stack. A non-stackable item gets a
                // fresh item built from its serialized resource, placed in the first slot free.
                InventoryManager.Instance.UpdateInventory(item.resourcesItem, item.resourcesItem.currentStackable, InventoryManager.InventorySection.None, MyPlayer);
            }
            else
            {
                InventoryManager.Instance.AddItemToInventoryAtSpecificSlot(null, InventoryManager.Instance.ReturnNewItemWithSerializedResource(item.resourcesItem), item.resourcesItem.currentStackable, InventoryManager.InventorySection.None, MyPlayer);
            }

            // When itemSucces is non-null the stack was only partly added. The dragged item stays
            // in hand with its count updated; otherwise it is consumed.
            if (itemSucces != null)
            {
                UIUtils.UpdateDragHandlerItem(item.resourcesItem, itemSucces.StackableValue);
                UICanvasManager.instance.SetItemUIInfoOnScreen(item.resourcesItem, true);
            }
            else
            {
                Utils.MoveBeforeDestroy(DragHandler.ItemBeingDragged);
                DragHandler.ItemBeingDragged = null;
            }

            RefreshPlayerHands();

            return;
        }

        UIAudioManager.Instance.PlayButtonPressed();

        // The inventory panel is opened only if it is hidden or the main UI is off. After that the
        // character's inventory is always forced to this member.
        if (!UIMainWindow.instance.ReturnIfPanelTypeIsActivated(UIPanelButtonSwitch.PanelType.Inventory) || !UIMainWindow.instance.IsMainUIPanelEnabled)
        {
            UIMainWindow.OpenInventoryPanelFromCharacterIcon();
        }
        UICharacterSideMenuPosition.ForceOpenCharacterInventory(MyPlayer);
    }

    public void RefreshPlayerHands()
    {
        // The child list is rebuilt first, because the hand items may have been created or
        // destroyed since the last lookup.
        UpdateUICharacterInGameRemoveItems();
        //Here, we just check if there's no item in the player's hands and if so, we remove the item and close the item section if it's open
        foreach (UICharacterInGameRemoveItem item in UICharacterInGameRemoveItems)
        {
            if (item == null)
            {
                continue;
            }

            item.RefreshPlayerHands();
        }
    }

    #endregion

    #region Set Values

    /// <summary>
    /// Turns off raycasts on every child graphic except this object's own Image, so pointer hits
    /// resolve to the portrait root.
    /// </summary>
    private void UpdateRaycastTargets()
    {
        Image[] image = GetComponentsInChildren<Image>();
        TextMeshProUGUI[] t = GetComponentsInChildren<TextMeshProUGUI>();

        foreach (Image i in image)
        {
            if (i.transform != transform)
            {
                i.raycastTarget = false;
            }
        }
        foreach (TextMeshProUGUI text in t)
        {
            text.raycastTarget = false;
        }
    }

    //Called when the player disables/enables a character
    private void UpdatePosition()
    {
        // The slot's position is the parent's local position, since a drag moves the parent rather
        // than this object.
        RectPosition = transform.parent.localPosition;
    }
    //Called when the player changes the position of a character
    public void UpdatePosition(int newPos)
    {
        RectPosition = transform.parent.localPosition;
        CharacterInGameSlotCurrentPosition = newPos;
    }

    #endregion

    #region Mouse Drag

    public void OnBeginDrag(PointerEventData data)
    {
        // pointerDrag is checked here because a right-button drag still gets this call.
        if (data.pointerDrag)
        {
            if (data.button == PointerEventData.InputButton.Right)
            {
                return;
            }

            // Raycasts stay blocked-off until OnEndDrag. That lets the slot underneath receive
            // OnPointerEnter and become the drop target.
            CanvasGroup.blocksRaycasts = false;
            CurrentDraggedCharacter = ReturnSelectedGO(data.pointerDrag);
            // Drawing this slot last keeps the dragged portrait above its siblings.
            ParentTr.SetAsLastSibling();
        }
    }

    public void OnPointerEnter(PointerEventData data)
    {
        CurrentSelectedCharacter = ReturnSelectedGO(data.pointerEnter);
    }

    private GameObject ReturnSelectedGO(GameObject go)
    {
        // The pointer may land on a child graphic, so the search walks up to the tagged slot root.
        if (TagsList.CompareSelectedTags(go.tag, TagsList.ReturnSelectedTag(TagsList.TagsLists.CharacterUIInGame)))
        {
            return go;
        }
        else
        {
            return Utils.FindParentWithTag(go, TagsList.ReturnSelectedTag(TagsList.TagsLists.CharacterUIInGame));
        }
    }

    public void OnEndDrag(PointerEventData data)
    {
        if (data.button == PointerEventData.InputButton.Right)
        {
            return;
        }

        // The target's tag decides between swapping two portraits and swapping a portrait with an
        // empty slot. Both branches swap the parents' local positions and then the stored
        // positions.
        if (CurrentSelectedCharacter)
        {
            int currentDraggedCharacterPosition;
            int currentSelectedCharacterPosition;

            //We can set not only UICharacterInGame as tags but also UICharacterInGameEmpty, so we know that we have to switch,
            //the empty slot and the GameObject we're dragging, or we need to switch the positions of 2 actual characters

            if (TagsList.CompareSelectedTags(CurrentSelectedCharacter.tag, TagsList.ReturnSelectedTag(TagsList.TagsLists.CharacterUIInGame)))
            {
                UICharacterInGame characterOne = CurrentSelectedCharacter.GetComponent<UICharacterInGame>();
                UICharacterInGame characterTwo = CurrentDraggedCharacter.GetComponent<UICharacterInGame>();
                currentSelectedCharacterPosition = characterOne.CharacterInGameSlotCurrentPosition;
                currentDraggedCharacterPosition = characterTwo.CharacterInGameSlotCurrentPosition;

                //We update the position
                CurrentDraggedCharacter.transform.parent.localPosition = characterOne.RectPosition;
                // Each object takes the other's RectPosition as read before the UpdatePosition
                // calls. Those calls then re-read the new local positions, so this order has to
                // stay.
                CurrentSelectedCharacter.transform.parent.localPosition = characterTwo.RectPosition;

                characterOne.UpdatePosition(currentDraggedCharacterPosition);
                characterTwo.UpdatePosition(currentSelectedCharacterPosition);
            }
            else
            {
                UICharacterInGameEmpty characterOne = CurrentSelectedCharacter.GetComponent<UICharacterInGameEmpty>();
                UICharacterInGame characterTwo = CurrentDraggedCharacter.GetComponent<UICharacterInGame>();
                currentSelectedCharacterPosition = characterOne.characterInGameSlotCurrentPosition;
                currentDraggedCharacterPosition = characterTwo.CharacterInGameSlotCurrentPosition;

                //We update the position
                CurrentDraggedCharacter.transform.parent.localPosition = characterOne.RectPosition;
                CurrentSelectedCharacter.transform.parent.localPosition = characterTwo.RectPosition;

                characterOne.UpdatePosition(currentDraggedCharacterPosition);
                characterTwo.UpdatePosition(currentSelectedCharacterPosition);
            }

            //Set the index position
            CharacterChangedPosition?.Invoke();
        }
        else
        {
            // Nothing was under the pointer, so the slot snaps back to where it was.
            transform.parent.localPosition = RectPosition;
        }

        // Runs on every left-button end, so the next drag starts with raycasts restored.
        CanvasGroup.blocksRaycasts = true;
        CurrentDraggedCharacter = null;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        CurrentSelectedCharacter = null;
    }

    #endregion
}
