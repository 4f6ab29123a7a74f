/*
 * Sets and clears AreaManager's IsPlayerInAltarOfResurrectionRange flag from public enter and exit
 * calls, doing nothing when no AreaManager instance exists.
 */
using UnityEngine;

public class AltarAreaTrigger : MonoBehaviour
{
    public void TriggerEntered()
    {
        if (AreaManager.Instance != null)
        {
            AreaManager.Instance.IsPlayerInAltarOfResurrectionRange = true;
        }
    }

    public void TriggerExited()
    {
        if (AreaManager.Instance != null)
        {
            AreaManager.Instance.IsPlayerInAltarOfResurrectionRange = false;
        }
    }

    /// <summary>
    /// Clears the flag so it does not stay set when this object is disabled while the player is
    /// inside.
    /// </summary>
    private void OnDisable()
    {
        if (AreaManager.Instance != null)
        {
            AreaManager.Instance.IsPlayerInAltarOfResurrectionRange = false;
        }
    }
}
