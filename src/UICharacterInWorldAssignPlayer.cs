using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Assign a player to this in world UI element attached to it. Click on this component allows the player to switch with the player in char inventory.
/// </summary>
public class UICharacterInWorldAssignPlayer : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private TextMeshProUGUI                characterName;
    [SerializeField] private TextMeshProUGUI                characterProfession;
    [SerializeField] private TextMeshProUGUI                characterLocation;
    [SerializeField] private TextMeshProUGUI                CharacterCampLocation; 
    [SerializeField] private TextMeshProUGUI                characterLevel;

    [SerializeField] private Image                          characterImage;

    [Tooltip("Disable the outline if the character is changed")]
    [SerializeField] private UIEnableOutlineOnButton        uIEnableOutlineOnButton;

    private PlayerManager.Player                            MyPlayer { get; set; }
    private UICharacterIconCreation                         UICharacterIconCreation { get; set; }

    private void OnEnable()
    {
        // The selection event is static, so removing first stops the handler from being added
        // twice.
        global::UICharacterIconCreation.CharacterSelectionChanged -= new UICharacterIconCreation.OnCharacterSelectionChanged(CharacterSelectionChanged);
        global::UICharacterIconCreation.CharacterSelectionChanged += new UICharacterIconCreation.OnCharacterSelectionChanged(CharacterSelectionChanged);
    }
    private void OnDisable()
    {
        global::UICharacterIconCreation.CharacterSelectionChanged -= new UICharacterIconCreation.OnCharacterSelectionChanged(CharacterSelectionChanged);
    }

    /// <summary>
    /// A new in world character is selected, disable the current outline if different than this character
    /// </summary>
    private void CharacterSelectionChanged()
    {
        // The outline stays on only for the entry whose player is the selected character; every
        // other entry turns its outline off.
        if (PlayerManager.Instance.ReturnCurrentSelectedCharacter() != MyPlayer)
        {
            uIEnableOutlineOnButton.DisableOutline();
        }  
    }

    /// <summary>
    /// Set the character details from the given player. Pass to this method the reference from the UI Manager to the icon creation
    /// </summary>
    /// <param name="myPlayer"></param>
    public void SetCharacterToUI(PlayerManager.Player myPlayer, UICharacterIconCreation uICharacterIconCreation)
    {
        // Stored so a click can open the inventory for this character; OnPointerClick fails if
        // this method was never called.
        this.UICharacterIconCreation = uICharacterIconCreation;

        MyPlayer                                    = myPlayer;

        characterName.text                          = myPlayer.attributes.name;

        characterImage.sprite                       = myPlayer.attributes.SpriteImage;

        // Translation keys are built as "Areas/" plus the enum name, so renaming an enum value
        // breaks the lookup unless the term is renamed too.
        characterLocation.text                      = I2.Loc.LocalizationManager.GetTranslation("Areas/" + myPlayer.attributes.locationOutsideTeam.ToString());

        characterProfession.text                    = "- " + I2.Loc.LocalizationManager.GetTranslation("Skills/" + myPlayer.attributes.playerClass.ToString());



        // An area with no translation comes back empty; a fixed fallback text is shown so the
        // label is never blank.
        if (string.IsNullOrEmpty(characterLocation.text))
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "characterLocation.text is null. The level doesn't have any localisation! Is it a Gym?", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            characterLocation.text      = "No Location Found";
        }
        

        // The camp location has no fallback, so a missing term leaves this label empty.
        CharacterCampLocation.text = I2.Loc.LocalizationManager.GetTranslation("Areas/" + myPlayer.attributes.campTypelocation.ToString());

        characterLevel.text                         = myPlayer.attributes.currentLevel.ToString();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        UICharacterIconCreation.ForceOpenCharacterInventoryOverride(MyPlayer);
    }
}
