/*
 * At Start, either switches on a configured object and its extra objects, optionally hiding a
 * child light in each, or, when that mode is off, writes zero to a float property on every listed
 * renderer if emissive is set disabled. The two modes exclude each other: with enableGameObject
 * true, the renderer pass is skipped entirely.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisableEmissive : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer[] meshRenderers;

    [SerializeField]
    private bool isEmissiveEnabled = true;

    // Disable and enable game objects
    [ConditionalHide("enableGameObject", true)]
    [SerializeField]
    [Tooltip("Should we enable the light")]
    private bool enableLight = true;

    [SerializeField]
    [Tooltip("Should we enable the flame vfx")]
    private bool enableGameObject = false;

    [SerializeField]
    private List<GameObject> extraObjectsToEnable;

    [SerializeField]
    private GameObject objectToEnable;

    [SerializeField]
    private string emissionValueName = "_EMISSION";

    void Start()
    {
        // Disable or enable game object
        if (enableGameObject)
        {
            if (objectToEnable)
            {
                // The extra objects are switched on only when objectToEnable is assigned; with it
                // empty, the list stays as it is, though its lights may still be turned off below.
                objectToEnable.SetActive(true);

                if(extraObjectsToEnable != null)
                {
                    foreach(GameObject go in extraObjectsToEnable)
                    {
                        go.SetActive(true);
                    }
                }
            }

            if (!enableLight && objectToEnable != null)
            {
                // Only the first Light found under the object is hidden, by deactivating the
                // GameObject that holds it.
                Light light = objectToEnable.GetComponentInChildren<Light>();
                if(light)
                {
                    light.gameObject.SetActive(false);
                }
            }

            if (!enableLight && extraObjectsToEnable != null)
            {
                foreach (GameObject go in extraObjectsToEnable)
                {
                    Light light = go.GetComponentInChildren<Light>();
                    if (light)
                    {
                        light.gameObject.SetActive(false);
                    }
                }
            }
        }
        else
        {
            // Disable or enable emissive
            if (meshRenderers.Length > 0)
            {
                // With emissive left enabled, nothing is written, so the materials keep their own
                // values.
                if(!isEmissiveEnabled)
                {
                    SetEmissive();
                }
            }
        }
    }

    private void SetEmissive(float isEnabled = 0)
    {
        MaterialPropertyBlock properties = new MaterialPropertyBlock();

        foreach (MeshRenderer meshRenderer in meshRenderers)
        {
            // Reading the renderer's current block first keeps any other overrides already on it,
            // and one block object is reused across all renderers.
            meshRenderer.GetPropertyBlock(properties);
            properties.SetFloat(emissionValueName, isEnabled);
            meshRenderer.SetPropertyBlock(properties);
        }
    }
}
