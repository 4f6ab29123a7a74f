using UnityEngine;


/// <summary>
/// This script moves the rigidbody by seting the velocity a fixed amount in the forward direction,
/// after being created. (Works for projectiles that fly forward using physics)
/// </summary>
public class Mover : MonoBehaviour
{

    // Speed to move the rigidbody.
    [Tooltip("If the speed is lower than 0.1f, we don't set the velocity")]
    public float speed;

    [Tooltip("If true, will trigger on enable instead of start. Useful for pooling the tems using the Mover class.")]
    [SerializeField] private bool shouldTriggerOnEnable = false;

    /// <summary>
    /// Looked up lazily on the first launch and kept for later enables.
    /// </summary>
    private Rigidbody MyRigidbody { get; set; }

    //If this object is pooled, as it is re-enabled the MyRigidbody.velocity may not have been reset do to how Unity may get to this a frame before the rigidbody actually gets
    //to reset it's velocity. Hanling the Rigidbody reset and velocity modification in this function ensures it'l always get set in the right order.
    private void OnEnable()
    {
        if (shouldTriggerOnEnable)
        {
            StartVelocityProjectile();
        }
    }

    private void OnDisable()
    {
        // Needs a launch to have run first, since MyRigidbody is only set there; clearing velocity
        // here stops a pooled object reappearing with old motion.
        MyRigidbody.velocity = Vector3.zero;
        // Cleared so a reused projectile does not inherit the previous shooter's velocity.
        parentVelocity = Vector3.zero;
    }

    private void Start()
    {
        if (!shouldTriggerOnEnable)
        {
            StartVelocityProjectile();
        }
    }

    //Here we just use parent velocity and add the projectile's velocity from the get go. We can do this with OnEnable in pooled projectiles since
    //the parent velocity is set in the enable function of the gun.
    //If it wasn't pooled the gun would spawn the projectile, then set it's parent velocity so it would get the final velocity to have.
    //With that we cannot control the rigidbody here in the start method.
    private void StartVelocityProjectile()
    {

        if (MyRigidbody == null)
        {
            MyRigidbody = GetComponent<Rigidbody>();
        }

        // Only the parent velocity's direction is added, so its contribution is at most one unit;
        // e.g. parent (0,0,10) with speed 20 forward gives 21 along z. At speed 0.1 or below
        // nothing is set.
        if (speed > 0.1f && MyRigidbody != null)
            MyRigidbody.velocity = (parentVelocity.normalized) + transform.TransformDirection(Vector3.forward) * speed;
    }

    //This function gets called by gun shoot to set the velocity of whatever the gun 'i's carrying at the time.
    public Vector3 ParentVelocity { set { parentVelocity = value; } }

    //There's no parent velocity by default.
    private Vector3 parentVelocity = Vector3.zero;

}
