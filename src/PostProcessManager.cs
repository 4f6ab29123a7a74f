/*
 * Holds the post-process volumes registered through UpdateActiveVolumes and reports the one with
 * the highest priority.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class PostProcessManager : MonoBehaviour
{
    private List<PostProcessVolume> CurrentVolumesUsed { get; set; } = new();
    public static PostProcessManager Instance { get; set; }

    private void OnEnable()
    {
        if (Instance== null)
        {
            Instance = this;
        }
    }

    public PostProcessVolume ReturnCurrentVolume()
    {
        // Only strictly higher priority replaces the candidate, so ties keep the earliest added:
        // priorities 1, 3, 3 return the first 3. An empty list gives null and logs an error.
        PostProcessVolume currentVolume = CurrentVolumesUsed.Count > 0 ? CurrentVolumesUsed[0] : null;

        for (int i = 0; i < CurrentVolumesUsed.Count; i++)
        {
            if (CurrentVolumesUsed[i].priority > currentVolume.priority)
            {
                currentVolume = CurrentVolumesUsed[i];
            }
        }

        if (currentVolume == null)
        {
            Utils.DebugCustomDisplay<GameObject, Utils.DebugCode, Utils.DebugCode>(true, gameObject, Utils.DebugCode.Error, "No Post Process Volume found!");
        }

        return currentVolume;
    }

    public void UpdateActiveVolumes(PostProcessVolume postProcessVolume, bool isAdded)
    {
        if (postProcessVolume == null)
        {
            Utils.DebugCustomDisplay<GameObject, Utils.DebugCode, Utils.DebugCode>(true, gameObject, Utils.DebugCode.Error, "No Post Process Volume to add / remove to the list!");
            return;
        }

        if (isAdded)
        {
            CurrentVolumesUsed.Add(postProcessVolume);
        }
        else
        {
            // List.Remove drops only the first match, so a volume added twice needs two removals.
            CurrentVolumesUsed.Remove(postProcessVolume);
        }
    }
}
