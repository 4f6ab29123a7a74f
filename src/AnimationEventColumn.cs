/*
 * Relays an animation event to the listeners wired into onAnimationEnds.
 */
using UnityEngine;

public class AnimationEventColumn : MonoBehaviour
{
	public UnityEngine.Events.UnityEvent onAnimationEnds;

	public void AnimationEnds(AnimationEvent animationEvent)
	{
		onAnimationEnds?.Invoke();
	}
}
