using UnityEngine;

/// <summary>
/// A clean way to remove or hide a renderer.
/// </summary>
public class HideSelfOnAwake : MonoBehaviour
{
    [Space(4)] [Header("Destroy / Hide in editor")]
    public bool hideInEditor;

    [Header("Can destroy or hide renderer in game - should only destroy when item can be hidden by the camera")]
    public bool hideSelf = true;

    public bool DestroySelf;

    /// <summary>
    /// When this gameobject is active and this script is attached to the gameobject, check if we want to hide that gameobject.
    /// </summary>
    private void OnEnable()
    {
        // Runs on every enable, applying hideSelf each time.
        HideSelf(hideSelf);
    }

    /// <summary>
    /// Set the renderer on or off.
    /// </summary>
    /// <param name="isHidden">Pass TRUE to hide the renderer.</param>
    public void HideSelf(bool isHidden)
    {
        // Uses only the Renderer on this GameObject. The destroy branch ignores isHidden.
        var meshRenderer = GetComponent<Renderer>();
        if (!DestroySelf)
        {
            meshRenderer.enabled = isHidden == false;
        }
        else
        {
            Destroy(meshRenderer);
        }
    }
}
