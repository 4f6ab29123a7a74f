/*
 * Each pointer click on this object toggles the assigned foldout panel between shown and hidden.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIFoldoutPanel : MonoBehaviour, IPointerClickHandler
{
	[Tooltip("Open, close the specified panel when the player clicks on the button")]
	[SerializeField] private GameObject foldoutPanel;

	public void OnPointerClick(PointerEventData eventData)
	{
		#region Set Foldout Panel Visibility
		foldoutPanel.SetActive(!foldoutPanel.activeSelf);
		#endregion
	}
}
