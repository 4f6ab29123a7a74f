/*
 * Turns a projection light on each time a collider enters this trigger and off each time one
 * exits. When marked eternal, the light stays in its scene state and triggers are ignored.
 */
using UnityEngine;

public class MovableLight : MonoBehaviour
{
    [SerializeField]
    [Tooltip("TRUE - If the light cannot be disabled by the other lights when enter / exit trigger")]
    private bool IsLightEternal;

    public GameObject projectionLight;

    private void Start()
    {
        if (!IsLightEternal)
        {
            projectionLight.SetActive(false);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (IsLightEternal)
        {
            return;
        }

        projectionLight.SetActive(true);
    }

    private void OnTriggerExit(Collider other)
    {
        if (IsLightEternal)
        {
            return;
        }

        projectionLight.SetActive(false);
    }
}
