/*
 * Keeps one scene-wide registry that maps a guid string to a serializable monitoring record,
 * holding an activation flag and a running-behavior count. Callers register a record once, then
 * read it or replace it under the same guid.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ProtoBuf;

public class ActionMonitoringManager : MonoBehaviour
{
    [Serializable]
    [ProtoContract]
    public class ActionMonitoringProperties {
        [ProtoMember (1)] public bool isActivated;
        [ProtoMember (2)] public int currentRunningBehaviors;
    }

    #region Properties
    public static ActionMonitoringManager Instance { get; set; }
    public Dictionary<string, ActionMonitoringProperties> dictOfActionMonitoringStatus = new Dictionary<string, ActionMonitoringProperties> ();
    #endregion

    #region Methods

    /// <summary>
    /// Only the first enabled instance becomes Instance. Any later instance keeps its own
    /// dictionary, but that dictionary cannot be reached through Instance.
    /// </summary>
    private void OnEnable () {

        if (Instance == null) {
            Instance = this;
        }
    }

    public ActionMonitoringProperties RegisterActionMonitoring (string guid, ActionMonitoringProperties properties) {

        // On a duplicate guid the passed record is discarded and the stored one is returned, so
        // callers should keep using the returned value.
        if (!dictOfActionMonitoringStatus.TryAdd (guid, properties)) {
            return ReturnIfActionMonitoringIsActivated (guid);
        }

        return properties;
    }

    public void UpdateActionMonitoringActivation (string guid, ActionMonitoringProperties properties) {

        if (dictOfActionMonitoringStatus.TryGetValue (guid, out ActionMonitoringProperties actionMonitor)) {
            dictOfActionMonitoringStatus[guid] = properties;
        }
    }

    public ActionMonitoringProperties ReturnIfActionMonitoringIsActivated (string guid) {

        if (dictOfActionMonitoringStatus.TryGetValue (guid, out ActionMonitoringProperties actionMonitor)) {
            return actionMonitor;
        }

        return null;
    }

    #endregion
}
