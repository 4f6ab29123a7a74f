using System.Collections;
using UnityEngine;

public class DisableByTime : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Delay before the item is disabled")]
    private float lifetime;

    /// <summary>
    /// Starts the timer if the game object is active.
    /// </summary>
    private void OnEnable()
    {
        // Each enable starts a new wait, and deactivating early stops the pending one, so the
        // timer restarts on reuse.
        StartCoroutine(Wait());
    }
    private IEnumerator Wait()
    {
        yield return new WaitForSeconds(lifetime);
        gameObject.SetActive(false);
    }
}
