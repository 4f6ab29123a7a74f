// Stand-in for Aura 2's AuraVolume: a volume that adds fog density. Values kept, nothing rendered.
using UnityEngine;

namespace Aura2API
{
    public class AuraVolume : MonoBehaviour
    {
        public DensityInjection densityInjection = new DensityInjection();
    }

    /// <summary>How much fog density the volume injects.</summary>
    [System.Serializable]
    public class DensityInjection
    {
        public float strength;
    }
}
