/*
 * Every intervalUpdate frames, while the referenced box collider is enabled, sets its center to
 * this transform's local position, or to zero once local z reaches minValueToIgnoreMvt.
 */
using UnityEngine;

public class CreatureAnimCollider : MonoBehaviour
{
    [Tooltip("Runs the script on update every [x] frames")]
    public int intervalUpdate = 2;
    public float minValueToIgnoreMvt = 2.975f;
    [SerializeField] private BoxCollider creatureCollider; // Copy value from the main creature collider

    private void Update()
    {
        // With the default of 2, the body runs on even frame counts only.
        if (Time.frameCount % intervalUpdate != 0)
        {
            return;
        }

        if (creatureCollider != null && creatureCollider.enabled)
        {
            if (transform.localPosition.z >= minValueToIgnoreMvt)
            {
                creatureCollider.center = Vector3.zero;
            }
            else
            {
                creatureCollider.center = transform.localPosition;
            }
        }
    }
}
