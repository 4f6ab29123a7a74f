// Stand-in for Unity UI's layout components (UnityEngine.UI.LayoutRebuilder, VerticalLayoutGroup,
// HorizontalLayoutGroup, GridLayoutGroup, ContentSizeFitter). Before a frame is drawn (and when a rebuild is
// forced) each active layout group places its active children by their order, from its rectangle's top left
// corner: a vertical group one below the other and a horizontal one side by side, each at its own size, a grid
// in rows of its cells (Unity's default cell), each child sized to the cell. A child that is a group
// itself then lays out its own children; a group with a content size fitter (a child, or one that no group
// holds, as a scroll view's content) first takes, in the axes fitted, the size of what it holds. Nothing is
// measured: a child's own size is its rectangle's.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public sealed class LayoutRebuilder
    {
        // Lays out the group on the root, if any, and the groups under it.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot != null && layoutRoot.TryGetComponent(out LayoutGroup group) && group.isActiveAndEnabled) group.LayOut();
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        // The frame's layout pass: each active group that no active group holds takes its fitted size and lays out its
        // children.
        internal static void LayOutAll()
        {
            foreach (LayoutGroup group in FindAll(typeof(LayoutGroup), false))
                if (group.enabled && Group(group.transform.parent) == null)
                {
                    var rect = (RectTransform)group.transform;
                    rect.sizeDelta = SizeOf(rect);
                    group.LayOut();
                }
        }

        static LayoutGroup Group(Transform t)
        {
            return t != null && t.TryGetComponent(out LayoutGroup group) && group.isActiveAndEnabled ? group : null;
        }

        // The active children it lays out, in their order (a child without a RectTransform takes no place).
        protected List<RectTransform> Children()
        {
            var children = new List<RectTransform>();
            foreach (var child in transform.m_Children)
                if (child.gameObject.activeSelf && child is RectTransform rect) children.Add(rect);
            return children;
        }

        // A child's size in the layout: its own, or in the axes its content size fitter fits, that of what its group holds.
        protected static Vector2 SizeOf(RectTransform child)
        {
            Vector2 size = child.sizeDelta;
            var group = Group(child);
            if (group != null && child.TryGetComponent(out ContentSizeFitter fitter) && fitter.isActiveAndEnabled)
            {
                Vector2 content = group.ContentSize();
                if (fitter.horizontalFit == ContentSizeFitter.FitMode.PreferredSize) size.x = content.x;
                if (fitter.verticalFit == ContentSizeFitter.FitMode.PreferredSize) size.y = content.y;
            }
            return size;
        }

        // Gives the child its size and puts its top left corner at the point of this group's rectangle (its pivot that
        // far right and down of it), then lays out the child's own children if it is a group.
        protected void Put(RectTransform child, Vector2 size, float left, float top)
        {
            child.sizeDelta = size;
            Rect r = ((RectTransform)transform).rect;
            child.anchoredPosition = new Vector2(r.xMin + left + child.pivot.x * size.x, r.yMax - top - (1f - child.pivot.y) * size.y);
            Group(child)?.LayOut();
        }

        internal abstract Vector2 ContentSize();
        internal abstract void LayOut();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        protected abstract bool vertical { get; }

        internal override Vector2 ContentSize()
        {
            float along = 0f, across = 0f;
            foreach (var child in Children())
            {
                Vector2 size = SizeOf(child);
                along += vertical ? size.y : size.x;
                across = Mathf.Max(across, vertical ? size.x : size.y);
            }
            return vertical ? new Vector2(across, along) : new Vector2(along, across);
        }

        internal override void LayOut()
        {
            float at = 0f;
            foreach (var child in Children())
            {
                Vector2 size = SizeOf(child);
                if (vertical) Put(child, size, 0f, at);
                else Put(child, size, at, 0f);
                at += vertical ? size.y : size.x;
            }
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override bool vertical { get { return true; } }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override bool vertical { get { return false; } }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount }

        [SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] Constraint m_Constraint = Constraint.Flexible;
        [SerializeField] int m_ConstraintCount = 2;

        public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Mathf.Max(1, value); } }

        // The cells a row: the constraint's count, or as many as the group's width holds (at least one).
        int Columns()
        {
            if (m_Constraint == Constraint.FixedColumnCount) return m_ConstraintCount;
            float width = ((RectTransform)transform).sizeDelta.x;
            return Mathf.Max(1, Mathf.FloorToInt(width / m_CellSize.x));
        }

        internal override Vector2 ContentSize()
        {
            int count = Children().Count, columns = Mathf.Min(Columns(), Mathf.Max(1, count));
            int rows = (count + columns - 1) / columns;
            return new Vector2(columns * m_CellSize.x, rows * m_CellSize.y);
        }

        internal override void LayOut()
        {
            var children = Children();
            int columns = Columns();
            for (int i = 0; i < children.Count; i++)
                Put(children[i], m_CellSize, (i % columns) * m_CellSize.x, (i / columns) * m_CellSize.y);
        }
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, PreferredSize }

        [SerializeField] FitMode m_HorizontalFit = FitMode.Unconstrained;
        [SerializeField] FitMode m_VerticalFit = FitMode.Unconstrained;

        public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; } }
        public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }
    }
}
