/*
 * A track trigger that writes its direction, offsets, speed and stop flags into the
 * MovableCartTrack above any MineCart-tagged collider that enters it. The cart reads these values
 * when its current clip ends. The trigger ignores a cart whose last applied trigger was this one.
 * When ignorePerpendicularTrackDetector is set, it also ignores a cart entering almost exactly
 * side-on.
 */
using UnityEngine;

public class MovableTrackDirection : MonoBehaviour
{
    [SerializeField] private GUIDGenerator myGUID;

    [Tooltip("If TRUE, will check if the directions are perpendicual, and ignore it. Allows to have closed circuit and avoid track detecting straight direction when close to a curve.")]
    [SerializeField] private bool ignorePerpendicularTrackDetector = true;

    [Tooltip("If we want to force stop the cart at the end of a clip animation.")]
    public bool shoulStopCart;

    [Tooltip("If true, the cart will be removed from the world when it stops")]
    [ConditionalHide("shoulStopCart", true)]
    public bool shouldRemoveCartOnStop;

    [ConditionalHide("shoulStopCart", true)]
    public bool shouldHideCreatureOnStop;

    [Space(6)]
    public MovableCartTrack.TrackDirection myTrackDirection;

    /// <summary>
    /// The defaults -3 and 2 match the cart's own defaults.
    /// </summary>
    public float travelDistanceX = -3;

    public float travelDistanceY;

    public float travelDistanceZ;

    public float animationSpeedModifier = 2;

    public bool enableAngleDebug;

    private Transform myTransform;

    private void Awake()
    {
        myTransform = transform;
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.MineCart)))
        {
            if (enableAngleDebug)
            {
                Vector3 directionToCart = other.transform.position - myTransform.position;
                float angle = Vector3.Angle(directionToCart, transform.forward);
                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.PathCreation, "1. Debug Break " + directionToCart + " " + angle, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            }

            if (ignorePerpendicularTrackDetector)
            {
                // The check ignores entry only when the angle to forward is between 90 and 91
                // degrees. At 90.5 degrees the value is 0.5 and the entry is ignored. At 89.5
                // degrees the value is -0.5 and the trigger applies.
                float angle = Mathf.Abs(Vector3.Angle(other.transform.position - myTransform.position, transform.forward)) - 90;
                
                if(angle <= 1 && angle >= 0)
                {
                    return;
                }
            }

            MovableCartTrack cartTracker = other.GetComponentInParent<MovableCartTrack>();

            if (cartTracker)
            {
                // Matching GUIDs show that this trigger already wrote to the cart, so re-entering
                // it changes nothing.
                if(cartTracker.CurrentTrackId == myGUID._id)
                {
                    return;
                }

                cartTracker.MyNextTrackDirection = myTrackDirection;
                cartTracker.TravelDistanceX = travelDistanceX;
                cartTracker.TravelDistanceY = travelDistanceY;
                cartTracker.TravelDistanceZ = travelDistanceZ;
                cartTracker.AnimationSpeedModifier = animationSpeedModifier;
                cartTracker.ShouldStopCart = shoulStopCart;
                cartTracker.ShouldHideCreature = shouldHideCreatureOnStop;
                cartTracker.ShouldRemoveCartOnStop = shouldRemoveCartOnStop;
                // Stored last, so the GUID check above blocks a repeat from this trigger until
                // another trigger writes.
                cartTracker.CurrentTrackId = myGUID._id;
            }
        }
    }
}
