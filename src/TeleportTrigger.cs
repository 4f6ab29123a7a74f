/*
 * Starts or stops a teleport's idle loop on request. When a player-tagged collider enters, it
 * waits for the player to stop moving before asking the linked TeleportPlayer to set its
 * destination. Flags on that TeleportPlayer silence the sounds or make the trigger ignore the
 * player.
 */
using System.Collections;
using UnityEngine;

public class TeleportTrigger : MonoBehaviour
{
	public TeleportPlayer teleportPlayer;
	[SerializeField] private AudioSource teleportEnter = default;
	[SerializeField] private AudioSource defaultTeleportIdleSound = default;

	public void EnableTeleportAudioLoopFromGameplay(bool isEnabled)
	{
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(SyncAudioWithAceManager(isEnabled));
		}
	}

	/// <summary>
	/// Waits the AudioManager's sync delay first; enabling on a silent teleport stops the loop
	/// instead of playing it.
	/// </summary>
	private IEnumerator SyncAudioWithAceManager(bool isEnabled)
	{
		yield return new WaitForSeconds(AudioManager.instance.delaySyncAceAcousticsForAudioSource);

		//Sync audio with world
		if (isEnabled && !teleportPlayer.isTeleportSilent)
		{
			if (!defaultTeleportIdleSound.isPlaying)
			{
				defaultTeleportIdleSound.Play();
			}
		}
		else
		{
			defaultTeleportIdleSound.Stop();
		}
	}

	private void Start()
	{
		if (!teleportPlayer)
		{
			Debug.LogError("No TeleportPlayer script attached!", gameObject);
			throw new System.ArgumentNullException();
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (TagsList.CompareColliderTagWithPlayer(other))
		{
			if (!teleportPlayer.isTeleportIgnorePlayer)
			{
				StartCoroutine(WaitForPlayerMove(other));
			}
		}
	}

	/// <summary>
	/// The teleport happens only if the player's collider bounds still contain this trigger's
	/// position once movement ends, so a player who walked off meanwhile is not sent.
	/// </summary>
	private IEnumerator WaitForPlayerMove(Collider other)
	{
		while (PlayerMovement.Instance.IsMoving)
		{
			yield return null;
		}

		//Check if the player collider still contains the teleport position
		if (other.bounds.Contains(transform.position))
		{
			teleportPlayer.SetTeleportPlayerDestination();

			if (!teleportPlayer.isTeleportSilent)
			{
				teleportEnter.Play();
			}
		}
	}
}
