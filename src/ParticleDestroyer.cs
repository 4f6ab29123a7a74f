using UnityEngine;

/// <summary>
/// While enabled, destroys each particle system under this object once it has finished playing.
/// </summary>
public class ParticleDestroyer : MonoBehaviour
{
    private void Update()
    {
        foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>())
        {
            if (!particle.IsAlive())
            {
                Destroy(particle.gameObject);
            }
        }
    }
}
