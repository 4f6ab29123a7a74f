/*
 * Builds one hideout network header a frame after InstantiateGroup. It instantiates the header,
 * sets its localized "Areas/" name, and hands the network to the header's
 * UIHideoutNetworkReferences, which spawns the hideouts. Finally it shows whether the network is
 * completed.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;


#pragma warning disable CS0649

public class UIHideoutNetwork : MonoBehaviour
{
	[Tooltip("The hideout Network prefab")]
	[SerializeField]
	private GameObject hideoutNetworkInstance;

	[SerializeField]
	private HideoutNetworkGroup.HideoutNetwork hideoutNetwork;

	public void InstantiateGroup(HideoutNetworkGroup.HideoutNetwork hideoutNetworkGroup)
	{
		// The network is stored before the coroutine starts, because SpawnGroup reads it only
		// after the frame wait.
		hideoutNetwork = hideoutNetworkGroup;
		StartCoroutine(SpawnGroup());
	}

	private IEnumerator SpawnGroup()
	{
		yield return new WaitForEndOfFrame();
		
		var _result = Instantiate(hideoutNetworkInstance, transform);
		_result.GetComponentInChildren<TextMeshProUGUI>().text = I2.Loc.LocalizationManager.GetTranslation("Areas/" + hideoutNetwork.ToString());

		var hideoutNetworkReferences = _result.GetComponentInChildren<UIHideoutNetworkReferences>();
		// The network is given to the references first, so their later discovery refreshes query
		// this network.
		hideoutNetworkReferences.SetHideoutLocationRefs(hideoutNetwork);
		hideoutNetworkReferences.SetHideoutSprite(HideoutManager.Instance.ReturnIfNeworkCompleted(hideoutNetwork));
	}
}
