/*
 * Relays two canvas notifications to inspector-assigned UnityEvents; each call invokes its
 * matching event when assigned.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using Steamworks;
using TMPro;
using UnityEngine.UI;

public class UICanvasCallBack : MonoBehaviour
{
    public UnityEvent CanvasIsEnabled;
    public UnityEvent CanvasIsDisabled;

    public void OnCanvasEnabled()
    {
        CanvasIsEnabled?.Invoke();
    }

    public void OnCanvasDisabled()
    {
        CanvasIsDisabled?.Invoke();
    }
}
