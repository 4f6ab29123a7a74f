/*
 * Labels an object as the center or a Z-side grinder part.
 */
using UnityEngine;
using UnityEngine.AI;

public class TrapGrinderPosition : MonoBehaviour
{
    public GrinderPosition grinderPosition;

    public enum GrinderPosition
    {
        Center,
        ZLeftSide,
        ZRightSide
    }
}
