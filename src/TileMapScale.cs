/*
 * Zooms a transform with the scroll wheel in LateUpdate, and does nothing while there is no player
 * or a note is being created. Scrolling moves a target value, distance, which is clamped to the
 * range minScale to maxScale. currentScale then eases toward that target each frame and is written
 * to the X and Y scale of scaleTransform.
 */
using UnityEngine;

public class TileMapScale : MonoBehaviour
{
    [Tooltip("Inverse the mouse wheel")]
    [SerializeField]
    private bool inverseZoom = true;

    private float inversedVal = -1;

    [SerializeField]
    private float minScale = 0.5f;

    [SerializeField]
    private float maxScale = 2;

    [SerializeField]
    private float currentScale = 1;

    public float positionLerpSpeed = 5;

    public float zoomSpeed = 0.2f;

    private float distance = 1;

    [SerializeField]
    private Transform scaleTransform;

    public float CurrentScale => currentScale;

    private void LateUpdate()
    {
        if (PlayerMovement.Instance == null)
        {
            return;
        }

        if (PlayerMovement.Instance.IsInNoteCreation)
        {
            return;
        }

        var d = Utils.GetAxisRawScrollUniversal();

        inversedVal = inverseZoom ? -1 : 1;
        if (d != 0f)
        {
            // Each step is proportional to the current target. For example, with d = 1, zoomSpeed
            // 0.2, distance 1 and inverseZoom on, diff is -0.2 and the new distance is 1.2.
            float diff = d * zoomSpeed * Mathf.Abs(distance) * inversedVal;
            distance = Mathf.Clamp(distance - diff, minScale, maxScale);
        }

        // The lerp factor is deltaTime times the speed, so at 60 fps with a speed of 5 about 8% of
        // the remaining gap is closed each frame.
        currentScale = Mathf.Lerp(currentScale, distance, Time.deltaTime * positionLerpSpeed);
        scaleTransform.localScale = new Vector3(currentScale, currentScale, 1);
    }

    private void OnDisable()
    {
        // Setting the target to the current scale stops a pending zoom from resuming when the
        // object is enabled again.
        distance = currentScale;
    }
}
