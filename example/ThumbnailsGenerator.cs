// The host's part: the developers' ThumbnailsGenerator scene, opened beside BaseLevel (its AssetsManager
// holds the items), built in code as the scene holds it (engine scene files are not part of the project).
// See GameHost.cs.
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class GameHost
{
    // [GenerateThumbnails.Start, shouldGenerateMeshItems] renders each item of the Lights category
    // through its camera into its render texture and writes the picture; the scene's props, hidden
    // meanwhile [AssetToHideDuringRender].
    static void BuildThumbnailsGenerator(Scene scene)
    {
        var camera = new GameObject("ThumbnailCamera", typeof(Camera));
        var holder = new GameObject("ThumbnailsGenerator");
        holder.SetActive(false);
        var generator = holder.AddComponent<GenerateThumbnails>();
        Set(generator, "shouldGenerateMeshItems", true);
        Set(generator, "mainCamera", camera.GetComponent<Camera>());
        Set(generator, "AssetToHideDuringRender", new GameObject("Props"));
        generator.myTexture = new RenderTexture(256, 256, 24);
        generator.categories.Add(new GenerateThumbnails.Categories { categoryName = "Lights" });
        holder.SetActive(true);
    }
}
