/*
 * Tints one character's health bar and shows a poison icon while that character is poisoned, and
 * restores both when the poison ends. It reacts only to poison events whose player id matches the
 * card's player.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerDisplayPoisonDrop : MonoBehaviour
{
    [SerializeField] private Image poisonImage;
    [SerializeField] private UICharacterInGame UICharacterInGame;
    [SerializeField] private Image healthBar;
    [SerializeField] private Color poisonColor = new Color(0, 150, 0);
    private Color defaultColor { get; set; }

    private void OnEnable()
    {
        // Captured on every enable, before subscribing, so clearing the poison restores the bar's
        // color from that moment.
        defaultColor = healthBar.color;
        PlayerSecondaryEffect.PlayerIsPoisonned -= new PlayerSecondaryEffect.OnPlayerPoisonned(PlayerIsPoisonned);
        PlayerSecondaryEffect.PlayerIsPoisonned += new PlayerSecondaryEffect.OnPlayerPoisonned(PlayerIsPoisonned);
    }

    private void OnDisable()
    {
        PlayerSecondaryEffect.PlayerIsPoisonned -= new PlayerSecondaryEffect.OnPlayerPoisonned(PlayerIsPoisonned);
    }

    private void PlayerIsPoisonned(bool isPoisonned, PlayerManager.Player player)
    {
        if (UICharacterInGame.MyPlayer._Id != player._Id)
        {
            return;
        }

        if (isPoisonned)
        {
            healthBar.color = poisonColor;
            poisonImage.enabled = true;
        }
        else
        {
            healthBar.color = defaultColor;
            poisonImage.enabled = false;
        }
    }
}
