/*
 * Broadcasts a clone's status through a static event shared by every instance. The clone reports
 * itself alive once its behaviour tree has an id, and dead when it is disabled while dead.
 */
using UnityEngine;

public class CreatureCloneEvent : MonoBehaviour
{
    public string parentID { get; set; } = string.Empty;
    private CreatureComponents CreatureComponents { get; set; }
    public static event OnCloneKilled UpdateCloneStatus;
    public delegate void OnCloneKilled(string myId, string parentID, bool isDead);


    void Awake()
    {
        if (CreatureComponents == null)
        {
            CreatureComponents = GetComponentInChildren<CreatureComponents>();
        }
    }

    System.Collections.IEnumerator Start()
    {
        // Polls once per frame until the behaviour tree has been given an id.
        while (string.IsNullOrEmpty(CreatureComponents.behaviorTree._Id))
        {
            yield return null;
        }

        UpdateClone(false);
    }

    /// <summary>
    /// Disabling a live clone sends nothing.
    /// </summary>
    public void OnDisable()
    {
        if (CreatureComponents.creatureHP.IsDead)
        {
            UpdateClone(true);
        }
    }

    void UpdateClone(bool isDead)
    {
        UpdateCloneStatus?.Invoke(CreatureComponents.behaviorTree._Id, parentID, isDead);
    }
}
