// Stand-in for Unity UI's UnityEngine.UI.ScrollRect and RectMask2D, as far as the host's lists use them: a scroll view
// whose content the mouse wheel over it moves up and down (scrollSensitivity pixels a wheel step), kept over its
// viewport (its own rectangle when none is set): what the content holds neither starts below the viewport's top nor
// ends above its bottom. A RectMask2D keeps the pointer from what lies outside its rectangle (GraphicRaycaster).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IScrollHandler
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] float m_ScrollSensitivity = 1f;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }

        // A wheel step away from the player (scrollDelta.y > 0) moves the content down, towards its start.
        public void OnScroll(PointerEventData data)
        {
            if (m_Content == null) return;
            var view = m_Viewport != null ? m_Viewport : (RectTransform)transform;
            Rect r = view.rect;
            float top = float.MinValue, bottom = float.MaxValue;
            var corners = new Vector3[4];
            foreach (var child in m_Content.m_Children)
            {
                if (!child.gameObject.activeSelf || !(child is RectTransform rect)) continue;
                rect.GetWorldCorners(corners);
                top = Mathf.Max(top, view.InverseTransformPoint(corners[1]).y);
                bottom = Mathf.Min(bottom, view.InverseTransformPoint(corners[0]).y);
            }
            if (top < bottom) return; // nothing to move
            float move = Mathf.Clamp(-data.scrollDelta.y * m_ScrollSensitivity, r.yMax - top, Mathf.Max(r.yMax - top, r.yMin - bottom));
            m_Content.anchoredPosition += new Vector2(0f, move);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour { }
}
