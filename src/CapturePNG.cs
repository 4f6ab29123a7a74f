using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

/// <summary>
/// Capture, Save and Delete use the screen. Named portraits use rt, from OnPostRender, once
/// EnableScreenShot sets a name.
/// </summary>
public class CapturePNG : MonoBehaviour
{
    // If the script is attached to the portrait camera, uncheck this option to avoid any icon generation at the start of the game.
    [Tooltip("If FALSE, the script won't be grabbed to capture the NPC portrait")]
    public bool isUsedForNPCPortrait = true;

    public enum PictureMode
    {
        None,
        Capture,
        Delete,
        Save,
        Generation,
    }

    [SerializeField]
    [Tooltip("Capture a screenshot within the size of the screen based on a percentage ratio.")]
    [Range(0, 1)]
    private float screenShotSizePercent = 0.8f;

    [Tooltip("Select the picture format to save")]
    [SerializeField]
    private TextureFormat textureFormat = TextureFormat.ARGB32;

    [SerializeField]
    private Vector2Int textureSize = new Vector2Int(1024, 1024);

    public RenderTexture rt;

    private Texture2D ScreenshotTexture { get; set; }
    private string SetScreenShotName { get; set; } = string.Empty;

    public Sprite GeneratedSprite { get; set; }

    public void CaptureScreenShot()
    {
        StartCoroutine(TakeScreenShot(PictureMode.Capture));
        StartCoroutine(TakeScreenShot(PictureMode.Save));
    }

    /// <summary>
    /// Captures the screen and saves it as forceName.png in the debug sprite folder, or else in
    /// the sprite pictures folder.
    /// </summary>
    public void DebugCaptureScreenShot(string forceName, bool isDebugSpriteFolder = false)
    {
        StartCoroutine(TakeScreenShot(PictureMode.Capture));
        StartCoroutine(TakeScreenShot(PictureMode.Save, (isDebugSpriteFolder ? PathsList.ReturnDebugSpritePath() : PathsList.ReturnSpritePath()) + forceName));
    }

    public void DebugCaptureScreenShot()
    {
        CaptureScreenShot();
    }


    /// <summary>
    /// Save writes to fileName (no extension), or to the portrait name when none is given.
    /// </summary>
    public IEnumerator TakeScreenShot(PictureMode pictureMode, string fileName = null)
    {
        // Screen pixels are read only after the frame has finished rendering.
        yield return new WaitForEndOfFrame();

        var supportsFormat = SystemInfo.SupportsTextureFormat(textureFormat);

        // At 1920x1080 and 0.8 the capture is 1536x864 from (192,108), centred on screen.
        var width = (int)(Screen.width * screenShotSizePercent);
        var height = (int)(Screen.height * screenShotSizePercent);
        var startX = (int)((Screen.width * (1 - screenShotSizePercent)) / 2);
        var startY = (int)((Screen.height * (1 - screenShotSizePercent)) / 2);

        switch (pictureMode)
        {
            case PictureMode.Capture:
                ScreenshotTexture = new Texture2D(width, height, textureFormat, true);
                ScreenshotTexture.ReadPixels(new Rect(startX, startY, width, height), 0, 0, false);
                ScreenshotTexture.Apply();
                break;

            case PictureMode.Delete:
                // Save and Generation read ScreenshotTexture, so a Capture must run before them
                // and Delete after them.
                Destroy(ScreenshotTexture);
                break;

            case PictureMode.Save:
                ScreenshotTexture.Compress(true);

                // Encode texture into PNG
                var bytes = ScreenshotTexture.EncodeToPNG();
                var name = fileName ?? PathsList.ReturnPortraitName();

                PathsList.CreateFolderPath(Path.GetDirectoryName(name));

                // Every save without a file name writes to the same portrait name plus ".png",
                // replacing the previous file.
                File.WriteAllBytes(name + ".png", bytes);
                break;

            case PictureMode.Generation:
                // Encode texture into PNG
                var bytesG = ScreenshotTexture.EncodeToPNG();
                var nameG = PathsList.ReturnPortraitName();

                PathsList.CreateFolderPath(PathsList.ReturnSaveGameFolder());
                File.WriteAllBytes(nameG + ".png", bytesG);
                break;
        }

        yield return null;
    }

    /// <summary>
    /// OnPostRender is called only on an object with a Camera.
    /// </summary>
    private void OnPostRender()
    {
        // Update NPC ScreenShot picture (used for creating a portrait name)
        if (SetScreenShotName != string.Empty)
        {
            StartCoroutine(WaitForFrame());
        }
    }

    public IEnumerator EnableScreenShot(string name)
    {
        SetScreenShotName = name;

        // Waits until a sprite exists. Unless a caller clears GeneratedSprite, any later call
        // finishes at once.
        while (GeneratedSprite == null)
        {
            yield return null;
        }

        yield return null;
    }

    private IEnumerator WaitForFrame()
    {
        yield return new WaitForEndOfFrame();

        yield return new WaitForEndOfFrame();

        if (SetScreenShotName == string.Empty)
        {
            yield break;
        }

        GeneratedSprite = TakeScreenShot(SetScreenShotName);
        // Clearing the name stops OnPostRender from starting further captures.
        SetScreenShotName = string.Empty;

        yield return null;
    }

    private Sprite TakeScreenShot(string name)
    {
        // IMPORTANT; If rt is null, you must drag and drop the RenderTexture in the  inspector -> Capture 2 D desired
        var texture2D = ToTexture2D(rt);
        var rect = new Rect(0, 0, texture2D.width, texture2D.height);

        // Bottom-left pivot, one pixel per unit.
        var sprite = Sprite.Create(texture2D, rect, new Vector2(0, 0), 1);
        sprite.name = name;

        return sprite;
    }

    private Texture2D ToTexture2D(RenderTexture rTex)
    {
        // The texture takes textureSize while the read rect takes rTex's size, so rTex must fit
        // inside textureSize.
        var tex = new Texture2D(textureSize.x, textureSize.y, textureFormat, false);

        // ReadPixels reads from the active render texture, so rTex is made active first.
        var previousActive = RenderTexture.active;
        RenderTexture.active = rTex;
        tex.ReadPixels(new Rect(0, 0, rTex.width, rTex.height), 0, 0);
        RenderTexture.active = previousActive;

        tex.Apply();

        return tex;
    }
}
