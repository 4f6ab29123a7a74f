/*
 * Removes a blocker in front of a door: on reload it is deactivated at once, otherwise the
 * configured Animators get their bool set and the object is deactivated after the clip time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DoorBlocker : MonoBehaviour
{
    [SerializeField] private bool hasAnimation;
    [SerializeField, ConditionalHide("hasAnimation", true)]
    public List<AnimationProperties> animatorProperties;

    [System.Serializable]
    public class AnimationProperties
    {
        public Animator objectAnimator;
        public string animationBoolName;

        public string animationName;
        public float animationSpeed;
    }

    /// <summary>
    /// Without animation and outside reload this does nothing, so the blocker stays active.
    /// </summary>
    public void UnblockDoorEvent(bool isOnReload)
    {
        if (isOnReload)
        {
            gameObject.SetActive(false);
            return;
        }

        if (hasAnimation)
        {
            StartCoroutine(PlayAnimation());
        }
    }

    private IEnumerator PlayAnimation()
    {
        if (animatorProperties.Count < 1) yield break;

        float clipTime = 0;

        for (int i = 0; i < animatorProperties.Count; i++)
        {
            animatorProperties[i].objectAnimator.SetBool(animatorProperties[i].animationBoolName, true);
            List<AnimationClip> clips = animatorProperties[i].objectAnimator.runtimeAnimatorController.animationClips.Where(y => y.name == animatorProperties[i].animationName).ToList();

            if (clips != null && clips.Count > 0)
            {
                // Each matching entry overwrites clipTime, so the wait uses the last entry that
                // found its clip; a 2 s clip at speed 0.5 waits 4 s. animationSpeed must be
                // nonzero.
                clipTime = clips[0].length / animatorProperties[i].animationSpeed;
            }
        }

        yield return new WaitForSeconds(clipTime);
        gameObject.SetActive(false);
        yield return null;
    }
}
