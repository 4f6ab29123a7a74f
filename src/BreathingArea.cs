/*
 * Tells listeners through a static event when the player enters or leaves a water or poison area.
 * The event is held back until PlayerMovement reports that the player has stopped moving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BreathingArea : MonoBehaviour
{
    public enum BreathingType { Water, Poison }

    [SerializeField]
    private BreathingType breathingType;

    public delegate void OnPlayerInsideBreathingArea(bool isInside, bool isWater);
    /// <summary>
    /// The event is static, so subscribers receive notices from every BreathingArea instance.
    /// </summary>
    public static event OnPlayerInsideBreathingArea PlayerIsInsideBreathingArea;

    public void EnteredTrigger(Collider other)
    {
        if (TagsList.CompareColliderTagWithPlayer(other))
        {
            StartCoroutine(WaitForEndMove(true));
        }
    }

    public void ExitedTrigger(Collider other)
    {
        if (TagsList.CompareColliderTagWithPlayer(other))
        {
            StartCoroutine(WaitForEndMove(false));
        }
    }

    /// <summary>
    /// Polls once per frame while the player moves. The flag passed on is true only for the Water
    /// type.
    /// </summary>
    IEnumerator WaitForEndMove(bool isInside)
    {
        while (PlayerMovement.Instance.IsMoving)
        {
            yield return null;
        }

        PlayerIsInsideBreathingArea?.Invoke(isInside, breathingType == BreathingType.Water);
    }
}
