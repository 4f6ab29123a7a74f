/*
 * Holds inspector fields only: a debug toggle and a filter on animation type.
 */
using UnityEngine;

public class GetAnimatorStatesInfo : MonoBehaviour
{
    public bool debugAnimatorStatesInfo;
    [Tooltip("Filter the selected animation in the debug output")]
    public AnimationManager.AnimationType animationType;
    private string animationName;
}
