/*
 * Holds three inspector flags marking whether this object is removed from debug, pre-release or
 * release builds.
 */
using UnityEngine;

public class BuildRemove : MonoBehaviour
{ 
    [Tooltip("Remove the object when building for debug.")]
    public bool removeOnBuildForDebug = false;

    [Tooltip("Remove the object when building for pre-release.")]
    public bool removeOnBuildForPreRelease = false;

    [Tooltip("Remove the object when building for release.")]
    public bool removeOnBuildForRelease = false;
}
