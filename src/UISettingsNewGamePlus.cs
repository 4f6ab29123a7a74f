/*
 * Chooses between New Game Plus assets and the regular resume assets. On enable, a coroutine waits
 * one frame at a time for the save manager instance and for the splash screen to finish, then
 * reads the last played save. If its first entry is flagged ready for New Game Plus, the NG+
 * assets and this object's BoxCollider are enabled; otherwise both are turned off. The regular
 * assets take the opposite state. StartNewGamePlus reloads the game from that same first entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static SaveGameManager;

public class UISettingsNewGamePlus : MonoBehaviour
{
    [Tooltip("Assets that are shown when the player is ready to start a NG+ Game.")]
    [SerializeField] private List<GameObject> newGamePlusAssets;
    [Tooltip("Regular assets that are not shown when the player is ready to start a NG+ Game.")]
    [SerializeField] private GameObject regularResumeGameAssets;
    private BoxCollider boxCollider;
    private void OnEnable()
    {
        boxCollider = GetComponent<BoxCollider>();
        StartCoroutine(EnableNewGamePlus());
    }
    /// <summary>
    /// Enable the New Game Plus button if player has finished the game once
    /// </summary>
    /// <returns></returns>
    private IEnumerator EnableNewGamePlus()
    {
        while (SaveGameManager.Instance == null)
        {
            yield return null;
        }
        while (!LevelManager.Instance.IsSplashScreenDone)
        {
            yield return null;
        }

        // With no asset list, the coroutine stops before touching the collider or the regular
        // assets.
        if (newGamePlusAssets == null)
            yield break;
        if (SaveGameManager.CurrentSaveGameStats.Count > 0)
        {
            List<SaveGameStats> stats = SaveGameManager.Instance.ReturnLastSaveGamePlayed();
            if (stats != null && stats.Count > 0 && stats[0].isNewGamePlusReadyToStart)
            {
                newGamePlusAssets.ForEach(x => x.SetActive(true));
                boxCollider.enabled = true;
            }
            else
            {
                newGamePlusAssets.ForEach(x => x.SetActive(false));
                boxCollider.enabled = false;
            }
        }
        else
        {
            newGamePlusAssets.ForEach(x => x.SetActive(false));
            boxCollider.enabled = false;
        }
        if (regularResumeGameAssets != null && newGamePlusAssets != null)
        {
            // Follows the collider state, so exactly one of the two asset sets is shown.
            regularResumeGameAssets.SetActive(!boxCollider.enabled);
        }
    }
    /// <summary>
    /// Start the new game plus game
    /// </summary>
    public void StartNewGamePlus()
    {
        List<SaveGameStats> stats = SaveGameManager.Instance.ReturnLastSaveGamePlayed();
        if (stats.Count > 0)
        {
            LevelManager.Instance.ReloadGame(stats[0]);
        }
    }
}
