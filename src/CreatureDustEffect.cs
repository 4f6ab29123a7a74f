/*
 * Plays dust particles on demand: each foot's particle systems are cached once in Awake and played
 * together, and the flail dust prefab is spawned at the attach bone with the creature's rotation.
 */
using UnityEngine;
public class CreatureDustEffect : MonoBehaviour
{
    public GameObject leftFootDust;
    public GameObject rightFootDust;
    public GameObject attachBoneEffect;
    public GameObject flailDustEffect;
    ParticleSystem[] pSystemLeft;
    ParticleSystem[] pSystemRight;
    void Awake()
    {
        // Both foot arrays are cached only when leftFootDust is set, and both play methods check
        // that same field.
        if (leftFootDust)
        {
            pSystemLeft = leftFootDust.GetComponentsInChildren<ParticleSystem>();
            pSystemRight = rightFootDust.GetComponentsInChildren<ParticleSystem>();
        }
    }
    public void PlayDustEffectOnFlailAttack()
    {
        if (attachBoneEffect && flailDustEffect)
        {
            Instantiate(flailDustEffect, attachBoneEffect.transform.position, transform.rotation);
        }
    }
    public void PlayDustEffectOnLeftFoot()
    {
        if (leftFootDust)
        {
            foreach (ParticleSystem p in pSystemLeft)
            {
                p.Play();
            }
        }
    }
    public void PlayDustEffectOnRightFoot()
    {
        if (leftFootDust)
        {
            foreach (ParticleSystem p in pSystemRight)
            {
                p.Play();
            }
        }
    }
}
