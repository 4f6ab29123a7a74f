/*
 * On Awake, grows a required child and this object by scaleSpeed per second on every axis until
 * the child's x scale reaches maxDistanceSpellScale divided by the grid size, then destroys the
 * object at the end of that frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpellScaleEffect : MonoBehaviour
{

    [SerializeField]
    [Tooltip("Maximum Distance the spell can scale in meters")]
    private float maxDistanceSpellScale = 15.0f;       
    [SerializeField]
    [Tooltip("Explosion speed")]
    private float scaleSpeed = 4.0f;
    [SerializeField] private Transform ChildTransform = null;

    private float MaxScale { get; set; }

    private void Awake()
    {
        if (ChildTransform == null)
        {
            // The child is required; without it Awake throws before scaling starts.
            throw new ArgumentOutOfRangeException("No child selected for scaling");
        }
        // With the default 15 and a gridSize of 3, MaxScale is 5, so at scaleSpeed 4 a child
        // starting at scale 1 grows for about one second.
        MaxScale = maxDistanceSpellScale / PlayerMovement.Instance.gridSize;

        StartCoroutine(Scale());
    }

    private IEnumerator Scale()
    {
        if (ChildTransform == null)
        {
            yield break;
        }
        while (ChildTransform.localScale.x < MaxScale)
        {
            ChildTransform.localScale += (new Vector3(1, 1, 1) * Time.deltaTime * scaleSpeed);
            transform.localScale += (new Vector3(1, 1, 1) * Time.deltaTime * scaleSpeed);
            yield return null;
        }

        yield return new WaitForEndOfFrame();

        Destroy(gameObject);

        yield return null;
    }
}
