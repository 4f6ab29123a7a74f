/*
 * Swaps the surface water plane for the underwater plane in response to WaterDetection's
 * PlayerWater event.
 */
using UnityEngine;

public class WaterPlaneActivation : MonoBehaviour
{
    #region CACHE

    [SerializeField] GameObject waterPlane;
    [SerializeField] GameObject underWaterPlane;
    #endregion

    #region UNITYAPI
    private void OnEnable()
    {
        // Removing the handler before adding it keeps it subscribed only once, even if OnEnable
        // runs again.
        WaterDetection.PlayerWater -= PlayerWater;
        WaterDetection.PlayerWater += PlayerWater;
    }

    private void OnDisable()
    {
        WaterDetection.PlayerWater -= PlayerWater;
    }

    
    #endregion

    #region FUNCTIONS
    private void PlayerWater(bool isUnderwater, WaterManager.HazardEnumType hazardType)
    {
        // The hazard type is ignored; only the flag selects which plane is active.
        underWaterPlane.SetActive(isUnderwater);
        waterPlane.SetActive(!isUnderwater);
    }

    #endregion
}
