// Stand-in for UnityEngine.Canvas: the root of a UI tree; its settings are kept, nothing is drawn; a root overlay
// canvas covers the screen at its CanvasScaler's scale.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1 }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] RenderMode m_RenderMode;
        [SerializeField] Camera m_Camera;
        [SerializeField] bool m_OverrideSorting;
        [SerializeField] string m_SortingLayerName = "Default";
        [SerializeField] int m_SortingOrder;

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
        public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
        public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

        // A root canvas (none above it) drawn over the screen covers it, its centre at the screen's centre, scaled by
        // its CanvasScaler's factor (one unit a pixel without one), as Unity lays it out; its elements' screen
        // rectangles follow from it. Returns whether this canvas is a root one.
        internal bool CoverScreen()
        {
            for (var t = transform.parent; t != null; t = t.parent)
                if (t.GetComponent<Canvas>() != null) return false;
            if (m_RenderMode == RenderMode.ScreenSpaceOverlay && transform is RectTransform rect)
            {
                var scaler = GetComponent<UI.CanvasScaler>();
                float scale = scaler != null ? scaler.ScaleFactor() : 1f;
                rect.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
                rect.sizeDelta = new Vector2(Screen.width / scale, Screen.height / scale);
                rect.localScale = new Vector3(scale, scale, scale);
            }
            return true;
        }

        // Layout is not computed and nothing is drawn, so no canvas has pending work to bring up to date.
        public static void ForceUpdateCanvases() { }
    }
}
