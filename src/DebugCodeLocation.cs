/*
 * An empty public class that holds no state and defines no behaviour.
 */
using UnityEngine;
using UnityEngine.Profiling;

public class DebugCodeLocation
{
}
