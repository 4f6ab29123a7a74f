/*
 * Plays hit particles chosen by priority: fire for torch hits, then ice when the creature is
 * frozen, then stone or slime by a case-insensitive name match, and blood otherwise. Only the
 * first matching group plays.
 */
using UnityEngine;

public class CreatureBloodEffect : MonoBehaviour
{
    [SerializeField]
    [Tooltip("The FX prefab")]
    private ParticleSystem[] particleSystemsBlood;

    [SerializeField]
    private ParticleSystem[] particleSystemsIce;

    [SerializeField]
    private ParticleSystem[] particleSystemsFire;

    [SerializeField]
    private ParticleSystem[] particleSystemsSlime;

    [SerializeField]
    private ParticleSystem[] particleSystemsStone;

    [SerializeField]
    private CreatureSecondaryEffects CreatureSecondaryEffects;

    [SerializeField]
    [Tooltip("Using InvariantCultureIgnoreCase for the Names")]
    private string creatureNameForSlimeEffect = "Slime";

    [SerializeField]
    [Tooltip("Using InvariantCultureIgnoreCase for the Names")]
    private string creatureNameForStoneEffect = "Golem";

    public void PlayBloodFx(bool isTorch, string creatureType)
    {
        if (isTorch)
        {
            PlayParticleFX(particleSystemsFire);
            return;
        }

        if (CreatureSecondaryEffects.IsCreatureFrozen)
        {
            PlayParticleFX(particleSystemsIce);
            return;
        }

        // Stone is checked before slime, so a type name containing both words, such as
        // "SlimeGolem", gets the stone effect.
        if (creatureType.Contains(creatureNameForStoneEffect, System.StringComparison.InvariantCultureIgnoreCase))
        {
            PlayParticleFX(particleSystemsStone);
            return;
        }

        if (creatureType.Contains(creatureNameForSlimeEffect, System.StringComparison.InvariantCultureIgnoreCase))
        {
            PlayParticleFX(particleSystemsSlime);
            return;
        }

        PlayParticleFX(particleSystemsBlood);
    }

    /// <summary>
    /// Every system in the group is played. An empty array plays nothing.
    /// </summary>
    private void PlayParticleFX(ParticleSystem[] particleSystems)
    {
        foreach (ParticleSystem particleSystem in particleSystems)
        {
            particleSystem.Play();
        }
    }
}
