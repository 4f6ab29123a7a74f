/*
 * Sets the box collider sizes on every Critters component under this object, matching colliders by
 * name: those named critterCollNameTriggerExit get the comes-back size and those named
 * critterCollNameTriggerEnter get the leave size. With isDefault true the base sizes are used;
 * otherwise they are multiplied by the matching override factor. Box colliders with other names
 * are left as they are.
 */
using UnityEngine;

public class CrittersSetDetection : MonoBehaviour
{
    [Range(1f, 5f), SerializeField, Tooltip("Increase the \"enter\" detection radius for the critter to leave")] private float overrideDetectionRadiusLeave = 1f;
    [SerializeField] private Vector3 defaultColliderSizeLeave = new Vector3(6, 3, 6);

    [SerializeField, Range(1f, 5f), Tooltip("Increase the \"inside\" detection radius of the critter before it comes back.")] private float overrideDetectionRadiusComesBack = 1f;
    [SerializeField] private Vector3 defaultColliderSizeComesBack = new Vector3(16f,8f,16f);

    [SerializeField] private string critterCollNameTriggerEnter = "TriggerEnter";
    [SerializeField] private string critterCollNameTriggerExit = "TriggerExit";

    private void SetCollisionSize(bool isDefault)
    {
        var foundCritters = GetComponentsInChildren<Critters>();
        foreach (Critters critter in foundCritters)
        {
            var foundColliders = critter.GetComponentsInChildren<BoxCollider>();
            foreach (BoxCollider col in foundColliders)
            {
                if (col.name == critterCollNameTriggerExit)
                {
                    if (isDefault)
                        col.size = defaultColliderSizeComesBack;
                    else
                        col.size = defaultColliderSizeComesBack * overrideDetectionRadiusComesBack;

                }
                else if (col.name == critterCollNameTriggerEnter)
                {
                    if (isDefault)
                        col.size = defaultColliderSizeLeave;
                    else
                        col.size = defaultColliderSizeLeave * overrideDetectionRadiusLeave;
                }

            }
        }
    }
}
