/*
 * Holds the current game state as a singleton and derives from it whether zooming and menu-station
 * activation are allowed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;


public class GameStates : MonoBehaviour
{
    public static GameStates instance;

	/// <summary>
	/// The first enabled instance keeps the slot. Later instances neither replace it nor destroy
	/// themselves.
	/// </summary>
	private void OnEnable()
	{
		if(instance == null)
        {
			instance = this;
        }

	}

	/// <summary>
	/// Bool to allow / prevent player to refill energy at Ship
	/// </summary>
	public bool IsShipRefillEnergy
    {
		get; set;
    }

	public GameState CurrentGameState
    {
		get; set;
	}

	/// <summary>
	/// Zoom is refused in Attract, InMenu and Landing. Menu stations below are refused only in
	/// Attract and Landing, so they stay usable while InMenu.
	/// </summary>
	public bool CanZoomGameState
    {
        get
        {
			if(CurrentGameState == GameState.Attract || CurrentGameState == GameState.InMenu || CurrentGameState == GameState.Landing)
            {
				return false;
            }
			else
            {
				return true;
            }
        }
    }

	public bool CanPlayerActivateMenuStation
    {
        get
        {
            if (CurrentGameState == GameState.Attract || CurrentGameState == GameState.Landing)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }

    /// <summary>
    /// None is the default value, so CurrentGameState reads None until something assigns it.
    /// </summary>
    public enum GameState { None, Attract, Landing, NoShoot, InMenu}
}
