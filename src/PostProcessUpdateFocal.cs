using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// Add this script on the player post process volume prefab (persistant blur effect component)
/// This component update the Depth of field for the player focus position based on the distance between the player and the boss
/// </summary>
public class PostProcessUpdateFocal : MonoBehaviour
{
    [Tooltip("The post process config file we want to access to modify its properties")]
    public PostProcessVolume Volume;
    [Tooltip("Index 0 is the closest, etc.")]
    [SerializeField]
    private float[] focusDistances = new float[] { 5.0f, 4.0f, 2.7f };
    private DepthOfField CurrentDepthOfField;
    private GameObject bossFight;

    private void OnEnable()
    {
        // Search by default if there is a post volume component
        if (Volume == null)
        {
            // Falls back to a child volume, including inactive ones; with none found the next line
            // throws.
            Volume = GetComponentInChildren<PostProcessVolume>(true);
        }

        // If the profile has no DepthOfField, CurrentDepthOfField stays null and WaitForMove
        // throws on a boss distance update.
        Volume.profile.TryGetSettings(out CurrentDepthOfField);

        // Unsubscribing first avoids duplicate handlers after repeated enables.
        PlayerMovement.PlayerIsMoving -= PlayerIsMoving;
        PlayerMovement.PlayerIsMoving += PlayerIsMoving;
    }

    /// <summary>
    /// Verify if we can get the boss
    /// </summary>
    /// <returns></returns>
    private Transform ReturnBossFightTr()
    {
        // The search result is cached, but a destroyed boss compares equal to null, so a new
        // search runs.
        if (bossFight == null)
        {
            // First enemy whose name contains "BossFight", ignoring case.
            bossFight = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Enemy)).Where(x => x.name.Contains("BossFight", System.StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
        }

        if (bossFight == null)
        {
            return null;
        }

        return bossFight.transform;
    }

    private void OnDisable()
    {
        PlayerMovement.PlayerIsMoving -= PlayerIsMoving;
    }

    private void PlayerIsMoving()
    {
        // Only the latest move is tracked; an earlier pending wait is dropped.
        StopAllCoroutines();
        StartCoroutine(WaitForMove());
    }

    private IEnumerator WaitForMove()
    {
        Vector3 currentPos = PlayerPositionManager.Instance.MyPlayer.PlayerMoveToPosition;

        // Waits until the move target changes from the value seen when the event fired.
        while (PlayerPositionManager.Instance.MyPlayer.PlayerMoveToPosition == currentPos)
        {
            yield return null;
        }

        if (ReturnBossFightTr() == null)
        {
            yield break;
        }

        float currentDistanceBoss = Vector3.Distance(PlayerPositionManager.Instance.MyPlayer.PlayerMoveToPosition, ReturnBossFightTr().position);

        /*
         * Close position
         */
        if (currentDistanceBoss <= 3.5f)
        {
            CurrentDepthOfField.focusDistance.value = focusDistances[0];
        }
        /*
         * Near position
         */
        else if (currentDistanceBoss <= 6.5f)
        {
            CurrentDepthOfField.focusDistance.value = focusDistances[1];
        }
        else
        /*
         * Far position
         */
        {
            CurrentDepthOfField.focusDistance.value = focusDistances[2];
        }
    }
}
