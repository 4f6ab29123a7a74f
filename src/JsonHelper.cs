using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Get the data file from json
/// </summary>
public static class JsonHelper
{
    /// <summary>
    /// JsonUtility cannot parse a top-level array, so arrays are wrapped in an object with one
    /// Items field.
    /// </summary>
    [System.Serializable]
    private class Wrapper<T>
    {
        public T[] Items;
    }

    /// <summary>
    /// Read the Json using the return TextAssets
    /// See: <see cref="AssetsManager.ReturnTextAssetFromCategory(string)"/>
    /// </summary>
    public static string ReadJsonCategoryFile(string category, AssetsManager assetsManager)
    {
        var tempTextAsset = assetsManager.ReturnTextAssetFromCategory(category);
        // Returns null when the category yields no asset, so callers must check before parsing.
        if (tempTextAsset == null) { return null; }

        return FixJson(tempTextAsset.text);
    }

    /// <summary>
    /// Read the Json using the return TextAssets
    /// See: <see cref="AssetsManager.ReturnTextAssetFromCategory(string)"/>
    /// </summary>
    public static string ReadJsonCategoryFile(string category)
    {
        var tempTextAsset = AssetsManager.Instance.ReturnTextAssetFromCategory(category);
        if (tempTextAsset == null)
        {
            return null;
        }
        return FixJson(tempTextAsset.text);
    }

    /// <summary>
    /// Read Json CSV Files using the Asset Path
    /// </summary>
    public static string ReadJsonFile(string path)
    {
        var text = string.Empty;

        // StreamingAsset supremacy: https://issuetracker.unity3d.com/product/unity/issues/guid/1274807
        // Running on iPhone 12, was not working with StreamReader and File.ReadAllText get a file not found error, so switching to the Asset as Textfile.
        var textAsset = Resources.Load(path) as TextAsset;
        // Throws if the resource at the path is missing or not a TextAsset, since the cast then
        // yields null.
        text = textAsset.text;
        return FixJson(text);
    }

    public static T[] FromJson<T>(string json)
    {
        // Expects text already wrapped by FixJson; a bare array does not fill Items.
        Wrapper<T> wrapper = UnityEngine.JsonUtility.FromJson<Wrapper<T>>(json);
        return wrapper.Items;
    }

    public static string ToJson<T>(T[] array)
    {
        Wrapper<T> wrapper = new Wrapper<T>();
        wrapper.Items = array;
        return UnityEngine.JsonUtility.ToJson(wrapper);
    }

    public static string ToJson<T>(T[] array, bool prettyPrint)
    {
        Wrapper<T> wrapper = new Wrapper<T>();
        wrapper.Items = array;
        return UnityEngine.JsonUtility.ToJson(wrapper, prettyPrint);
    }

    /// <summary>
    /// Add Items in front of the list and add the end bracket in the last position the array.
    /// </summary>
    public static string FixJson(string value)
    {
        // Wraps a bare array, e.g. [1,2] becomes {"Items":[1,2]}, matching the Wrapper field name
        // so FromJson can read it.
        value = "{\"Items\":" + value + "}";
        return value;
    }
}
