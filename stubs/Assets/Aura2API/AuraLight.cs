// Stand-in for Aura 2's AuraLight: makes a light take part in the volumetric lighting. Nothing is
// rendered; the component can be found and switched on and off.
using UnityEngine;

namespace Aura2API
{
    public class AuraLight : MonoBehaviour
    {
    }
}
