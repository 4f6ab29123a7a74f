using System.Collections;
using UnityEngine;

/// <summary>
/// Responsible for destroying the projectile after a certain period of time.
/// </summary>
public class DestroyByTime : MonoBehaviour
{
    [Header("Pool Attributes")]
    [Tooltip("If true, the projectile will be recycled and reused by the pool manager instead of destroyed.")]
    [SerializeField]
    private bool recycleProjectile;

    [Tooltip("The child game object to destroy on pooling. Added when the container is spawned.")]
    public GameObject GameObjectToDestroyOnPooling;

    [SerializeField]
    [Tooltip("If true, will trigger on enable instead of start.")]
    private bool shouldTriggerOnEnable;
    [Tooltip("The lifetime of the projectile.")]
    public float lifetime;        

    /// <summary>
    /// Starts the timer if the game object is active.
    /// </summary>
    private void OnEnable()
    {
        // OnEnable runs on every activation, so pooled instances restart their lifetime when
        // reused; Start runs only once per component.
        if (shouldTriggerOnEnable)
        {
            StartTimer();
        }
    }
    private void Start()
    {
        if (!shouldTriggerOnEnable)
        {
            StartTimer();
        }
    }
    private void StartTimer()
    {
        if (!recycleProjectile)
        {
            Destroy(gameObject, lifetime);
        }
        else
        {
            // Coroutines stop when the object is deactivated, so a deactivation before lifetime
            // elapses cancels the recycling.
            StartCoroutine(RecycleProjectile());
        }
    }
    private IEnumerator RecycleProjectile()
    {
        yield return new WaitForSeconds(lifetime);

        // Destroy the children object managed by the Dynamic Object Pool system.
        if (GameObjectToDestroyOnPooling != null)
        {
            Destroy(GameObjectToDestroyOnPooling);
        }

        PoolManager.Instance.RecyclePoolItem(gameObject);
    }
}
