/*
 * Runs the binding stone panel. BindingStone's open event shows the panel and, one frame later,
 * collects the outline components of the entries, including inactive ones. Selection events from
 * the entries reach BindingStoneManager only after delayRefreshButtonInteraction, and the teleport
 * button is enabled only while a stone is selected. The first instance to be enabled becomes the
 * static Instance.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static BindingStoneManager;

#pragma warning disable CS0649

public class UIBindingStoneWindow : MonoBehaviour
{
	public static UIBindingStoneWindow Instance;

	[SerializeField]
	private GameObject bindingStonePanel;

	[SerializeField]
	private UnityEngine.UI.Button exitButton;
	[SerializeField]
	private UnityEngine.UI.Button teleportButton;

	[SerializeField]
	private float delayRefreshButtonInteraction = 0.2f;


	private List<UIEnableOutlineOnButton> enableOutlineOnButtonList = new List<UIEnableOutlineOnButton>();

	private void OnEnable()
	{
		// A later instance never replaces the first one.
		if (Instance == null)
		{
			Instance = this;
		}

		UIBindingStoneAssign.SetBindingStoneProperties -= SetBindingStoneProperties;
		UIBindingStoneAssign.SetBindingStoneProperties += SetBindingStoneProperties;

		BindingStone.BindingStoneActivatedOpenMenu -= BindingStoneOpenMenu;
		BindingStone.BindingStoneActivatedOpenMenu += BindingStoneOpenMenu;

		// The listener is added on every enable; RemoveAllListeners in OnDisable keeps it from
		// accumulating.
		exitButton.onClick.AddListener(() =>
		{
			Exit();
		});
		// Teleporting stays disabled until a stone is selected.
		teleportButton.interactable = false;
	}

	private IEnumerator WaitAFrame()
	{
		yield return new WaitForEndOfFrame();
		enableOutlineOnButtonList = GetComponentsInChildren<UIEnableOutlineOnButton>(true).ToList();
	}

	private void OnDisable()
	{
		BindingStone.BindingStoneActivatedOpenMenu -= BindingStoneOpenMenu;
		UIBindingStoneAssign.SetBindingStoneProperties -= SetBindingStoneProperties;
		exitButton.onClick.RemoveAllListeners();
		// Stopping coroutines keeps a delayed selection from reaching the manager after the window
		// closes.
		StopAllCoroutines();
	}

	public bool ReturnIfBindingStoneMenuIsOpened()
	{
		return bindingStonePanel.activeSelf;
	}

	public void BindingStoneCloseMenu()
	{
		bindingStonePanel.SetActive(false);
	}

	private void BindingStoneOpenMenu()
	{
		bindingStonePanel.SetActive(true);
		StartCoroutine(WaitAFrame());
	}

	private void Exit()
	{
		// Exit delegates to the exit button's UIButtonBase, which is searched for among inactive
		// children too.
		exitButton.GetComponentInChildren<UIButtonBase>(true).ButtonClicked();
	}

	public void SetBindingStoneProperties(BindingStoneManager.BindingStoneProperties bindingStoneProperties)
	{
		// Only the latest event wins: if one entry's null deselect is followed within the delay by
		// another entry's click, the pending null is cancelled and that entry's stone is applied.
		StopAllCoroutines();
		StartCoroutine(WaitToCheckButton(bindingStoneProperties));
	}

	private IEnumerator WaitToCheckButton(BindingStoneProperties bindingStoneProperties)
	{
		yield return new WaitForSeconds(delayRefreshButtonInteraction);
		BindingStoneManager.Instance.SetBindingStoneProperties(bindingStoneProperties);

		teleportButton.interactable = bindingStoneProperties != null;

		// Clearing the selection also turns off every collected outline, so no entry still looks
		// selected.
		if (bindingStoneProperties == null)
		{
			foreach (UIEnableOutlineOnButton entry in enableOutlineOnButtonList)
			{
				entry.DisableOutline();
			}
		}
	}
}
