/*
 * Remembers, per mesh identifier string, whether that mesh has been fractured, so other code can
 * query or update that state by guid.
 */
using System.Collections.Generic;
using UnityEngine;

public class FracturedManager : MonoBehaviour
{
    [SerializeField]
    public Dictionary<string, bool> dictOfFracturedMesh = new Dictionary<string, bool>();

    public static FracturedManager Instance { get; set; }

    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// A guid that was never stored counts as not fractured.
    /// </summary>
    public bool ReturnIfMeshAlreadyFractured(string guid)
    {
        if (dictOfFracturedMesh.TryGetValue(guid, out bool value))
        {
            return value;
        }

        return false;
    }

    /// <summary>
    /// Adds a new guid, or overwrites the stored value of an existing one.
    /// </summary>
    public void SetFractureMeshToManager(string guid, bool isFractured)
    {
        if (dictOfFracturedMesh.ContainsKey(guid))
        {
            dictOfFracturedMesh[guid] = isFractured;
        }
        else
        {
            dictOfFracturedMesh.Add(guid, isFractured);
        }
    }
}
