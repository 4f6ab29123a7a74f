// Stand-in for Unity UI's canvas-level components: UnityEngine.UI.CanvasScaler (the scale factor it gives its root
// canvas: 1 at a constant pixel size, the default; scaling with the screen size, the screen's width against the
// reference resolution's, as its default match of the width does), GraphicRaycaster (finds the raycast-target graphic
// of its canvas drawn on top under a screen point, none for a point off the screen or outside a mask over it, for the
// EventSystem's pointer) and the Outline effect (kept, nothing drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1 }

        [SerializeField] ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }

        // The scale factor it gives its root canvas [Canvas.CoverScreen].
        internal float ScaleFactor()
        {
            return m_UiScaleMode == ScaleMode.ScaleWithScreenSize ? Screen.width / m_ReferenceResolution.x : 1f;
        }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
        // The raycast target under a screen point that is drawn on top, or null. A target is an active, enabled
        // graphic with raycastTarget whose nearest canvas has an enabled GraphicRaycaster, under no disabled
        // canvas and no enabled CanvasGroup that blocks raycasts, its rectangle holding the point, as does that of each
        // enabled RectMask2D above it. Drawn on top is later in the hierarchy (children over their parents, later
        // siblings over earlier ones), a root canvas of a higher sortingOrder over a lower one, of the same order one
        // made later over an earlier one.
        // Root overlay canvases first cover the screen (Canvas.CoverScreen), also for a point off it, which finds nothing.
        internal static GameObject Raycast(Vector2 screenPoint)
        {
            bool offScreen = screenPoint.x < 0f || screenPoint.x > Screen.width || screenPoint.y < 0f || screenPoint.y > Screen.height;
            GameObject top = null;
            int topOrder = int.MinValue;
            foreach (Canvas canvas in FindAll(typeof(Canvas), false))
            {
                if (!canvas.CoverScreen() || offScreen || Blocked(canvas.transform.parent) || canvas.sortingOrder < topOrder) continue;
                Camera cam = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
                GameObject hit = null;
                Walk(canvas.transform, false, screenPoint, cam, ref hit);
                if (hit != null) (top, topOrder) = (hit, canvas.sortingOrder);
            }
            return top;
        }

        static bool Blocked(Transform t)
        {
            for (; t != null; t = t.parent)
                foreach (var c in t.m_GameObject.m_Components)
                    if (c is CanvasGroup group && group.enabled && !group.blocksRaycasts) return true;
            return false;
        }

        // The active subtree in draw order, leaving out what a blocking group or a disabled canvas hides, and what a
        // mask holds when the point lies outside it.
        static void Walk(Transform t, bool raycasting, Vector2 screenPoint, Camera cam, ref GameObject top)
        {
            var go = t.m_GameObject;
            if (!go.m_ActiveSelf) return;
            foreach (var c in go.m_Components)
            {
                if (c is CanvasGroup group && group.enabled && !group.blocksRaycasts) return;
                if (c is RectMask2D mask && mask.enabled && !RectTransformUtility.RectangleContainsScreenPoint((RectTransform)t, screenPoint, cam)) return;
                if (c is Canvas canvas)
                {
                    if (!canvas.enabled) return;
                    var raycaster = go.GetComponent<GraphicRaycaster>();
                    raycasting = raycaster != null && raycaster.enabled;
                }
            }
            if (raycasting)
                foreach (var c in go.m_Components)
                    if (c is Graphic graphic && graphic.enabled && graphic.raycastTarget
                        && RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, screenPoint, cam)) top = go;
            foreach (var child in t.m_Children) Walk(child, raycasting, screenPoint, cam, ref top);
        }
    }

    public class Outline : UIBehaviour { }
}
