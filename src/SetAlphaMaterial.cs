using UnityEngine;

public class SetAlphaMaterial : MonoBehaviour
{
    //This script sets the alpha value of the materials of the game object and its children
    [SerializeField,Header("Set the alpha value of all children On Enable with the value below")]
    private float alpha;

    private void OnEnable()
    {
        // The true argument includes inactive children.
        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer rend in renderers)
        {
            // Renderer.materials gives per-renderer copies, so shared materials are left as they
            // are.
            foreach (Material mat in rend.materials)
            {
                // Only alpha changes. The RGB values are kept.
                mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, alpha);
            }
        }
    }
}
