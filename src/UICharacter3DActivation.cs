/*
 * Shows or hides the camera group that renders the character; animation events call it, and a
 * missing group is ignored.
 */
using UnityEngine;

#pragma warning disable CS0649

public class UICharacter3DActivation : MonoBehaviour
{
	[Tooltip("The Camera setup group that render the character")]
	[SerializeField]
	private GameObject CameraRenderGroup;

	//Set in the animation event
	public void UpdateCameraRenderVisibility(bool isVisible)
	{
		if (CameraRenderGroup != null)
		{
			CameraRenderGroup.SetActive(isVisible);
		}
	}
}
