/*
 * Pull-chain trigger that plays a pull sound, runs the gameplay through UpdateBehaviour, and
 * refuses repeat pulls until its Animation component stops playing.
 */
using System.Collections;
using UnityEngine;

public class Chain : GameplayTrigger
{
    [SerializeField] AudioSource audioSource;
    [SerializeField] AudioClip chainPull;
    [SerializeField] Animation myAnimation;
    public override IEnumerator Animate()
    {
        if (IsAnimationPlaying)
            yield break;

        IsAnimationPlaying = true;

        audioSource.clip = chainPull;
        audioSource.Play();

        UpdateBehaviour();

        yield return StartCoroutine(PlayAnimation());

        IsAnimationPlaying = false;

        yield return null;
    }

    /// <summary>
    /// Polls each frame, so Animate resumes only after the clip ends.
    /// </summary>
    private IEnumerator PlayAnimation()
    {
        myAnimation.Play();
        while (myAnimation.isPlaying)
            yield return null;
    }
}
