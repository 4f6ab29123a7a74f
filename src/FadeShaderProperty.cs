/*
 * Optionally fades a float shader property on the material of the first Renderer found on this
 * object or its children, starting after delayBeforeFade seconds, using Unity's coroutine form of
 * Start.
 */
using System.Collections;
using UnityEngine;

public class FadeShaderProperty : MonoBehaviour
{
    [Header("Access the property _AllPower and fade it")]
    [SerializeField] bool fadeOutOnStart = false;
    [SerializeField] private float delayBeforeFade = 1;
    [SerializeField] private float timeToFade = 1;
    [SerializeField] string _AllPower = "_AllPower";

    IEnumerator Start()
    {
        if (fadeOutOnStart)
        {
            yield return new WaitForSeconds(delayBeforeFade);
            Renderer rend = GetComponentInChildren<Renderer>();
            float animProgress = rend.material.GetFloat(_AllPower);
            while (animProgress > 0)
            {
                // Each frame removes a share of the current value, so the fade slows as it goes:
                // with timeToFade 1 at 60 fps, 1.0 becomes about 0.983 after one frame.
                animProgress -= animProgress * timeToFade * Time.deltaTime;
                rend.material.SetFloat(_AllPower, animProgress);
                yield return null;
            }
        }

        yield return null;
    }
}
