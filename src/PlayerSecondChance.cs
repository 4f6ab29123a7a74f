/*
 * Reacts to a player's second chance by showing a fade overlay, playing a flash sound and a hint,
 * but only for the player shown by the linked character panel.
 */
using UnityEngine;

public class PlayerSecondChance : MonoBehaviour
{
    [SerializeField] private UICharacterInGame uICharacterInGame;
    [SerializeField] private UIFade uIFade;

    private void OnEnable()
    {
        // Removing before adding keeps a single registration even if OnEnable runs twice without
        // OnDisable.
        PlayerFormulas.PlayerSecondChance -= SecondChance;
        PlayerFormulas.PlayerSecondChance += SecondChance;
    }

    private void OnDisable()
    {
        PlayerFormulas.PlayerSecondChance -= SecondChance;
    }

    private void SecondChance(PlayerManager.Player player)
    {
        // Compares player references, not ids, so only the exact player object on this panel
        // triggers the effects.
        if(uICharacterInGame.MyPlayer != player)
        {
            return;
        }

        uIFade.gameObject.SetActive(true);

        if(ResurrectionManager.Instance)
        {
            ResurrectionManager.Instance.PlayFlashAudioClip(false);
        }

        if(HintManager.Instance)
        {
            HintManager.Instance.PlayHintBark(HintManager.HintType.SeraphielCovenant);
        }
    }
}
