using UnityEngine;

/// <summary>
/// Use this component to store all settings to be used by the AmbiancesManager when we activate the light
/// </summary>
public class LightData : MonoBehaviour
{
    /// <summary>
    /// Holds the values the manager applies when this light is activated.
    /// </summary>
    [Tooltip("Default class used by the Ambiance Manager to set the directional lights")]
    public LightManager.LightClass lightClass;
}
