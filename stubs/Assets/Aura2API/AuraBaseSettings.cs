// Stand-in for Aura 2's AuraBaseSettings asset: the base fog settings of a camera. Values kept only.
using UnityEngine;

namespace Aura2API
{
    public class AuraBaseSettings : ScriptableObject
    {
        public bool useTint;
        public Color tint = Color.white;
        public float tintStrength;
    }
}
