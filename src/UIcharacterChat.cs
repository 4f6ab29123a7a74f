/*
 * Shows a chat icon for a character only while that character is not the player character and is
 * alive. On enable it waits for the linked UICharacterInGame to have a player, then sets the
 * initial state at the end of the frame. After that, death events update it, and events for other
 * characters are ignored by matching _Id.
 */
using UnityEngine;

public class UIcharacterChat : MonoBehaviour
{

    [SerializeField]
    private GameObject chatIcon;
    [SerializeField]
    private UICharacterInGame UICharacterInGame;

    private void OnEnable()
    {
        PlayerFormulas.PlayerIsDead -= PlayerIsDead;
        PlayerFormulas.PlayerIsDead += PlayerIsDead;
        StartCoroutine(CheckPlayerDeadChatBubble());
    }

    private void OnDisable()
    {
        PlayerFormulas.PlayerIsDead -= PlayerIsDead;
    }

    System.Collections.IEnumerator CheckPlayerDeadChatBubble()
    {
        // Without a linked UICharacterInGame the icon keeps its current state.
        if (UICharacterInGame == null)
        {
            yield break;
        }
        while (UICharacterInGame.MyPlayer == null)
        {
            yield return null;
        }

        yield return new WaitForEndOfFrame();
        // The initial state reads the stored dead flag, while later updates use the flag passed by
        // the death event.
        SetChatVisibility(!UICharacterInGame.MyPlayer.attributes.isCharacterPlayer && !UICharacterInGame.MyPlayer.IsPlayerDead);
    }
        

    private void PlayerIsDead(PlayerManager.Player player, bool isPlayerDead)
    {
        if (UICharacterInGame == null)
        {
            return;
        }
        if (UICharacterInGame.MyPlayer == null)
        {
            return;
        }
        if (player._Id != UICharacterInGame.MyPlayer._Id)
        {
            return;
        }

        SetChatVisibility(!UICharacterInGame.MyPlayer.attributes.isCharacterPlayer && !isPlayerDead);

    }

    public void SetChatVisibility(bool isChatVisible)
    {
        chatIcon.SetActive(isChatVisible);
    }
}
