/*
 * Logs a message and the current call stack whenever this component is disabled, then passes a
 * "Disabled!" notice for this GameObject to Utils.DebugCustomDisplay.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class DebugStackOnDisable : MonoBehaviour
{
    private void OnDisable()
    {
        UnityEngine.Debug.Log("OnDisable");
        UnityEngine.Debug.Log("Stack: " + new StackTrace().ToString());
        Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.CustomEditorTool, "Disabled!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
    }
}
