/*
 * Marks a hidden secret as found the first time the player enters its trigger, reports that to
 * LockedItemManager under the GUIDGenerator id, and optionally plays a one-shot sound. On Start, a
 * found status already stored by the manager makes later trigger entries do nothing.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(GUIDGenerator))]
[RequireComponent(typeof(BoxCollider))]
public class PlaySecretSound : MonoBehaviour
{
    [Tooltip("If FALSE, we don't trigger the sound. Useful for hidden creatures, etc.")]
    [SerializeField] bool shouldPlaySecretSound = true;
    [SerializeField] GUIDGenerator _Id;
    [SerializeField] AudioSource AudioSource;

    bool IsSecretFound { get; set; }

    void OnEnable()
    {
    }

    private void Start()
    {
        // The status is adopted only when the manager reports a stored entry for this id;
        // otherwise IsSecretFound stays false.
        if (LockedItemManager.Instance.ReturnLockedItemStatus(_Id._id, out bool isfound, out bool b))
        {
            IsSecretFound = isfound;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (IsSecretFound) return;

        if (TagsList.CompareColliderTagWithPlayer(other))
        {
            // Set before registering so the manager receives true for this id.
            IsSecretFound = true;

            // Register to manager
            RegisterSecretToManager();

            // Play SFX
            PlayAudio();
        }
    }

    void RegisterSecretToManager()
    {
        LockedItemManager.Instance.RegisterLockedItemToManager(_Id._id, IsSecretFound);
    }

    void PlayAudio()
    {
        // With sound turned off, the AudioSource is disabled instead of played.
        if (!shouldPlaySecretSound)
        {
            AudioSource.enabled = false;
            return;
        }

        AudioSource.Play();
        StartCoroutine(WaitForEndAudio(AudioSource.clip));
    }

    IEnumerator WaitForEndAudio(AudioClip clip)
    {
        // Disables the source once the clip's length has elapsed; needs AudioSource.clip assigned.
        yield return new WaitForSeconds(clip.length);
        AudioSource.enabled = false;
    }
}
