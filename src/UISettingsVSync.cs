/*
 * Binds a toggle to the vertical sync flag. Start shows the current value without raising events.
 * User changes go into the modified settings and flag them as changed. Reverting sets the toggle,
 * current and modified values to the default and clears the changed flag. While enabled, the
 * component also listens for cancellation and resets the toggle to the current value.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISettingsVSync : MonoBehaviour
{
    private Toggle MyToggle { get; set; }
    private void Awake()
    {
        MyToggle = GetComponentInChildren<Toggle>();
    }
    private void Start()
    {
        MyToggle.SetIsOnWithoutNotify(SettingsManager.CurrentPlayerGlobalSettings.vSyncCount);
    }
    private void OnEnable()
    {
        MyToggle.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>((a) => { ToggleValueChanged(MyToggle); }));

        // Removing the handler before adding it keeps a single subscription across repeated
        // enables.
        SettingsManager.SettingsHaveBeenCancelled -= SettingsHaveBeenCancelled;
        SettingsManager.SettingsHaveBeenCancelled += SettingsHaveBeenCancelled;
    }
    private void OnDisable()
    {
        MyToggle.onValueChanged.RemoveAllListeners();
        SettingsManager.SettingsHaveBeenCancelled -= SettingsHaveBeenCancelled;
    }
    /// <summary>
    /// Revert the vertical sync settings to default
    /// </summary>
    public void RevertSettingsToDefault()
    {
        MyToggle.SetIsOnWithoutNotify(SettingsManager.GameDefaultPlayerGlobalSettings.vSyncCount);
        SettingsManager.CurrentPlayerGlobalSettings.vSyncCount = SettingsManager.GameDefaultPlayerGlobalSettings.vSyncCount;
        SettingsManager.ModifiedPlayerGlobalSettings.vSyncCount = SettingsManager.GameDefaultPlayerGlobalSettings.vSyncCount;
        SettingsManager.Instance.SettingsHaveChanged(false);
    }
    private void SettingsHaveBeenCancelled()
    {
        // Uses isOn, so when the value differs, the toggle's listener runs and copies it into the
        // modified settings.
        MyToggle.isOn = SettingsManager.CurrentPlayerGlobalSettings.vSyncCount;
    }
    private void ToggleValueChanged(Toggle change)
    {
        // If the player left the services we had to check here otherwise NRE are raised
        if (SettingsManager.Instance == null)
            return;
        SettingsManager.ModifiedPlayerGlobalSettings.vSyncCount = change.isOn;
        SettingsManager.Instance.SettingsHaveChanged(true);
    }
}
