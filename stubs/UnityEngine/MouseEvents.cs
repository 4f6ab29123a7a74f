// Stand-in engine internals (not Unity API): the mouse messages Unity sends to colliders by itself each frame,
// before Update. The ray from the main camera through Input.mousePosition meets a collider as Physics.Raycast
// finds it (its default layers: not Ignore Raycast); its object hears OnMouseEnter and OnMouseOver when the
// object under the mouse changes, OnMouseOver each frame while it stays, and the object left hears
// OnMouseExit (when the mouse moves off it or its collider is disabled; an object switched off or destroyed
// hears nothing). OnMouseDown comes with the host's click (GameHost.ClickAt).
namespace UnityEngine
{
    internal static class MouseEvents
    {
        static GameObject s_Over;

        internal static void Reset() { s_Over = null; }

        internal static void Send()
        {
            var camera = Camera.main;
            GameObject now = null;
            if (camera != null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit)) now = hit.collider.gameObject;
            var was = s_Over;
            s_Over = now;
            if (!ReferenceEquals(was, now) && was && was.activeInHierarchy) Lifecycle.SendMessage(was, "OnMouseExit", null);
            if (now == null) return;
            if (!ReferenceEquals(was, now)) Lifecycle.SendMessage(now, "OnMouseEnter", null);
            if (now.activeInHierarchy) Lifecycle.SendMessage(now, "OnMouseOver", null);
        }
    }
}
