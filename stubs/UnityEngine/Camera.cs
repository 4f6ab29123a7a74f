// Stand-in for UnityEngine.Camera: keeps its view settings and answers the screen/world conversions
// from its transform, field of view and the screen size. Rendering only clears the target texture.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Every conversion takes its aspect from the pixel size, which is the target texture's when
    /// one is set and the screen's otherwise.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        // The enabled camera tagged "MainCamera", as Unity finds it.
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindAll(typeof(Camera), false))
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public bool useOcclusionCulling { get; set; } = true;
        public RenderTexture targetTexture { get; set; }

        float[] m_LayerCullDistances = new float[32];
        public float[] layerCullDistances
        {
            get { return (float[])m_LayerCullDistances.Clone(); }
            set { if (value != null && value.Length == 32) m_LayerCullDistances = (float[])value.Clone(); }
        }

        int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        /// <summary>
        /// Here aspect can only be read; Unity also lets it be set, which overrides the ratio taken
        /// from the pixel size.
        /// </summary>
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

        // Kept as set; nothing is projected with it.
        public Matrix4x4 projectionMatrix { get; set; }

        // Half extents of the view at one unit of depth (perspective) or of the box (orthographic).
        Vector2 HalfExtent()
        {
            float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            return new Vector2(h * aspect, h);
        }

        // Screen pixels (x, y) and z = distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var e = HalfExtent();
            float d = orthographic ? 1f : local.z;
            if (d == 0f) d = 1e-6f;
            float nx = local.x / (d * e.x), ny = local.y / (d * e.y);
            return new Vector3((nx + 1f) * 0.5f * pixelWidth, (ny + 1f) * 0.5f * pixelHeight, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var e = HalfExtent();
            float nx = pixelWidth == 0 ? 0f : position.x / pixelWidth * 2f - 1f;
            float ny = pixelHeight == 0 ? 0f : position.y / pixelHeight * 2f - 1f;
            float d = orthographic ? 1f : position.z;
            var local = new Vector3(nx * e.x * d, ny * e.y * d, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var origin = ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
            var direction = orthographic ? transform.forward : origin - transform.position;
            return new Ray(origin, direction);
        }

        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane;
            orthographic = other.orthographic; orthographicSize = other.orthographicSize;
            clearFlags = other.clearFlags; backgroundColor = other.backgroundColor; cullingMask = other.cullingMask;
            eventMask = other.eventMask; useOcclusionCulling = other.useOcclusionCulling;
            targetTexture = other.targetTexture; m_LayerCullDistances = (float[])other.m_LayerCullDistances.Clone();
            projectionMatrix = other.projectionMatrix;
            transform.position = other.transform.position; transform.rotation = other.transform.rotation;
        }

        // Nothing is drawn: a target texture is only cleared as the clear flags ask.
        public void Render()
        {
            if (targetTexture != null && clearFlags == CameraClearFlags.SolidColor) targetTexture.Fill(backgroundColor);
        }

        /// <summary>
        /// The shader and replacement tag are ignored, so this only clears as Render does, while
        /// Unity draws the scene with the replacement shader.
        /// </summary>
        public void RenderWithShader(Shader shader, string replacementTag) { Render(); }
    }
}
