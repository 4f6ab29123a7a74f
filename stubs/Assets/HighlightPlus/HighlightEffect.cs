// Stand-in for Highlight Plus's HighlightEffect: the outline/glow renderer component. Nothing is
// drawn here; the component only exists so scripts can find and destroy it.
using UnityEngine;

namespace HighlightPlus
{
    public class HighlightEffect : MonoBehaviour
    {
    }
}
