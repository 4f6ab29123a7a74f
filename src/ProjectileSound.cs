/*
 * Plays a random thrownClip at spawn. On destruction it plays a random hitPlayerClips clip if a
 * Player-tagged collider entered the trigger, and a random destroyedClip otherwise. All clips go
 * through PoolManager, and IsSpell suppresses both sounds.
 */
using UnityEngine;

// For a certain projectile we need specific sounds: arrows, bombs, statues, etc
[RequireComponent(typeof(AudioSource))]
public class ProjectileSound : MonoBehaviour
{
    [SerializeField]
    [Tooltip("When the throwable / projectile is destroyed we play a sound at the impact point")]
    AudioClip[] destroyedClip;//clip that we play when the throwable is destroyed
    [SerializeField]
    [Tooltip("When the throwable / projectile is thrown by someone / something we play a sound at the spawn point")]
    AudioClip[] thrownClip;
    [Tooltip("When the throwable / projectile is touching the player and not a wall.")]
    [SerializeField]
    AudioClip[] hitPlayerClips;

    bool HitPlayer { get; set; }

    public bool IsSpell { get; set; }
    void Start()
    {
        if (thrownClip.Length < 1) return;
        // IsSpell is read here once, so it must be set before Start runs to silence the thrown
        // sound.
        if (IsSpell) return;

        PoolManager.Instance.PlayClipAtPointSpawn(ReturnRandomClip(this.thrownClip), transform.position, 1f, 1f, 1f, true, true);
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TagsList.ReturnSelectedTag( TagsList.TagsLists.Player)))
        {
            HitPlayer = true;
        }
    }

    private void OnDestroy()
    {
        // An empty destroyedClip also silences the hit-player sound, because this return comes
        // first.
        if (destroyedClip.Length < 1) return;
        if (IsSpell) return;
        if (HitPlayer && hitPlayerClips.Length > 0)
        {
            PoolManager.Instance.PlayClipAtPointSpawn(ReturnRandomClip(this.hitPlayerClips), transform.position, 1f, 1f, 1f, true, true);
            return;
        }
        PoolManager.Instance.PlayClipAtPointSpawn(ReturnRandomClip(this.destroyedClip), transform.position, 1f, 1f, 1f, true, true);
    }
    AudioClip ReturnRandomClip(AudioClip[] clips)
    {
        // The int overload of Range excludes its maximum, so the index stays between 0 and Length
        // minus 1. Callers check the length first.
        return clips[UnityEngine.Random.Range(0, clips.Length)];
    }
}
