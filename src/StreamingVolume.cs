/*
 * Inspector-configured lists of levels to add or remove when this volume is entered, plus flags
 * for how that is done. TriggerEnterCalled only registers this volume as the StreamingManager's
 * current one, if a manager exists, and accepts any collider without checking its tag. It does not
 * load or unload anything itself.
 */
using UnityEngine;

public class StreamingVolume : MonoBehaviour
{
    [Tooltip("Select a level you want to ADD to the current scene(s) - Async")]
    public System.Collections.Generic.List<LevelManager.AllLevels> levelToStream = new System.Collections.Generic.List<LevelManager.AllLevels>();
    [Tooltip("If TRUE, the level is unstreamed and unloaded, otherwise the root Gameobject is disabled.")]
    public bool isUnloadedFromGame = true;
    [Tooltip("Select a level you want to REMOVE to the current scene(s) - Async")]
    public System.Collections.Generic.List<LevelManager.AllLevels> levelToUnstream = new System.Collections.Generic.List<LevelManager.AllLevels>();
    [Tooltip("If TRUE, the level will wait for the event before activating the level. Usually will come from stairs, ladders or custom ground tile. \n Check for NavigationGameplay.")]
    public bool shouldWaitForStreamingActivation;
    [Tooltip("If TRUE, we force load the levels and we don't wait for the transition effect.")]
    public bool forceLoadLevels;

    public void TriggerEnterCalled(Collider other)
    {
        // Unity's bool conversion is false for a destroyed manager as well as for null.
        if (StreamingManager.Instance)
        {
            StreamingManager.Instance.CurrentStreamingVolume = this;
        }
    }
}
