/*
 * Runs intro animations as coroutines: the pre-intro one starts after the current frame ends
 * without being awaited, while the custom one is awaited before the root joint and collider are
 * reset.
 */
using UnityEngine;
using System.Collections;


public class CreatureSpawnIntroduction : CreatureBase
{
    public IEnumerator PlayPreIntroAnimation(CreatureAnimController.AnimationType animationType)
    {
        yield return new WaitForEndOfFrame();

        // Started without yield, so this coroutine finishes one frame later while the animation
        // keeps running.
        StartCoroutine(AnimController.PlayAnimation(animationType, false));

        yield return null;
    }

    public IEnumerator PlayCustomIntroAnimation(CreatureAnimController.AnimationType animationType)
    {
        yield return StartCoroutine(AnimController.PlayAnimation(animationType, true));

        // Runs only after the animation completes, putting the root joint back at its parent's
        // origin.
        RootJointTr.localPosition = Vector3.zero;
        AnimController.ResetCollider();
    }    
}
