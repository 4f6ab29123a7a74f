/*
 * Keeps the inventory poison icon in step with whichever character is selected. A selection change
 * rereads that character's poison flag, and a poison event updates the icon only when it concerns
 * the selected character. Both handlers are removed before being added so repeated enables do not
 * stack them.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerDisplayPoisonDropInInventory : MonoBehaviour
{
    [SerializeField] private Image poisonImage;

    private void OnEnable()
    {
        PlayerSecondaryEffect.PlayerIsPoisonned -= new PlayerSecondaryEffect.OnPlayerPoisonned(PlayerIsPoisonned);
        UICharacterIconCreation.CharacterSelectionChanged -= new UICharacterIconCreation.OnCharacterSelectionChanged(CharacterSelectionChanged);

        PlayerSecondaryEffect.PlayerIsPoisonned += new PlayerSecondaryEffect.OnPlayerPoisonned(PlayerIsPoisonned);
        UICharacterIconCreation.CharacterSelectionChanged += new UICharacterIconCreation.OnCharacterSelectionChanged(CharacterSelectionChanged);
    }

    private void OnDisable()
    {
        PlayerSecondaryEffect.PlayerIsPoisonned -= new PlayerSecondaryEffect.OnPlayerPoisonned(PlayerIsPoisonned);
        UICharacterIconCreation.CharacterSelectionChanged -= new UICharacterIconCreation.OnCharacterSelectionChanged(CharacterSelectionChanged);
    }

    private void CharacterSelectionChanged()
    {
        // Reread from the character's own attribute because the event for this character may have
        // fired while another one was selected.
        if (PlayerManager.Instance.ReturnCurrentSelectedCharacter().attributes.isPoisonned)
        {
            UpdatePoisonStatus(true);
        }
        else
        {
            UpdatePoisonStatus(false);
        }
    }

    private void PlayerIsPoisonned(bool isPoisonned, PlayerManager.Player player)
    {
        // Events for characters other than the current selection are ignored.
        if (PlayerManager.Instance.ReturnCurrentSelectedCharacter()._Id == player._Id)
        {
            UpdatePoisonStatus(isPoisonned);
        }
    }

    private void UpdatePoisonStatus(bool isPoisonned)
    {
        poisonImage.enabled = isPoisonned;
    }
}
