/*
 * Moves the party one stair level up or down in two phases while tilting and shifting the camera.
 * Climb raycasts ahead to find out whether the NavigationGameplay it hits points Up. It flags the
 * team as using navigation gameplay, starts level streaming, runs PreClimb and then ClimbStairs,
 * and clears the flag. PreClimb walks the player closeToStairs forward; ClimbStairs moves the
 * player from there by ClimbLevel and plays footsteps at evenly spaced progress marks. Both phases
 * share the field t as their lerp progress.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using PixelCrushers;

public class Stairs : NavigationGameplay
{
    /// <summary>
    /// This is the reference distance that sets the climb speed ratio in ClimbStairs.
    /// </summary>
    [SerializeField] public float defaultStairsDistance = 4f;
    /// <summary>
    /// The distance covered by the flat approach in PreClimb.
    /// </summary>
    [SerializeField] public float closeToStairs = 1.15f;
    /// <summary>
    /// The camera pitch used when going up; going down uses the negated value.
    /// </summary>
    [SerializeField] public float camAngleGoUP = -15f;
    [SerializeField] public float offsetCamFront = 0.5f;
    /// <summary>
    /// The fraction of climb progress after which the camera turns back toward its default pose.
    /// </summary>
    [SerializeField] public float percentageLerpChangeToDefaultCameras = .5f;

    public float incSpeed = 2f;

    Vector3 startPosition;
    Vector3 endPosition;
    Vector3 midPosition;

    Vector3 startCamPos;
    Vector3 midCamPos;

    float speedRatioBasedonDistance;
    public float currentCamAngle;
    public float defaultCamAngle;

    /// <summary>Current lerp time of the climbing movement</summary>
    private float t;

    /// <summary>
    /// Access method for triggering movement against the object.
    /// </summary>
    /// <returns></returns>    
    public override IEnumerator Climb(bool isClimbingWithPlayer = true)
    {
        startPosition = playerTr.position;
        midPosition = playerTr.position + PlayerMovement.Instance.GetPlayerOrientationVector() * closeToStairs;
        PlayerAudio.Instance.PlayFootSteps();

        bool isGoingUp = false;

        // If the ray misses or hits something without NavigationGameplay, isGoingUp stays false
        // and the camera tilts as for going down.
        if (Physics.Raycast(playerTr.position + Vector3.up * rayCastHeigth, PlayerMovement.Instance.GetPlayerOrientationVector(), out RaycastHit hit, 4.5f))
        {
            NavigationGameplay navHit = hit.transform.gameObject.GetComponent<NavigationGameplay>();

            if (navHit != null)
                isGoingUp = navHit.direction == NavigationGameplay.DirectionNav.Up ? true : false;
        }

        PlayerMovement.Instance.IsTeamUsingNavGameplay(true);
        // Streaming is started without being awaited, so it runs alongside both climb phases.
        StartCoroutine(StreamLevel());
        yield return StartCoroutine(PreClimb());
        yield return StartCoroutine(ClimbStairs(isGoingUp));
        PlayerMovement.Instance.IsTeamUsingNavGameplay(false);

        yield return null;
    }

    private IEnumerator PreClimb()
    {
        t = 0;
        while (t < 1)
        {
            // t can step past 1, but Vector3.Lerp clamps it, so the player ends exactly at
            // midPosition.
            t += Time.deltaTime * (moveSpeedChange / gridSize) * factor * incSpeed;
            playerTr.position = Vector3.Lerp(startPosition, midPosition, t);

            yield return null;
        }
        yield return null;
    }

    private IEnumerator ClimbStairs(bool isMovingUp)
    {
        t = 0;
        // The end is taken from the actual position after PreClimb, not from midPosition.
        endPosition = playerTr.position + ClimbLevel;
        startCamPos = cameraTr.localPosition;
        midCamPos = new Vector3(cameraTr.localPosition.x, cameraTr.localPosition.y, cameraTr.localPosition.z + offsetCamFront);

        if (isMovingUp)
        {
            currentCamAngle = camAngleGoUP;
        }
        else
            currentCamAngle = -camAngleGoUP;

        //Set the multiplier so the player goes at the same speed when moving in X axis and Y axis
        speedRatioBasedonDistance = Mathf.Abs(defaultStairsDistance / Vector3.Distance(midPosition, endPosition));

        //Add an offset value to match how many steps we walk over the stairs
        float offsetAmount = Mathf.Abs(offsetVertical) >= Mathf.Abs(offsetHorizontal) ? Mathf.Abs(offsetVertical) : Mathf.Abs(offsetHorizontal);
        // cnt indexes the next footstep mark that has not been played yet.
        int cnt = 0;

        List<StairsSteps> stairsSteps = new List<StairsSteps>();
        for (int i = 0; i < offsetAmount; i++)
        {
            // The marks are evenly spaced fractions of progress; an offsetAmount of 4 gives 0.25,
            // 0.5, 0.75 and 1.0.
            stairsSteps.Add(new StairsSteps { minValue = (i + 1) / offsetAmount });
        }

        // The target is the last known position plus one tile in the facing direction plus
        // ClimbLevel.
        PlayerPositionManager.Instance.MyPlayer.PlayerMoveToPosition = PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition + PlayerMovement.Instance.GetPlayerOrientationVector() * gridSize + ClimbLevel;
        float stairsSpeedModifier = PlayerMovement.Instance.stairsSpeedModifier;

        while (t < 1)
        {
            // speedRatioBasedonDistance keeps the linear speed steady. With a
            // defaultStairsDistance of 4 and an 8-unit climb the ratio is 0.5, so t grows half as
            // fast and the longer path takes twice as long.
            t += Time.deltaTime * (moveSpeedChange / gridSize) * factor * speedRatioBasedonDistance * stairsSpeedModifier;
            playerTr.position = Vector3.Lerp(midPosition, endPosition, t);

            // With the default fraction of 0.5, both branches give the midpoint angle and position
            // where they switch, so the camera moves without a jump.
            if (t <= percentageLerpChangeToDefaultCameras)
            {
                cameraTr.localRotation = Quaternion.Slerp(Quaternion.AngleAxis(defaultCamAngle, Vector3.right), Quaternion.AngleAxis(currentCamAngle, Vector3.right), t);
                cameraTr.localPosition = Vector3.Lerp(startCamPos, midCamPos, t);
            }
            else
            {
                cameraTr.localRotation = Quaternion.Slerp(Quaternion.AngleAxis(currentCamAngle, Vector3.right), Quaternion.AngleAxis(defaultCamAngle, Vector3.right), t);
                cameraTr.localPosition = Vector3.Lerp(midCamPos, startCamPos, t);
            }

            // At most one footstep plays per frame, for the next mark that t has reached.
            if (stairsSteps[cnt] != null && t >= stairsSteps[cnt].minValue && stairsSteps[cnt].isChecked == false)
            {
                PlayerAudio.Instance.PlayFootSteps();
                cnt++;
            }


            yield return null;
        }

        yield return null;
    }

    /// <summary>
    /// Holds one footstep mark as a progress threshold between 0 and 1.
    /// </summary>
    public class StairsSteps
    {
        public float minValue;
        public bool isChecked;
    }
}
