using UnityEngine;

/// <summary>
/// The camera's warp effect: while enabled it distorts the view with either the underwater wave or
/// the heat shimmer.
/// </summary>
public class WaveWarp : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Warp strength of the underwater wave")]
    private float waterStrength = 1f;
    [SerializeField]
    [Tooltip("Warp strength of the heat shimmer")]
    private float heatStrength = 0.3f;

    /// <summary>
    /// The strength in use, set by the last AssignEffect.
    /// </summary>
    public float Strength { get; private set; }

    public void AssignEffect(bool isWater)
    {
        Strength = isWater ? waterStrength : heatStrength;
    }
}
