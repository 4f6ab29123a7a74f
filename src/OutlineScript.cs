/*
 * Draws coloured outlines around chosen objects on top of the image of the camera this component
 * sits on. Awake creates an off-screen texture, a quad material that samples it, a hidden disabled
 * camera, the outline layer index, and one OutlineList for each entry of outlineInfos. Callers
 * fill the lists by outline index through AddObjectOutline, RemoveObjectOutline and
 * ClearAllObjectOutline. After each render, OnPostRender handles every non-empty list: it moves
 * the list's objects onto the outline layer, renders them with the replacement shader into the
 * texture, restores their layers, and draws a quad over their projected screen rectangle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Outline is drawn with a quad camera.
// For each outline, any object in the renderer list is temporarily set to the outline layer.
// The quad camera only renders objects on the outline layer.

public class OutlineScript : MonoBehaviour
{
    public Shader outlineShader;
    public Shader outlineQuadShader;

    /// <summary>
    /// One outline style. Its index in outlineInfos is the index callers pass to add objects, and
    /// it also sets the quad's depth.
    /// </summary>
    [Serializable] public struct TOutlineInfo
    {
        public Color        color;
        public float        size;       // 0=>don't see outline, 0.03=>quite big outline
        public float        power;      // 0.*=>inside of outline is filled ; 1.*=>only outline is drawn ; in between values for different transition

        public TOutlineInfo(Color inColor, float inSize, float inPower)
        {
            color = inColor;
            size = inSize;
            power = inPower;
        }
    }

    /// <summary>
    /// Defaults to one red outline, so index 0 works without setup.
    /// </summary>
    public TOutlineInfo[]   outlineInfos = new TOutlineInfo[]
    {
        new TOutlineInfo(Color.red, 0.005f, 0.13f),
    };

    /// <summary>
    /// Serves as the hidden camera's culling mask, and its lowest set bit is the layer that objects
    /// are moved to while they render.
    /// </summary>
    public LayerMask        layerToRenderOutline;

    /// <summary>
    /// Read only in Awake, so changing these later does not resize the texture.
    /// </summary>
    public int              outlineTextureWidth     = 1024;
    public int              outlineTextureHeight    = 1024;

    /// <summary>
    /// Set in Awake from the Camera on this GameObject. Its settings are copied every frame, and it
    /// projects bounds to the screen.
    /// </summary>
    internal Camera         realCamera;

    GameObject              camObj;
    Camera                  cam;
    RenderTexture           renderTexture;
    Material                outlineMat;
    int                     layerIndex;
    int                     nbOutline;

    OutlineList[]           outlineLists;

    void Awake()
    {
        realCamera          = GetComponent<Camera>();

        // texture for outline rendering
        renderTexture   = new RenderTexture(outlineTextureWidth, outlineTextureHeight, 0, RenderTextureFormat.ARGB32);
        outlineMat      = new Material(outlineQuadShader);
        outlineMat.mainTexture  = renderTexture;

        // quad camera for outline rendering
        camObj = new GameObject("QuadCamera");
        camObj.hideFlags = HideFlags.HideAndDontSave;
        cam = camObj.AddComponent<Camera>();
        // Kept disabled so it renders only when RenderWithShader is called.
        cam.enabled = false; // we have manual camera render calls

        // linked list of GameObjects to outline, one per Outline
        int nLayerToRender = layerToRenderOutline.value;
        // Finds the lowest set bit: a mask of 0b1000 shifts three times and stops with layerIndex
        // 3, while a zero mask skips the loop and leaves layer 0.
        for (layerIndex = 0; nLayerToRender != 0; nLayerToRender >>= 1, layerIndex++)
        {
            if ((nLayerToRender & 1) == 1)
                break;
        }

        nbOutline   = outlineInfos.Length;
        if (nbOutline < 1)
        {
            Debug.LogWarning("No outline defined: deactivating system.");
            // Disabling here also skips creating outlineLists.
            this.enabled    = false;
            return;
        }

        outlineLists    = new OutlineList[nbOutline];
        for (int i = 0; i < nbOutline; i++)
        {
            outlineLists[i] = new OutlineList(this);
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // called just after the camera has rendered the scene
    void OnPostRender()
    {
        // Copies position, projection and other settings from the real camera every frame.
        // RenderToTexture then overrides the target, clear and culling settings, so this copy has
        // to come first.
        cam.CopyFrom(realCamera);

        // an intermediate blank texture is always drawn so as to not break hard edges in the quad image.
        // we won't render if Outline List is empty

        for (int i = 0; i < nbOutline; i++)
        {
            if (!outlineLists[i].IsEmpty())
            {
                // Destroyed objects compare equal to null in Unity; purging them first keeps the
                // layer set and restore steps from touching them.
                outlineLists[i].RemoveNullObjects();
                // Must run before DrawOutlineQuad, which reads the renderer lists that
                // SetLayerForObjects fills in this call.
                RenderToTexture(i);
                DrawOutlineQuad(i);
            }
        }
    }

    void RenderToTexture(int inOutlineIndex)
    {
        // Height over width, e.g. 1080/1920 = 0.5625, shrinks horizontal offsets so they match
        // vertical ones in pixels.
        float aspectRatio       = Screen.height / (float)Screen.width;

        Color outlineColor      = outlineInfos[inOutlineIndex].color;
        outlineMat.color        = outlineColor;

        float size              = outlineInfos[inOutlineIndex].size * aspectRatio;
        // 0.866 is about sin 60°. With a size of 0.005 on 1920x1080, the three offsets point at
        // 60°, 0° and -60°: (0.0014, 0.0043), (0.0025, 0) and (0.0011, -0.0035).
        float tri60             = 0.866f * outlineInfos[inOutlineIndex].size;
        outlineMat.SetVector("_OutlineOff0", new Vector4(0.5f * size, tri60, 0, 0));
        outlineMat.SetVector("_OutlineOff1", new Vector4(size * 0.9f, 0, 0, 0));
        outlineMat.SetVector("_OutlineOff2", new Vector4(0.5f * size * 0.8f, -tri60 * 0.8f, 0, 0));

        outlineMat.SetFloat("_Power",      outlineInfos[inOutlineIndex].power);

        cam.targetTexture       = renderTexture;
        cam.projectionMatrix    = realCamera.projectionMatrix;
        cam.backgroundColor     = Color.black;
        cam.clearFlags          = CameraClearFlags.SolidColor;
        // Limits the render to layers in the mask, so listed objects must be moved onto the
        // outline layer to appear.
        cam.cullingMask         = layerToRenderOutline;

        outlineLists[inOutlineIndex].SetLayerForObjects(layerIndex);
        // Each object is drawn with the subshader of outlineShader whose RenderType tag matches
        // its own shader's tag; objects with no match are not drawn.
        cam.RenderWithShader(outlineShader, "RenderType");

        // Must follow every render, otherwise the listed objects stay on the outline layer.
        outlineLists[inOutlineIndex].RestoreLayerForObjects();
    }

    /// <summary>
    /// The index selects an outlineInfos entry; an index outside the array throws on access.
    /// </summary>
    internal void AddObjectOutline(GameObject inObj, int inOutlineIndex=0)
    {
        outlineLists[inOutlineIndex].AddObject(inObj);
    }

    internal void RemoveObjectOutline(GameObject inObj, int inOutlineIndex=0)
    {
        outlineLists[inOutlineIndex].RemoveObject(inObj);
    }

    internal void ClearAllObjectOutline(int inOutlineIndex=0)
    {
        outlineLists[inOutlineIndex].ClearAllObject();
    }

    void DrawOutlineQuad(int inOutlineIndex)
    {
        // Passes the index so that each outline gets its own quad depth.
        outlineLists[inOutlineIndex].DrawQuad(inOutlineIndex, outlineInfos[inOutlineIndex], outlineMat);
    }

    /// <summary>
    /// Records an object, the layer it had when added, and its own Renderer. Equality and hashing
    /// use only the object, so lookups ignore the stored layer and renderer.
    /// </summary>
    struct TObjectLayer
    {
        internal GameObject     obj;
        internal int            previousLayer;
        internal Renderer       renderer;

        public TObjectLayer(GameObject inObj)
        {
            obj             = inObj;
            // Captured when the entry is added. RestoreLayerForObjects writes this value back, so
            // a layer that other code changes while the object is listed is reverted after the
            // next render.
            previousLayer   = obj.layer;
            renderer        = obj.GetComponent<Renderer>();
        }

        public override bool Equals(System.Object inParam)
        {
            TObjectLayer rhs = (TObjectLayer)inParam;
            return (obj == rhs.obj);
        }

        public override int GetHashCode()
        {
            return obj.GetHashCode();
        }

        public bool IsNull()
        {
            return (obj == null);
        }

        public static bool operator==(TObjectLayer inLHS, TObjectLayer inRHS)
        {
            return (inLHS.obj == inRHS.obj);
        }

        public static bool operator!=(TObjectLayer inLHS, TObjectLayer inRHS)
        {
            return (inLHS.obj != inRHS.obj);
        }
    };
    /// <summary>
    /// Holds the objects for one outline, plus per-frame lists of their renderers that
    /// SetLayerForObjects rebuilds and DrawQuad reads in the same frame.
    /// </summary>
    class OutlineList
    {
        float                                   aspectRatio = 0.0f;
        OutlineScript                           outlineScript;
        List<TObjectLayer>                      outlineObjs           = new List<TObjectLayer>();
        List<Renderer>                          outlineRenderers      = new List<Renderer>();
        List<SpriteRenderer>                    outlineSpriteRenderers= new List<SpriteRenderer>();

        public OutlineList(OutlineScript inOutlineScript)
        {
            outlineScript   = inOutlineScript;
        }

        internal bool IsEmpty()
        { 
            return (outlineObjs.Count == 0);
        }

        internal void AddObject(GameObject inObj)
        {
            // also add its children
            Renderer[] objRenderers = inObj.GetComponentsInChildren<Renderer>();
            // Each Renderer in the active hierarchy becomes its own entry, keyed by the renderer's
            // GameObject; an object without a Renderer adds nothing for itself.
            foreach (Renderer renderer in objRenderers)
            {
                AddUnique(new TObjectLayer(renderer.gameObject));
            }
        }

        void AddUnique(TObjectLayer inOL)
        {
            // A linear search by object, so adding an object again keeps the first entry and the
            // layer it recorded.
            if (!outlineObjs.Exists(x => x == inOL))
            {
                outlineObjs.Add(inOL);
            }
        }

        internal void RemoveNullObjects()
        {
            outlineObjs.RemoveAll(x => x.IsNull());
        }

        internal void RemoveObject(GameObject inObj)
        {
            // also remove its children
            Renderer[] objRenderers = inObj.GetComponentsInChildren<Renderer>();
            foreach (Renderer renderer in objRenderers)
            {
                // Removal matches by object, so the new entry's layer does not matter; only
                // children that are active now are found.
                outlineObjs.Remove(new TObjectLayer(renderer.gameObject));
            }
        }

        internal void ClearAllObject()
        {
            outlineObjs.Clear();
        }

        /// <summary>
        /// Moves only objects that are active and have an enabled Renderer and, for sprites, a
        /// non-null sprite. Skipped objects keep their layer, but RestoreLayerForObjects still
        /// writes their recorded layer back.
        /// </summary>
        internal void SetLayerForObjects(int inLayerIndex)
        {
            // Cached for the offset scaling in DrawGLQuad.
            aspectRatio = Screen.height / (float)Screen.width;

            outlineRenderers.Clear();
            outlineSpriteRenderers.Clear();

            foreach (TObjectLayer objLayer in outlineObjs)
            {
                GameObject  obj = objLayer.obj;

                if (obj.activeInHierarchy && (objLayer.renderer != null) && objLayer.renderer.enabled)
                {
                    SpriteRenderer spriteRenderer;
                    spriteRenderer = objLayer.renderer as SpriteRenderer;
                    if (spriteRenderer != null)
                    {
                        if (spriteRenderer.sprite == null)
                            continue;   // empty sprite
                        outlineSpriteRenderers.Add(spriteRenderer);
                    }
                    else
                    {
                        outlineRenderers.Add(objLayer.renderer);
                    }

                    obj.layer = inLayerIndex;
                }
            }
        }

        /// <summary>
        /// Callers pass world-space points. The screen position is divided by the screen size, so x
        /// = 960 on a screen 1920 wide becomes 0.5. Returns true when the depth is zero or less,
        /// i.e. at or behind the camera plane.
        /// </summary>
        bool MeshToScreenMinMax(ref Vector2 refMin, ref Vector2 refMax, Vector3 inLocalPoint)
        {
            Vector3     worldPosition   = outlineScript.realCamera.WorldToScreenPoint(inLocalPoint);
            worldPosition.x /= Screen.width;
            worldPosition.y /= Screen.height;
            refMin.x = Mathf.Min(refMin.x, worldPosition.x);
            refMin.y = Mathf.Min(refMin.y, worldPosition.y);
            refMax.x = Mathf.Max(refMax.x, worldPosition.x);
            refMax.y = Mathf.Max(refMax.y, worldPosition.y);

            return (worldPosition.z <= 0);   // object behind camera
        }

        internal void RestoreLayerForObjects()
        {
            foreach (TObjectLayer objLayer in outlineObjs)
            {
                objLayer.obj.layer = objLayer.previousLayer;
            }
        }

        /// <summary>
        /// Builds the sprite's local box from its pixel sizes and pivot, then projects it through
        /// the sprite's transform. Example: a 100x100 texture at 100 pixels per unit with pivot
        /// (0,0) gives a pivot of (-0.5,-0.5), so the box is centred at (0.5,0.5) with a size of
        /// 1x1.
        /// </summary>
        void AddSpriteBoundingBox(SpriteRenderer inSpriteRenderer, ref Vector2 refQuadMin, ref Vector2 refQuadMax)
        {
			float spriteWidth       = inSpriteRenderer.sprite.texture.width;
			float spriteHeight      = inSpriteRenderer.sprite.texture.height;
            float spritePixelsPerUnit= inSpriteRenderer.sprite.pixelsPerUnit;
            Rect  spriteRect        = inSpriteRenderer.sprite.textureRect;
            Vector2 pivot           = inSpriteRenderer.sprite.pivot;

            pivot.x                 -= spriteWidth * 0.5f;
            pivot.y                 -= spriteHeight * 0.5f;
            pivot                   /= spritePixelsPerUnit;
            if (inSpriteRenderer.flipX)
                pivot.x             *= -1.0f;
            if (inSpriteRenderer.flipY)
                pivot.y             *= -1.0f;

            // Handles a sprite that uses only part of its texture: a rect 60 pixels wide in a
            // texture 100 wide at 100 pixels per unit shifts the centre by 0.2.
            Vector2 offsetToCenter  = new Vector2((spriteWidth - spriteRect.width) * 0.5f / spritePixelsPerUnit,
                                                  (spriteHeight - spriteRect.height) * 0.5f / spritePixelsPerUnit);
            Bounds  bounds          = new Bounds(-pivot - offsetToCenter, spriteRect.size / spritePixelsPerUnit);

            ExpandWithBound(bounds, inSpriteRenderer.transform, false, ref refQuadMin, ref refQuadMax);
        }
        void AddObjectBoundingBox(Renderer inRenderer, ref Vector2 refQuadMin, ref Vector2 refQuadMax)
        {
            // Renderer.bounds is already a world-space box, so no transform is passed and all
            // eight corners are projected.
            ExpandWithBound(inRenderer.bounds, null, true, ref refQuadMin, ref refQuadMax);
        }

        /// <summary>
        /// Projects the box corners and merges their screen rectangle into the running quad. min
        /// starts at one and max at zero so the first point sets both. Sprites use four corners at
        /// the centre depth.
        /// </summary>
        void ExpandWithBound(Bounds bounds, Transform inTransform, bool includeZ, ref Vector2 refQuadMin, ref Vector2 refQuadMax)
        {
            Vector2     min             = Vector2.one;
            Vector2     max             = Vector2.zero;

            Vector3     boundingPoint   = bounds.min;
            if (!includeZ)
                boundingPoint.z = bounds.center.z;
            // Starts true and is ANDed with each corner's result, so the box is dropped only when
            // every corner is behind the camera.
            bool    behindCamera        = true;
            // Uses Unity's test of a Transform as a bool: without a transform, the point is taken
            // as already in world space.
            behindCamera        &= MeshToScreenMinMax(ref min, ref max, inTransform ? inTransform.TransformPoint(boundingPoint) : boundingPoint);
            boundingPoint.x = bounds.max.x;
            behindCamera        &= MeshToScreenMinMax(ref min, ref max, inTransform ? inTransform.TransformPoint(boundingPoint) : boundingPoint);
            boundingPoint.y = bounds.max.y;
            behindCamera        &= MeshToScreenMinMax(ref min, ref max, inTransform ? inTransform.TransformPoint(boundingPoint) : boundingPoint);
            boundingPoint.x = bounds.min.x;
            behindCamera        &= MeshToScreenMinMax(ref min, ref max, inTransform ? inTransform.TransformPoint(boundingPoint) : boundingPoint);
            if (includeZ)
            {
                boundingPoint.z = bounds.max.z;
                behindCamera    &= MeshToScreenMinMax(ref min, ref max, inTransform ? inTransform.TransformPoint(boundingPoint) : boundingPoint);
                boundingPoint.y = bounds.min.y;
                behindCamera    &= MeshToScreenMinMax(ref min, ref max, inTransform ? inTransform.TransformPoint(boundingPoint) : boundingPoint);
                boundingPoint.x = bounds.max.x;
                behindCamera    &= MeshToScreenMinMax(ref min, ref max, inTransform ? inTransform.TransformPoint(boundingPoint) : boundingPoint);
                boundingPoint.y = bounds.max.y;
                behindCamera    &= MeshToScreenMinMax(ref min, ref max, inTransform ? inTransform.TransformPoint(boundingPoint) : boundingPoint);
            }

            if (behindCamera)
                return;

            min.x   = Mathf.Clamp01(min.x);
            min.y   = Mathf.Clamp01(min.y);
            max.x   = Mathf.Clamp01(max.x);
            max.y   = Mathf.Clamp01(max.y);
            // After clamping, a min of 1 or a max of 0 on an axis means the box lies wholly off
            // that side of the screen.
            if ((min.x == 1) || (max.x == 0) || (min.y == 1) || (max.y == 0))
                return;

            refQuadMin.x   = Mathf.Min(refQuadMin.x, min.x);
            refQuadMin.y   = Mathf.Min(refQuadMin.y, min.y);
            refQuadMax.x   = Mathf.Max(refQuadMax.x, max.x);
            refQuadMax.y   = Mathf.Max(refQuadMax.y, max.y);
        }

        /// <summary>
        /// Starts from the inverted range (1,0). If no renderer contributes, enlarging by 0.005
        /// gives a min of 0.995 above a max of 0.005, and the check below skips drawing.
        /// </summary>
        internal void DrawQuad(int inOutlineIndex, TOutlineInfo inOutlineInfo, Material inMat)
        {
            Vector2     quadMin         = Vector2.one;
            Vector2     quadMax         = Vector2.zero;
            foreach (Renderer renderer in outlineRenderers)
            {
                AddObjectBoundingBox(renderer, ref quadMin, ref quadMax);
            }
            foreach (SpriteRenderer spriteRenderer in outlineSpriteRenderers)
            {
                AddSpriteBoundingBox(spriteRenderer, ref quadMin, ref quadMax);
            }

            // inlarge by outline size
            float   outlineSize     = inOutlineInfo.size;
            // Enlarges by the same viewport amount on both axes, e.g. a min x of 0.4 with size
            // 0.005 becomes 0.395.
            quadMin.x       = Mathf.Clamp01(quadMin.x - outlineSize);
            quadMin.y       = Mathf.Clamp01(quadMin.y - outlineSize);
            quadMax.x       = Mathf.Clamp01(quadMax.x + outlineSize);
            quadMax.y       = Mathf.Clamp01(quadMax.y + outlineSize);
            if ((quadMin.x >= quadMax.x) || (quadMin.y >= quadMax.y))
                return;

            // draw the quad
            float   zPosition       = 1 - inOutlineIndex;
            GL.PushMatrix();
            // Sets an orthographic projection in which 0 to 1 spans the screen, matching the
            // viewport coordinates computed above.
            GL.LoadOrtho();
            // The material pass has to be set before GL.Begin so that the quad samples the render
            // texture with the outline settings.
            inMat.SetPass(0);
            GL.Begin(GL.QUADS);
            DrawGLQuad(quadMin, quadMax, Vector2.zero, zPosition);
            GL.End();
            GL.PopMatrix();
        }

        /// <summary>
        /// Texture coordinates are the unshifted viewport corners, so the quad shows the same part
        /// of the render texture that it covers on screen. The offset is scaled by aspectRatio on x
        /// and is zero when called from DrawQuad. Vertices go top-left, top-right, bottom-right,
        /// bottom-left.
        /// </summary>
        void DrawGLQuad(Vector2 inMin, Vector2 inMax, Vector2 inOffset, float inZ)
        {
            inOffset.x  *= aspectRatio;
            Vector2     min = inMin + inOffset;
            Vector2     max = inMax + inOffset;

            GL.TexCoord2(inMin.x, inMax.y);
            GL.Vertex3(min.x, max.y, inZ);
            GL.TexCoord2(inMax.x, inMax.y);
            GL.Vertex3(max.x, max.y, inZ);
            GL.TexCoord2(inMax.x, inMin.y);
            GL.Vertex3(max.x, min.y, inZ);
            GL.TexCoord2(inMin.x, inMin.y);
            GL.Vertex3(min.x, min.y, inZ);
        }
    }
}
