/*
 * Keeps the player's torch lit while any character holds a torch with durability left. Each
 * inventory change rebuilds the list of held torches after a short wait. A self-restarting
 * coroutine then burns one durability per tick, reports each torch's intensity through
 * TorchLightHasChanged and fades the light range toward full or medium. The torch object is
 * switched off once none remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TorchPlayer : MonoBehaviour
{
	#region Variables
	/// <summary>
	/// Set in OnEnable only when empty, so the first enabled instance keeps it; never cleared here.
	/// </summary>
	public static TorchPlayer Instance { get; set; }

	//UI CHARACTER INGAME
	private List<UICharacterInGameUpdate> UICharacterInGameUpdates { get; set; } = new List<UICharacterInGameUpdate>();
	private UICharacterInGamePosition UICharacterInGamePosition { get; set; }
	private List<InventoryManager.Item> Items { get; set; } = new List<InventoryManager.Item>();
	private bool IsTorchEnabled { get; set; }
	[SerializeField] GameObject torch = default;
	[SerializeField] float torchRangeFull = 5f;
	[SerializeField] float torchRangeMed = 2.5f;
	[SerializeField][Tooltip("Player's light so we can tweak the range when teh torch is loosing its fire.")] private Light myLight = default;
	[Tooltip("Range is lerped when the range change based on the torch power")]
	[SerializeField] private float rangeChangeSpeed = 5f;
	[SerializeField][Tooltip("Delay between each torch update during the coroutine")] private float delayBetweenUpdate = 1f;

	public delegate void OnTorchLightChanged(Torchelight.TorchIntensity torchIntensity, ResourcesItem torchItem, bool isFromPlayer);
	public static event OnTorchLightChanged TorchLightHasChanged;
	#endregion

	#region Methodes
	private void OnEnable()
	{
		// Removing before adding keeps a re-enable from registering the handler twice.
		InventoryManager.InventoryChanged -= InventoryHasChanged;
		InventoryManager.InventoryChanged += InventoryHasChanged;

		//Create instance of TorchPlayer
		if (Instance == null)
		{
			Instance = this;
		}
	}
	private void OnDisable()
	{
		InventoryManager.InventoryChanged -= InventoryHasChanged;
	}
	private void Start()
	{
		GameObject team = GameObject.FindGameObjectWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.CharactersTeamGroup));
		//Get UICharactersInGamePosition for InventoryHasChanged (no point of callling getcomponetsInChildren every frame)
		if (team)
		{
			UICharacterInGamePosition = team.GetComponent<UICharacterInGamePosition>();
		}

		//Check for light
		if (!myLight)
		{
			Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "There is no light assigned to the light variable.");
		}
	}
	/// <summary>
	/// Does nothing until Start has found the team's UICharacterInGamePosition. StopAllCoroutines
	/// ends the running ConsumeTorch chain and any range fade before Items is rebuilt, so only one
	/// consume loop runs afterwards.
	/// </summary>
	private void InventoryHasChanged()
	{
		if (UICharacterInGamePosition == null)
		{
			return;
		}

		UICharacterInGameUpdates.Clear();
		UICharacterInGameUpdates.AddRange(UICharacterInGamePosition.GetComponentsInChildren<UICharacterInGameUpdate>(true));

		StopAllCoroutines();
		Items.Clear();

		StartCoroutine(UpdateTorchesList());
	}

	/// <summary>
	/// Hand items are read only after the 0.1 s wait. Only hand torches with durability above 0
	/// enter Items; a character holding torches in both hands adds two entries.
	/// </summary>
	public IEnumerator UpdateTorchesList()
	{
		yield return new WaitForSeconds(.1f);

		List<InventoryManager.Item> torcheOutOfBounds = new List<InventoryManager.Item>();

		for (int i = 0; i < UICharacterInGameUpdates.Count; i++)
		{
			if (UICharacterInGameUpdates[i].RightHandItem != null && UICharacterInGameUpdates[i].RightHandItem.resourcesItem.ReturnIfTorchItem())
			{
				if (UICharacterInGameUpdates[i].RightHandItem.resourcesItem.currentDurability > 0)
				{
					Items.Add(UICharacterInGameUpdates[i].RightHandItem);
				}
				else
				{
					torcheOutOfBounds.Add(UICharacterInGameUpdates[i].RightHandItem);
				}
			}
			if (UICharacterInGameUpdates[i].LeftHandItem != null && UICharacterInGameUpdates[i].LeftHandItem.resourcesItem.ReturnIfTorchItem())
			{
				if (UICharacterInGameUpdates[i].LeftHandItem.resourcesItem.currentDurability > 0)
				{
					Items.Add(UICharacterInGameUpdates[i].LeftHandItem);
				}
				else
				{
					torcheOutOfBounds.Add(UICharacterInGameUpdates[i].LeftHandItem);
				}
			}
		}
		//Then consume the torches based on the collected items
		if (Items.Count > 0)
		{
			EnableTorch();

			StartCoroutine(ConsumeTorch());
		}
		else
		{
			DisableTorch();
		}
	}

	/// <summary>
	/// One tick removes 1 durability from every listed torch and raises TorchLightHasChanged with
	/// its intensity. Torches that reach 0 stay in Items until the next inventory change. The range
	/// goal goes by majority, with ties going to full: 2 full and 2 half torches give
	/// torchRangeFull. Each tick starts the next one after delayBetweenUpdate.
	/// </summary>
	private IEnumerator ConsumeTorch()
	{
		bool remaningTorches = false;

		int fullNumber = 0;
		int halfNumber = 0;

		for (int i = 0; i < Items.Count; i++)
		{
			if (Items[i] != null)
			{
				Items[i].resourcesItem.currentDurability -= 1;

				PlayerFormulas.InvokeItemDurabilityLoss(Items[i]);

				if (Items[i].resourcesItem.currentDurability > 0)
				{
					bool fullL, halfL;
					Items[i].resourcesItem.ReturnTorchStatus(out fullL, out halfL);

					if (fullL)
					{
						TorchLightHasChanged?.Invoke(Torchelight.TorchIntensity.Full, Items[i].resourcesItem, true);
						fullNumber += 1;
					}
					else if (halfL)
					{
						TorchLightHasChanged?.Invoke(Torchelight.TorchIntensity.Half, Items[i].resourcesItem, true);
						halfNumber += 1;
					}

					remaningTorches = true;
				}
				else
				{
					TorchLightHasChanged?.Invoke(Torchelight.TorchIntensity.None, Items[i].resourcesItem, true);
				}
			}
		}

		if (DebugPrintManager.Instance.enableTorchDebug)
		{
			Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Inventory, "Torch is consuming! (nb of torches:) " + Items.Count.ToString() + " remainingTorches:" + remaningTorches.ToString());
		}

		// When no torch is left above 0, the chain ends here with no next tick started.
		if (!remaningTorches)
		{
			DisableTorch();
		}
		else
		{
			if (fullNumber >= halfNumber)
			{
				if (myLight.range != torchRangeFull)
				{
					StartCoroutine(FadeLightIntensity(false, torchRangeFull));
				}
			}
			else
			{
				if (myLight.range != torchRangeMed)
				{
					StartCoroutine(FadeLightIntensity(true, torchRangeMed));
				}
			}

			yield return new WaitForSeconds(delayBetweenUpdate);

			StartCoroutine(ConsumeTorch());

			yield return null;
		}
	}

	/// <summary>
	/// The right hand wins: if it holds any item, the left hand is never checked, even when that
	/// item is not a torch.
	/// </summary>
	public bool ReturnIfCharacterHasTorchLitInHands(UICharacterInGameUpdate uICharacter)
	{
		if (uICharacter.RightHandItem != null)
		{
			return !uICharacter.RightHandItem.resourcesItem.IsTorchEmpty();
		}
		else if (uICharacter.LeftHandItem != null)
		{
			return !uICharacter.LeftHandItem.resourcesItem.IsTorchEmpty();
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Guarded so repeated ticks do not re-activate the torch object; DisableTorch has no guard and
	/// logs on each call.
	/// </summary>
	private void EnableTorch()
	{
		if (IsTorchEnabled)
		{
			return;
		}

		IsTorchEnabled = true;
		torch.SetActive(true);
	}
	private void DisableTorch()
	{
		if (DebugPrintManager.Instance.enableTorchDebug)
		{
			Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Inventory, "Torch is/are disabled! ");
		}

		IsTorchEnabled = false;
		torch.SetActive(false);
	}

	/// <summary>
	/// Moves the range by rangeChangeSpeed per second toward newRange, then snaps to it. At speed
	/// 5, fading from 5 down to 2.5 takes about 0.5 s. If the range already lies past newRange in
	/// the fade's direction, the loop exits at once and the range just snaps.
	/// </summary>
	private IEnumerator FadeLightIntensity(bool isDecrease, float newRange)
	{
		float inc = rangeChangeSpeed;

		if (isDecrease)
		{
			inc *= -1;
		}

		while (isDecrease ? myLight.range >= newRange : myLight.range <= newRange)
		{
			myLight.range += Time.deltaTime * inc;
			yield return null;
		}

		myLight.range = newRange;
		yield return null;
	}
	#endregion
}
