// Stand-in for UnityEngine.RectTransformUtility: screen points against UI rectangles. A null camera
// means an overlay canvas, where screen pixels are world units; with a camera, the ray through the
// screen point comes from Camera.ScreenToWorldPoint.
namespace UnityEngine
{
    /// <summary>
    /// Every screen-point query goes through one ray-plane hit against the rectangle's plane and
    /// then back into its local space. A ray parallel to that plane gives false and a zero point.
    /// </summary>
    public static class RectTransformUtility
    {
        static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            Vector3 origin, direction;
            if (cam == null)
            {
                origin = new Vector3(screenPoint.x, screenPoint.y, 0f);
                direction = Vector3.forward;
            }
            else
            {
                origin = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
                direction = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 1f)) - origin;
            }
            Vector3 normal = rect.rotation * Vector3.forward;
            float along = Vector3.Dot(direction, normal);
            worldPoint = Vector3.zero;
            if (Mathf.Abs(along) < 1e-6f) return false;
            worldPoint = origin + direction * (Vector3.Dot(rect.position - origin, normal) / along);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            return RectangleContainsScreenPoint(rect, screenPoint, null);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local) && rect.rect.Contains(local);
        }

        // The box around trans and its active RectTransform children, in trans's local space.
        public static Bounds CalculateRelativeRectTransformBounds(Transform trans)
        {
            var corners = new Vector3[4];
            bool any = false;
            Vector3 min = Vector3.zero, max = Vector3.zero;
            foreach (var child in trans.GetComponentsInChildren<RectTransform>())
            {
                child.GetWorldCorners(corners);
                foreach (var corner in corners)
                {
                    Vector3 p = trans.InverseTransformPoint(corner);
                    min = any ? Vector3.Min(min, p) : p;
                    max = any ? Vector3.Max(max, p) : p;
                    any = true;
                }
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }
}
