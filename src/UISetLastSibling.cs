/*
 * Moves a transform to the end or start of its parent's child list, and for UI the later siblings
 * draw on top. The move can run on enable, on start, or at the end of the frame after the parent
 * changes. Each trigger is controlled by its own flag.
 */
using System.Collections;
using UnityEngine;

// use to change priority of UI
public class UISetLastSibling : MonoBehaviour
{
    [Tooltip("If TRUE, will update the position of the transform group has changed")]
    [SerializeField]
    private bool updateOnTransformChange = false;

    [Tooltip("If TRUE, will set as last sibling, other will set to first")]
    [SerializeField]
    private bool shouldSetLastSibling = true;

    [Tooltip("If set to a different transform the group will be set as last siblings.")]
    [SerializeField]
    private Transform myTransform;

    [Tooltip("Will execute the sibling position on Enable")]
    [SerializeField]
    private bool startOnEnable;

    [Tooltip("Will execute the sibling position on Start")]
    [SerializeField]
    private bool startOnStart;

    private void OnEnable()
    {
        if (startOnEnable)
            SetSiblingPosition();
    }

    private void Start()
    {
        if (startOnStart)
            SetSiblingPosition();
    }

    private void OnTransformParentChanged()
    {
        // This runs only when the flag is set and the object itself is active.
        if (updateOnTransformChange && gameObject.activeSelf)
            StartCoroutine(WaitForChanges());
    }

    private IEnumerator WaitForChanges()
    {
        yield return new WaitForEndOfFrame();
        SetSiblingPosition();
    }

    /// <summary>
    /// Setup the local insurance order if myTransform is not set. So we always have a sibling order.
    /// </summary>
    private void SetSiblingPosition()
    {
        // Defaults to this object's own transform on first use and keeps that value afterward.
        if (myTransform == null)
            myTransform = transform;

        if (shouldSetLastSibling)
            myTransform.SetAsLastSibling();

        else
            myTransform.SetAsFirstSibling();
    }

    /// <summary>
    /// The public setters use myTransform directly, so it must be assigned in the inspector or by
    /// an earlier SetSiblingPosition call.
    /// </summary>
    public void SetLastSibling()
    {
        myTransform.SetAsLastSibling();
    }

    public void SetFirstSibling()
    {
        myTransform.SetAsFirstSibling();
    }
}
