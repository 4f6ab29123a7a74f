/*
 * Applies a spell's damage to the player's team when this particle system's particles hit a player
 * VFX collider. The spell comes from the ProjectileOwner found on this object or a parent; Start
 * polls it every frame until it holds a spell.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpellTriggerVfxDamages : MonoBehaviour
{
    [SerializeField] private ParticleSystem ps;
    public List<ParticleCollisionEvent> collisionEvents = new List<ParticleCollisionEvent>();
   private ProjectileOwner ProjectileOwner { get; set; }
   private Spells MySpell { get; set; }
    
    private IEnumerator Start()
    {
        ProjectileOwner = GetComponentInParent<ProjectileOwner>();
        // Yields one frame at a time until the owner's MySpell is assigned, then copies it locally
        // for TriggerDamages.
        while (ProjectileOwner.MySpell == null)
        {
            yield return null;
        }

        MySpell = ProjectileOwner.MySpell;
    }

    void OnParticleCollision(GameObject other)
    {
        if (other.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.PlayerVFXCollider)))
        {
            // GetCollisionEvents fills the reused list and returns the count; the events only
            // confirm that at least one collision took place.
            if (ps.GetCollisionEvents(other, collisionEvents) > 0)
            {
                TriggerDamages(true);
            }
        }
    }

    void TriggerDamages(bool isPlayer)
    {
        if (isPlayer)
        {
            // Every character in the team takes the spell once per collision callback, whichever
            // collider was hit.
            var players = PlayerManager.Instance.ReturnAllCharacterInTeam();
            for (int pl = 0; pl < players.Count; pl++)
            {
                PlayerFormulas.PlayerIsAttackedWithSpell(players[pl], MySpell, out _);
            }
        }
    }
}
