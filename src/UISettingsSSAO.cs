using UnityEngine;
using UnityEngine.UI;

public class UISettingsSSAO : MonoBehaviour
{
    private Toggle MyToggle { get; set; }
    private void Awake()
    {
        MyToggle = GetComponentInChildren<Toggle>();
    }
    private void OnEnable()
    {
        // Listener is added on each enable and removed in OnDisable, so repeated opens never stack
        // handlers.
        MyToggle.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>((a) => { ToggleValueChanged(MyToggle); }));
    }
    private void OnDisable()
    {
        MyToggle.onValueChanged.RemoveAllListeners();
    }
    private void Start()
    {
        // Sets the toggle without firing the listener, so loading the current value does not mark
        // settings as changed.
        MyToggle.SetIsOnWithoutNotify(SettingsManager.CurrentPlayerGlobalSettings.ambiantOcclusion);
    }
    /// <summary>
    /// Revert the ambient occlusion settings to default
    /// </summary>
    public void RevertSettingsToDefault()
    {
        // Applies the default to both current and modified settings and clears the dirty flag, so
        // no save prompt follows a revert.
        MyToggle.SetIsOnWithoutNotify(SettingsManager.GameDefaultPlayerGlobalSettings.ambiantOcclusion);
        SettingsManager.CurrentPlayerGlobalSettings.ambiantOcclusion = SettingsManager.GameDefaultPlayerGlobalSettings.ambiantOcclusion;
        SettingsManager.ModifiedPlayerGlobalSettings.ambiantOcclusion = SettingsManager.GameDefaultPlayerGlobalSettings.ambiantOcclusion;
        SettingsManager.Instance.SettingsHaveChanged(false);
    }
    /// <summary>
    /// Toggle value changed from UI
    /// </summary>
    /// <param name="change"></param>
    private void ToggleValueChanged(Toggle change)
    {
        // If the player left the services we had to check here otherwise NRE are raised
        if (SettingsManager.Instance == null)
            return;
        // Only the modified copy changes; the current value is kept until the page saves.
        SettingsManager.ModifiedPlayerGlobalSettings.ambiantOcclusion = change.isOn;
        SettingsManager.Instance.SettingsHaveChanged(true);
    }
}
