/*
 * Forwards particle hits on objects tagged as the player's VFX collider to ParticleCollides,
 * passing the Collider on the PlayerMovement above the hit object; other hits are ignored, and so
 * are all hits when shouldPlayerBeDamaged is false.
 */
using UnityEngine;
using UnityEngine.Events;
using static Utils;

[System.Serializable]
public class MyParticleColliderEvent : UnityEvent<Collider> { }
[RequireComponent(typeof(ParticleSystem))]
public class ColliderEventParticles : MonoBehaviour
{
    [SerializeField, TooltipAttribute("We set it to false if we want to affect all stuff around")] private bool shouldPlayerBeDamaged = true;
    public MyParticleColliderEvent ParticleCollides;

    private ParticleSystem PSystem { get; set; }

    void OnEnable()
    {
        if (PSystem == null)
        { PSystem = GetComponent<ParticleSystem>(); }
    }

    void OnParticleCollision(GameObject other)
    {
        if (other.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.PlayerVFXCollider)) && shouldPlayerBeDamaged)
        {
            ParticleCollides?.Invoke(other.GetComponentInParent<PlayerMovement>().GetComponent<Collider>());
        }
    }
}
