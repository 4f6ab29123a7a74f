/*
 * Shows or hides a busy overlay on one hand slot for the selected character. Busy-hand events
 * record or clear the hand in UICharacterBusyHandManager and toggle the overlay; opening the
 * inventory panel, or changing selection while it is open, redraws the overlay from the manager's
 * stored state. State is recorded even for characters not on screen, so a later redraw still finds
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Display feedback on left/right hand and character select if they are busy/cooldown for a skill available.
/// </summary>
public class UICharacterSetHandBusy : MonoBehaviour
{
    [SerializeField]
    [Tooltip("The image reference to enable / disable it")]
    private Image imageFeedback;
    [SerializeField]
    [Tooltip("Which hand has the script attached")]
    private UICharacterInGameUpdate.PlayerUsingHands myHand;

    private Dictionary<PlayerManager.Player, UICharacterHandBusyFeedback> dictOfBusyHands = new Dictionary<PlayerManager.Player, UICharacterHandBusyFeedback>();

    private void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so the handlers keep running while the object is
        // disabled.
        UICharacterHandBusyFeedback.HandsAreBusy -= new UICharacterHandBusyFeedback.OnBusyHand(UICharacterHandBusyFeedback_HandsAreBusy);
        UICharacterHandBusyFeedback.HandsAreBusy += new UICharacterHandBusyFeedback.OnBusyHand(UICharacterHandBusyFeedback_HandsAreBusy);
        UIMainWindow.PanelHasChanged -= new UIMainWindow.OnPanelChanged(PanelHasChanged);
        UICharacterIconCreation.CharacterSelectionChanged -= new UICharacterIconCreation.OnCharacterSelectionChanged(CharacterSelectionChanged);

        UIMainWindow.PanelHasChanged += new UIMainWindow.OnPanelChanged(PanelHasChanged);
        UICharacterIconCreation.CharacterSelectionChanged += new UICharacterIconCreation.OnCharacterSelectionChanged(CharacterSelectionChanged);
    }

    private void OnDestroy()
    {
        UICharacterHandBusyFeedback.HandsAreBusy -= new UICharacterHandBusyFeedback.OnBusyHand(UICharacterHandBusyFeedback_HandsAreBusy);
        UIMainWindow.PanelHasChanged -= new UIMainWindow.OnPanelChanged(PanelHasChanged);
        UICharacterIconCreation.CharacterSelectionChanged -= new UICharacterIconCreation.OnCharacterSelectionChanged(CharacterSelectionChanged);
    }

    private void PanelHasChanged(UIPanelButtonSwitch.PanelType panelType)
    {
        // Only a switch to the Inventory panel triggers a redraw.
        if(panelType == UIPanelButtonSwitch.PanelType.Inventory)
        {
            UpdateBusyHands();
        }
    }
    private void CharacterSelectionChanged()
    {
        if (UIMainWindow.instance.PanelType == UIPanelButtonSwitch.PanelType.Inventory)
        {
            UpdateBusyHands();
        }
    }
    private void UpdateBusyHands()
    {
        UICharacterInGameUpdate.PlayerUsingHands usedHand;
        if (UICharacterBusyHandManager.Instance.ReturnIfHandsAreBusy(InventoryManager.InventorySection.None, out usedHand))
        {
            // usedHand names only the first busy hand, so each hand reads its own state (or both
            // hands') from the manager's list.
            List<UICharacterInGameUpdate.PlayerUsingHands> busyHands = UICharacterBusyHandManager.Instance.CurrentBusyHands[PlayerManager.Instance.ReturnCurrentSelectedCharacter()];
            // A hand counts as busy when its own value or Both is in the selected character's
            // list. Example: this script on Left with the list [Right] hides the image; the list
            // [Both] shows it.
            SetHandUIFeedback(busyHands.Contains(myHand) || busyHands.Contains(UICharacterInGameUpdate.PlayerUsingHands.Both), myHand, PlayerManager.Instance.ReturnCurrentSelectedCharacter());
        }
        else
        {
            // Passing Both reaches the Both branch of SetHandUIFeedback, so each hand's image is
            // hidden whatever myHand is.
            SetHandUIFeedback(false, UICharacterInGameUpdate.PlayerUsingHands.Both, PlayerManager.Instance.ReturnCurrentSelectedCharacter());
        }

    }

    /// <summary>
    /// The sender argument is not used; only the hand, player and state matter.
    /// </summary>
    private void UICharacterHandBusyFeedback_HandsAreBusy(bool isEnabled, UICharacterInGameUpdate.PlayerUsingHands usedHand, PlayerManager.Player player, UICharacterHandBusyFeedback uICharacterHandBusyFeedback)
    {
        SetHands(player, isEnabled, usedHand);
    }

    private void SetHands(PlayerManager.Player player, bool isEnabled, UICharacterInGameUpdate.PlayerUsingHands usedHand)
    {
        // An event for this script's own hand is handled here; a Both event is handled by the
        // second branch whatever myHand is, so every subscribed instance both records it and
        // updates its image.
        if (myHand == usedHand)
        {
            SetHandUIFeedback(isEnabled, usedHand, player);
            if(isEnabled)
            {
                //Add the player + busy hands
                UICharacterBusyHandManager.Instance.AddPlayerBusyHands(player, usedHand);
            }
            else
            {
                //Remove the player + busy hands
                UICharacterBusyHandManager.Instance.RemovePlayerBusyHands(player, usedHand);
            }
        }
        else if (usedHand == UICharacterInGameUpdate.PlayerUsingHands.Both)
        {
            SetHandUIFeedback(isEnabled, usedHand, player);
            if (isEnabled)
            {
                //Add the player + busy hands
                UICharacterBusyHandManager.Instance.AddPlayerBusyHands(player, usedHand);
            }
            else
            {
                //Remove the player + busy hands
                UICharacterBusyHandManager.Instance.RemovePlayerBusyHands(player, usedHand);
            }
        }
    }

    private void SetHandUIFeedback(bool isEnabled, UICharacterInGameUpdate.PlayerUsingHands usedHand, PlayerManager.Player player)
    {
        // Characters other than the selected one only get their state stored by SetHands, so their
        // images are not touched here.
        if(PlayerManager.Instance.ReturnCurrentSelectedCharacter() != player) { return; }

        // The image follows isEnabled for an event on this hand or on both hands; an event for the
        // other hand alone leaves it as it is.
        if (myHand == usedHand)
        {
            imageFeedback.enabled = isEnabled;
        }
        else if (usedHand == UICharacterInGameUpdate.PlayerUsingHands.Both)
        {
            imageFeedback.enabled = isEnabled;
        }


    }
}
