/*
 * Resets a RectTransform to its recorded scale on each enable and, when scaleOnEnable is set,
 * grows it linearly for scaleDuration seconds of unscaled time.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class ScalerText : MonoBehaviour
{
    private RectTransform RectTransform { get; set; } = null;

    [SerializeField]
    private bool scaleOnEnable = true;

    [SerializeField]
    private float scaleSpeed = 1f;

    [SerializeField]
    private float scaleDuration = 2.5f;


    private Vector3 DefaultScaleRect { get; set; } = Vector3.zero;

    private void OnEnable()
    {
        if (!RectTransform) { RectTransform = GetComponent<RectTransform>(); }

        // Vector3.zero marks the scale as not yet recorded, so a real zero scale is read again on
        // every enable.
        if (DefaultScaleRect == Vector3.zero) { DefaultScaleRect = RectTransform.localScale; }

        RectTransform.localScale = DefaultScaleRect;

        if (scaleOnEnable)
        {
            StartCoroutine(StartScale());
        }
    }

    private IEnumerator StartScale()
    {
        var time = Time.unscaledTime + scaleDuration;

        while (Time.unscaledTime <= time)
        {
            // Each second adds scaleSpeed times the default scale, so with the defaults of 1, 1
            // and 2.5 the scale ends near 3.5 times its default.
            RectTransform.localScale += (DefaultScaleRect * (Time.unscaledDeltaTime * scaleSpeed));
            yield return null;
        }
        yield return null;
    }
}
