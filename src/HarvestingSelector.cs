/*
 * Declares only a private constant and defines no behaviour.
 */
using UnityEngine;

public class HarvestingSelector : MonoBehaviour
{
    const string prefabFolderName = "Gameplay";
}
