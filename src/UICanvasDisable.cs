/*
 * Turns off the Canvas on the same object, optionally once at Start and optionally on every
 * enable, each controlled by its own inspector flag.
 */
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class UICanvasDisable : MonoBehaviour
{
    [SerializeField]
    private bool disableAtStart;
    [SerializeField]
    private bool disableOnEnable;

    void Start()
    {
        if (!disableAtStart)
        {
            return;
        }

        GetComponent<Canvas>().enabled = false;
    }

    void OnEnable()
    {
        if (!disableOnEnable)
        {
            return;
        }

        GetComponent<Canvas>().enabled = false;
    }
}
