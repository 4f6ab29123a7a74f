using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wall torch holder. TorchWallManager keeps its torch state under _Id, and that record overrides
/// the serialized flag.
/// </summary>
[System.Serializable]
[ProtoBuf.ProtoContract]
public class TorchWall : GameplayTrigger
{
	[Header("Audio Sources")]
	[SerializeField] private AudioSource fireLoop = default;
	[SerializeField] private AudioSource putTorchOnHolder = default;
	[SerializeField] private AudioSource grabTorchFromHolder = default;
	[Header("Torch Visual")]
	[SerializeField] private GameObject torch = default;
	[SerializeField] private GameObject torchOrnate = default;
	[SerializeField] private GameObject torchVFX = default;
	public bool isTorchOnHolder = true;
	public bool HasTorch { get; set; }
	public ResourcesItem TorchItem { get; set; }

	#region Methodes
	public override void GameplayTriggerAfterStart()
	{
		HasTorch = isTorchOnHolder; //To Reset the script

		ResourcesItem torchItem;

		bool registered = TorchWallManager.Instance.ReturnIfTorchRegistered(_Id, out torchItem);

		//Doesn't have a torch
		if (registered && torchItem == null)
		{
			HasTorch = false;
		}
		//has a torch
		else if (registered && torchItem != null)
		{
			TorchItem = torchItem;
			HasTorch = true;
		}
		//we need to add it to the manager list since there is nothing in there (used for first setup) - isTorchOnHolder is setup from previous save;
		else if (isTorchOnHolder && !registered)
		{
			// Used on first setup: registers the holder's starting torch, and the manager returns
			// the item through the out value.
			TorchWallManager.Instance.AddTorchToManager(_Id, out torchItem);
		}

		TorchItem = torchItem;

		// HasTorch and TorchItem must both be set before this call, because the base may run the
		// behaviour during load.
		base.GameplayTriggerAfterStart(); //NOTE: from the gameplay trigger, the behaviour will be called on load if _IscurrentState so we have to make sure all variables are ready on Reload()

		//Turn on the torch at start if there is any
		if (!IsGamePlayReadyOnReload)
		{
			SetTorchEffect(HasTorch);
		}
	}

	public override void EnableGameplayOnReload()
	{
		//to prevent the  torch from having no map on reload
		SetTorchEffect(TorchItem.currentDurability>= 0);
		//NOTE: we cannot call this in the GameplayTriggerAfterStart since even is not load, and it is not the good behavior when this script is initialized at start.
		SwitchCurrentState();
	}

	/// <summary>
	/// Dropping a dragged torch on the holder, or clicking a holder that has a torch, flips
	/// HasTorch. Any other input exits without changes.
	/// </summary>
	public override IEnumerator Animate()
	{
		//Can only proceed torch input if can interact
		bool proceedTorchInput = false;

		//Player has Torch and wants to change it.
		if (DragHandler.ItemBeingDragged != null)
		{
			ResourcesItem draggedItem = ResourceManager.Instance.ReturnResourcesItemNewSerialized(DragHandler.ItemBeingDragged.GetComponent<DragHandler>().Item.resourcesItem);

			//Ok to modify the torch
			if (draggedItem != null && draggedItem.ReturnIfTorchItem())
			{
				TorchItem = draggedItem;
				Utils.MoveBeforeDestroy(DragHandler.ItemBeingDragged);

				DragHandler.ItemBeingDragged = null;

				proceedTorchInput = true;
			}
		}
		//Player wants to remove torch from wall
		else if (HasTorch)
		{
			proceedTorchInput = true;
		}

		if (!proceedTorchInput)
		{
			yield break;
		}

		HasTorch = !HasTorch;

		//Update animation based on player decision
		UpdateBehaviour();

		UpdateTorch();

		yield return null;
	}

	private void UpdateTorch()
	{
		if (!HasTorch)
		{
			TorchWallManager.Instance.RemoveTorchFromManager(_Id);

			// The removed torch is handed back to the player as loot.
			UIUtils.CreateIconFromLoot(TorchItem, 1);

			if (DragHandler.ItemBeingDragged != null)
			{
				DragHandler.ItemBeingDragged.GetComponent<DragHandler>().Item.resourcesItem = ResourceManager.Instance.ReturnResourcesItemNewSerialized(TorchItem);
			}
		}
		else
		{
			TorchWallManager.Instance.UpdateTorchOnManager(_Id, TorchItem);
		}

		SetTorchEffect(HasTorch);
	}

	/// <summary>
	/// The parameter hides the property. The models and VFX follow the argument, but StartAudio
	/// reads the property. Only an item whose itemCharacterRef matches the plain torch's name shows
	/// that model. Any other item shows the ornate one.
	/// </summary>
	private void SetTorchEffect(bool HasTorch)
	{
		if (TorchItem == null)
		{
			torch.SetActive(false);
			torchOrnate.SetActive(false);
		}
		else if (TorchItem.itemCharacterRef == torch.name)
		{
			torch.SetActive(HasTorch);
			torchOrnate.SetActive(false);
		}
		else
		{
			torchOrnate.SetActive(HasTorch);
			torch.SetActive(false);
		}

		// The flame appears only while durability is above 0, so an empty torch sits on the holder
		// unlit.
		torchVFX.SetActive(HasTorch && TorchItem.currentDurability > 0);

		StartCoroutine(StartAudio());
	}

	private IEnumerator StartAudio()
	{
		if (HasTorch)
		{
			if (!IsFromLoadForAudio)
			{
				putTorchOnHolder.Play();
			}
			if (TorchItem.currentDurability > 0)
			{
				fireLoop.Play();
			}
		}
		else
		{
			if (!IsFromLoadForAudio)
			{
				grabTorchFromHolder.Play();
				fireLoop.Stop();
			}
		}

		//Reset variable since it is only set when the scene is loaded
		if (IsFromLoadForAudio)
		{
			IsFromLoadForAudio = false;
		}

		yield return null;
	}
	#endregion
}
