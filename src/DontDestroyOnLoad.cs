using UnityEngine;

/// <summary>
/// Add this behaviour on models in the scene we want to keep accessible on all scenes, for example the manager prefabs for UI etc.
/// </summary>

public class DontDestroyOnLoad : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Do we disable the item at launch or keep it active.")]
    private bool enableAtLaunch = true;

    private bool launched;


    /// <summary>
    /// Runs on every enable, not just once; the launch state is applied on the first enable only.
    /// </summary>
    private void OnEnable()
    {
        DontDestroyOnLoad(this.gameObject);
        // With the flag off the object deactivates itself right after being kept alive.
        if (!launched)
        {
            launched = true;
            this.gameObject.SetActive(enableAtLaunch);
        }
    }
}
