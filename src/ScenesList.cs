using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// This class stores all scenes that the game need to reach
/// It takes the name of the scenes in 2 forms: string or int
/// The whole point is for you to always take these values from this very class
/// This is to prevent typos problems which can lead to further errors in the future
/// </summary>
public class ScenesList : MonoBehaviour
{
    /// <summary>
    /// Enum names double as scene names and their order as build indices, so renaming or reordering
    /// entries changes which scene is loaded.
    /// </summary>
    public enum sceneLists
    {
        MainMenu,
        Main,
    }
    public static string ReturnLevelString( sceneLists scene )	// this will return a string
    {
        return scene.ToString();
    }
    public static int ReturnLevelInt( sceneLists scene )			// This func will return the int value of the selected scene
    {
        return (int)scene;
    }
}
