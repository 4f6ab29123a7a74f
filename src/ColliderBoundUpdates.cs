/*
 * Gives this object's MeshCollider the shared mesh of the first child MeshFilter. It waits until
 * frame end, then retries every frame until a MeshFilter exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Obsolete("Not Used anymore. Was used for an old projectile gravity test")]
[RequireComponent(typeof(MeshCollider))]
public class ColliderBoundUpdates : MonoBehaviour
{
    [Tooltip("We increase the size of the Y element to make sure we can click on the item if on a PP")]
    [Range(0.1f, 0.3f)]
    public float addSizeColliderY = 0.15f;

    private bool IgnoreStart { get; set; }
    public MeshFilter MyMeshFilter { get; set; }

    void Start()
    {
        if (IgnoreStart)
        {
            return;
        }

        StartCoroutine(UpdateCollider());
    }

    public IEnumerator UpdateCollider()
    {
        // Set first so that a call made before Start keeps Start from launching a second copy.
        IgnoreStart = true;

        yield return new WaitForEndOfFrame();

        while (!MyMeshFilter)
        {
            MyMeshFilter = GetComponentInChildren<MeshFilter>();
            yield return null;
        }

        GetComponent<MeshCollider>().sharedMesh = MyMeshFilter.sharedMesh;
    }
}
