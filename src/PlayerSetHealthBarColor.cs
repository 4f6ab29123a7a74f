/*
 * Tints a health bar with the poison colour while the selected character is poisoned and restores
 * the original colour otherwise. Poison changes are applied only when they concern the selected
 * character. Selection changes re-read the new selection's poisoned flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerSetHealthBarColor : MonoBehaviour
{
    [SerializeField] private Image healthBar;
    [SerializeField] private Color poisonColor = new Color(0F, 150F, 0F);

    private Color DefaultColor { get; set; }

    private void Awake()
    {
        // Awake runs before OnEnable subscribes, so the cached colour is the bar's original one,
        // not a poison tint.
        DefaultColor = healthBar.color;
    }

    private void OnEnable()
    {
        PlayerSecondaryEffect.PlayerIsPoisonned -= PlayerIsPoisonned;
        UICharacterIconCreation.CharacterSelectionChanged -= CharacterSelectionChanged;
        PlayerSecondaryEffect.PlayerIsPoisonned += PlayerIsPoisonned;
        UICharacterIconCreation.CharacterSelectionChanged += CharacterSelectionChanged;
    }

    private void OnDisable()
    {
        PlayerSecondaryEffect.PlayerIsPoisonned -= PlayerIsPoisonned;
        UICharacterIconCreation.CharacterSelectionChanged -= CharacterSelectionChanged;
    }

    private void PlayerIsPoisonned(bool isPoisonned, PlayerManager.Player player)
    {
        // Poison events for unselected characters are ignored by _Id; their state is picked up
        // when they become selected.
        if (PlayerManager.Instance.ReturnCurrentSelectedCharacter()._Id == player._Id)
        {
            UpdatePoisonStatus(isPoisonned);
        }
    }

    private void CharacterSelectionChanged()
    {
        if (PlayerManager.Instance.ReturnCurrentSelectedCharacter().attributes.isPoisonned)
        {
            UpdatePoisonStatus(true);
            return;
        }

        UpdatePoisonStatus(false);
    }

    private void UpdatePoisonStatus(bool isPoisonned)
    {
        if (isPoisonned)
        {
            healthBar.color = poisonColor;
        }
        else
        {
            healthBar.color = DefaultColor;
        }
    }
}
