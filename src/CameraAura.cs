/*
 * Keeps the sibling AuraCamera enabled exactly while this component is enabled.
 */
using Aura2API;
using UnityEngine;

public class CameraAura : MonoBehaviour
{
    private void OnEnable()
    {
        GetComponent<AuraCamera>().enabled = true;
    }

    private void OnDisable()
    {
        GetComponent<AuraCamera>().enabled = false;
    }
}
