using UnityEngine;

/// <summary>
/// Manages the sequence for pausing the game logic. Also creates a static accessor.
/// </summary>
public class PauseGame : MonoBehaviour
{
    public static PauseGame Instance { get; set; }
    private static bool gameIsPaused;

    public static bool GameIsPaused
    {
        // Reports paused whenever time is nearly stopped, even if the flag is false.
        get { return (Time.timeScale <= 0.01f || gameIsPaused); }
        set { gameIsPaused = value; }
    }

    private void OnEnable()
    {
        // First enabled instance wins; later ones do not replace it.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Send a pause or unpause response to the game by editing the timeScale.
    /// Note: Should not use for near term fading effects. See Time.deltaTime doc (https://docs.unity3d.com/ScriptReference/Time-deltaTime.html) for better ways to do that.
    /// </summary>
    /// <param name="isPaused">True sets the timeScale to 0, false sets it back to 1.</param>
    /// <param name="setGamePauseBool">Value stored in the paused boolean of the script.</param>
    public void PauseTheGame(bool isPaused, bool setGamePauseBool = true)
    {
        // Unpausing always sets 1, dropping any other time scale that was in use.
        Time.timeScale = isPaused ? 0 : 1;
        // The flag is set independently of isPaused, so callers can stop time without marking the
        // game paused.
        gameIsPaused = setGamePauseBool;
    }
}
