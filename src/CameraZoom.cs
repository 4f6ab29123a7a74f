/*
 * Zooms an orthographic camera with scroll input, easing its orthographic size each frame toward a
 * target clamped between the minimum and maximum.
 */
using UnityEngine;

public class CameraZoom : MonoBehaviour
{
    [Header("Distances used for Orthographic Mode")] [SerializeField]
    private float minDistanceOrtho = 10f;

    [SerializeField] private float maxDistanceOrtho = 17f;

    [Header("General variables for camera option")] [SerializeField]
    private float currentDistanceOrtho = 13f;

    public float positionLerpSpeed = 5f;
    public float zoomSpeed = 0.2f;

    private Camera cam;
    /// <summary>
    /// Holds the clamped target size, while currentDistanceOrtho holds the eased size that is
    /// actually applied.
    /// </summary>
    private float distance = 10f;

    private void OnEnable()
    {
        cam = GetComponent<Camera>();
        cam.orthographicSize = currentDistanceOrtho;
        distance = currentDistanceOrtho;
    }

    public float MaxDistanceCamOrtho => maxDistanceOrtho;

    private void LateUpdate()
    {
        // The scroll is scaled by the target size, so steps grow with the size: a target of 10,
        // scroll 1 and zoomSpeed 0.2 give a step of 2; a target of 17 gives 3.4.
        var scroll = Utils.GetAxisRawScrollUniversal() * zoomSpeed * Mathf.Abs(distance);

        // ORTHOGRAPHIC
        if (cam.orthographic)
        {
            // A positive scroll shrinks the target, and the clamp keeps it between 10 and 17 with
            // the defaults.
            distance = Mathf.Clamp(distance - scroll, minDistanceOrtho, maxDistanceOrtho);

            // Each frame covers a fraction of the remaining gap: at 60 fps, 5/60 ≈ 0.083, so
            // moving from 13 toward 10 gives about 12.75. Lerp clamps its factor, so long frames
            // land exactly on the target.
            currentDistanceOrtho =
                Mathf.Lerp(currentDistanceOrtho, distance, Time.deltaTime * positionLerpSpeed);
            cam.orthographicSize = currentDistanceOrtho;
        }
    }
}
