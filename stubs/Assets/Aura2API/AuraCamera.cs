// Stand-in for Aura 2's AuraCamera: the volumetric lighting renderer on a camera. Settings are kept,
// nothing is rendered.
using UnityEngine;

namespace Aura2API
{
    public class AuraCamera : MonoBehaviour
    {
        public FrustumSettings frustumSettings = new FrustumSettings();
    }

    /// <summary>Settings of the volume in front of the camera; baseSettings holds the fog settings.</summary>
    [System.Serializable]
    public class FrustumSettings
    {
        public AuraBaseSettings baseSettings;
    }
}
