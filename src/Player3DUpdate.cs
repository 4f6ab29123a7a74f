/*
 * Keeps the 3D character model in sync with the currently selected team member. On enable it reads
 * the selected character from PlayerManager, hands it to the required Player3DCustomization and
 * asks for a visual refresh. It also listens for character-selection and inventory changes, and
 * both events run the same handler, which repeats that read-and-refresh. Awake initializes the
 * customization component first.
 */
using UnityEngine;

[RequireComponent(typeof(Player3DCustomization))]
public class Player3DUpdate : MonoBehaviour
{
    private PlayerManager.Player MyCurrentPlayer { get; set; }
    
    private Player3DCustomization Player3DCustomization { get; set; }

    void Awake()
    {
        // Unity runs Awake before OnEnable, so the customization is initialized before the first
        // refresh in OnEnable uses it.
        if (Player3DCustomization == null)
        {
            Player3DCustomization = GetComponent<Player3DCustomization>();
        }

        Player3DCustomization.Initialize();
    }

    private void OnEnable()
    {
        if (PlayerMovement.Instance != null &&
            PlayerMovement.Instance.IsTeamResting == true)
        {           
            /// IMPORTANT: Aura doesn't work in the editor when activating multiple cams, but it works in standalone!
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Informative, "Aura doesn't work in the editor when activating multiple cams, but it works in standalone!",
                Utils.DebugCode.Informative,"", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }

        // Without the manager there is no selected character to show, so the method stops before
        // subscribing to either event.
        if (PlayerManager.Instance == null)
        {
            return;
        }

        MyCurrentPlayer = PlayerManager.Instance.ReturnCurrentSelectedCharacter();
        Player3DCustomization.MyEditablePlayer = MyCurrentPlayer;

        // Removing the handlers before adding them keeps the same handler from being registered
        // twice when the object is enabled again.
        UICharacterIconCreation.CharacterSelectionChanged -= InventoryManager_InventoryChanged;
        InventoryManager.InventoryChanged -= InventoryManager_InventoryChanged;
        UICharacterIconCreation.CharacterSelectionChanged += InventoryManager_InventoryChanged;
        InventoryManager.InventoryChanged += InventoryManager_InventoryChanged;

        Player3DCustomization.RefreshCharacterVisualSetup(true);
    }

    private void OnDisable()
    {
        UICharacterIconCreation.CharacterSelectionChanged -= InventoryManager_InventoryChanged;
        InventoryManager.InventoryChanged -= InventoryManager_InventoryChanged;
    }

    private void InventoryManager_InventoryChanged()
    {
        // Skips the read-and-refresh when the object is not active in the scene hierarchy.
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        MyCurrentPlayer = PlayerManager.Instance.ReturnCurrentSelectedCharacter();
        Player3DCustomization.MyEditablePlayer = MyCurrentPlayer;

        Player3DCustomization.RefreshCharacterVisualSetup(true);
    }

   
}
