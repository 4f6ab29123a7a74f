/*
 * Copies the offset set in the inspector onto the PlayerMovement singleton when called.
 */
using UnityEngine;

public class PlayerHeightDirection : MonoBehaviour
{
    [SerializeField] private Vector3 elevationOffset;
    public void ReturnOrientationAndOffset()
    {
        PlayerMovement.Instance.ElevationOffset = elevationOffset;
    }
}
