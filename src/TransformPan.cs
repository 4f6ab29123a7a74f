/*
 * Pans a chosen transform in world X and Y while the right mouse button is held, following a
 * SmoothDamp-smoothed mouse delta. It does nothing while the player is creating a note. Example
 * with defaults: a steady delta of 1 on Mouse X eases in over about 0.03 seconds, after which the
 * transform moves 3.5 units per frame.
 */
using UnityEngine;

public class TransformPan : MonoBehaviour
{
#pragma warning disable IDE1006 // Styles d'affectation de noms
    [SerializeField]
    [Tooltip("Set the transform you want to pan")]
    private Transform panTransform;

    [Range(0f, 0.5f)]
    [SerializeField]
    private float mouseSmoothTime = 0.03f;
    [SerializeField]
    private float mouseSensitivity = 3.5f;

    Vector2 currentMouseDelta = Vector2.zero;
    Vector2 currentMouseDeltaVelocity = Vector2.zero;

    void LateUpdate()
    {
        // The null check lets the component run in scenes without a player.
        if (PlayerMovement.Instance != null && PlayerMovement.Instance.IsInNoteCreation)
            return;

        if (Input.GetMouseButton(1))
        {
            var targetMouseDelta = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));

            currentMouseDelta = Vector2.SmoothDamp(currentMouseDelta, targetMouseDelta, ref currentMouseDeltaVelocity, mouseSmoothTime);
            // The smoothed delta is kept as it is for the next SmoothDamp; the sensitivity scales the pan alone.
            panTransform.position += new Vector3(currentMouseDelta.x, currentMouseDelta.y, 0) * mouseSensitivity;
        }
    }
#pragma warning restore IDE1006 // Styles d'affectation de noms
}
