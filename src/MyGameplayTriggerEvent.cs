/*
 * Parameterless UnityEvent, serializable so its fields appear in the Inspector.
 */
using UnityEngine.Events;

[System.Serializable]
public class MyGameplayTriggerEvent : UnityEvent
{

}
