/*
 * On start, gives the rigidbody a random spin: a random vector inside the unit sphere, scaled by
 * tumble, so its magnitude is at most tumble radians per second.
 */
using UnityEngine;

/// <summary>
/// Random rotation of the object
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class RandomRotator : MonoBehaviour
{
    [Header("Requires a rigidbody")]
    public float tumble;
    [Header("Is the rotation permanent")]
    public bool rotateForEver;

    private void Start()
    {
        var rigidb = GetComponent<Rigidbody>();

        // Zero angular drag stops physics from slowing the spin.
        if (rotateForEver)
            rigidb.angularDrag = 0;
        
        GetComponent<Rigidbody>().angularVelocity = Random.insideUnitSphere * tumble;
    }
}
