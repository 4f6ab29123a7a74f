// Stand-in for Unity UI's canvas-level components: UnityEngine.UI.CanvasScaler (settings kept),
// GraphicRaycaster (finds the raycast-target graphics of its canvas under a screen point, for
// EventSystem.IsPointerOverGameObject) and the Outline effect (kept, nothing drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
        internal bool Hits(Vector2 screenPoint)
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null) return false;
            Camera cam = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
            foreach (var graphic in canvas.GetComponentsInChildren<Graphic>())
            {
                if (!graphic.raycastTarget || !graphic.isActiveAndEnabled || graphic.rectTransform == null) continue;
                if (BlockedByGroup(graphic.transform)) continue;
                if (RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, screenPoint, cam)) return true;
            }
            return false;
        }

        static bool BlockedByGroup(Transform t)
        {
            for (; t != null; t = t.parent)
                foreach (var group in t.GetComponents<CanvasGroup>())
                    if (group.enabled && !group.blocksRaycasts) return true;
            return false;
        }
    }

    public class Outline : UIBehaviour { }
}
