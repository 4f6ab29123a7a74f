/*
 * Detects when the whole team has died and runs the death sequence. While enabled, it subscribes
 * to PlayerFormulas.PlayerIsDead and recounts the team on every notification. Once all members are
 * dead, nightmare mode sends the team back to the campfire. Otherwise it marks the team dead,
 * shows the death screen, waits for the death audio and forces the options menu open.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerAllDeath : MonoBehaviour
{
    [SerializeField] private GameObject DeathUIScreen;

    private void OnEnable()
    {
        if (DeathUIScreen == null)
        {
            DeathUIScreen = GameObject.FindGameObjectWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.DeathScreen));
        }

        //Inactive OR deactivate death screen game object has a Blackscreen on child
        if (DeathUIScreen != null && DeathUIScreen.transform.childCount > 0)
        {
            // The reference is replaced by the first child, so the later SetActive(true) targets
            // that child rather than the tagged root.
            DeathUIScreen = DeathUIScreen.transform.GetChild(0).gameObject;
        }

        PlayerFormulas.PlayerIsDead -= PlayerIsDead;
        PlayerFormulas.PlayerIsDead += PlayerIsDead;
    }

    private void OnDisable()
    {
        PlayerFormulas.PlayerIsDead -= PlayerIsDead;
    }

    private void PlayerIsDead(PlayerManager.Player player, bool isPlayerDead)
    {
        // The event arguments are not used; the whole team is re-read on each notification.
        List<PlayerManager.Player> playerTeamList = PlayerManager.Instance.ReturnAllCharacterInTeam();
        var deadPlayers = playerTeamList.Where(x => x.IsPlayerDead).ToList();
        var malePlayers = playerTeamList.Where(x => x.attributes.isCharacterMale).ToList();

        if (playerTeamList.Count == deadPlayers.Count)
        {
            if (NightmareManager.Instance.IsPlayerInNightmareMode)
            {
                NightmareManager.Instance.ReturnPlayersToCampFire(false);
                return;
            }

            PlayerMovement.Instance.IsTeamDead = true;
            // Every member is dead at this point, so the dead count minus the male count is the
            // female count. With 3 dead and 2 male, hasMale and hasFemale are both true.
            StartCoroutine(StartDeathSequence(malePlayers.Count > 0, deadPlayers.Count - malePlayers.Count > 0));
        }

    }

    private IEnumerator StartDeathSequence(bool hasMale, bool hasFemale)
    {
        DisableGameElements();

        // Waits for the death audio coroutine to finish before opening the options menu.
        yield return StartCoroutine(PlayerAudio.Instance.PlayAllDeath(hasMale, hasFemale));       

        UIMainWindow.instance.ForceOpenOptionsMenuOnDeath();

        yield return null;
    }

    private void DisableGameElements()
    {
        if (NewAreaDiscovered.Instance)
        {
            NewAreaDiscovered.Instance.DisableEnvironmentScreen();
        }

        DeathUIScreen.SetActive(true);
    }
}
