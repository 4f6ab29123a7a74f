/*
 * Inspector-serializable UnityEvent taking one bool; ItemActivation passes isFromReload.
 */
using UnityEngine.Events;

[System.Serializable]
public class MyAnimationsEvent : UnityEvent<bool>
{
}
