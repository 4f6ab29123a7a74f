using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Unity.Profiling;
using UnityEngine;

/// <summary>
/// Shared helpers of the game scripts: the logger (DebugCustomDisplay), grid positions, distances
/// to the party, hierarchy searches, NPC turning, VFX switches, input, small file and data
/// lookups, profiler markers and the debug primitives drawn by the path finding.
/// </summary>
public static class Utils
{
    /// <summary>
    /// Subject of a logged message. Error is printed as an error, the three warning levels as
    /// warnings and every other code as a plain message; NoConsoleDisplay is never printed.
    /// </summary>
    public enum DebugCode
    {
        Informative,
        LowWarning,
        MedWarning,
        HighWarning,
        Error,
        NoConsoleDisplay,
        AI,
        Animation,
        Audio,
        Combat,
        CustomEditorTool,
        Formulas,
        Inventory,
        Loot,
        PathCreation,
        QuestBarks,
        Quests,
        Recipe,
        RecipeDuplicate,
        SaveData,
        Settings,
        Skills,
        Spell,
        Spells,
        Steamworks,
        Streaming,
        TileManagerFloorFound,
        Traits,
        Triggers,
        UI
    }

    /// <summary>
    /// Step between two neighbouring tiles when PlayerMovement is not there to give its gridSize.
    /// </summary>
    private const float DefaultTileSize = 3f;

    /// <summary>
    /// Longest time, in unscaled seconds, between two clicks that still makes a double click.
    /// </summary>
    private const float DoubleClickDelay = 0.3f;

    /// <summary>
    /// Where MoveBeforeDestroy parks an object for the rest of its last frame.
    /// </summary>
    private static readonly Vector3 FarAwayPosition = new Vector3(0f, -100000f, 0f);

    private static float lastClickTime = float.NegativeInfinity;

    /// <summary>
    /// Debug primitives spawned so far, each with the object that asked for it.
    /// </summary>
    private static readonly List<KeyValuePair<GameObject, GameObject>> debugPrimitives = new List<KeyValuePair<GameObject, GameObject>>();

    #region Debug display

    /// <summary>
    /// The game's logger. Nothing is printed when isDebugPrintEnabled is false or the main code is
    /// NoConsoleDisplay, nor in a release build unless DebugPrintManager forces prints in builds.
    /// The main message and every extra message that is not empty are printed together, one line
    /// each with its code; the most severe code among them chooses error, warning or plain log,
    /// and gameObject is named and passed as the context.
    /// </summary>
    public static void DebugCustomDisplay(bool isDebugPrintEnabled = true, GameObject gameObject = null, DebugCode debugCode = DebugCode.Informative, string msg = "",
        DebugCode debugCode1 = DebugCode.Informative, string msg1 = "",
        DebugCode debugCode2 = DebugCode.Informative, string msg2 = "",
        DebugCode debugCode3 = DebugCode.Informative, string msg3 = "")
    {
        if (!isDebugPrintEnabled || debugCode == DebugCode.NoConsoleDisplay)
        {
            return;
        }

        if (!Debug.isDebugBuild && (DebugPrintManager.Instance == null || !DebugPrintManager.Instance.overwriteDebugPrintStandalone))
        {
            return;
        }

        StringBuilder text = new StringBuilder();
        int severity = 0;

        AppendDebugLine(text, debugCode, msg, ref severity);
        AppendDebugLine(text, debugCode1, msg1, ref severity);
        AppendDebugLine(text, debugCode2, msg2, ref severity);
        AppendDebugLine(text, debugCode3, msg3, ref severity);

        if (gameObject != null)
        {
            text.Append(" (").Append(gameObject.name).Append(')');
        }

        if (severity == 2)
        {
            Debug.LogError(text.ToString(), gameObject);
        }
        else if (severity == 1)
        {
            Debug.LogWarning(text.ToString(), gameObject);
        }
        else
        {
            Debug.Log(text.ToString(), gameObject);
        }
    }

