/*
 * Ties a distortion plane's active state to this component's: shown on enable, hidden on disable,
 * and skipped when no plane is assigned.
 */
using UnityEngine;

public class CameraDistortionMainMenu : MonoBehaviour
{
    [SerializeField] private GameObject distortionPlane;
    
    private void OnEnable()
    {
        SetDistortionPlane(true);
    }
    
    private void OnDisable()
    {
       SetDistortionPlane(false);
    }

    private void SetDistortionPlane(bool isEnabled)
    {
        if (distortionPlane)
        {
            distortionPlane.SetActive(isEnabled);
        }
    }
}
