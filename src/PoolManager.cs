/*
 * Keeps three object pools: creature projectiles, their explosions, and one-shot audio sources.
 * Each pool is a list of instances parented under a group transform. A request reuses the first
 * inactive, non-destroyed entry, or else instantiates the prefab under the group and appends it,
 * so pools only grow. Projectiles and explosions come back through RecyclePoolItem, while audio
 * objects are deactivated by a coroutine once their clip ends. Requests return null while the game
 * is quitting.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    public static PoolManager Instance { get; set; }
    // Creature Projectiles
    [Header("Pooling for Creature Projectiles")]
    public GameObject creatureProjectileInstance;
    public Transform creatureProjectileGroup;
    public List<GameObject> poolsOfCreatureProjectiles = new List<GameObject>();

    // Creature Projectiles Explosions
    [Header("Pooling for Creature Projectiles Explosions")]
    public GameObject creatureProjectileExplosionInstance;
    public Transform creatureProjectileExplosionGroup;
    public List<GameObject> poolsOfCreatureProjectileExplosions = new List<GameObject>();


    // Audio Sources
    [Header("Pooling for Audio Source")]
    public GameObject audioSourceInstance;
    public Transform audioSourceGroup;
    public List<GameObject> poolsOfAudioSources = new List<GameObject>();
    [Tooltip("Offset the placement of the audio source play")][SerializeField] private Vector3 offsetAudioSourcePosition = new Vector3(0, 1.5f, 0);
    [Tooltip("Delay before recycling the audio clip once the player is over")][SerializeField] private float delayBeforeRecycleAudioClip = 0.25f;

    private void Awake()
    {
        // The first instance to wake becomes the shared one; later ones are ignored.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public GameObject ReturnAvailableCreatureProjectileExplosions()
    {
        if (QuitGame.Instance != null && QuitGame.Instance.IsGameQuitting)
            return null;

        // Destroyed entries stay in the list but are skipped by the null check.
        GameObject itemFound = poolsOfCreatureProjectileExplosions.Where(x => x != null && !x.activeSelf).FirstOrDefault();

        if (itemFound != null)
        {
            itemFound.SetActive(true);
            return itemFound;
        }

        GameObject newItem = Instantiate(creatureProjectileExplosionInstance, creatureProjectileExplosionGroup);
        newItem.SetActive(true);

        // Adding the new object to the list lets it be reused once it is deactivated.
        poolsOfCreatureProjectileExplosions.Add(newItem);
        return newItem;
    }

    public GameObject ReturnAvailableCreatureProjectiles(bool shouldActive = false)
    {
        if (QuitGame.Instance != null && QuitGame.Instance.IsGameQuitting) 
            return null;

        GameObject itemFound = poolsOfCreatureProjectiles.Where(x => x != null && !x.activeSelf).FirstOrDefault();

        if (itemFound != null)
        {
            // A reused projectile, as a newly created one, is left inactive unless shouldActive is set.
            itemFound.SetActive(shouldActive);
            return itemFound;
        }

        GameObject newItem = Instantiate(creatureProjectileInstance, creatureProjectileGroup);
        newItem.SetActive(shouldActive);

        poolsOfCreatureProjectiles.Add(newItem);
        return newItem;
    }

    /// <summary>
    /// Deactivating is what marks the object free for the getters; position and rotation are reset
    /// to zero so reuse starts from a neutral transform.
    /// </summary>
    public void RecyclePoolItem(GameObject poolItem)
    {
        poolItem.SetActive(false);
        poolItem.transform.position = Vector3.zero;
        poolItem.transform.eulerAngles = Vector3.zero;
    }

    public AudioSource PlayClipAtPointSpawn(AudioClip clip, Vector3 position, float volume = 1f, float pitch = 1f, float spatialBlend = 1f, bool isSpatialized = true, bool isRandomPitch = false)
    {
        if (QuitGame.Instance != null && QuitGame.Instance.IsGameQuitting) 
            return null;

        // The quitting check above also covers this helper, which has none of its own.
        GameObject audioClip = ReturnAvailableAudioClip();
        // With the default offset (0, 1.5, 0), a sound requested at (4, 0, 2) plays from (4, 1.5,
        // 2).
        audioClip.transform.position = position + offsetAudioSourcePosition;

        AudioSource audioSource = audioClip.GetComponent<AudioSource>();

        audioSource.clip = clip;
        audioSource.volume = volume;
        // When random pitch is requested, the pitch argument is ignored.
        audioSource.pitch = isRandomPitch ? AudioPitchModifier.Instance.ReturnRandomPitchValue(AudioPitchModifier.PitchCategory.PoolManager, true) : pitch;
        audioSource.spatialBlend = spatialBlend;
        audioSource.spatialize = isSpatialized;

        audioSource.Play();

        // The wait scales with pitch: a 2-second clip at pitch 0.5 plays for 4 seconds, plus the
        // default 0.25, so 4.25 seconds. If this manager is inactive, no coroutine starts and the
        // audio object stays active, so it is not picked again.
        if (isActiveAndEnabled) StartCoroutine(RecycleAudioClip(audioClip, clip.length / audioSource.pitch + delayBeforeRecycleAudioClip));
        return audioSource;
    }

    private GameObject ReturnAvailableAudioClip()
    {
        GameObject itemFound = poolsOfAudioSources.Where(x => x != null && !x.activeSelf).FirstOrDefault();

        if (itemFound != null)
        {
            itemFound.SetActive(true);
            return itemFound;
        }

        GameObject newItem = Instantiate(audioSourceInstance, audioSourceGroup);
        newItem.SetActive(true);

        poolsOfAudioSources.Add(newItem);
        return newItem;
    }

    IEnumerator RecycleAudioClip(GameObject audioClip, float delay)
    {
        yield return new WaitForSeconds(delay);
        // If the manager was disabled during the wait, the object is left active.
        if (!isActiveAndEnabled)
            yield break;

        audioClip.SetActive(false);
        audioClip.transform.position = Vector3.zero;
    }
}
