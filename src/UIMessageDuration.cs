/*
 * Holds one notice's on-screen time. StartMessageTimer waits that long, fades the object out if it
 * is still active, then waits 0.1 s and one more frame before it finishes.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(UIFade))]
public class UIMessageDuration : MonoBehaviour
{
    public float messageDuration { get; set; } = 5;

    public IEnumerator StartMessageTimer(UIFade uIFade)
    {
        yield return new WaitForSeconds(messageDuration);

        if (gameObject.activeSelf)
        {
            uIFade.Fade(false, gameObject);
        }

        yield return new WaitForSeconds(0.1f);

        yield return null;
    }
}
