/*
 * On enable, shows the version asset's current version string in the UI text, if an asset is
 * assigned.
 */
using UnityEngine;
using TMPro;

public class Version : MonoBehaviour
{
    [SerializeField] private VersionSO gameVersionSO;
    [SerializeField] private TextMeshProUGUI textVersion;

    private void OnEnable()
    {
        if (gameVersionSO != null)
        {
            textVersion.text = gameVersionSO.currentVersion;
        }
    }
}
