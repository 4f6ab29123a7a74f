using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A MonoBehaviour script that handles unlocking of passages by activating secret doors and disabling creature tile weights.
/// </summary>
/// <remarks>
/// The script allows regular doors to be updated after Quest Entry completion and subsequently disables creature tile weights to enable path finding.
/// </remarks>
public class QuestUnlockPassage : MonoBehaviour
{
    [Tooltip("List of secret doors we activate to unlock the tile in the world map manager.")]
    public List<DoorSecret> doors = new List<DoorSecret>();
    [Tooltip("List of creature tiles weight we disable to enable path finding.")]
    [SerializeField]
    private List<GameObject> creatureTileWeights = new List<GameObject>();
    public void UnlockPassage()
    {
        foreach (var s in doors)
        {
            // Doors are revealed before the tile weights are turned off.
            s.SecretIsFound();
        }

        foreach (var s in creatureTileWeights)
        {
            // Turning these objects off removes their weight from the path-finding tiles.
            s.SetActive(false);
        }
    }
}
