/*
 * Turns soft shadows on for its listed lights when the player enters its trigger, and off when the
 * player leaves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightActivation : MonoBehaviour
{
    [SerializeField]
    private List<Light> myDynamicLights = new List<Light>();

    private IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
    }

    public void PlayerEnteredTrigger()
    {
        SetLightMode(LightShadows.Soft);
    }

    public void PlayerExitedTrigger()
    {
        SetLightMode(LightShadows.None);
    }

    private void SetLightMode(LightShadows lightShadows)
    {
        for (int i = 0; i < myDynamicLights.Count; i++)
        {
            // Disabled lights keep their shadow mode.
            if (myDynamicLights[i].enabled == true)
            {
                myDynamicLights[i].shadows = lightShadows;
            }
        }
    }
}
