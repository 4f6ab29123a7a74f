/*
 * At Start, turns on the _EMISSION shader keyword on the instance material of each listed
 * renderer.
 */
using UnityEngine;

public class EnableEmissive : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer[] meshRenderers;

    private void Start()
    {
        if (meshRenderers.Length > 0)
        {
            foreach (MeshRenderer meshRenderer in meshRenderers)
            {
                meshRenderer.material.EnableKeyword("_EMISSION");
            }
        }
    }
} 