    /// <summary>
    /// Same logger for callers that name type arguments: the three extra messages may be of any
    /// type and are printed by their text.
    /// </summary>
    public static void DebugCustomDisplay<T1, T2, T3>(bool isDebugPrintEnabled = true, GameObject gameObject = null, DebugCode debugCode = DebugCode.Informative, string msg = "",
        DebugCode debugCode1 = DebugCode.Informative, T1 msg1 = default,
        DebugCode debugCode2 = DebugCode.Informative, T2 msg2 = default,
        DebugCode debugCode3 = DebugCode.Informative, T3 msg3 = default)
    {
        DebugCustomDisplay(isDebugPrintEnabled, gameObject, debugCode, msg,
            debugCode1, msg1 == null ? "" : msg1.ToString(),
            debugCode2, msg2 == null ? "" : msg2.ToString(),
            debugCode3, msg3 == null ? "" : msg3.ToString());
    }

    /// <summary>
    /// The main line (the first one) is always written; an extra line only when it has a message
    /// and a code that may be shown.
    /// </summary>
    private static void AppendDebugLine(StringBuilder text, DebugCode debugCode, string msg, ref int severity)
    {
        bool isMainLine = text.Length == 0;

        if (!isMainLine && (string.IsNullOrEmpty(msg) || debugCode == DebugCode.NoConsoleDisplay))
        {
            return;
        }

        if (!isMainLine)
        {
            text.Append('\n');
        }

        text.Append('[').Append(debugCode.ToString()).Append("] ").Append(msg);

        if (debugCode == DebugCode.Error)
        {
            severity = 2;
        }
        else if (severity < 1 && (debugCode == DebugCode.LowWarning || debugCode == DebugCode.MedWarning || debugCode == DebugCode.HighWarning))
        {
            severity = 1;
        }
    }

    #endregion

    #region Positions

    /// <summary>
    /// Snaps a position to whole units on every axis, so positions that drifted by float error
    /// give the same dictionary key: (2.9999, 0.0001, -3.0002) gives (3, 0, -3). Halves round to
    /// the even whole number, as Mathf.Round does, and -0 comes back as 0.
    /// </summary>
    public static Vector3 RoundPosition(this Vector3 position)
    {
        return new Vector3(Mathf.Round(position.x) + 0f, Mathf.Round(position.y) + 0f, Mathf.Round(position.z) + 0f);
    }

