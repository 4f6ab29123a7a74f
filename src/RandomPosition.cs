/*
 * Each time the object is enabled, it is placed at its first recorded local position plus a
 * separate random offset on each axis, drawn from that axis's Min and Max.
 */
using UnityEngine;

/// <summary>
/// Move one object to one position in 3D space
/// </summary>
public class RandomPosition : MonoBehaviour
{
    private Transform transformGO { get; set; }

    [Header("Bouce between two positions or set random")]
    [SerializeField]
    private float MaxX = 0f;
    [SerializeField]
    private float MinX = 0f;
    [SerializeField]
    private float MaxY = 0f;
    [SerializeField]
    private float MinY = 0f;
    [SerializeField]
    private float MaxZ = 0f;
    [SerializeField]
    private float MinZ = 0f;


    private Vector3 DefaultPosition { get; set; }

    private void OnEnable()
    {
        // The default position is captured only on the first enable, so offsets do not build up
        // across re-enables; with every bound at 0 the object stays where it started.
        if (transformGO == null)
        {
            transformGO = transform;
            DefaultPosition = transformGO.localPosition;
        }

        transformGO.localPosition = new Vector3(DefaultPosition.x + Utils.ReturnRandomFloat(MinX, MaxX), DefaultPosition.y + Utils.ReturnRandomFloat(MinY, MaxY), DefaultPosition.z + Utils.ReturnRandomFloat(MinZ, MaxZ));
    }
}
