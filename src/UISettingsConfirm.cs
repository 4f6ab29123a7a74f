/*
 * Drives the Apply and Cancel buttons of the settings screen. Apply is enabled only while
 * SettingsManager reports changed settings. Either button raises a static event naming the current
 * setting category, then disables Apply and clears the changed flag. Listeners are attached on
 * enable and removed on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISettingsConfirm : MonoBehaviour
{
    [SerializeField] private Button applyButton;
    [SerializeField] private Button cancelButton;

    public delegate void OnSettingsChanged (SettingsManager.SettingCategory settingCategory);
    public static event OnSettingsChanged ApplyChangesSettings;

    public delegate void OnSettingsCancelled (SettingsManager.SettingCategory settingCategory);
    public static event OnSettingsCancelled RevertToDefaultSettings;

    private void OnEnable()
    {
        // Removing before adding keeps a single subscription if OnEnable runs again without
        // OnDisable in between.
        SettingsManager.SettingsChanged -= SettingsHaveChanged;
        SettingsManager.SettingsChanged += SettingsHaveChanged;

        applyButton.onClick.AddListener(() => { ApplyClicked(); });
        cancelButton.onClick.AddListener(() => { RevertToDefaultClicked(); });

        applyButton.interactable = false;
    }

    private void OnDisable()
    {
        SettingsManager.SettingsChanged -= SettingsHaveChanged;

        this.applyButton.onClick.RemoveAllListeners();
        this.cancelButton.onClick.RemoveAllListeners();
    }

    private void SettingsHaveChanged ()
    {
        // Leaves the button as it is while no SettingsManager instance exists.
        if(SettingsManager.Instance == null) return;
        this.applyButton.interactable = SettingsManager.Instance.SettingsHaveBeenChanged;
        
    }

    private void ApplyClicked ()
    {
        // Subscribers filter on the category they handle; the difficulty updater reacts only to
        // Game.
        ApplyChangesSettings?.Invoke(SettingsManager.currentSettingCategory);
        this.applyButton.interactable = false;
        SettingsManager.Instance.SettingsHaveBeenChanged = false;  
    }

    private void RevertToDefaultClicked ()
    {
        RevertToDefaultSettings?.Invoke(SettingsManager.currentSettingCategory);
        this.applyButton.interactable = false;
        SettingsManager.Instance.SettingsHaveBeenChanged = false;  
    }
}
