/*
 * Acts as a network header. It shows whether its network is complete and spawns one location entry
 * per hideout in that network, placing the entries beside itself under its parent.
 * UpdateHideoutVisibility flips those entries on and off, like an expand/collapse toggle. The
 * completion sprite is refreshed on enable and on every discovery event.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

#pragma warning disable CS0649

public class UIHideoutNetworkReferences : MonoBehaviour
{
	[Tooltip("The hideout Location prefab")]
	[SerializeField]
	private GameObject hideoutLocationInstance;

	[SerializeField]
	private GameObject spriteFoundGO;
	[SerializeField]
	private GameObject spriteNotFoundGO;

	private List<HideoutManager.HideoutProperties> hideoutProperties = new List<HideoutManager.HideoutProperties>();
	private List<GameObject> hideouts = new List<GameObject>();

	private HideoutNetworkGroup.HideoutNetwork hideoutNetwork;

	private void OnEnable()
	{
		HideoutManager.HideoutIsDiscovered -= HideoutManager_HideoutIsDiscovered;
		HideoutManager.HideoutIsDiscovered += HideoutManager_HideoutIsDiscovered;

		// OnEnable already runs during Instantiate, before SetHideoutLocationRefs, so this first
		// query uses the enum's default value; UIHideoutNetwork sets the correct sprite right
		// afterwards.
		HideoutManager_HideoutIsDiscovered();
	}

	private void OnDisable()
	{
		HideoutManager.HideoutIsDiscovered -= HideoutManager_HideoutIsDiscovered;
	}

	private void HideoutManager_HideoutIsDiscovered()
	{
		SetHideoutSprite(HideoutManager.Instance.ReturnIfNeworkCompleted(hideoutNetwork));
	}

	public void SetHideoutLocationRefs(HideoutNetworkGroup.HideoutNetwork network)
	{
		// hideouts tracks only the entries spawned for the current network.
		hideouts.Clear();
		hideoutNetwork = network;

		StartCoroutine(InstantiateHideouts());
	}

	public void SetHideoutSprite(bool isFound)
	{
		spriteFoundGO.SetActive(isFound);
		spriteNotFoundGO.SetActive(!isFound);
	}

	private IEnumerator InstantiateHideouts()
	{
		// The network's hideout list is read before the wait; a network missing from the
		// dictionary throws at this point.
		hideoutProperties = HideoutManager.Instance.dictOfHideoutNetwork[hideoutNetwork];

		yield return new WaitForEndOfFrame();

		for (int i = 0; i < hideoutProperties.Count; i++)
		{
			// The entries are parented to this header's parent, so they appear as siblings of the
			// header rather than as its children.
			var _hideout = Instantiate(hideoutLocationInstance, transform.parent);
			var _hideoutRef = _hideout.GetComponentInChildren<UIHideoutLocationReferences>();

			// The GUID is stored so that the entry's own discovery refreshes check the right
			// hideout.
			_hideoutRef.hideoutGUID = hideoutProperties[i].guid;
			_hideoutRef.SetHideoutSprite(HideoutManager.Instance.ReturnIfHideoutAlreadyActivated(hideoutProperties[i].guid));
			_hideout.GetComponentInChildren<TextMeshProUGUI>().text = I2.Loc.LocalizationManager.GetTranslation("Areas/" + hideoutProperties[i].hideoutName);

			hideouts.Add(_hideout);
		}
	}

	public void UpdateHideoutVisibility()
	{
		for (int i = 0; i < hideouts.Count; i++)
		{
			// Each entry is flipped independently, so calling this twice restores the original
			// visibility.
			hideouts[i].SetActive(!hideouts[i].activeSelf);
		}
	}
}
