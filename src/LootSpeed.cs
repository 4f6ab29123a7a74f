/*
 * Pushes loot forward in a random horizontal direction on spawn and damps its speed on every
 * physics step.
 */
using UnityEngine;

public class LootSpeed : MonoBehaviour
{
    [SerializeField] float lootSpeed = 1.25f;

    [Range(0f, 1f)]
    [SerializeField] float slowDownPercent = 0.95f;

    [Range(0.1f, 0.5f)]
    [SerializeField] float minVelocityMagnitude = 0.1f;

    Rigidbody rBody;

    void Awake()
    {
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, Random.Range(0, 360), transform.eulerAngles.z);

        rBody = GetComponent<Rigidbody>();
        rBody.AddForce(transform.TransformDirection(Vector3.forward) * lootSpeed, ForceMode.Impulse);
    }

    private void FixedUpdate() {
        if (rBody.velocity.magnitude > minVelocityMagnitude) {
            // At the default setting 5% of speed is lost per step, so 1.25 becomes 1.1875. Damping
            // stops once speed is at or below the minimum.
            rBody.velocity *= slowDownPercent;
        }
    }
}
