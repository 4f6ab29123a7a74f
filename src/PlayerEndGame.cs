/*
 * Starts the end of the game: it raises the new-game-plus level, updates the completion
 * achievement and plays the outro cutscene.
 */
using UnityEngine;

public class PlayerEndGame : MonoBehaviour
{
    public static PlayerEndGame Instance { get; set; }

    private void OnEnable()
    {
        // The first enabled instance keeps the static slot.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void StartEndGame()
    {
        SaveGameManager.Instance.IncreaseNGPlus();
        SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.CompleteGame, true, false);

        StartCoroutine(Cutscenes.Instance.TriggerCutscene(Cutscenes.CutsceneType.Outro));
    }
}
