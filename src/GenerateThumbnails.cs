/*
 * Renders a PNG thumbnail for each prefab in the enabled categories by placing it at the origin,
 * posing it and moving the camera to frame it. TakeItemsScreenshot drives the work as a coroutine
 * started from Start, and instantiates, rotates, frames, saves and destroys one item at a time.
 * The saving runs in LateUpdate through a flag handshake: StartScreenShot raises TakingScreenShot,
 * LateUpdate calls TakeScreenShot, and TakeScreenShot sets IsScreenShotDone so the coroutine can
 * go on. Path and ItemName carry the current item's output location from the coroutine to
 * TakeScreenShot.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HighlightPlus;

public class GenerateThumbnails : MonoBehaviour
{
    /// <summary>
    /// Set for each item by TakeItemsScreenshot before a capture is requested and read by
    /// TakeScreenShot in LateUpdate, so they must not change between the request and
    /// IsScreenShotDone.
    /// </summary>
    string Path { get; set; } = string.Empty;
    string ItemName { get; set; } = string.Empty;

    [SerializeField] Vector2Int textureSize = new Vector2Int(1024, 1024);
    [Tooltip("Select the picture format to save"), SerializeField] TextureFormat textureFormat = TextureFormat.RGB24;
    [Tooltip("If TRUE, will checkout the file if readonly"), SerializeField] public bool checkoutFileBeforeUpdatingSprite = false;
    [Tooltip("If TRUE, will generate all items from the resources / meshitems folders"), SerializeField] bool shouldGenerateMeshItems = false;
    /// <summary>
    /// Multiplies the framing distance in both bounds methods; for example, 1.5 puts the camera 1.5
    /// times farther than the distance at which the largest extent just fills the view height, plus
    /// half that extent.
    /// </summary>
    [Tooltip("Camera Offset for Position when Calculing the Bounds with the meshes"), SerializeField] float offsetCamera = 1.5f;

    [Header("Properties for Prefab Assets"), SerializeField, Tooltip("Default Rotation Angle for the items in Z"), Space(8)] float defaultRotationItems = 45f;

    [Tooltip("This is the list of categories we have for the items. You can customize the screenshot by changing the values")]
    public List<Categories> categories = new List<Categories>();
    [Tooltip("If a name is contained in that list, we won't generate a sprite for it")]
    public List<string> globalNameExclusions = new List<string> { "CampFire" };

    [Header("List of Assets to hide during the screenshot process"), SerializeField, Space(8)] GameObject AssetToHideDuringRender;

    [SerializeField, Space(8), Header("ScreenShot Options")] Camera mainCamera;
    public RenderTexture myTexture;

    /// <summary>
    /// TakingScreenShot asks LateUpdate for one capture, and IsScreenShotDone reports that it
    /// finished; StartScreenShot resets both.
    /// </summary>
    bool TakingScreenShot { get; set; }
    bool IsScreenShotDone { get; set; }
    RenderTexture OutputMap { get; set; }

    /// <summary>
    /// Only does work when shouldGenerateMeshItems is set, and then AssetToHideDuringRender and
    /// myTexture are used without null checks, so both must be assigned in the inspector.
    /// </summary>
    private IEnumerator Start()
    {
        if (shouldGenerateMeshItems)
        {
            AssetToHideDuringRender.SetActive(false);
            CreateRenderTexture();

            yield return StartCoroutine(TakeItemsScreenshot());

            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Informative, "Mesh Items Generation is Completed.", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            AssetToHideDuringRender.SetActive(true);
        }
        yield return null;
    }    

    void CreateRenderTexture()
    {
        OutputMap = new RenderTexture(textureSize.x, textureSize.y, 32);
        OutputMap.name = "Whatever";
        OutputMap.enableRandomWrite = true;
        OutputMap.Create();

        // The camera renders into myTexture, and ToTexture2D reads it back, so this target must
        // exist before the first capture.
        myTexture.Create();
        if (mainCamera != null)
        {
            mainCamera.targetTexture = myTexture;
        }
    }

    IEnumerator TakeItemsScreenshot()
    {
        Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Informative, "Mesh Items Generation is starting. Please wait...", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");

        // Starts at -1 so the first item checked is reported as 0; it is not reset per category
        // and also counts excluded items, while items.Length is the size of the current category
        // only.
        int cnt = -1;
        for (int x = 0; x < categories.Count; x++)
        {
            if (categories[x].shouldGenerate)
            {
                var items = AssetsManager.Instance.ReturnGameObjectsCategory(categories[x].categoryName, AssetsManager.Instance.myMeshItemsAssets).ToArray();

                foreach (var i in items)
                {
                    // Global Exclusions. 
                    var shouldCancel = false;
                    cnt++;
                    // Case-insensitive substring match: with the default "CampFire" entry, an item
                    // named "campfire_large" is skipped, and the first matching entry ends the
                    // search.
                    for (int y = 0; y < globalNameExclusions.Count; y++)
                    {
                        if (i.name.Contains(globalNameExclusions[y], System.StringComparison.OrdinalIgnoreCase))
                        {
                            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, $"Item has been ignored - belongs to the globalNameExclusions list:" + globalNameExclusions[y], Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                            shouldCancel = true;
                            break;
                        }
                    }

                    if (!shouldCancel)
                    {
                        // Ignored Items. 
                        var shouldSkipCustomRotation = false;
                        // A match here only suppresses customItemRotation; the item is still
                        // instantiated and captured.
                        for (int y = 0; y < categories[x].ignoreNames.Count; y++)
                        {
                            if (i.name.Contains(categories[x].ignoreNames[y], System.StringComparison.OrdinalIgnoreCase))
                            {
                                shouldSkipCustomRotation = true;
                            }
                        }

                        var go = Instantiate(i);
                        
                        // Remove the Highlight Effect
                        Destroy(go.GetComponentInChildren<HighlightEffect>());

                        // Set Rotation to Zero. 
                        go.transform.position = Vector3.zero;
                        go.transform.eulerAngles = new Vector3(0, 0, 0);

                        // customItemRotation is added whether or not useCustomRotation is set; the
                        // next line can replace the result entirely.
                        if (!shouldSkipCustomRotation) go.transform.eulerAngles += categories[x].customItemRotation;
                        // With rotateFirst true and useCustomRotation false, the pose becomes (0,
                        // 0, defaultRotationItems), for example (0, 0, 45), before the camera is
                        // placed, discarding any custom rotation added above.
                        if (categories[x].rotateFirst && !categories[x].useCustomRotation) go.transform.eulerAngles = new Vector3(0, 0, defaultRotationItems);

                        Vector3 offset = categories[x].offsetCameraPosition;
                        // The first forceZoomName entry found in the item name replaces the
                        // category's camera offset with zoomValue.
                        for (int z = 0; z < categories[x].forceZoomName.Count; z++)
                        {
                            if (i.name.Contains(categories[x].forceZoomName[z], System.StringComparison.OrdinalIgnoreCase))
                            {
                                offset = categories[x].zoomValue;
                                break;
                            }
                        }

                        var isRotationForced = false;
                        // There is no break, so when several entries match, the last one's
                        // forcedRotation stays on the item.
                        for (int z = 0; z < categories[x].forceRotationItems.Count; z++)
                        {
                            if (i.name.Contains(categories[x].forceRotationItems[z].itemName, System.StringComparison.OrdinalIgnoreCase))
                            {
                                go.transform.eulerAngles = categories[x].forceRotationItems[z].forcedRotation;
                                isRotationForced = true;
                                
                                if (categories[x].forceRotationItems[z].pauseOnScreenshot)
                                {
                                    // Holds the whole generation at this item, before framing,
                                    // until something clears this entry's pauseOnScreenshot flag.
                                    while (categories[x].forceRotationItems[z].pauseOnScreenshot)
                                    {
                                        yield return null;
                                    }
                                }
                            }
                        }

                        // Inactive children are included, so hidden meshes also widen the framing
                        // bounds.
                        if (go.GetComponentsInChildren<Renderer>(true).Length > 0)
                        {
                            SetCameraBounds(go.GetComponentsInChildren<Renderer>(true), offset);
                        }
                        else
                        {
                            // Items with no renderer at all are framed by the BoxCollider on their
                            // root object instead.
                            SetCameraVFXBounds(go, offset);
                        }

                        // Without rotateFirst the default angle is applied only after the camera
                        // has been placed, so the bounds come from the unrotated pose; a forced
                        // rotation keeps its pose.
                        if (!categories[x].rotateFirst && !categories[x].useCustomRotation && !isRotationForced) go.transform.eulerAngles = new Vector3(0, 0, defaultRotationItems);


                        Path = PathsList.ReturnGeneratedItems() + categories[x].categoryName + "/";
                        // An instance named "Chair(Clone)" is saved as "Chair.png".
                        ItemName = go.name.Replace("(Clone)", "");

                        // This check skips read-only targets before waiting for the delay;
                        // TakeScreenShot repeats the same check.
                        if (Utils.ReturnIfFileIsReadOnly(Path, ItemName, ".png") && !checkoutFileBeforeUpdatingSprite)
                        {
                            Destroy(go);
                            // Waiting lets the deferred Destroy finish, so the next instance is
                            // not rendered together with this one.
                            yield return new WaitForEndOfFrame();
                            continue;
                        }

                        Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Informative, "Generating " + i.name + " " + categories[x].categoryName + " " + cnt + " of " + items.Length + ". Please wait...", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                        // Gives the instance screenShotDelay seconds to settle, for example for
                        // effects to start, before the frame is captured.
                        yield return new WaitForSeconds(categories[x].screenShotDelay);
                        // Blocks until LateUpdate has run TakeScreenShot and set IsScreenShotDone.
                        yield return StartCoroutine(StartScreenShot());

                        Destroy(go);
                        yield return new WaitForEndOfFrame();
                    }
                }
            }
        }

        yield return null;
    }

    IEnumerator StartScreenShot()
    {
        TakingScreenShot = true;
        IsScreenShotDone = false;

        while (!IsScreenShotDone)
        {
            yield return null;
        }

        yield return null;
    }

    /// <summary>
    /// The flag is cleared before the call, so each StartScreenShot request produces exactly one
    /// capture, taken after the frame's Update calls.
    /// </summary>
    void LateUpdate()
    {
        if (TakingScreenShot)
        {
            TakingScreenShot = false;
            TakeScreenShot();
        }
    }

    /// <summary>
    /// Same framing as SetCameraBounds, but the size comes from the root BoxCollider's world-space
    /// bounds; without one, the camera stays where the previous item left it.
    /// </summary>
    void SetCameraVFXBounds(GameObject go, Vector3 offsetPos)
    {
        var offset = offsetCamera;

        var t = go.GetComponent<BoxCollider>();

        if (t == null)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Informative, "item doesn't have any vfx! - We cancel the item and move on." + go, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }
        var bounds = t.bounds;

        var size = bounds.max - bounds.min;

        var maxSizeRenderer = Mathf.Max(size.x, size.y, size.z);

        // 2·tan(fov/2) is the visible height at unit distance for the vertical field of view; with
        // fov 60 it is about 1.155, so an extent of 2 and offsetCamera 1.5 give d ≈ 2.6 + 1 = 3.6.
        var fitSphereFovRadians = 2 * Mathf.Tan(Mathf.Deg2Rad * 0.5f * mainCamera.fieldOfView);
        var d = offset * maxSizeRenderer / fitSphereFovRadians;
        d += 0.5f * maxSizeRenderer;

        // Only the position changes: the camera backs away along its current forward axis, and
        // offsetPos is then added in world space.
        mainCamera.transform.position = bounds.center - d * mainCamera.transform.forward;
        mainCamera.transform.position += offsetPos;
    }

    void SetCameraBounds(Renderer[] meshes, Vector3 offsetPos)
    {
        var offset = offsetCamera;

        // With no renderers, the camera keeps its previous position, and the caller still captures
        // the item.
        if (meshes.Length < 1)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Informative, "item doesn't have any meshes! - We cancel the item and move on." + meshes, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }
        // Starts from the first renderer's world-space box and grows it to enclose every renderer.
        var bounds = meshes[0].bounds;
        foreach (var mesh in meshes)
        {
            bounds.Encapsulate(mesh.bounds);
        }
        var size = bounds.max - bounds.min;

        var maxSizeRenderer = Mathf.Max(size.x, size.y, size.z);

        var fitSphereFovRadians = 2 * Mathf.Tan(Mathf.Deg2Rad * 0.5f * mainCamera.fieldOfView);
        var d = offset * maxSizeRenderer / fitSphereFovRadians;
        d += 0.5f * maxSizeRenderer;

        mainCamera.transform.position = bounds.center - d * mainCamera.transform.forward;
        mainCamera.transform.position += offsetPos;
    }

    /// <summary>
    /// Per-category capture settings; ignoreNames and forceZoomName are matched as case-insensitive
    /// substrings of the prefab name.
    /// </summary>
    [System.Serializable]
    public class Categories
    {
        public string categoryName;
        public float screenShotDelay;
        public Vector3 offsetCameraPosition;
        [Space(12), Tooltip("If TRUE will rotate the item first, then set the camera")]
        public bool rotateFirst;
        [Space(6)]
        public bool useCustomRotation;
        public Vector3 customItemRotation;
        [Tooltip("We look through the names and ignore the item if the name is contained in the item name")]
        public List<string> ignoreNames = new List<string>();
        [Tooltip("We look through the names and ignore the item if the name is contained in the item name")]
        public List<string> forceZoomName = new List<string>();
        public Vector3 zoomValue = new Vector3(0f, 0, 0.1f);
        [Tooltip("Should generate / overwrite all icons for that category of items")]
        public bool shouldGenerate = true;
        [Tooltip("If specified, will override ALL custom rotations"), Space(6)]
        public List<ForceRotationItem> forceRotationItems = new List<ForceRotationItem>();
    }

    /// <summary>
    /// Matched by case-insensitive substring of the prefab name; the forced rotation takes
    /// precedence over the custom and default-angle rotations.
    /// </summary>
    [System.Serializable]
    public class ForceRotationItem
    {
        public string itemName;
        public Vector3 forcedRotation;
        public bool pauseOnScreenshot;
    }

    /// <summary>
    /// Called only from LateUpdate; it writes Path + ItemName + ".png", creating the folder first
    /// if needed.
    /// </summary>
    Sprite TakeScreenShot()
    {
        if (!Directory.Exists(Path))
        {
            Directory.CreateDirectory(Path);
        }

        if (Utils.ReturnIfFileIsReadOnly(Path, ItemName, ".png") && !checkoutFileBeforeUpdatingSprite)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "The sprite is readonly, we can't update it! " + ItemName, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            // Every return path has to set IsScreenShotDone, or StartScreenShot waits forever; if
            // encoding or writing throws, the flag stays false.
            IsScreenShotDone = true;
            return null;
        }

        var outputTexture = ToTexture2D();
        var spriteRect = new Rect(0, 0, outputTexture.width, outputTexture.height);

        var bytes = outputTexture.EncodeToPNG();
        File.WriteAllBytes(Path + ItemName + ".png", bytes);

        IsScreenShotDone = true;
        // LateUpdate discards the returned sprite; it has a bottom-left pivot and one pixel per
        // unit.
        return Sprite.Create(outputTexture, spriteRect, new Vector2(0, 0), 1f);
    }



    /// <summary>
    /// Renders the camera into myTexture and copies the active render texture into a new linear
    /// texture without mipmaps, so the PNG matches myTexture's dimensions only when textureSize
    /// does.
    /// </summary>
    Texture2D ToTexture2D()
    {
        var tempTex = new Texture2D(textureSize.x, textureSize.y, textureFormat, false, true);
        mainCamera.Render();
        RenderTexture.active = myTexture;
        tempTex.ReadPixels(new Rect(0, 0, myTexture.width, myTexture.height), 0, 0);
        tempTex.Apply();

        return tempTex;
    }
}
