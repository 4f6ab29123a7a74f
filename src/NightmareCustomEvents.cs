/*
 * Sets the manager's nightmare-mode flag and closes the world map, and does nothing when no
 * NightmareManager instance exists.
 */
using UnityEngine;

public class NightmareCustomEvents : MonoBehaviour
{
    public void TriggerPlayerNightmareMode(bool isInNightmareMode)
    {
        if (NightmareManager.Instance != null)
        {
            NightmareManager.Instance.IsPlayerInNightmareMode = isInNightmareMode;
            WorldMapDisplay.instance.CloseMapOnEscape();
        }
    }
}
