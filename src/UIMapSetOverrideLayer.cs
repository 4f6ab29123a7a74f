/*
 * Each time it is enabled, waits until the end of the frame and then gives the referenced canvas
 * the configured sorting layer name.
 */
using System.Collections;
using UnityEngine;

public class UIMapSetOverrideLayer : MonoBehaviour
{
    [SerializeField]
    private Canvas myCanvas;

    [SerializeField]
    private string myLayerName = "TileMap";

    private void OnEnable()
    {
        StartCoroutine(SetLayerName());
    }

    private IEnumerator SetLayerName()
    {
        yield return new WaitForEndOfFrame();
        myCanvas.sortingLayerName = myLayerName;
    }
}
