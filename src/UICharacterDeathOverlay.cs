/*
 * Shows or hides a death overlay image for the currently selected character. A selection change, a
 * death-state change and a main-window panel change all call SetDeathBackground, which ignores the
 * event arguments and re-reads the current state. The overlay is hidden while the quest log or
 * journal panel is open. Otherwise it follows the selected player's dead flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICharacterDeathOverlay : MonoBehaviour
{
    [SerializeField]
    private Image deathPlayerUIOverlay;

    private void OnEnable()
    {
        UICharacterIconCreation.CharacterSelectionChanged -= CharacterSelectionChanged;
        PlayerFormulas.PlayerIsDead -= PlayerIsDead;
        UIMainWindow.PanelHasChanged -= PanelHasChanged;
        PlayerFormulas.PlayerIsDead += PlayerIsDead;
        UIMainWindow.PanelHasChanged += PanelHasChanged;
        UICharacterIconCreation.CharacterSelectionChanged += CharacterSelectionChanged;
        // Sets the initial state on enable, because no event may arrive until something changes.
        SetDeathBackground();

    }

    private void OnDisable()
    {
        PlayerFormulas.PlayerIsDead -= PlayerIsDead;
        UIMainWindow.PanelHasChanged -= PanelHasChanged;
        UICharacterIconCreation.CharacterSelectionChanged -= CharacterSelectionChanged;
    }

    private void CharacterSelectionChanged()
    {
        SetDeathBackground();
    }

    private void PanelHasChanged(UIPanelButtonSwitch.PanelType panelType)
    {
        SetDeathBackground();
    }

    private void PlayerIsDead(PlayerManager.Player player, bool isDead)
    {
        SetDeathBackground();
    }

    /// <summary>
    /// Returns early if either singleton is missing, and the image then keeps whatever enabled
    /// state it already had.
    /// </summary>
    private void SetDeathBackground()
    {
        bool isOutsideQuestOrJournal = true;
        if (UIMainWindow.instance == null || PlayerManager.Instance == null)
        {

            return;
        }
        else if (UIMainWindow.instance.PanelType == UIPanelButtonSwitch.PanelType.QuestLog || UIMainWindow.instance.PanelType == UIPanelButtonSwitch.PanelType.Journal)
        {
            isOutsideQuestOrJournal = false;
        }

        // While this object is inactive in the hierarchy, the overlay is left as it is.
        if (gameObject.activeInHierarchy)
        {
            if (!isOutsideQuestOrJournal)
            {
                deathPlayerUIOverlay.enabled = false;
                return;
            }

            PlayerManager.Player player = PlayerManager.Instance.ReturnCurrentSelectedCharacter();

            if (DebugPrintManager.Instance.enableDeathDebug)
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.CustomEditorTool, "dead player: " + player.IsPlayerDead + " player.attributes.name: " + player.attributes.name);
            }
            // A null selected player also leaves the overlay unchanged.
            if (player != null)
            {
                deathPlayerUIOverlay.enabled = player.IsPlayerDead;
            }
        }
    }
}
