/*
 * Builds the side-menu character selector and keeps the selected character in sync. Start
 * instantiates the prefab, finds its portrait and arrow buttons, and wires forward and back
 * clicks. Four character-select key bindings in Update pick a slot directly. PlayersList is
 * refetched from PlayerManager as team members in slot order, and CurrentCharacterPosition indexes
 * into it. UpdateCharacter applies a change through a coroutine that sets the portrait, updates
 * PlayerManager's selection and raises CharacterSelectionChanged. Roster and position events bring
 * the index back in line with the selected character.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UICharacterIconCreation : MonoBehaviour
{
    public delegate void OnCharacterSelectionChanged();
    /// <summary>
    /// Raised only after PlayerManager's current selection has been updated, so handlers can read
    /// the new selection from it.
    /// </summary>
    public static event OnCharacterSelectionChanged CharacterSelectionChanged;
    public GameObject characterPrefab;
    public UICharacterPic UICharacterSideMenuSelection { get; set; }
    private List<PlayerManager.Player> PlayersList { get; set; } = new List<PlayerManager.Player>();
    /// <summary>
    /// Zero-based index into PlayersList for the character shown in the side menu.
    /// </summary>
    private int CurrentCharacterPosition { get; set; }
    private int VillagerCharacterPosition { get; set; }
    private bool InputIsValid { get; set; }
    private int InputResult { get; set; }
    /// <summary>
    /// Set to this component on its first enable. UpdateCharacterCoroutine waits until its object
    /// is active in the hierarchy.
    /// </summary>
    private UICharacterIconCreation UICharacterSideMenuPositionRef { get; set; }
    private Button[] myArrowButtons;

    private void OnEnable()
    {

        if (UICharacterSideMenuPositionRef == null)
        {
            UICharacterSideMenuPositionRef = this;
        }
        UICharacterInGamePosition.CharacterPositionUpdate -= CharacterPositionUpdate;
        PlayerManager.CharacterGroupChange -= CharacterGroupHasChanged;

        UICharacterInGamePosition.CharacterPositionUpdate += CharacterPositionUpdate;
        PlayerManager.CharacterGroupChange += CharacterGroupHasChanged;
        // OnEnable runs before Start, so on the first enable the portrait does not exist yet. The
        // coroutine waits for it.
        StartCoroutine(ResetPlayerPicture());

    }

    /// <summary>
    /// Polls once per frame through each precondition in turn: the manager exists, characters are
    /// created, the selected character has a sprite, and Start has created the portrait.
    /// </summary>
    System.Collections.IEnumerator ResetPlayerPicture()
    {
        while (PlayerManager.Instance == null)
        {
            yield return null;
        }
        while (!PlayerManager.AreCharactersCreated)
        {
            yield return null;
        }
        PlayerManager.Player player = PlayerManager.Instance.ReturnCurrentSelectedCharacter();
        while (player.attributes.SpriteImage == null)
        {

            yield return null;
        }
        while (UICharacterSideMenuSelection == null)
        {

            yield return null;
        }

        UICharacterSideMenuSelection.SetCharacterPic(player);
    }

    private void OnDisable()
    {
        UICharacterInGamePosition.CharacterPositionUpdate -= CharacterPositionUpdate;
        PlayerManager.CharacterGroupChange -= CharacterGroupHasChanged;
    }


    private void Start()
    {
        // The roster must be fetched before the portrait is set. Slot 0 is shown only when the
        // team has members.
        ClearPlayersList();
        var newCharacter = Instantiate(characterPrefab, transform);
        UICharacterSideMenuSelection = newCharacter.GetComponentInChildren<UICharacterPic>(true);
        if (PlayersList.Count > 0)
        {
            UICharacterSideMenuSelection.SetCharacterPic(PlayersList[0]);
        }

        myArrowButtons = newCharacter.GetComponentsInChildren<Button>(true);
        // Each button's direction comes from a UIButtonDirection on the button or its children.
        // Forward steps to the next character, and any other direction steps back.
        foreach (var button in myArrowButtons)
        {
            if (button.gameObject.GetComponentInChildren<UIButtonDirection>(true).currentButtonDirection == UIButtonDirection.ButtonDirection.Forward)
            {
                button.onClick.AddListener(() =>
                {
                    Clicked(true);
                });
            }
            else
            {
                button.onClick.AddListener(() =>
                {
                    Clicked(false);
                });
            }

        }

        SetButtonArrowInteractableMode();
    }

    /// <summary>
    /// Arrows are interactable only with two or more team members, since cycling through zero or
    /// one would change nothing.
    /// </summary>
    private void SetButtonArrowInteractableMode() 
    {
        foreach (var button in myArrowButtons)
        {
            button.interactable = PlayersList.Count > 1;
        }
    }

    private void Update()
    {
        InputIsValid = false;
        if (Input.GetKeyDown(InputsList.kbInputCharacterSelect1))
        {
            InputResult = 1;
            InputIsValid = true;
        }
        else if (Input.GetKeyDown(InputsList.kbInputCharacterSelect2))
        {
            InputResult = 2;
            InputIsValid = true;
        }
        else if (Input.GetKeyDown(InputsList.kbInputCharacterSelect3))
        {
            InputResult = 3;
            InputIsValid = true;
        }
        else if (Input.GetKeyDown(InputsList.kbInputCharacterSelect4))
        {
            InputResult = 4;
            InputIsValid = true;
        }

        if (InputIsValid)
        {
            // The four keys map to 1 through 4, and pos is zero-based. For example, the third key
            // gives pos 2. With two team members, 2 is at least Count, so only the forbidden sound
            // plays.
            int pos = InputResult - 1;
            if (pos >= PlayersList.Count)
            {
                if (UIAudioManager.Instance)
                {
                    UIAudioManager.Instance.PlayForbiddenItem();
                }
                return;
            }

            // The inventory call runs when the main panel is closed, or when it is open and the
            // key names the slot already selected. A different slot with the panel open skips the
            // call and only switches character below.
            if (!UIMainWindow.instance.IsMainUIPanelEnabled || CurrentCharacterPosition == pos && UIMainWindow.instance.IsMainUIPanelEnabled)
            {
                UIMainWindow.instance.OpenInventoryPanelFromCharacterIcon();
            }
            if (UIAudioManager.Instance)
            {
                UIAudioManager.Instance.PlayButtonPressed();
            }
            // Re-reads the panel state after the call above, so the switch happens only if the
            // main panel is enabled at this point.
            if (UIMainWindow.instance.IsMainUIPanelEnabled)
            {
                SetCharacterFromShortcut(pos);
            }
        }
    }

    /// <summary>
    /// Does nothing for the slot already selected. It does not refresh the roster and relies on the
    /// bounds check Update just made against PlayersList.
    /// </summary>
    void SetCharacterFromShortcut(int charSelected)
    {
        
        if (CurrentCharacterPosition == charSelected)
        {
            return;
        }
        CurrentCharacterPosition = charSelected;
        UpdateCharacter();

    }

    /// <summary>
    /// The index wraps around. With 3 members, forward from 2 gives 3, which becomes 0. Back from 0
    /// gives -1, which becomes 2. With an empty roster it lands on 0, and the update coroutine
    /// waits for members.
    /// </summary>
    private void Clicked(bool isForward)
    {
        ClearPlayersList();
        if (isForward)
        {
            CurrentCharacterPosition += 1;
        }
        else
        {
            CurrentCharacterPosition -= 1;
        }

        if (CurrentCharacterPosition >= PlayersList.Count)
        {
            CurrentCharacterPosition = 0;
        }
        else if (CurrentCharacterPosition < 0)
        {
            CurrentCharacterPosition = PlayersList.Count - 1;
        }
        UpdateCharacter();
    }

    public void ResetCurrentCharacter()
    {
        UpdateCharacter();
    }

    /// <summary>
    /// Looks up the given player by _Id among team members. If that player is already at the
    /// current index and no change is flagged, nothing happens. Otherwise the index moves there and
    /// the selection is reapplied. A player not found in the team leaves everything untouched.
    /// </summary>
    public void ForceOpenCharacterInventory(PlayerManager.Player currentPlayer)
    {
        ClearPlayersList();
        bool hasCharChanged = false;
        if (UICharactersInWorld.Instance != null)
        {
            hasCharChanged = UICharactersInWorld.Instance.HasCharacterChanged;
        }
        for (int i = 0; i < PlayersList.Count; i++)
        {
            if (PlayersList[i].attributes.isInTeam && currentPlayer._Id == PlayersList[i]._Id)
            {
                if (CurrentCharacterPosition == i) //CurrentCharacterPosition is already open
                {
                    if (CurrentCharacterPosition == i && !hasCharChanged)
                    {
                        break;
                    }
                }
                CurrentCharacterPosition = i;
                UpdateCharacter();
                return;
            }
        }
    }

    /// <summary>
    /// Searches the full charactersInfo list, not just the team, and sets the portrait and
    /// selection directly without touching PlayersList or CurrentCharacterPosition. If no _Id
    /// matches, the previous VillagerCharacterPosition is used.
    /// </summary>
    public void ForceOpenCharacterInventoryOverride(PlayerManager.Player currentPlayer)
    {
        for (int i = 0; i < PlayerManager.Instance.charactersInfo.Count; i++)
        {
            if (currentPlayer._Id == PlayerManager.Instance.charactersInfo[i]._Id)
            {

                VillagerCharacterPosition = i;
                break;
            }
        }

        // Flags a change so that a later ForceOpenCharacterInventory for the index already
        // selected still reapplies the selection.
        UICharactersInWorld.Instance.HasCharacterChanged = true;
        UICharacterSideMenuSelection.SetCharacterPic(PlayerManager.Instance.charactersInfo[VillagerCharacterPosition]);
        PlayerManager.Instance.SetCurrentSelectedCharacter(PlayerManager.Instance.charactersInfo[VillagerCharacterPosition]);
        CharacterSelectionChanged?.Invoke();
    }


    /// <summary>
    /// Coroutines cannot start on an inactive object, so an update requested while inactive is
    /// dropped. The index is captured when the coroutine starts.
    /// </summary>
    private void UpdateCharacter()
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(UpdateCharacterCoroutine(CurrentCharacterPosition));
        }
    }

    /// <summary>
    /// Waits until the reference object is active and the roster is non-empty, then until the end
    /// of the frame, before applying the index captured at start.
    /// </summary>
    private System.Collections.IEnumerator UpdateCharacterCoroutine(int pos)
    {
        while (!UICharacterSideMenuPositionRef.gameObject.activeInHierarchy)
        {
            yield return null;
        }
        while (PlayersList.Count < 1)
        {
            yield return null;
        }

        yield return new WaitForEndOfFrame();
        UICharacterSideMenuSelection.SetCharacterPic(PlayersList[pos]);
        UpdateSelectedCharacter(pos);
    }

    private void UpdateSelectedCharacter(int pos)
    {
        PlayerManager.Instance.SetCurrentSelectedCharacter(PlayersList[pos]);
        CharacterSelectionChanged?.Invoke();
    }


    /// <summary>
    /// Refetches the roster on every change. Only a removal adjusts the index and reapplies the
    /// selection, while an addition just refreshes the arrows.
    /// </summary>
    private void CharacterGroupHasChanged(bool isRemoved, PlayerManager.Player currentPlayer)
    {
        ClearPlayersList();
        if (isRemoved)
        {

            // Removing the selected character resets the selection to the first slot; otherwise
            // the index follows the selected character to its place in the shrunk list.
            if (PlayerManager.Instance.ReturnCurrentSelectedCharacter()._Id == currentPlayer._Id)
            {
                CurrentCharacterPosition = 0;
            }
            else
            {
                CharacterPositionUpdate();
            }
            UpdateCharacter();
        }
        SetButtonArrowInteractableMode();
    }

    /// <summary>
    /// Moves the index to wherever the selected character now sits, matched by _Id. If the
    /// character is not in the team roster, the index stays unchanged.
    /// </summary>
    private void CharacterPositionUpdate()
    {
        PlayerManager.Player player = PlayerManager.Instance.ReturnCurrentSelectedCharacter();
        ClearPlayersList();
        for (int i = 0; i < PlayersList.Count; i++)
        {
            if (PlayersList[i]._Id == player._Id)
            {
                CurrentCharacterPosition = i;
            }
        }
        SetButtonArrowInteractableMode();

    }

    /// <summary>
    /// Replaces the list with PlayerManager's team roster in slot order. Methods here call this
    /// before using or bounding CurrentCharacterPosition, so the index is checked against the
    /// current team.
    /// </summary>
    private void ClearPlayersList()
    {
        PlayersList.Clear();
        PlayersList = PlayerManager.Instance.ReturnListOfCharactersInTeamBySlotOrder();
    }


}
