/*
 * Moves the player through a detected hole by rope. UseRope rejects busy, swimming or nightmare
 * states; otherwise it asks HoleDetection for a hole ahead, flags the player as using a rope and
 * runs a coroutine that fades out, moves the player and fades back in. That coroutine ends by
 * clearing the flag and updating the rope achievements. The class also holds a
 * protobuf-serializable record type and a dictionary of dug-hole ropes keyed by position.
 */
using Newtonsoft.Json;
using ProtoBuf;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RopeManager : MonoBehaviour
{
    public static RopeManager Instance { get; set; }
    [TooltipAttribute("How long do we want the black screen to last."), SerializeField] private float fadeDuration = 0.5f;
    [SerializeField] private float ropeDownVolume = 1;
    [SerializeField] private float ropeLandVolume = 0.75f;
    /// <summary>
    /// Distance from HoleDetection, stored by UseRope for MovePlayer.
    /// </summary>
    float holeDistance;
    [SerializeField] AudioClip ropeDown;
    [SerializeField] AudioClip ropeLand;
    private static readonly Vector3CoordComparer vectComparer = new Vector3CoordComparer();

    /// <summary>
    /// Keys are compared through vectComparer instead of Vector3's default equality.
    /// </summary>
    [SerializeField] public Dictionary<Vector3, SpawnedRopes> DictOfSpawnedDugHoles = new Dictionary<Vector3, SpawnedRopes>(vectComparer);

    [System.Serializable]
    [ProtoContract]
    public class SpawnedRopes
    {
        [ProtoMember(1)]
        public AreaLocation.AreaLocationName dugHoleLocationName;
        [ProtoMember(2)]
        public Vector3 ropePosition;
    }

    /// <summary>
    /// The first instance enabled keeps the slot; later ones do not replace it.
    /// </summary>
    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Returns true only when the rope sequence has started. On false, ropeMsg gives the reason:
    /// RopePlayerIsInAction for blocked states, RopeCantHere when no hole is ahead. On true it is
    /// left as RopeCantHere.
    /// </summary>
    public bool UseRope(out UIMessageManager.RopeMsg ropeMsg)
    {
        ropeMsg = UIMessageManager.RopeMsg.RopeCantHere;

        if (PlayerMovement.Instance.IsTeamDoingSomething() || WaterManager.Instance.IsPlayerInWater || PlayerMovement.Instance.IsTeamNightMare)
        {
            ropeMsg = UIMessageManager.RopeMsg.RopePlayerIsInAction;
            return false;
        }

        if (HoleDetection.ReturnIfPlayerFrontHole(out var _holeDistance))
        {
            PlayerMovement.Instance.IsUsingRope = true;

            this.holeDistance = _holeDistance;
            StartCoroutine(RopeFadeIn());
            return true;
        }

        return false;
    }

    private IEnumerator RopeFadeIn()
    {
        UIAudioManager.Instance.PlayClipAtPoint(ropeDown, PlayerMovement.Instance.playerTr.position, ropeDownVolume, true);
        // The player is moved only once the screen is fully black, then kept there for
        // fadeDuration seconds.
        yield return StartCoroutine(LoadingScreen.Instance.FadeToBlack(LevelManager.AllLevels.None, false, true));
        yield return null;

        MovePlayer();
        yield return new WaitForSeconds(fadeDuration);

        UIAudioManager.Instance.PlayClipAtPoint(ropeLand, PlayerMovement.Instance.playerTr.position, ropeLandVolume, true);
        yield return StartCoroutine(LoadingScreen.Instance.FadeToGame(LevelManager.AllLevels.None, true));
        // Cleared after the fade-in, so the player stays flagged for the whole sequence.
        PlayerMovement.Instance.IsUsingRope = false;
        yield return new WaitForEndOfFrame();
        //Steam achievement
        SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.UseRope01, true); //Rope one time
        PlayerManager.Instance.UpdateCustomAchievement(SteamworksAchievements.AchievementEnums.UseRope25); //Ropes used 25 times
        yield return null;
    }

    private void MovePlayer()
    {
        // Example: holeDistance 3 and gridSize 2 move the player 3 units along world up plus 2
        // along its facing; the position manager is then updated with the new spot.
        PlayerMovement.Instance.playerTr.position += Vector3.up * holeDistance + PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward) * PlayerMovement.Instance.gridSize;
        PlayerPositionManager.Instance.UpdatePlayerPosition();
    }
}
