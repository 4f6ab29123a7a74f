/*
 * Records, for each player, which hands are busy, as a list of PlayerUsingHands values. Callers
 * add and remove entries in pairs, and ReturnIfHandsAreBusy answers for the currently selected
 * character. The first instance to be enabled becomes the static Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICharacterBusyHandManager : MonoBehaviour
{
	public static UICharacterBusyHandManager Instance
	{ get; set; }

	private void OnEnable()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}
	/// <summary>
	/// A player stays in the dictionary only while its list is non-empty; the same hand value may
	/// appear several times.
	/// </summary>
	public Dictionary<PlayerManager.Player, List<UICharacterInGameUpdate.PlayerUsingHands>> CurrentBusyHands
	{ get; set; } = new Dictionary<PlayerManager.Player, List<UICharacterInGameUpdate.PlayerUsingHands>>();

	public void AddPlayerBusyHands(PlayerManager.Player player, UICharacterInGameUpdate.PlayerUsingHands myHands)
	{
		if (!CurrentBusyHands.ContainsKey(player))
		{		
			// The first busy hand for a player creates that player's list.
			CurrentBusyHands.Add(player, new List<UICharacterInGameUpdate.PlayerUsingHands>() { myHands });
		}
		else
		{
			// A duplicate value is stored again, so every add needs its own matching remove.
			CurrentBusyHands[player].Add(myHands);
		}
	}
	public void RemovePlayerBusyHands(PlayerManager.Player player, UICharacterInGameUpdate.PlayerUsingHands myHands)
	{
		if (CurrentBusyHands.ContainsKey(player))
		{
			// List.Remove drops a single occurrence, so one of two identical entries remains.
			CurrentBusyHands[player].Remove(myHands);
		}

		// An emptied list is dropped, so having a key means having at least one entry.
		if (CurrentBusyHands.ContainsKey(player) && CurrentBusyHands[player].Count == 0) 
		{
			CurrentBusyHands.Remove(player);
		}
	}

	public bool ReturnIfHandsAreBusy (InventoryManager.InventorySection inventorySection, out UICharacterInGameUpdate.PlayerUsingHands usingHands)
	{
		PlayerManager.Player curPlayer = PlayerManager.Instance.ReturnCurrentSelectedCharacter();
		usingHands = UICharacterInGameUpdate.PlayerUsingHands.None;

		if (!CurrentBusyHands.ContainsKey(curPlayer))
		{
			return false;
		}

		// The checks run in a fixed order, RightHand then LeftHand then Both: for a list [Both,
		// LeftHand] the method reports LeftHand.
		if (CurrentBusyHands[curPlayer].Contains(UICharacterInGameUpdate.PlayerUsingHands.RightHand))
		{ 
			usingHands = UICharacterInGameUpdate.PlayerUsingHands.RightHand;
			return true;
		}
		else if (CurrentBusyHands[curPlayer].Contains(UICharacterInGameUpdate.PlayerUsingHands.LeftHand))
		{
			usingHands = UICharacterInGameUpdate.PlayerUsingHands.LeftHand;
			return true;
		}
		else if (CurrentBusyHands[curPlayer].Contains(UICharacterInGameUpdate.PlayerUsingHands.Both))
		{
			usingHands = UICharacterInGameUpdate.PlayerUsingHands.Both;
			return true;
		}

		// This is reached when the list holds only other values, such as None.
		return false;
	}
}
