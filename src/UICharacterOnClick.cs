using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Allow the UI to handle character attack usage in UI (attack button and hotkeys). Support double click attack and single left right.
/// </summary>
public class UICharacterOnClick : MonoBehaviour, IPointerClickHandler
{
    public UICharacterInGame                    UICharacterInGame;

    [SerializeField] private TextMeshProUGUI    leftHandShortcut;
    [SerializeField] private TextMeshProUGUI    rightHandShortcut;
    

    [Tooltip("Is the attack performed with the right hand")]
    public bool                                 isRightHandSlot = true;

    //Private data members reference
    private UICharacterInGameUpdate             UICharacterInGameUpdate { get; set; }
    private KeyCode                             LeftKey { get; set; }
    private KeyCode                             RightKey { get; set; }

    private void OnEnable()
    {
        // Removing before adding keeps one handler when OnEnable repeats.
        global::UICharacterInGame.CharacterChangedPosition -= new UICharacterInGame.OnCharacterChangedPosition(UpdateShortcuts);
        global::UICharacterInGame.CharacterChangedPosition += new UICharacterInGame.OnCharacterChangedPosition(UpdateShortcuts);
    }
    private void OnDisable()
    {
        global::UICharacterInGame.CharacterChangedPosition -= new UICharacterInGame.OnCharacterChangedPosition(UpdateShortcuts);
    }

    void Start()
    {
        UICharacterInGameUpdate = GetComponentInParent<UICharacterInGameUpdate>();
        UICharacterInGame = GetComponentInParent<UICharacterInGame>();

        UpdateShortcuts();
    }

    private void UpdateShortcuts()
    {
        KeyCode leftKey, rightKey;
        // Hotkeys depend on the slot the character is in, so they are fetched again whenever
        // characters change position.
        InputsList.ReturnCurrentPlayerKeyCodeHands(UICharacterInGame.CharacterInGameSlotCurrentPosition, out leftKey, out rightKey);

        if(isRightHandSlot)
        {
            RightKey = rightKey;
            // The label cuts "Alpha" from the key name, so Alpha1 shows as "1".
            rightHandShortcut.text = rightKey.ToString().Replace("KeyCode.", "").Replace("Alpha", "");
        }
        else if (!isRightHandSlot)
        {
            LeftKey = leftKey;
            leftHandShortcut.text = leftKey.ToString().Replace("KeyCode.", "").Replace("Alpha", "");
        }
    }

    /// <summary>
    /// Check for attaching right/left hand hotkeys
    /// </summary>
    private void Update()
    {
        if (PauseGame.GameIsPaused) { return; }

        // This slot sets only one of LeftKey or RightKey; the other keeps its default of
        // KeyCode.None.
        if (Input.GetKeyDown(LeftKey) || Input.GetKeyDown(RightKey))
        {
            if (this.UICharacterInGame != null && UICharacterInGame.MyPlayer != null)
            {

                if(!UICharacterInGame.MyPlayer.IsPlayerDead)
                {
                    //Order of CLICK execution
                    Attack(false);
                }
            }
        }
    }

    /// <summary>
    /// Note: "Shift" on keyboard is for double click
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            // A left mouse click counts as a left-click attack, a right mouse click as a
            // right-click attack; hotkeys always use the right-click path.
            Attack(true);
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            Attack(false);
        }
    }

    /// <summary>
    /// Set variables and pass everything to the Update UI. Do NOT touch <c>isShiftPressed</c> as it is false here
    /// </summary>
    public void Attack(bool isLeftClick)
    {
        bool isShiftPressed = false;
        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            isShiftPressed = true;
        }

        // With Shift held, a click that Utils.DoubleClick reports is ignored, so one double click
        // does not fire twice.
        if (isShiftPressed && Utils.DoubleClick())
        {
            return;
        }

        // The hand is fixed by the slot this script sits on, not by the mouse button.
        UICharacterInGameUpdate.HandButtonPressed(isLeftClick, isRightHandSlot ? InventoryManager.InventorySection.RightHand : InventoryManager.InventorySection.LeftHand, isShiftPressed);
    }
}
