/*
 * Plays particle effects from animation events. Start caches every particle system under each
 * configured VFX object. PlayVfx then plays each entry whose type name contains the event's
 * string, ignoring case.
 */
using System.Collections.Generic;
using UnityEngine;

public class NpcVFXAnimation : MonoBehaviour
{
    public enum VfxType
    {
        HammerMetal,
        HammerWood,
        SawWood,
        ChopWood
    }

    [System.Serializable]
    public class NpcVfxProperty
    {
        public VfxType vfxType;
        public GameObject vfx;
        [HideInInspector]
        public ParticleSystem[] particleSystems;
    }

    [SerializeField] private List<NpcVfxProperty> vfxProperties;

    private void Start()
    {
        foreach (var c in vfxProperties)
        {
            // PlayVfx reads this cached array, so it is empty until Start has run.
            c.particleSystems = c.vfx.GetComponentsInChildren<ParticleSystem>();
        }
    }

    public void PlayVfx(AnimationEvent animationEvent)
    {
        if (!string.IsNullOrEmpty(animationEvent.stringParameter))
        {
            foreach (var c in vfxProperties)
            {
                // Matching is by substring, so "Wood" plays HammerWood, SawWood and ChopWood
                // together, and "hammer" plays both hammer types.
                if (c.vfxType.ToString().Contains(animationEvent.stringParameter, System.StringComparison.OrdinalIgnoreCase))
                {
                    c.particleSystems.SetParticleSystemArray(false, true, true);
                }
            }
        }
    }
}
