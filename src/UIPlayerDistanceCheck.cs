/*
 * Closes a panel once the player moves away from it. On enable it records the player's position
 * and waits frame by frame until the player is moving. If that option is off and the distance
 * option is on, it instead waits until the player is farther than maxInteractionDistance (e.g.
 * 2.5) from that spot. It then fades this object out through panelToFade. With both options off
 * the fade happens at once, and disabling stops the wait.
 */
using System.Collections;
using UnityEngine;

public class UIPlayerDistanceCheck : MonoBehaviour
{
    [SerializeField] private UIFade panelToFade;
    [SerializeField] private bool closeOnPlayerMoveOrRotate = true;
    [SerializeField] private bool closeOnPlayerDistance = false;
    [ConditionalHide("closeOnPlayerDistance", true)]
    [SerializeField] private float maxInteractionDistance = 2.5f;
    Vector3 CurrentPosition { get; set; }
    private void OnEnable()
    {
        if (!PlayerMovement.Instance)
        {
            return;
        }

        CurrentPosition = PlayerMovement.Instance.playerTr.position;
        StartCoroutine(CheckPlayerDistance());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator CheckPlayerDistance()
    {
        if (closeOnPlayerMoveOrRotate)
        {
            while(!PlayerMovement.Instance.IsMoving)
            {
                yield return null;
            }
        }
        else if(closeOnPlayerDistance)
        {
            while(Vector3.Distance(PlayerMovement.Instance.playerTr.position, CurrentPosition) <= maxInteractionDistance)
            {
                yield return null;
            }
        }

        if (panelToFade)
        {
            panelToFade.Fade(false, gameObject);
        }
    }
}
