/*
 * Drives several sockets from one entry point: OnEnable freezes each collider, and CheckAllSockets
 * tries every unfilled socket that passes its click guards.
 */
using PixelCrushers;
using System.Collections.Generic;
using UnityEngine;

public class SocketItemMultiple : MonoBehaviour
{
    public List<SocketItem> socketItems;

  
    public void OnEnable()
    {
        for (int i = 0; i < socketItems.Count; i++)
        {
            // Disabling must come before the override, because DisableCollider returns early once
            // the override is set.
            socketItems[i].DisableCollider(true);
            socketItems[i].OverrideColliderActivation = true;
        }
    }

    public void CheckAllSockets()
    {
        for (int i = 0; i <socketItems.Count; i++)
        {
            if (socketItems[i].CanCompareOnMouseDown() && !socketItems[i].IsSocketAdded)
            {
                socketItems[i].CompareOnMouseDown();
            }
        }
    }
}
