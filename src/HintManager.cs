/*
 * Plays hint barks through the Dialogue System. It sets a Lua variable named from the prefix and
 * the hint type, fires the trigger extension, then clears the variable. Start waits until
 * serialization is complete and a PlayerManager exists, then takes the player's sprite as the
 * actor portrait. After each scene load other than the base level and main menu, the dialogue
 * actor is reactivated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;
using UnityEngine.SceneManagement;

public class HintManager : MonoBehaviour
{
	public static HintManager Instance { get; set; }

    [SerializeField]
    private string conversationHints = "PlayerHintDialogues";
	[SerializeField]
	private DialogueSystemTriggerExtension dialogueSystemTriggerExt;
	[SerializeField]
	private DialogueActor dialogueActor;
	private bool IsHintPlaying { get; set; }
	[SerializeField]
	private string hintPrefix = "Hint.";

	#region Delays
	[Header("Delays")]
	[SerializeField]
	private float seraphielCovenantDelay = 0.25f;
	#endregion

	private IEnumerator MyCoroutine { get; set; }
	private PlayerManager.Player MyPlayer { get; set; }
	public enum HintType { None, LadderBroken, CraneBroken, ElevatorBroken, DoorLooked, ItemMissing, HideoutBridge, HideoutBridgeWood, HideoutBridgeIron, FountainNoBottle, TephmadiaForge, LockPickSuccess, LockPickFailure, LockPickRetryLater, SeraphielCovenant};
    private void OnEnable()
    {
        if(Instance == null)
        {
            Instance = this;
        }
        // Removing the handler before adding it keeps a repeated OnEnable from subscribing twice.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == LevelManager.AllLevels.BaseLevel.ToString() || scene.name == LevelManager.AllLevels.MainMenu.ToString())
        {
            return;
        }
		dialogueActor.gameObject.SetActive(true);
	}

    /// <summary>
    /// Because Start returns IEnumerator, Unity runs it as a coroutine, and the first yield defers
    /// the work by one frame.
    /// </summary>
    private IEnumerator Start()
	{
		yield return null;
		while (!SerializationManager.IsSerializationComplete)
		{
			yield return null;
		}
		while (PlayerManager.Instance == null)
		{
			yield return null;
		}
		MyPlayer = PlayerManager.Instance.ReturnCharacterPlayer();
		if(MyPlayer != null && MyPlayer.attributes.SpriteImage != null)
		{
			dialogueActor.spritePortrait = MyPlayer.attributes.SpriteImage;
		}
		yield return null;
	}

	public DialogueSystemTrigger ReturnDialogueSystemTrigger()
	{
		return dialogueSystemTriggerExt;
	}

	/// <summary>
	/// IsHintPlaying is set and cleared with no yield in between, so this check only rejects calls
	/// made from inside OnHintPlayed. Any other call cancels a still-waiting earlier hint, so only
	/// the latest one is delivered.
	/// </summary>
	public void PlayHintBark(HintType hintType, Sprite npcSpriteOverride = null)
	{
		#region Prevent Launching multiple coroutine at the same time
		if (!IsHintPlaying && MyCoroutine != null)
		{
			StopCoroutine(MyCoroutine);
		}
		else if (IsHintPlaying)
		{
			return;
		}
		#endregion

		if (dialogueActor == null)
		{
			Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "DialogueActor has not found to play a bark! No Character in the team?",
				Utils.DebugCode.Informative, "",
				Utils.DebugCode.Informative, "",
				Utils.DebugCode.Informative, "");
			return;
		}

		if (MyPlayer == null)
		{
			Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "Player has not found to play a bark! No Character in the team?",
				Utils.DebugCode.Informative, "",
				Utils.DebugCode.Informative, "",
				Utils.DebugCode.Informative, "");
			return;
		}

		// Without an override the portrait is reset to the player's sprite, so an NPC portrait
		// from an earlier bark does not carry over.
		if(npcSpriteOverride != null)
        {
			dialogueActor.spritePortrait = npcSpriteOverride;
        }
		else
        {
			dialogueActor.spritePortrait = MyPlayer.attributes.SpriteImage;
		}

		dialogueSystemTriggerExt.barkConversation = conversationHints;
		MyCoroutine = DelayBarkMsg(hintType);
		StartCoroutine(MyCoroutine);
	}

	private IEnumerator DelayBarkMsg(HintType hintType)
	{
		yield return new WaitForSeconds(ReturnDelay(hintType));
		// Stop barking if the scene is no longer loaded
		if (!LevelManager.Instance.IsLevelReady)
		{
			yield break;
		}
		IsHintPlaying = true;
		// The variable is true only for the duration of the OnHintPlayed call and is set back to
		// false right after it.
		DialogueLua.SetVariable(hintPrefix + hintType.ToString(), true);
        dialogueSystemTriggerExt.OnHintPlayed();
        DialogueLua.SetVariable(hintPrefix + hintType.ToString(), false);
		IsHintPlaying = false;
	}

	/// <summary>
	/// Only SeraphielCovenant has a configured delay; every other hint type waits zero seconds.
	/// </summary>
	private float ReturnDelay(HintType hintType)
	{
		
        if (hintType == HintType.SeraphielCovenant)
		{
			return seraphielCovenantDelay;
		}
		
		return 0;
	}
}
