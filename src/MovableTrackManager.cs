/*
 * At Start, deactivates the left trigger object when the direction is TurnRight and the right one
 * when it is TurnLeft. Any other direction leaves both triggers active.
 */
using UnityEngine;

public class MovableTrackManager : MonoBehaviour
{
    [Header("Updates the box colliders so we only have one ")]
    public MovableCartTrack.TrackDirection mySelectedTrackDirection;

    public GameObject trackDirectionRight;

    public GameObject trackDirectionLeft;

    private void Start()
    {
        if (mySelectedTrackDirection == MovableCartTrack.TrackDirection.TurnRight)
        {
            trackDirectionLeft.SetActive(false);
        }

        if (mySelectedTrackDirection == MovableCartTrack.TrackDirection.TurnLeft)
        {
            trackDirectionRight.SetActive(false);
        }
    }
}
