/*
 * Re-raises Unity's enable, disable and child-list-change messages as inspector-assigned
 * UnityEvents, so other objects can react without scripts of their own.
 */
using UnityEngine;
using UnityEngine.Events;

public class CustomEvents : MonoBehaviour
{
    public UnityEvent OnEnableGameObject;
    public UnityEvent OnDisableGameObject;
    public UnityEvent OnTransformChildrenChange;

    void OnTransformChildrenChanged()
    {
        OnTransformChildrenChange?.Invoke();
    }

    private void OnEnable()
    {
        OnEnableGameObject?.Invoke();       
    }

    private void OnDisable()
    {
        OnDisableGameObject?.Invoke();
    }


}