    /// <summary>
    /// Same snapping as RoundPosition, as integers; the world map keys its tiles with it.
    /// </summary>
    public static Vector3Int RoundPositionInt(this Vector3 position)
    {
        return new Vector3Int(Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.y), Mathf.RoundToInt(position.z));
    }

    /// <summary>
    /// True when the two positions are no farther apart than tolerance (straight-line distance).
    /// </summary>
    public static bool ArePositionsAlmostEqual(this Vector3 firstPosition, Vector3 secondPosition, float tolerance = 0.1f)
    {
        return Vector3.Distance(firstPosition, secondPosition) <= tolerance;
    }

    /// <summary>
    /// The tile reached from point by moving firstDirection then secondDirection, both counted in
    /// tiles (PlayerMovement's gridSize world units each), snapped with RoundPosition. With a grid
    /// of 3, point (3, 0, 6), forward and right give (6, 0, 9). The result is also given out.
    /// </summary>
    public static Vector3 ReturnNewPosition(Vector3 point, Vector3 firstDirection, Vector3 secondDirection, out Vector3 newPosition)
    {
        float tileSize = PlayerMovement.Instance != null ? PlayerMovement.Instance.gridSize : DefaultTileSize;

        newPosition = RoundPosition(point + (firstDirection + secondDirection) * tileSize);
        return newPosition;
    }

    public static float Distance(Vector3 firstPosition, Vector3 secondPosition)
    {
        return Vector3.Distance(firstPosition, secondPosition);
    }

    /// <summary>
    /// True when the party stands within maxDistance of the target.
    /// </summary>
    public static bool IsPlayerCloseToDistance(this Transform target, float maxDistance)
    {
        return IsPlayerCloseToDistance(target.position, maxDistance);
    }

    public static bool IsPlayerCloseToDistance(Vector3 position, float maxDistance)
    {
        return Vector3.Distance(PlayerPositionManager.Player.transform.position, position) <= maxDistance;
    }

    /// <summary>
    /// True when the main camera is within maxDistance of the target; false without a main camera.
    /// </summary>
    public static bool IsCameraCloseToDistance(Transform target, float maxDistance)
    {
        Camera mainCamera = Camera.main;

        return mainCamera != null && Vector3.Distance(mainCamera.transform.position, target.position) <= maxDistance;
    }

    /// <summary>
    /// True when the two directions lie along the same axis, facing the same or the opposite way
    /// (within about 25 degrees).
    /// </summary>
    public static bool NearSameAxis(Vector3 firstDirection, Vector3 secondDirection)
    {
        return Mathf.Abs(Vector3.Dot(firstDirection.normalized, secondDirection.normalized)) >= 0.9f;
    }

    /// <summary>
    /// True when value lies between minValue and maxValue, both included.
    /// </summary>
    public static bool CompareFloatBetweenValues(float value, float minValue, float maxValue)
    {
        return value >= minValue && value <= maxValue;
    }

    /// <summary>
    /// True when the two values differ by no more than tolerance.
    /// </summary>
    public static bool CompareTwoFloatsValue(float firstValue, float secondValue, float tolerance)
    {
        return Mathf.Abs(firstValue - secondValue) <= tolerance;
    }

    /// <summary>
    /// Tests the collider's axis-aligned world bounds.
    /// </summary>
    public static bool ColliderContainsPosition(Collider collider, Vector3 position)
    {
        return collider.bounds.Contains(position);
    }

    /// <summary>
    /// Reads "x,y,z" (parentheses and spaces allowed, invariant culture), for example "0,30,0".
    /// Missing or unreadable parts are 0.
    /// </summary>
    public static Vector3 StringToVector3(string text)
    {
        string[] parts = text.Trim().Trim('(', ')').Split(',');
        float[] values = new float[3];

        for (int i = 0; i < values.Length && i < parts.Length; i++)
        {
            float.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]);
        }

        return new Vector3(values[0], values[1], values[2]);
    }

    /// <summary>
    /// Damps a rotation toward target through its euler angles, each angle taking the short way
    /// round; velocity carries the angular speed from one call to the next.
    /// </summary>
    public static Quaternion SmoothDampQuaternion(Quaternion current, Quaternion target, ref Vector3 velocity, float smoothTime)
    {
        Vector3 currentAngles = current.eulerAngles;
        Vector3 targetAngles = target.eulerAngles;

        Vector3 nearestTargetAngles = new Vector3(
            currentAngles.x + ReturnShortestAngle(currentAngles.x, targetAngles.x),
            currentAngles.y + ReturnShortestAngle(currentAngles.y, targetAngles.y),
            currentAngles.z + ReturnShortestAngle(currentAngles.z, targetAngles.z));

        return Quaternion.Euler(Vector3.SmoothDamp(currentAngles, nearestTargetAngles, ref velocity, smoothTime));
    }

    /// <summary>
    /// Signed turn from one angle to another in (-180, 180]: 350 to 10 gives 20.
    /// </summary>
    private static float ReturnShortestAngle(float fromAngle, float toAngle)
    {
        float delta = (toAngle - fromAngle) % 360f;

        if (delta > 180f)
        {
            delta -= 360f;
        }
        else if (delta <= -180f)
        {
            delta += 360f;
        }

        return delta;
    }

    #endregion

    #region Random and lists

    /// <summary>
    /// A shuffled copy of the list; the list given is left as it is.
    /// </summary>
    public static List<T> ShuffleList<T>(List<T> list)
    {
        List<T> shuffled = new List<T>(list);

        for (int i = shuffled.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T temp = shuffled[i];
            shuffled[i] = shuffled[j];
            shuffled[j] = temp;
        }

        return shuffled;
    }

    /// <summary>
    /// Shows nbOfVisibleItems elements picked at random and hides the others. When canSetAllHidden
    /// is set, percentChanceToHideAll (0 to 1) is the chance that all of them are hidden instead.
    /// </summary>
    public static void RandomizeListOfElements(List<GameObject> elements, int nbOfVisibleItems, bool canSetAllHidden, float percentChanceToHideAll)
    {
        bool isAllHidden = canSetAllHidden && UnityEngine.Random.value < percentChanceToHideAll;
        List<GameObject> shuffled = ShuffleList(elements);

        for (int i = 0; i < shuffled.Count; i++)
        {
            shuffled[i].SetActive(!isAllHidden && i < nbOfVisibleItems);
        }
    }

    /// <summary>
    /// Random value between minValue and maxValue, both included.
    /// </summary>
    public static float ReturnRandomFloat(float minValue, float maxValue)
    {
        return UnityEngine.Random.Range(minValue, maxValue);
    }

    /// <summary>
    /// Random whole number between minValue and maxValue, both included: 3 and 5 give 3, 4 or 5.
    /// </summary>
    public static int ReturnRandomInt(int minValue, int maxValue)
    {
        return UnityEngine.Random.Range(minValue, maxValue + 1);
    }

    #endregion

    #region Text

    /// <summary>
    /// Seconds shown as minutes and seconds, rounded up so a running countdown never shows 0:00
    /// early: 90 gives "1:30", 4.2 gives "0:05".
    /// </summary>
    public static string ReturnTimeInMimutes(float seconds)
    {
        int totalSeconds = Mathf.Max(0, Mathf.CeilToInt(seconds));

        return (totalSeconds / 60).ToString() + ":" + (totalSeconds % 60).ToString("00");
    }

    /// <summary>
    /// A number for the stat panels: whole values without decimals, others with one, as 12 or
    /// 12.5.
    /// </summary>
    public static string ReturnValueToString(float value)
    {
        return value.ToString("0.#");
    }

    public static string ReturnEnumName<T>(T value) where T : Enum
    {
        return Enum.GetName(typeof(T), value) ?? value.ToString();
    }

    #endregion

    #region Hierarchy

    /// <summary>
    /// The components of type T under parent, leaving out the ones on parent itself.
    /// </summary>
    public static List<T> ReturnChildrenComponentsWithoutParent<T>(this GameObject parent) where T : Component
    {
        List<T> children = new List<T>();
        foreach (T component in parent.GetComponentsInChildren<T>())
        {
            if (component.gameObject != parent)
            {
                children.Add(component);
            }
        }

        return children;
    }

    /// <summary>
    /// Nearest ancestor of child (child itself excluded) with the tag, or null.
    /// </summary>
    public static GameObject FindParentWithTag(this GameObject child, string tag)
    {
        for (Transform parent = child.transform.parent; parent != null; parent = parent.parent)
        {
            if (parent.CompareTag(tag))
            {
                return parent.gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Nearest ancestor of child (child itself excluded) with the name, or null.
    /// </summary>
    public static GameObject FindParentWithName(GameObject child, string parentName)
    {
        for (Transform parent = child.transform.parent; parent != null; parent = parent.parent)
        {
            if (parent.name == parentName)
            {
                return parent.gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// The T component of every descendant of parent (parent itself excluded) with the tag, in
    /// hierarchy order; a tagged descendant without T gives a null entry. Inactive descendants are
    /// searched only when includeInactive is set.
    /// </summary>
    public static T[] FindComponentsInChildrenWithTag<T>(GameObject parent, string tag, bool includeInactive = false) where T : Component
    {
        List<T> components = new List<T>();

        foreach (Transform child in parent.GetComponentsInChildren<Transform>(includeInactive))
        {
            if (child != parent.transform && child.CompareTag(tag))
            {
                components.Add(child.GetComponent<T>());
            }
        }

        return components.ToArray();
    }

    /// <summary>
    /// The first T found on a descendant of parent with the tag, active ones included only; null
    /// when there is none.
    /// </summary>
    public static T FindComponentInChildrenWithTag<T>(GameObject parent, string tag) where T : Component
    {
        foreach (T component in FindComponentsInChildrenWithTag<T>(parent, tag))
        {
            if (component != null)
            {
                return component;
            }
        }

        return null;
    }

    public static List<GameObject> ReturnAllDirectGameObjectChildren(Transform parent)
    {
        List<GameObject> children = new List<GameObject>();

        for (int i = 0; i < parent.childCount; i++)
        {
            children.Add(parent.GetChild(i).gameObject);
        }

        return children;
    }

    public static List<Transform> ReturnAllDirectTransformChildren(Transform parent)
    {
        List<Transform> children = new List<Transform>();

        for (int i = 0; i < parent.childCount; i++)
        {
            children.Add(parent.GetChild(i));
        }

        return children;
    }

    /// <summary>
    /// Puts the object, and with includeChildren all its descendants except EditorOnly ones, on
    /// the layer named layerName.
    /// </summary>
    public static void SetGameobjectLayer(GameObject target, bool includeChildren, string layerName)
    {
        int layer = LayerMask.NameToLayer(layerName);

        if (includeChildren)
        {
            target.transform.SetLayerOnChildrenRecursivelyFromParent(layer);
        }
        else
        {
            target.layer = layer;
        }
    }

    /// <summary>
    /// Destroy only takes effect at the end of the frame, so the object is first taken out of its
    /// parent (child counts and layouts are right at once) and moved far away (nothing hits or
    /// touches it meanwhile), then destroyed.
    /// </summary>
    public static void MoveBeforeDestroy(this GameObject target)
    {
        if (target == null)
        {
            return;
        }

        target.transform.SetParent(null);
        target.transform.position = FarAwayPosition;
        UnityEngine.Object.Destroy(target);
    }

    #endregion

    #region NPC rotation and shake

    /// <summary>
    /// Turns npc to face target over 1 / rotatingSpeed seconds (slerp).
    /// </summary>
    public static IEnumerator TurnNPCTowardTarget(Vector3 target, Transform npc, float rotatingSpeed = 1f)
    {
        Vector3 direction = target - npc.position;

        if (direction == Vector3.zero)
        {
            yield break;
        }

        yield return RotateOverTime(npc, Quaternion.LookRotation(direction), rotatingSpeed, false);
    }

    /// <summary>
    /// Turns npc to the rotation over 1 / rotatingSpeed seconds; with isLocalRotation the rotation
    /// is relative to its parent, so identity turns a model back to its parent's facing.
    /// </summary>
    public static IEnumerator TurnNPCTowardTarget(Quaternion targetRotation, Transform npc, float rotatingSpeed, bool isLocalRotation)
    {
        yield return RotateOverTime(npc, targetRotation, rotatingSpeed, isLocalRotation);
    }

    /// <summary>
    /// Turns npc to the target's own rotation (a patrol point's facing) over 1 / rotatingSpeed
    /// seconds.
    /// </summary>
    public static IEnumerator RotateNPCTowardTarget(Transform npc, Transform target, float rotatingSpeed)
    {
        yield return RotateOverTime(npc, target.rotation, rotatingSpeed, false);
    }

    private static IEnumerator RotateOverTime(Transform npc, Quaternion targetRotation, float rotatingSpeed, bool isLocalRotation)
    {
        Quaternion startRotation = isLocalRotation ? npc.localRotation : npc.rotation;
        float progress = 0f;

        while (progress < 1f && npc != null)
        {
            progress = Mathf.Min(1f, progress + Time.deltaTime * rotatingSpeed);
            Quaternion rotation = Quaternion.Slerp(startRotation, targetRotation, progress);

            if (isLocalRotation)
            {
                npc.localRotation = rotation;
            }
            else
            {
                npc.rotation = rotation;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Shakes the object's local rotation for totalShakeDuration seconds by random offsets scaled
    /// by coefAngle (0.1 gives up to about 11 degrees); after decreasePoint seconds the shake fades
    /// to nothing. A 2D object (UI) turns around z only. The starting rotation is put back at the
    /// end.
    /// </summary>
    public static IEnumerator ShakeGameObjectCOR(GameObject objectToShake, float totalShakeDuration, float decreasePoint, float coefAngle, bool objectIs2D)
    {
        Transform shaken = objectToShake.transform;
        Quaternion defaultRotation = shaken.localRotation;
        float elapsed = 0f;

        while (elapsed < totalShakeDuration)
        {
            elapsed += Time.deltaTime;

            float strength = coefAngle;
            if (elapsed > decreasePoint && totalShakeDuration > decreasePoint)
            {
                strength *= Mathf.Clamp01(1f - (elapsed - decreasePoint) / (totalShakeDuration - decreasePoint));
            }

            Vector3 offset = UnityEngine.Random.insideUnitSphere * strength * 2f * Mathf.Rad2Deg;
            shaken.localRotation = defaultRotation * (objectIs2D ? Quaternion.Euler(0f, 0f, offset.z) : Quaternion.Euler(offset));

            yield return null;
        }

        shaken.localRotation = defaultRotation;
    }

    #endregion

    #region VFX

    /// <summary>
    /// Starts or stops every particle system under the object (inactive ones included). Starting
    /// plays them, looping with isLooping; stopping turns their emission off so live particles fade
    /// out, and with isStoppedImmediately stops them outright. A missing object is ignored.
    /// </summary>
    public static void SetVFXEffects(GameObject vfxObject, bool isActivated, bool isLooping = false, bool isStoppedImmediately = false)
    {
        if (vfxObject == null)
        {
            return;
        }

        foreach (ParticleSystem particleSystem in vfxObject.GetComponentsInChildren<ParticleSystem>(true))
        {
            if (isActivated)
            {
                particleSystem.SetParticleSystem(isLooping, true, true);
            }
            else
            {
                ParticleSystem.EmissionModule emission = particleSystem.emission;
                emission.enabled = false;

                if (isStoppedImmediately)
                {
                    particleSystem.Stop();
                }
            }
        }
    }

    public static void SetVFXColors(Color color, List<ParticleSystem> particleSystems)
    {
        foreach (ParticleSystem particleSystem in particleSystems)
        {
            ParticleSystem.MainModule main = particleSystem.main;
            main.startColor = color;
        }
    }

    #endregion

    #region Input

    /// <summary>
    /// Each call counts as a click; true when the previous one came within DoubleClickDelay.
    /// </summary>
    public static bool DoubleClick()
    {
        bool isDoubleClick = Time.unscaledTime - lastClickTime <= DoubleClickDelay;
        lastClickTime = Time.unscaledTime;

        return isDoubleClick;
    }

    /// <summary>
    /// Mouse wheel as -1, 0 or 1 a frame, whatever step the mouse or trackpad reports.
    /// </summary>
    public static float GetAxisRawScrollUniversal()
    {
        return Math.Sign(Input.GetAxisRaw("Mouse ScrollWheel"));
    }

    #endregion

    #region Files and data

    /// <summary>
    /// True when path + fileName + extension exists and is read-only (not checked out).
    /// </summary>
    public static bool ReturnIfFileIsReadOnly(string path, string fileName, string extension)
    {
        string fullPath = Path.Combine(path, fileName + extension);

        return File.Exists(fullPath) && new FileInfo(fullPath).IsReadOnly;
    }

    /// <summary>
    /// Writes one JSON entry a line to fileName in the generated content folder, creating the
    /// folder if needed; with isAppend the lines go after those already in the file.
    /// </summary>
    public static void SaveJsonListToFileAppend(List<string> jsonItems, string fileName, bool isAppend)
    {
        string folder = PathsList.ReturnGeneratedContentPath();
        Directory.CreateDirectory(folder);

        string fullPath = Path.Combine(folder, fileName);

        if (isAppend)
        {
            File.AppendAllLines(fullPath, jsonItems);
        }
        else
        {
            File.WriteAllLines(fullPath, jsonItems);
        }
    }

    /// <summary>
    /// Every item of the class from the item database; empty when the class has no items.
    /// </summary>
    public static List<ResourcesItem> ReturnListOfItemsFromDictSO(ResourcesEnum.Class itemClass)
    {
        Type itemType = ResourceManager.Instance.ReturnItemTypeFromTypeString(itemClass);

        return itemType != null ? ResourceManager.Instance.ReturnItemsDataBaseFromClass(itemType) : new List<ResourcesItem>();
    }

    /// <summary>
    /// Looks for the body part item numbered itemIndex: an item whose character part name starts
    /// with itemName (NpcManager's prefix, like "Chr_Torso_") and whose index ends with that
    /// number. With hasAttachment, or a head cover body type, the head covering attachment is
    /// matched instead, against headName.
    /// </summary>
    public static bool ReturnIfItemExistsInListOfBodyType(List<ResourcesItem> items, int itemIndex, bool hasAttachment, PlayerManager.PlayerBodyType headBodyType, string headName, string itemName, out ResourcesItem itemFound)
    {
        bool isHeadCover = hasAttachment || headBodyType != PlayerManager.PlayerBodyType.None;

        foreach (ResourcesItem item in items)
        {
            string partName = isHeadCover ? item.attachmentPrefixName : item.itemCharacterRef;
            string partIndex = isHeadCover ? item.attachmentIndex : item.itemCharacterIndex;
            string prefix = isHeadCover ? headName : itemName;

            if (string.IsNullOrEmpty(partName) || string.IsNullOrEmpty(partIndex) || !partName.StartsWith(prefix ?? ""))
            {
                continue;
            }

            if (partIndex.ReturnItemIndexFromSelectedBodyTypeItem() == itemIndex)
            {
                itemFound = item;
                return true;
            }
        }

        itemFound = null;
        return false;
    }

    #endregion

    #region Profiler

    public static void StartProfilerMarker(ProfilerMarker marker)
    {
        marker.Begin();
    }

    public static void StopProfilerMarker(ProfilerMarker marker)
    {
        marker.End();
    }

    #endregion

    #region Debug primitives

    public static GameObject SpawnDebugSpheres(Color color, Vector3 position, string primitiveName, GameObject owner)
    {
        return SpawnDebugPrimitive(PrimitiveType.Sphere, color, position, primitiveName, owner);
    }

    public static GameObject SpawnDebugCube(Color color, Vector3 position, string primitiveName, GameObject owner)
    {
        return SpawnDebugPrimitive(PrimitiveType.Cube, color, position, primitiveName, owner);
    }

    public static GameObject SpawnDebugCylinder(Color color, Vector3 position, string primitiveName, GameObject owner)
    {
        return SpawnDebugPrimitive(PrimitiveType.Cylinder, color, position, primitiveName, owner);
    }

    /// <summary>
    /// Destroys the debug primitives spawned for owner, or all of them when owner is null.
    /// </summary>
    public static void ClearDebugPrimitives(GameObject owner = null)
    {
        for (int i = debugPrimitives.Count - 1; i >= 0; i--)
        {
            if (owner == null || debugPrimitives[i].Key == owner)
            {
                if (debugPrimitives[i].Value != null)
                {
                    UnityEngine.Object.Destroy(debugPrimitives[i].Value);
                }

                debugPrimitives.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Draws the hit normal, one unit long, from the hit point.
    /// </summary>
    public static void DrawDebugRaycastWithNormalHit(RaycastHit hit)
    {
        Debug.DrawRay(hit.point, hit.normal, Color.green);
    }

    /// <summary>
    /// A named, coloured primitive without collider at the position, remembered for its owner.
    /// </summary>
    private static GameObject SpawnDebugPrimitive(PrimitiveType primitiveType, Color color, Vector3 position, string primitiveName, GameObject owner)
    {
        GameObject primitive = GameObject.CreatePrimitive(primitiveType);
        primitive.name = primitiveName;
        primitive.transform.position = position;

        Collider collider = primitive.GetComponent<Collider>();
        if (collider != null)
        {
            UnityEngine.Object.Destroy(collider);
        }

        Renderer renderer = primitive.GetComponent<Renderer>();
        if (renderer != null)
        {
            renderer.material.color = color;
        }

        debugPrimitives.Add(new KeyValuePair<GameObject, GameObject>(owner, primitive));
        return primitive;
    }

    #endregion
}
