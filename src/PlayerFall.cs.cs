/*
 * Runs a player fall as a chain of coroutines that move the player and tilt the camera together.
 * StartFall sets PlayerMovement's IsFalling flag and can first run Prefall along a curve into the
 * hole. It then does either a short one-tile drop with a camera shake, or Fall, which moves the
 * player by offsetPos and tilts the camera more slowly while in water. After landing the camera
 * eases back, damage and achievements are applied, and ResetCharacter runs. InterruptPlayerFalling
 * stops every coroutine on this component and levels the camera pitch.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Guarantees the PlayerAudio component exists, so the GetComponent call in Awake finds it.
/// </summary>
[RequireComponent(typeof(PlayerAudio))]
public class PlayerFall : NavigationBase
{
    [Header("Custom variables for falling")]
    [Tooltip("Speed at which the camera will move to reach the specified angled rotation")]
    public float cameraRotationSpeed = 5f;
    [Tooltip("Angle the camera will move at when prefalling falling")]
    public int cameraPrefallRotationOrientation = 35;
    [Tooltip("Angle the camera will move at when falling")]
    public int cameraMaxRotationOrientation = -30;
    [Tooltip("Speed at which the camera will lerp back to the normal position after hitting the ground")]
    public float cameraResetSpeedOnFall = 6f;

    [Range(0f, 1f)]
    [Tooltip("This is the modifier for falling in the water")]
    public float slowDownPercentInWater = 0.5f;

    //Calcaultes valuse for falling; sped/time to get to position at desired height
    private const float defaultSpeedHeight = 9f;
    /// <summary>
    /// Delay in seconds before the long fall sound starts, so it begins a quarter second into the
    /// fall.
    /// </summary>
    private const float waitTimeBeforePlayFall = 0.250f;
    private PlayerAudio PlayerAudio;
    /// <summary>
    /// Recomputed at the start of each Fall from the fall distance; it scales how fast the player's
    /// position moves along the fall.
    /// </summary>
    private float SpeedRatioBasedOnDistance { get; set; }
    private float UnderwaterSpeedRatioBasedOnDistance { get; set; }
    private float UnderwaterRotationSpeed { get; set; }
    public bool ShouldOverrideDefaultSpeedHeight { get; set; } = false;
    public float OverrideDefaultSpeedHeight { get; set; }

    private void Awake()
    {
        PlayerAudio = GetComponent<PlayerAudio>();
    }

    /// <summary>
    /// The one-tile path ignores distance, offsetPos and dmg; those are only passed on to Fall.
    /// </summary>
    public IEnumerator StartFall(bool isOneTileFall, bool hasPrefall, Vector3 startPos, Vector3 midPos, Vector3 endPos, float distance, Vector3 offsetPos, int dmg)
    {
        PlayerMovement.Instance.IsFalling = true;

        //Start falling
        if (!isOneTileFall)
        {
            // Started without waiting, so the delayed sound runs alongside Prefall and Fall;
            // one-tile falls play the short fall sound instead.
            StartCoroutine(StartFallAudio());
        }

        //Prefall to animate going into the hole
        if (hasPrefall)
        {
            yield return StartCoroutine(Prefall(startPos, midPos, endPos));
        }

        //Check if fall is 1 tile, do a different animation, or full fall
        if (isOneTileFall)
        {
            PlayerAudio.Instance.PlayShortFall();
            // The camera starts at the prefall tilt and MoveCameraBack eases it back to the
            // current rotation while the shake plays; ResetCharacter runs when the shake ends.
            Quaternion startRot = cameraTr.rotation;
            Quaternion endRot = Quaternion.Euler(cameraPrefallRotationOrientation, cameraTr.rotation.eulerAngles.y, cameraTr.rotation.eulerAngles.z);

            StartCoroutine(MoveCameraBack(endRot, startRot));
            yield return StartCoroutine(PlayerMovement.Instance.CameraShake());

            ResetCharacter();
        }
        else
        {
            yield return StartCoroutine(Fall(distance, offsetPos, dmg));
        }

        yield return null;
    }

    private IEnumerator StartFallAudio()
    {
        yield return new WaitForSeconds(waitTimeBeforePlayFall);
        PlayerAudio.PlayFall();
    }

    private IEnumerator Prefall(Vector3 startPos, Vector3 midPos, Vector3 endPos)
    {
        float t = 0f;
        float t2 = 0f;

        Quaternion startRot = cameraTr.rotation;
        Quaternion endRot = Quaternion.Euler(cameraPrefallRotationOrientation, cameraTr.rotation.eulerAngles.y, cameraTr.rotation.eulerAngles.z);

        while (t < 1)
        {
            // Doubling deltaTime makes the prefall take about half a second.
            t += Time.deltaTime * 2f;

            // Nested lerps form a quadratic Bezier curve with midPos as the control point;
            // Vector3.Lerp clamps t, so an overshoot past 1 on the last frame still lands exactly
            // on endPos.
            Vector3 Position1 = Vector3.Lerp(startPos, midPos, t);
            Vector3 Position2 = Vector3.Lerp(midPos, endPos, t);
            playerTr.position = Vector3.Lerp(Position1, Position2, t);

            //Change speed of camera rotation
            t2 += Time.deltaTime * (moveSpeedChange / gridSize) * factor;
            cameraTr.rotation = Quaternion.Slerp(startRot, endRot, t2);

            yield return null;
        }
    }

    private IEnumerator Fall(float distance, Vector3 offsetPos, int dmg)
    {
        float t = 0f;
        float t2 = 0f;

        // With the default height of 9, a distance of 3 gives a ratio of 3 and a distance of -18
        // gives 0.5; Abs makes the sign of distance irrelevant.
        SpeedRatioBasedOnDistance = ShouldOverrideDefaultSpeedHeight ? Mathf.Abs(OverrideDefaultSpeedHeight / distance) : Mathf.Abs(defaultSpeedHeight / distance);
        UnderwaterSpeedRatioBasedOnDistance = SpeedRatioBasedOnDistance * WaterManager.Instance.underwaterFallTranslationModifier;
        UnderwaterRotationSpeed = rotationSpeed * WaterManager.Instance.underwaterFallRotationModifier;

        Vector3 endPosition = playerTr.position + offsetPos;
        Vector3 startPosition = playerTr.position;

        Quaternion startRot = cameraTr.rotation;
        Quaternion endRot = Quaternion.Euler(cameraMaxRotationOrientation, cameraTr.rotation.eulerAngles.y, cameraTr.rotation.eulerAngles.z);

        float ratio = 0;
        float playerSpeedRatio = 0;
        while (t < 1)
        {
            // Checked every frame, so entering water partway through slows both the translation
            // and the camera tilt from that frame on.
            if (ReturnIfPlayerInWater())
            {
                playerSpeedRatio = UnderwaterSpeedRatioBasedOnDistance;
                ratio = UnderwaterRotationSpeed;
            }
            else
            {
                playerSpeedRatio = SpeedRatioBasedOnDistance;
                ratio = cameraRotationSpeed;
            }

            //Change speed of camera rotation
            t += (Time.deltaTime) * (moveSpeedChange / gridSize) * factor * playerSpeedRatio;
            t2 += (Time.deltaTime) * (moveSpeedChange / gridSize) * factor * ratio;
            cameraTr.rotation = Quaternion.Slerp(startRot, endRot, t2);
            playerTr.position = Vector3.Lerp(startPosition, endPosition, t);

            yield return null;
        }
        // In nightmare mode the coroutine ends right after the descent, skipping the camera reset,
        // landing audio, damage, achievements and ResetCharacter.
        if (NightmareManager.Instance.IsPlayerInNightmareMode)
        {
            yield break;
        }

        // Not awaited, so the camera eases back while the shake plays.
        StartCoroutine(MoveCameraBack(endRot, startRot));

        PlayerAudio.StopFall();
        PlayerAudio.PlayLand();

        // Damage is applied only on a dry landing.
        if (!ReturnIfPlayerInWater())
        {
            PlayerFormulas.UpdateAllPlayersHealth(dmg, true, false);
        }
        SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.FallHole01);
        PlayerManager.Instance.UpdateCustomAchievement(SteamworksAchievements.AchievementEnums.FallHole25);
        yield return StartCoroutine(PlayerMovement.Instance.CameraShake());

        ResetCharacter();

        yield return null;
    }

    private bool ReturnIfPlayerInWater()
    {
        // A missing WaterManager counts as not being in water.
        if (WaterManager.Instance == null)
        {
            return false;
        }
        return WaterManager.Instance.IsPlayerInWater;
    }

    private void ResetCharacter()
    {
        PlayerPositionManager.Instance.UpdatePlayerPosition();
        PlayerMovement.Instance.ResetPlayerBehaviour();
    }

    public void InterruptPlayerFalling()
    {
        // Halts StartFall, Prefall, Fall, the delayed audio and MoveCameraBack together. It does
        // not clear IsFalling or move the player.
        StopAllCoroutines();
        cameraTr.rotation = Quaternion.Euler(0f, cameraTr.rotation.eulerAngles.y, cameraTr.rotation.eulerAngles.z);
    }

    private IEnumerator MoveCameraBack(Quaternion endRot, Quaternion startRot)
    {
        float t = 0f;
        while (t < 1)
        {
            // The two speed factors multiply; with the defaults of 5 and 6, each frame's step is
            // 30 times the base rate.
            t += Time.deltaTime * (moveSpeedChange / gridSize) * factor * cameraRotationSpeed * cameraResetSpeedOnFall;
            cameraTr.rotation = Quaternion.Slerp(endRot, startRot, t);

            yield return null;
        }
        // Forces the pitch to zero and keeps yaw and roll, so the camera ends level even if
        // startRot was tilted.
        cameraTr.rotation = Quaternion.Euler(0f, cameraTr.rotation.eulerAngles.y, cameraTr.rotation.eulerAngles.z);
    }
}
