/*
 * Holds static default keyboard bindings and wraps Unity's legacy Input mouse queries, where
 * button 0 is the left button and button 1 is the right.
 */
using UnityEngine;

public class InputsList
{
	#region Keyboard Input

	#region UI
	/// <summary>
	/// These are static but not readonly, so a binding assigned at runtime is seen by every later
	/// reader, including ReturnCurrentPlayerKeyCodeHands.
	/// </summary>
	public static KeyCode kbInputMoveForward = KeyCode.W;
	public static KeyCode kbInputMoveBackward = KeyCode.S;
	public static KeyCode kbInputTurnLeft = KeyCode.Q;
	public static KeyCode kbInputTurnRight = KeyCode.E;
	public static KeyCode kbInputStrafeLeft = KeyCode.A;
	public static KeyCode kbInputStrafeRight = KeyCode.D;
	public static KeyCode kbInputInventory = KeyCode.I;
	public static KeyCode kbInputSkills = KeyCode.K;
	public static KeyCode kbInputSpells = KeyCode.P;
	public static KeyCode kbInputCrafting = KeyCode.C;
	public static KeyCode kbInputQuestLog = KeyCode.L;
	public static KeyCode kbInputJournalLog = KeyCode.J;
	public static KeyCode kbInputCharacters = KeyCode.N;
	public static KeyCode kbInputBank = KeyCode.B;
	public static KeyCode kbInputOptions = KeyCode.O;
	public static KeyCode kbInputMap = KeyCode.Tab;

	/// <summary>
	/// F1 to F4 select party slots one to four.
	/// </summary>
	public static KeyCode kbInputCharacterSelect1 = KeyCode.F1;
	public static KeyCode kbInputCharacterSelect2 = KeyCode.F2;
	public static KeyCode kbInputCharacterSelect3 = KeyCode.F3;
	public static KeyCode kbInputCharacterSelect4 = KeyCode.F4;

	/// <summary>
	/// Number keys come in pairs per party slot: 1 and 2 for slot one, up to 7 and 8 for slot four.
	/// </summary>
	public static KeyCode kbInputCharacter1CombatLeftHand = KeyCode.Alpha1;
	public static KeyCode kbInputCharacter1CombatRightHand = KeyCode.Alpha2;
	public static KeyCode kbInputCharacter2CombatLeftHand = KeyCode.Alpha3;
	public static KeyCode kbInputCharacter2CombatRightHand = KeyCode.Alpha4;
	public static KeyCode kbInputCharacter3CombatLeftHand = KeyCode.Alpha5;
	public static KeyCode kbInputCharacter3CombatRightHand = KeyCode.Alpha6;
	public static KeyCode kbInputCharacter4CombatLeftHand = KeyCode.Alpha7;
	public static KeyCode kbInputCharacter4CombatRightHand = KeyCode.Alpha8;
	#endregion

	#region Saving
	public static KeyCode kbInputQuickSaveGame = KeyCode.F5;
	public static KeyCode kbInputQuickLoadGame = KeyCode.F9;
	#endregion
	#endregion

	#region Return Character
	/// <summary>
	/// Maps position 0 to keys 1 and 2, position 1 to keys 3 and 4, and position 2 to keys 5 and 6.
	/// Any other value, including 3, a negative number or anything above 3, falls through to keys 7
	/// and 8.
	/// </summary>
	public static void ReturnCurrentPlayerKeyCodeHands(int playerPosition, out KeyCode leftHand, out KeyCode rightHand)
	{
		if (playerPosition == 0)
		{
			leftHand = kbInputCharacter1CombatLeftHand;
			rightHand = kbInputCharacter1CombatRightHand;
		}
		else if (playerPosition == 1)
		{
			leftHand = kbInputCharacter2CombatLeftHand;
			rightHand = kbInputCharacter2CombatRightHand;
		}
		else if (playerPosition == 2)
		{
			leftHand = kbInputCharacter3CombatLeftHand;
			rightHand = kbInputCharacter3CombatRightHand;
		}
		else
		{
			leftHand = kbInputCharacter4CombatLeftHand;
			rightHand = kbInputCharacter4CombatRightHand;
		}
	}
	#endregion

	#region MOUSE_BUTTON
	/// <summary>
	/// GetMouseButton is true on every frame the button is held. GetMouseButtonDown and
	/// GetMouseButtonUp are true only on the single frame of the press or the release.
	/// </summary>
	public static bool ReturnPlayerInputLeftMouseButtonHold	()
	{
		if (Input.GetMouseButton(0))
		{
			return true;
		}
		return false;
	}
	public static bool ReturnPlayerInputLeftMouseButtonClick()
	{
		if (Input.GetMouseButtonDown(0))
		{
			return true;
		}
		return false;
	}
	public static bool ReturnPlayerInputLeftMouseButtonUp()
	{
		if (Input.GetMouseButtonUp(0))
		{
			return true;
		}
		return false;
	}

	public static bool ReturnPlayerInputRightMouseButtonHold()
	{
		if (Input.GetMouseButton(1))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// This is the right button's press-frame query, the counterpart of the left button's Click
	/// method even though its name lacks Click.
	/// </summary>
	public static bool ReturnPlayerInputRightMouseButton()
	{
		if (Input.GetMouseButtonDown(1))
		{
			return true;
		}
		return false;
	}
	public static bool ReturnPlayerInputRightMouseButtonUp()
	{
		if (Input.GetMouseButtonUp(1))
		{
			return true;
		}
		return false;
	}
	#endregion
}
