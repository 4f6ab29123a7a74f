/*
 * Trigger volume that sets the main camera's near clip plane to clippingCameraDistance while the
 * player is inside. On exit it restores the value captured in Start, and its mesh is hidden so
 * only the collider matters.
 */
using UnityEngine;

public class CameraClipItems : MonoBehaviour
{
  public float clippingCameraDistance = 0.5f;
  private Camera mainCam;

  private float defaultClippingCameraDistance;

  void Start ()
  {
    mainCam = Camera.main;
    defaultClippingCameraDistance = mainCam.nearClipPlane;

    // We make the mesh invisible in game
    GetComponent<MeshRenderer>().enabled = false;
  }

  void OnTriggerEnter (Collider coll)
  {
    if (TagsList.CompareColliderTagWithPlayer(coll))
    {
      mainCam.nearClipPlane = clippingCameraDistance;
    }
  }

  void OnTriggerExit (Collider coll)
  {
    if (TagsList.CompareColliderTagWithPlayer(coll))
    {
      mainCam.nearClipPlane = defaultClippingCameraDistance;
    }
  }
}
