/*
 * Collects extension helpers used across the game for strings, lists, random ranges, transforms,
 * colors, textures and raycast hits. Each method is static and stateless except ToStringLookup,
 * which shares one static int-to-string cache between all callers. Several helpers read the same
 * shapes of data: two-element arrays or lists as a min/max pair, and three-element string arrays
 * as r, g, b parts in invariant-culture float format. Grid snapping goes through ToVector3Int,
 * whose 0.1 offset the transform rounding helpers reuse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Text.RegularExpressions;

public static class ExtensionMethods
{
    /// <summary>
    /// Static cache for ToStringLookup; every distinct int ever passed stays stored for the rest of
    /// the run.
    /// </summary>
    private static readonly Dictionary<int, string> intStringLookup = new Dictionary<int, string>();

    /// <summary>
    /// Returns the int as text, reusing the cached string of an earlier call so hot paths such as
    /// the path finder's node keys don't allocate a new string each time.
    /// </summary>
    public static string ToStringLookup(this int value)
    {
        // Invariant culture keeps the cached text independent of the player's locale, so -5 is
        // always "-5".
        if (!intStringLookup.TryGetValue(value, out string text))
        {
            text = value.ToString(CultureInfo.InvariantCulture);
            intStringLookup[value] = text;
        }
        return text;
    }

    /// <summary>
    /// Animates light.range over roughly timer seconds, one step per frame. With isLerpIn true it
    /// runs from the current range to newValue. With isLerpIn false it runs from newValue back to
    /// the range the light had when the coroutine started.
    /// </summary>
    public static IEnumerator LerplightRange(this Light light, float newValue, float timer, bool isLerpIn)
    {
        float lerpStartValue = isLerpIn ? light.range : newValue;
        float lerpEndValue = !isLerpIn ? light.range : newValue;

        float i = 0.0f;
        float rate = 1.0f / timer;
        // With timer 2, rate is 0.5, so at 60 fps i grows by about 0.0083 a frame and the loop
        // lasts about 120 frames; Mathf.Lerp clamps i above 1, so the last pass writes the end
        // value.
        while (i <= 1.0f)
        {
            i += rate * Time.deltaTime;
            light.range = Mathf.Lerp(lerpStartValue, lerpEndValue, i);
            yield return null;
        }



        // A lerp-in is pinned exactly to newValue; a lerp-out keeps whatever the last frame wrote.
        light.range = isLerpIn ? newValue : light.range;

    }

    /// <summary>
    /// Returns the text before the first occurrence of charToRemoveAfter, or the whole string when
    /// it is absent: "Item_3" with "_" gives "Item".
    /// </summary>
    public static string RemoveCharFromString(this string myString, string charToRemoveAfter)
    {
        int indexLessThan = myString.IndexOf(charToRemoveAfter);

        if (indexLessThan == -1)
        {
            return myString;
        }

        string stringToReturn = myString.Substring(0, indexLessThan);
        return stringToReturn;
    }

    /// <summary>
    /// Returns the text unchanged and only reports through the flags whether it parses: "true" sets
    /// isBool, "42" sets isInt, and "1.5" sets neither.
    /// </summary>
    public static string ReturnLuaStringValue(this string myString, out bool isBool, out bool isInt)
    {
        isBool = Boolean.TryParse(myString, out bool isBoolValue);

        isInt = Int32.TryParse(myString, out int isIntValue);

        return myString;
    }

    /// <summary>
    /// Regex.Escape makes wordToKeep literal and \b limits hits to whole words. With matchExactWord
    /// false, "red car red" with "red" gives "red red". With true, only the first hit is returned,
    /// or an empty string when there is none.
    /// </summary>
    public static string ReturnSelectedWordOnly(this string myString, string wordToKeep, bool matchExactWord = false)
    {
        if (!matchExactWord)
        {
            string[] matches = Regex.Matches(myString, "\\b" + Regex.Escape(wordToKeep) + "\\b").OfType<Match>().Select(m => m.Value).ToArray();
            return string.Join(" ", matches);
        }

        Match matchWord = Regex.Match(myString, "\\b" + Regex.Escape(wordToKeep) + "\\b");
        return matchWord.Success ? matchWord.Value : string.Empty;
    }

    /// <summary>
    /// Parses the part after the last underscore: "Hair_Long_12" gives 12, "Hair_Long" gives -1,
    /// and a string with no underscore is parsed whole, so "7" gives 7.
    /// </summary>
    public static int ReturnItemIndexFromSelectedBodyTypeItem(this string myString)
    {
        string[] spliString = myString.Split('_');

        if (Int32.TryParse(spliString[^1], out int n))
        {
            return n;
        }

        return -1;
    }

    /// <summary>
    /// Both indices must be valid in the list as it is before the move, otherwise
    /// ArgumentOutOfRangeException is thrown and the list is untouched.
    /// </summary>
    public static void MoveItem<T>(this List<T> list, int currentIndex, int newIndex)
    {
        if (currentIndex < 0 || currentIndex >= list.Count || newIndex < 0 || newIndex >= list.Count)
        {
            throw new ArgumentOutOfRangeException("Index out of range.");
        }

        T item = list[currentIndex];

        // Insert runs after RemoveAt, so newIndex is a position in the shortened list: moving 0 to
        // 3 in [a,b,c,d] gives [b,c,d,a].
        list.RemoveAt(currentIndex);
        list.Insert(newIndex, item);
    }

    /// <summary>
    /// Tests each collider's axis-aligned world bounds, not its exact shape, so a point in a corner
    /// of a rotated box's bounds still counts as inside.
    /// </summary>
    public static bool ReturnTargetInsideBounds(this List<Collider> colliders, Vector3 position)
    {
        for (int i = 0; i < colliders.Count; i++)
        {
            if (colliders[i].bounds.Contains(position))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Unity's main and emission properties return module handles, so writing through the local
    /// copies changes the particle system itself. Disabling emission stops new particles while live
    /// ones finish.
    /// </summary>
    public static void SetParticleSystem(this ParticleSystem pSystem, bool isLooping, bool isStarting, bool forcePlay = false)
    {
        ParticleSystem.MainModule pMainModule = pSystem.main;
        pMainModule.loop = isLooping;

        ParticleSystem.EmissionModule pEmission = pSystem.emission;
        pEmission.enabled = isStarting;

        if (forcePlay)
        {
            pSystem.Play();
        }
    }

    public static void SetParticleSystemArray(this ParticleSystem[] pSystem, bool isLooping, bool isStarting, bool forcePlay = false)
    {
        foreach (ParticleSystem particleSystem in pSystem)
        {
            ParticleSystem.MainModule pMainModule = particleSystem.main;
            pMainModule.loop = isLooping;

            ParticleSystem.EmissionModule pEmission = particleSystem.emission;
            pEmission.enabled = isStarting;

            if (forcePlay)
            {
                particleSystem.Play();
            }
        }
    }

    /// <summary>
    /// The list must hold exactly a min and a max; any other count, or null, returns 0. The float
    /// Range includes both ends.
    /// </summary>
    public static float ReturnRandomFloat(this List<float> list)
    {
        if (list is not { Count: 2 }) return 0;

        float randomFloat = UnityEngine.Random.Range(list[0], list[1]);
        return randomFloat;
    }

    public static float ReturnRandomFloat(this float[] array)
    {
        if (array is not { Length: 2 }) return 0;

        float randomFloat = UnityEngine.Random.Range(array[0], array[1]);
        return randomFloat;
    }

    public static string ReturnRandomString(this List<string> list)
    {
        if (list.Count < 1)
        {
            return string.Empty;
        }

        // Range with int bounds excludes the upper bound, so the index is always between 0 and
        // Count - 1.
        string randomString = list[UnityEngine.Random.Range(0, list.Count)];
        return randomString;
    }

    public static int ReturnRandomInt(this List<int> list)
    {
        if (list is not { Count: 2 }) return 0;

        // Int Range excludes the second value: [1, 4] yields 1, 2 or 3.
        int randomInt = UnityEngine.Random.Range(list[0], list[1]);
        return randomInt;
    }

    public static int ReturnRandomInt(this int[] array)
    {
        if (array is not { Length: 2 }) return 0;

        int randomInt = UnityEngine.Random.Range(array[0], array[1]);
        return randomInt;
    }

    /// <summary>
    /// Collects each run of digits as a number: "a12b3" gives [12, 3], and "-5" gives 5 because the
    /// minus sign is not matched.
    /// </summary>
    public static List<int> ReturnIntListFromString(this string input)
    {
        Regex regex = new Regex(@"\d+");
        MatchCollection matches = regex.Matches(input);
        List<int> numbers = new List<int>();

        foreach (Match match in matches)
        {
            // A digit run too large for int makes int.Parse throw OverflowException.
            numbers.Add(int.Parse(match.Value));
        }

        return numbers;
    }

    /// <summary>
    /// Picks each world axis independently between the matching components of array[0] and
    /// array[1]; any length other than two leaves the transform unmoved.
    /// </summary>
    public static void SetRandomPosition(this Transform v, Vector3[] array)
    {
        if (array is not { Length: 2 }) return;

        var randomPosition = new Vector3(
            UnityEngine.Random.Range(array[0].x,array[1].x),
            UnityEngine.Random.Range(array[0].y, array[1].y),
            UnityEngine.Random.Range(array[0].z, array[1].z)
        );

        v.position = randomPosition;
    }

    /// <summary>
    /// Same per-axis pick as SetRandomPosition, applied as world Euler angles in degrees.
    /// </summary>
    public static void SetRandomRotation(this Transform v, Vector3[] array)
    {
        if (array is not { Length: 2 }) return;

        var randomPosition = new Vector3(
			UnityEngine.Random.Range(array[0].x, array[1].x),
			UnityEngine.Random.Range(array[0].y, array[1].y),
			UnityEngine.Random.Range(array[0].z, array[1].z)
		);

        v.eulerAngles = randomPosition;
    }

    /// <summary>
    /// Uses the same +0.1 offset as ToVector3Int, so 1.45 snaps to 2 and 2.5 snaps to 3.
    /// </summary>
    public static void RoundPositionToNearestInt(this Transform tr)
    {
        const float rounNumber = 0.1f;
        tr.position = new Vector3(Mathf.RoundToInt(tr.position.x + rounNumber), Mathf.RoundToInt(tr.position.y + rounNumber), Mathf.RoundToInt(tr.position.z + rounNumber));
    }

    public static void RoundPositionToInt(this Transform tr)
    {
        tr.position = tr.position.ToVector3Int();
    }

    /// <summary>
    /// The first pass snaps with the +0.1 offset; the second pass then rounds the stored
    /// coordinates to zero decimals with Math.Round.
    /// </summary>
    public static void RoundPositionToZeroDG(this Transform tr)
    {
        const float rounNumber = 0.1f;
        tr.position = new Vector3Int(Mathf.RoundToInt(tr.position.x + rounNumber), Mathf.RoundToInt(tr.position.y + rounNumber), Mathf.RoundToInt(tr.position.z + rounNumber));

        tr.position = new Vector3Int((int)Math.Round(tr.position.x, 0), (int)Math.Round(tr.position.y, 0), (int)Math.Round(tr.position.z, 0));
    }

    /// <summary>
    /// Returns the world position of the nearest object and outputs that object. An empty array
    /// returns Vector3.zero with a null target.
    /// </summary>
    public static Vector3 ReturnClosestPosition(this Vector3 v, GameObject[] listOfTargets, out GameObject selectedTarget)
    {
        Vector3 closestTargetTr = Vector3.zero;
        selectedTarget = null;

        if (listOfTargets.Length != 0)
        {
            closestTargetTr = listOfTargets[0].transform.position;
        }
        else
        {
            return closestTargetTr;
        }

        selectedTarget = listOfTargets[0];

        foreach(GameObject target in listOfTargets)
        {
            float storedTarget = Vector3.Distance(closestTargetTr, v);
            float checkDistance = Vector3.Distance(target.transform.position, v);

            // Only a strictly shorter distance replaces the current pick, so on ties the earliest
            // object in the array wins.
            if (storedTarget > checkDistance)
            {
                closestTargetTr = target.transform.position;
                selectedTarget = target;
            }
        }

        return closestTargetTr;
    }

    /// <summary>
    /// Returns null for an empty list; selectedTarget must be non-null because its position is read
    /// on every pass.
    /// </summary>
    public static Transform ReturnClosestTransform(this List<Transform> trs, Transform selectedTarget, bool isClosest = true)
    {
        Transform closestTargetTr;

        if (trs.Count > 0)
        {
            closestTargetTr = trs[0].transform;
        }
        else
        {
            return null;
        }

        for (int i = 0; i < trs.Count; i++)
        {
            float storedTarget = Vector3.Distance(closestTargetTr.position, selectedTarget.position);
            float checkDistance = Vector3.Distance(trs[i].transform.position, selectedTarget.position);

            // isClosest false flips the comparison, so the farthest transform is returned instead;
            // ties keep the earlier one either way.
            if (isClosest ? storedTarget > checkDistance : storedTarget < checkDistance)
            {
                closestTargetTr = trs[i].transform;
            }
        }

        return closestTargetTr;
    }

    /// <summary>
    /// Copies a texture through a GPU blit into a new readable Texture2D, so pixels can be read
    /// even when the source is compressed or not marked readable. The returned texture is a new
    /// object owned by the caller.
    /// </summary>
    public static Texture2D DeCompress(this Texture2D source)
    {
        // Create a temporary RenderTexture of the same size as the texture
        RenderTexture renderTex = RenderTexture.GetTemporary(
                    source.width,
                    source.height,
                    0,
                    RenderTextureFormat.Default,
                    RenderTextureReadWrite.sRGB);

        // Blit the pixels on texture to the RenderTexture
        Graphics.Blit(source, renderTex);

        // Backup the currently set RenderTexture
        RenderTexture previous = RenderTexture.active;

        // Set the current RenderTexture to the temporary one we created
        RenderTexture.active = renderTex;

        // Create a new readable Texture2D to copy the pixels to it
        Texture2D readableText = new Texture2D(source.width, source.height);

        // Copy the pixels from the RenderTexture to the new Texture
        readableText.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
        readableText.Apply();

        // Reset the active RenderTexture
        RenderTexture.active = previous;

        // Release the temporary RenderTexture
        RenderTexture.ReleaseTemporary(renderTex);

        // "readableText" can now be used as a normal texture
        return readableText;
    }

    /// <summary>
    /// Returns true for a null array or when any element is null or empty; an empty array returns
    /// false. This differs from IsEmpty, which needs every element empty.
    /// </summary>
    public static bool HasNullOrEmpty(this string[] t)
    {
        if (t == null) return true;

        for (int i = 0; i < t.Length; i++)
        {
            if (string.IsNullOrEmpty(t[i])) return true;
        }

        return false;
    }

    /// <summary>
    /// Sets the layer on descendants only, not on t itself. An EditorOnly-tagged child keeps its
    /// layer, and its whole subtree is skipped.
    /// </summary>
    public static void SetLayerChildren(this Transform t, int layer)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);

            if (!child.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.EditorOnly)))
            {
                child.gameObject.layer = layer;

                child.SetLayerChildren(layer);
            }
        }
    }

    public static void SetLayerChildren(this Transform t, int layer, int overridenLayer)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);

            if (!child.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.EditorOnly)))
            {
                child.gameObject.layer = layer;

                child.SetLayerChildren(layer);
            }
        }
    }

    /// <summary>
    /// Unlike SetLayerChildren, this includes the starting transform. An EditorOnly-tagged object
    /// keeps its layer, but its children are still visited.
    /// </summary>
    public static void SetLayerOnChildrenRecursivelyFromParent(this Transform parent, int layer)
    {
        if (!parent.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.EditorOnly)))
        {
            parent.gameObject.layer = layer;
        }

        int childrenCount = parent.childCount;
        for (int i = 0; i < childrenCount; i++)
        {
            SetLayerOnChildrenRecursivelyFromParent(parent.GetChild(i), layer);
        }
    }

    /// <summary>
    /// Builds the path from the root down: a Leaf under Child under Root gives "/Root/Child/Leaf".
    /// Same-named siblings share a path.
    /// </summary>
    public static string GetPath(this Transform current)
    {
        if (current.parent == null)
            return "/" + current.name;
        return current.parent.GetPath() + "/" + current.name;
    }

    /// <summary>
    /// Position is reset in world space, while rotation and scale are reset in local space.
    /// </summary>
    public static void ResetTransformation(this Transform trans)
    {
        trans.position = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        trans.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// A null or root transform logs a warning and counts as last. Otherwise the sibling index is
    /// compared with the parent's last index.
    /// </summary>
    public static bool IsLastSibling(this Transform t)
    {
        if (t == null || t.parent == null)
        {
            Utils.DebugCustomDisplay(true, t != null ? t.gameObject : null, Utils.DebugCode.HighWarning, "No parent transform found!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return true;
        }

        return t.GetSiblingIndex() == t.parent.childCount - 1;
    }

    public static void SetImageAlphaColor(this Image i, float a)
    {
        i.color = new Color(i.color.r, i.color.g, i.color.b, a);
    }

    public static void SetImageAlphaColor(this RawImage i, float a)
    {
        i.color = new Color(i.color.r, i.color.g, i.color.b, a);
    }

    /// <summary>
    /// Produces uppercase "RRGGBB" with no alpha and no '#': Color32(255,128,0) gives "FF8000". The
    /// Color overload converts to 0-255 bytes first.
    /// </summary>
    public static string ToHexString(this Color32 c) => $"{c.r:X2}{c.g:X2}{c.b:X2}";

    public static string ToHexString(this Color color) => ((Color32)color).ToHexString();

    /// <summary>
    /// Packs red, green and blue into 24 bits: (255,128,0) gives 0xFF8000, which is 16744448.
    /// </summary>
    public static int ToHex(this Color32 c) => c.r << 16 | c.g << 8 | c.b;

    public static int ToHex(this Color color) => ((Color32)color).ToHex();

    /// <summary>
    /// Unpacks the layout made by ToHex; alpha is forced to 255, and any bits above the lowest 24
    /// are ignored.
    /// </summary>
    public static Color32 ToColor32(this int HexVal)
    {
        byte R = (byte)((HexVal >> 16) & 0xFF);
        byte G = (byte)((HexVal >> 8) & 0xFF);
        byte B = (byte)((HexVal) & 0xFF);
        return new Color32(R, G, B, 255);
    }

    /// <summary>
    /// Unpacks the same way as ToColor32, so 0xFF8000 becomes about (1, 0.502, 0, 1).
    /// </summary>
    public static Color ToColor(this int HexVal)
    {
        byte R = (byte)((HexVal >> 16) & 0xFF);
        byte G = (byte)((HexVal >> 8) & 0xFF);
        byte B = (byte)((HexVal) & 0xFF);
        // Color takes 0 to 1 floats, so the byte values go through Color32, which scales them down.
        return new Color32(R, G, B, 255);
    }

    public static Vector3 ToVector3(this Color color) => new Vector3(color.r, color.g, color.b);

    /// <summary>
    /// Splits on splitBy and uses the first three parts: "1.5,2,3" with "," gives (1.5, 2, 3).
    /// Extra parts are ignored, and a non-numeric part makes float.Parse throw FormatException.
    /// </summary>
    public static Vector3 ToVector3(this string stringToSplit, string splitBy)
    {
        string[] values = stringToSplit.Split(splitBy);

        // Fewer than three parts return zero. float.Parse is culture-invariant here.
        if (values.Length < 3) return Vector3.zero;

        return new Vector3(float.Parse(values[0], CultureInfo.InvariantCulture.NumberFormat), float.Parse(values[1], CultureInfo.InvariantCulture.NumberFormat), float.Parse(values[2], CultureInfo.InvariantCulture.NumberFormat));
    }

    public static Vector3 Abs(this Vector3 myVec) => new Vector3(Mathf.Abs(myVec.x), Mathf.Abs(myVec.y), Mathf.Abs(myVec.z));

    public static Color ToColorFromVector3(this Vector3 color) => new Color(color.x, color.y, color.z);

    /// <summary>
    /// Mathf rounding sends .5 to the even integer. Adding 0.1 first makes any value from just
    /// above n - 0.6 to just below n + 0.4 map to n. So 2.5 becomes 3 rather than 2, 1.45 becomes
    /// 2, and -0.55 becomes 0.
    /// </summary>
    public static Vector3Int ToVector3Int(this Vector3 vec)
    {
        const float rounNumber = 0.1f;
        return new Vector3Int(Mathf.RoundToInt(vec.x + rounNumber), Mathf.RoundToInt(vec.y + rounNumber), Mathf.RoundToInt(vec.z + rounNumber) );
    }

    public static Vector3 RoundToVector3(this Vector3 vec)
    {
        const float rounNumber = 0.1f;
        return new Vector3(Mathf.Round(vec.x + rounNumber), Mathf.Round(vec.y + rounNumber), Mathf.Round(vec.z + rounNumber));
    }

    /// <summary>
    /// Null input, fewer than three parts, or any empty string all give opaque white. Parts past
    /// the third are ignored, and alpha is always 1.
    /// </summary>
    public static Color ToColorFromStringArray(this string[] color)
    {
        if (color == null || color.Length < 3 || color.Contains(""))
        {
            return new Color(1, 1, 1, 1);
        }

        return new Color(
        float.Parse(color[0], CultureInfo.InvariantCulture.NumberFormat),
        float.Parse(color[1], CultureInfo.InvariantCulture.NumberFormat),
        float.Parse(color[2], CultureInfo.InvariantCulture.NumberFormat)
        );
    }

    /// <summary>
    /// Needs exactly three parts; any other count gives (1, 1, 1). ToVector3FromString below
    /// behaves the same but returns a plain Vector3.
    /// </summary>
    public static SerializableVector3 ToSerializableVector3FromString(this string[] colorValues)
    {
        if (colorValues.Length != 3)
        {
            return new SerializableVector3(new Vector3(1, 1, 1));
        }

        float r = float.Parse(colorValues[0], CultureInfo.InvariantCulture.NumberFormat);
        float g = float.Parse(colorValues[1], CultureInfo.InvariantCulture.NumberFormat);
        float b = float.Parse(colorValues[2], CultureInfo.InvariantCulture.NumberFormat);

        return new SerializableVector3(new Vector3(r, g, b));
    }

    public static Vector3 ToVector3FromString(this string[] colorValues)
    {
        if (colorValues.Length != 3)
        {
            return new Vector3(1, 1, 1);
        }

        float r = float.Parse(colorValues[0], CultureInfo.InvariantCulture.NumberFormat);
        float g = float.Parse(colorValues[1], CultureInfo.InvariantCulture.NumberFormat);
        float b = float.Parse(colorValues[2], CultureInfo.InvariantCulture.NumberFormat);

        return new Vector3(r, g, b);
    }

    /// <summary>
    /// Rounds each channel to two decimals and drops alpha: Color(0.256, 1, 0) gives {"0.26", "1",
    /// "0"}. ToColorFromStringArray reads this format back.
    /// </summary>
    public static string[] ToStringArrayFromColor(this Color color)
    {
        double r, g, b;
        r = Math.Round(color.r, 2);
        g = Math.Round(color.g, 2);
        b = Math.Round(color.b, 2);

        return new string[] { r.ToString(CultureInfo.InvariantCulture.NumberFormat), g.ToString(CultureInfo.InvariantCulture.NumberFormat), b.ToString(CultureInfo.InvariantCulture.NumberFormat) };
    }



    /// <summary>
    /// Counts down once for each null or empty entry, so the result is true only when all entries
    /// are empty. An empty array is also true, because the counter starts at 0.
    /// </summary>
    public static bool IsEmpty(this string[] stringValues) //Override for arrays in case the Inspector array is just empty.
    {
        if (stringValues == null)
        {
            return true;
        }

        int stringsEmptyCounter = stringValues.Length;

        foreach (string stringValue in stringValues)
        {
            if (string.IsNullOrEmpty(stringValue))
            {
                stringsEmptyCounter--;
            }
        }

        return stringsEmptyCounter == 0;
    }

    public static bool IsEmptyOrNull(this int[] intValues)
    {
        if (intValues == null)
        {
            return true;
        }

        return intValues.Length < 1;
    }

    public static bool IsEmptyOrNull(this float[] floatValues)
    {
        if (floatValues == null)
        {
            return true;
        }

        return floatValues.Length < 1;
    }

    /// <summary>
    /// Unity's overloaded null check also treats destroyed objects as null. Passing
    /// isActiveInHierarchy additionally requires the object and all its parents to be active.
    /// </summary>
    public static bool IsGameObjectValid(this GameObject gameObject, bool isActiveInHierarchy = false)
    {
        if (gameObject != null)
        {
            if (!isActiveInHierarchy)
            {
                return true;
            }
            else
            {
                return gameObject.activeInHierarchy;
            }
        }
        return false;
    }

    public static List<string> ReturnTextToList(this string myString, params char[] delimiters)
    {
        // Calling with no delimiters passes an empty array rather than null, so this default only
        // applies to an explicit null. With an empty array, String.Split splits on whitespace
        // instead.
        delimiters ??= new[] { '\n' };

        string[] lines = myString.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

        List<string> newListStrings = new List<string>(lines);
        return newListStrings;
    }


    /// <summary>
    /// Returns false and a zero position for an empty array, logging a warning unless
    /// displayDebugNoHitFound is false. Otherwise it outputs the hit point with the greatest y.
    /// </summary>
    public static bool ReturnHighestPositionFromHits(this RaycastHit[] hits, out Vector3 highestPos, bool drawNormalHit = false, bool displayDebugNoHitFound = true)
    {
        highestPos = Vector3.zero;

        if (hits.Length < 1)
        {
            if (displayDebugNoHitFound)
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "RaycastHit[] hits is null! Should at least have one hit point!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            }
            return false;
        }

        highestPos = hits[0].point;
        RaycastHit storedHit = hits[0];

        // Only a strictly higher point replaces the stored one, so among hits at equal height the
        // earliest is kept and optionally drawn.
        foreach (RaycastHit hit in hits)
        {
            if (highestPos.y < hit.point.y)
            {
                highestPos = hit.point;
                storedHit = hit;
            }
        }

        if (drawNormalHit)
        {
            Utils.DrawDebugRaycastWithNormalHit(storedHit);
        }

        return true;
    }
}
