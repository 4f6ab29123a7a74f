// Stand-in for Unity UI's layout components (UnityEngine.UI.LayoutRebuilder, GridLayoutGroup,
// ContentSizeFitter). Their settings are kept; layout sizes follow from how the content is drawn
// and measured, which nothing does here, so a rebuild changes no rectangle.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public sealed class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }

    public class GridLayoutGroup : UIBehaviour
    {
        [SerializeField] int m_ConstraintCount = 2;

        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Mathf.Max(1, value); } }
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained }

        [SerializeField] FitMode m_HorizontalFit = FitMode.Unconstrained;

        public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; } }
    }
}
