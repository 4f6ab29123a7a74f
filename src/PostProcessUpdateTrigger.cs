/*
 * Tells PostProcessManager to treat the assigned post-process volume as active while a collider
 * with the player tag is inside this trigger, and as inactive when it leaves or this component is
 * disabled.
 */
using UnityEngine;

public class PostProcessUpdateTrigger : MonoBehaviour
{
    [SerializeField] private UnityEngine.Rendering.PostProcessing.PostProcessVolume postProcessVolume;
	
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TagsList.ReturnPlayerTag()))
        {
            PostProcessManager.Instance.UpdateActiveVolumes(postProcessVolume, true);
        }
    }
	
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(TagsList.ReturnPlayerTag()))
        {
            PostProcessManager.Instance.UpdateActiveVolumes(postProcessVolume, false);
        }
    }
	
    private void OnDisable()
    {
        // Disabling raises no exit event, so the volume is deactivated here, but only when a
        // manager instance exists.
        if (PostProcessManager.Instance != null)
        {
            PostProcessManager.Instance.UpdateActiveVolumes(postProcessVolume, false);
        }
    }
}
