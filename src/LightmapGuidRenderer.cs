/*
 * Gives a renderer a random GUID once and keeps any existing one.
 */
using System;
using UnityEngine;

public class LightmapGuidRenderer : MonoBehaviour
{
    public string guid;

    public void SetGuid()
    {
        if (string.IsNullOrEmpty(guid))
        {
            guid = Guid.NewGuid().ToString();
        }
    }
}
