/*
 * Singleton that runs the resurrection screen effect and revives characters. A resurrection is
 * bracketed by StartResurrectionSequence, which plays a flash sound, waits, then fades to a color,
 * and EndResurrectionSequence, which pauses on that color and fades back to the game. In between,
 * ResurrectPlayer spawns the dead NPC at the newest drop location and removes its loot, or
 * StartResurrectionAllPlayers revives every player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResurrectionManager : MonoBehaviour
{
    [SerializeField] float delayBeforeFadeToWhite = 0.1f;
    /// <summary>
    /// Passed to FadeManager as the fade-out speed.
    /// </summary>
    [SerializeField][Tooltip("The higher the faster")] float fadeToWhiteSpeed = 5f;
    [SerializeField] float fadeToGameSpeed = 1.5f;
    /// <summary>
    /// Seconds the screen holds on the fade color before fading back in.
    /// </summary>
    [SerializeField] float whiteScreenPause = 0.25f;
    [SerializeField] AudioClip flashAudioClip;

    #region Singleton

    public static ResurrectionManager Instance { get; private set; }

    void OnEnable()
    {
        // The first instance enabled keeps the slot; later ones do not replace it.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    #endregion

    public IEnumerator StartResurrectionAllPlayers()
    {
        yield return StartCoroutine(StartResurrectionSequence());

        PlayerFormulas.ReviveAllPlayers(true, false);

        yield return StartCoroutine(EndResurrectionSequence());

        yield return null;
    }

    public void PlayFlashAudioClip(bool spacializeAudio = false)
    {
        if (flashAudioClip != null)
        {
            // Spawned at the player's current position through the pool; a missing clip skips the
            // sound.
            PoolManager.Instance.PlayClipAtPointSpawn(flashAudioClip, PlayerMovement.Instance.playerTr.position, 1, 1, 1, spacializeAudio, false);
        }
    }

    public IEnumerator StartResurrectionSequence()
    {
        // Color.white matches the fade-to-white naming of the fields.
        yield return StartResurrectionSequence(Color.white);
    }

    public IEnumerator StartResurrectionSequence(Color color)
    {
        PlayFlashAudioClip();

        // Example: with delayBeforeFadeToWhite 0.1 the flash sound leads the fade by a tenth of a
        // second.
        yield return new WaitForSeconds(delayBeforeFadeToWhite);

        yield return StartCoroutine(FadeManager.Instance.StartCustomFadeOut(color, false, fadeToWhiteSpeed));

        yield return null;
    }

    public void ResurrectPlayer(string DeadCharacterGUIDRef, GameObject DeadCharacterGO = null)
    {
        //New System
        if (!PlayerFormulas.IsPlayerRevived(DeadCharacterGUIDRef))
        {
            // Only runs for a GUID not yet revived, so a second call with the same GUID skips
            // spawning and the achievement but still removes the loot.
            PlayerManager.Player playerToResurrect = PlayerFormulas.ReturnNPCToRessurect(DeadCharacterGUIDRef);

            // Spawn at the end of the array of GameObject (last GO added) - in case we already resurrect a player.
            if (PlayerManager.CurrentGOLocationRef.Count > 0)
            {
                // Uses the last entry, so after an earlier resurrection the NPC appears at the
                // most recently added location; that GameObject needs an NPCDropLocation.
                PlayerManager.CurrentGOLocationRef[PlayerManager.CurrentGOLocationRef.Count - 1].GetComponent<NPCDropLocation>().SpawnCharacterAtPosition(playerToResurrect, false, PlayerManager.PlayerCurrentLocation);
            }
            else
            {
                // With no location the NPC is not spawned, but it is still marked found and the
                // achievement still updates.
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, $"PlayerManager.CurrentGOLocationRef not found!",
                    Utils.DebugCode.HighWarning, "Can't spawn the NPC.",
                    Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "");
            }

            // Tell the system we found the NPC
            playerToResurrect.attributes.isNPCFound = true;

            // Update Achievement
            SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.NPCQuestResurrection);
        }

        // If coming from a gameplay sequence and not a loot drop
        if (DeadCharacterGO)
        {
            // DeadCharacterGO must carry a LootGrab component.
            DeadCharacterGO.GetComponent<LootGrab>().RemoveLootFromGround();
        }
    }

    public IEnumerator EndResurrectionSequence()
    {
        yield return StartCoroutine(EndResurrectionSequence(Color.white));
    }

    public IEnumerator EndResurrectionSequence(Color color)
    {
        yield return new WaitForSeconds(whiteScreenPause);

        // Fades from the same color back to the game at fadeToGameSpeed.
        yield return StartCoroutine(FadeManager.Instance.StartCustomFadeIn(color, false, fadeToGameSpeed));

        yield return null;
    }
}
