/*
 * Broadcasts through a static event that the configured hand of the owning character is busy while
 * this object is enabled and free once it is disabled. It passes itself along so listeners can
 * later query it with ReturnIfHandsAreBusy.
 */
using UnityEngine;

public class UICharacterHandBusyFeedback : MonoBehaviour
{
    public delegate void OnBusyHand(bool isEnabled, UICharacterInGameUpdate.PlayerUsingHands usedHand, PlayerManager.Player player, UICharacterHandBusyFeedback uICharacterHandBusyFeedback);
    public static event OnBusyHand HandsAreBusy;
    [Tooltip("Triggers which hand is used on enable and on disable")]
    [SerializeField]
    private UICharacterInGameUpdate.PlayerUsingHands playerUsingHands;
    private UICharacterInGameUpdate.PlayerUsingHands PlayerUsingHands
    {
        get
        {
            return playerUsingHands;
        }
    }

    [SerializeField]
    private UICharacterInGame uICharacterInGame;

    private bool AreHandsBusy;
    /// <summary>
    /// Outputs the hand set in the inspector and returns the busy flag, which is true only between
    /// OnEnable and OnDisable.
    /// </summary>
    public bool ReturnIfHandsAreBusy(out UICharacterInGameUpdate.PlayerUsingHands playerUsingHands)
    {
        playerUsingHands = PlayerUsingHands;
        return AreHandsBusy;
    }

    private void OnEnable()
    {
        AreHandsBusy = true;
        // The busy flag is set before the event is raised, so a listener that queries this
        // component during the event already sees the new state.
        HandsAreBusy?.Invoke(true, playerUsingHands, uICharacterInGame.MyPlayer, this);
    }
    private void OnDisable()
    {
        AreHandsBusy = false;
        HandsAreBusy?.Invoke(false, playerUsingHands, uICharacterInGame.MyPlayer, this);
    }
}
