/*
 * Slides its object into the position it was placed at, along one of its local axes, and slides it
 * back out once the owning projectile's spell duration has passed. Start saves the current
 * position as the end point and offsets the start point backwards along the first enabled axis
 * (right before forward before up). It then runs the timer and the inbound move together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimateTranslation : MonoBehaviour
{
    // Local Translations
    [HeaderAttribute("Animate Local Right Properties")]
    [SerializeField]
    private bool animateRight;

    [HeaderAttribute("Animate Local Forward Properties")]
    [SerializeField]
    private bool animateForward;
    [HeaderAttribute("Animate Local Up Properties")]
    [SerializeField]
    private bool animateUp;

    [SerializeField]
    private float animateYDistance = 1;

    [SpaceAttribute(8)]
    [SerializeField]
    private float animationSpeedTime = 2;

    [SerializeField]
    private ProjectileOwner projectileOwner;

    private Vector3 EndPosition { get; set; }
    private Vector3 StartPosition { get; set; }


    void Start()
    {
        EndPosition = transform.position;

        if (animateRight)
        {
            StartPosition = transform.position - transform.TransformDirection(Vector3.right) * animateYDistance;
        }
        else if (animateForward)
        {
            StartPosition = transform.position - transform.TransformDirection(Vector3.forward) * animateYDistance;
        }
        else if (animateUp)
        {
            StartPosition = transform.position - transform.TransformDirection(Vector3.up) * animateYDistance;
        }

        StartCoroutine(WaitForSpellDuration());
        StartCoroutine(Animate(true));
    }


    private IEnumerator Animate(bool isStart)
    {
        var t = 0f;

        while (t <= 1f)
        {
            // At speed 2 and 60 fps, t gains about 0.033 a frame, so a move lasts about half a
            // second; Vector3.Lerp clamps t above 1 onto the target.
            t += Time.deltaTime * animationSpeedTime;

            if (isStart)
            {
                transform.position = Vector3.Lerp(StartPosition, EndPosition, t);
            }
            else
            {
                transform.position = Vector3.Lerp(EndPosition, StartPosition, t);
            }

            yield return null;
        }

        yield return null;
    }


    private IEnumerator WaitForSpellDuration()
    {
        // Without a spell the outbound move never starts, and the object stays where the inbound
        // move left it.
        if (projectileOwner.MySpell == null)
        {
            yield break;
        }

        yield return new WaitForSeconds(projectileOwner.MySpell.spellDuration);

        StartCoroutine(Animate(false));
    }
}
