/*
 * Activates the assigned story object on request and ignores the call when none is set.
 */
using UnityEngine;

public class StorySpawnEvent : MonoBehaviour
{
    [SerializeField] public GameObject storyItem;

    public void SpawnStoryPrefab()
    {
        if (storyItem != null)
        {
             storyItem.SetActive(true);
        }
    }
}
