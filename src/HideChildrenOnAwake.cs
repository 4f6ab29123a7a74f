/*
 * Shows, hides, deactivates or destroys renderers on three optional targets: a list of objects,
 * every renderer under hideChildrenFromParentGroup except one on this component's own object, and
 * every renderer in hideGroup including its root. OnEnable applies hideAll, so setting it false
 * shows the renderers instead. disableGameObjects takes priority over DestroyAll.
 */
using UnityEngine;

/// <summary>
/// A clean way to remove or hide renderers.
/// </summary>
public class HideChildrenOnAwake : MonoBehaviour
{
    [Header("Can destroy or hide renderer in game - should only destroy when item can be hidden by the camera")]
    public bool hideAll = true;

    public bool DestroyAll;

    [Tooltip("Should we disable the gameobject instead")] [Space(6)]
    public bool disableGameObjects;

    [Header("All the children only")]
    [Tooltip("If we set the parent, only the children will be hidden.")]
    public GameObject hideChildrenFromParentGroup;

    [Header("Parent and children's mesh renderer")]
    [Tooltip("If we set the parent, the children and the parent will be hidden.")]
    public GameObject hideGroup;

    [Space(4)] [Header("List of gameobjects' mesh renderer")] [Tooltip("If we prefer, we can hide specific items")]
    public GameObject[] listOfObjectsToHide;

    [Space(4)] [Header("Destroy / Hide in editor")]
    public bool hideInEditor;

    private void OnEnable()
    {
        HideAll(hideAll);
    }

    public void HideAll(bool isHidden)
    {
        // Only a warning: with nothing assigned the loops below just find no renderers.
        if (listOfObjectsToHide.Length < 1 && hideGroup == null && hideChildrenFromParentGroup == null)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.AI,
                "The listOfObjectsToHide or hideGroup is empty! Did you forget to add the renderers or group?",
                Utils.DebugCode.Informative, "",
                Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }

        foreach (var objects in listOfObjectsToHide)
        {
            // GetComponents looks at the listed object alone, not its children.
            var renderers = objects.GetComponents<Renderer>();

            if (disableGameObjects)
            {
                objects.SetActive(isHidden == false);
            }

            foreach (var renderer in renderers)
            {
                if (disableGameObjects)
                {
                    renderer.gameObject.SetActive(isHidden == false);
                }
                else
                {
                    if (DestroyAll == false)
                    {
                        // Setting enabled to the opposite of isHidden lets HideAll(false) show the
                        // same renderers again.
                        renderer.enabled = isHidden == false;
                    }
                    else
                    {
                        // Destroying removes the renderer for good; a later HideAll(false) finds
                        // nothing to show.
                        Destroy(renderer);
                    }
                }
            }
        }

        if (hideChildrenFromParentGroup)
        {
            // GetComponentsInChildren without an argument skips inactive objects, so renderers
            // deactivated by an earlier call with disableGameObjects are not found to be
            // reactivated.
            var meshRenderer = hideChildrenFromParentGroup.GetComponentsInChildren<Renderer>();
            // m is the renderer on this component's own object; it is skipped so that renderer is
            // left alone even when it sits under the parent group.
            var m = this.GetComponent<Renderer>();

            foreach (var renderer in meshRenderer)
            {
                if (renderer != m)
                {
                    if (disableGameObjects)
                    {
                        // Deactivating the renderer's object also deactivates everything below it.
                        renderer.gameObject.SetActive(isHidden == false);
                    }
                    else
                    {
                        if (DestroyAll == false)
                        {
                            renderer.enabled = isHidden == false;
                        }
                        else
                        {
                            Destroy(renderer);
                        }
                    }
                }
            }
        }

        if (hideGroup)
        {
            // GetComponentsInChildren includes hideGroup's own renderer, which is why the root is
            // hidden along with its children.
            var meshRenderer = hideGroup.GetComponentsInChildren<Renderer>();
            {
                foreach (var meshRend in meshRenderer)
                {
                    if (disableGameObjects)
                    {
                        meshRend.gameObject.SetActive(isHidden == false);
                    }
                    else
                    {
                        if (DestroyAll == false)
                        {
                            meshRend.enabled = isHidden == false;
                        }
                        else
                        {
                            Destroy(meshRend);
                        }
                    }
                }
            }
        }
    }
}
