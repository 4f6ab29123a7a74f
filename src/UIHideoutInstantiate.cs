/*
 * Builds the hideout list once. When enabled with no children, it waits for HideoutManager to
 * exist and to report its dictionary complete, then waits one more frame. It then spawns one
 * network group per dictionary key and passes that key to its UIHideoutNetwork.
 * ResetHideoutListOnLoad destroys the children, so the next enable rebuilds the list.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;


#pragma warning disable CS0649

public class UIHideoutInstantiate : MonoBehaviour
{
	[Tooltip("The hideout UI Location prefab")]
	[SerializeField]
	private GameObject hideoutNetworkGroupInstance;

	private void OnEnable()
	{
		// A list that is already built is not duplicated when the object is re-enabled.
		if (transform.childCount == 0)
		{
			StartCoroutine(SetHideoutComponents());
		}
	}

	private IEnumerator SetHideoutComponents()
	{
		while (HideoutManager.Instance == null)
		{
			yield return null;
		}

		//prevent spamming the sprite updater
		while (!HideoutManager.Instance.HideoutDictIsComplete)
		{
			yield return null;
		}

		yield return new WaitForEndOfFrame();

		foreach (var entry in HideoutManager.Instance.dictOfHideoutNetwork)
		{
			Instantiate(hideoutNetworkGroupInstance, transform).GetComponentInChildren<UIHideoutNetwork>().InstantiateGroup(entry.Key);
		}
	}

	public void ResetHideoutListOnLoad()
	{
		// Destroy is deferred, so every child is reached and childCount reads zero only from the
		// next frame on.
		for (int i = 0; i < transform.childCount; i++)
		{
			Destroy(transform.GetChild(i).gameObject);
		}
	}
}
