// Stand-in for Unity UI's UnityEngine.UI.ScrollRect and RectMask2D, as far as the host's lists use them: a scroll view
// whose content the mouse wheel over it moves up and down (scrollSensitivity pixels a wheel step), its movement
// clamped: after a wheel step and each frame (LateUpdate) the content's rectangle is kept over its viewport (its own
// rectangle when none is set), neither its top below the viewport's top nor its bottom above the viewport's bottom; a
// content shorter than the viewport counts as that tall, grown from its pivot (one pivoted at its top keeps to the
// viewport's top). A RectMask2D keeps the pointer from what lies outside its rectangle (GraphicRaycaster).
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
            if (m_Content != null) Move(-data.scrollDelta.y * m_ScrollSensitivity);
        }

        void LateUpdate()
        {
            if (m_Content != null) Move(0f);
        }

        // Moves the content up by the distance, then back over the viewport as far as it left it.
        void Move(float move)
        {
            var view = m_Viewport != null ? m_Viewport : (RectTransform)transform;
            Rect r = view.rect;
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            float top = view.InverseTransformPoint(corners[1]).y + move, bottom = view.InverseTransformPoint(corners[0]).y + move;
            float shortBy = Mathf.Max(0f, r.height - (top - bottom));
            top += shortBy * (1f - m_Content.pivot.y);
            bottom -= shortBy * m_Content.pivot.y;
            move += Mathf.Max(0f, r.yMax - top) + Mathf.Min(0f, r.yMin - bottom);
            if (move != 0f) m_Content.anchoredPosition += new Vector2(0f, move);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour { }
}
