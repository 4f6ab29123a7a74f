/*
 * Routes a pointer click to one of three inspector events chosen by which mouse button was
 * pressed.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// A concrete serializable subclass, so the event can be shown and wired in the inspector.
/// </summary>
[Serializable]
public class MyButtonTriggerEvent : UnityEvent
{
}

public class UIClickedButton : MonoBehaviour, IPointerClickHandler
{
    [HeaderAttribute("Custom Events Mouse Clicks")]
    public MyButtonTriggerEvent OnButtonClickRight;
    public MyButtonTriggerEvent OnButtonClickLeft;
    public MyButtonTriggerEvent OnButtonClickMiddle;

    public void OnPointerClick(PointerEventData eventData)
    {
        // Only one event fires per click, because each matched branch returns.
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            OnButtonClickLeft?.Invoke();
            return;
        }
        
        if (eventData.button == PointerEventData.InputButton.Middle)
        {
            OnButtonClickMiddle?.Invoke();
            return;
        }

        if (eventData.button == PointerEventData.InputButton.Right)
        {
            OnButtonClickRight?.Invoke();
        }
    }
}
