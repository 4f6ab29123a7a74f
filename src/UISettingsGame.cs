/*
 * Manages the game settings page, made up of four toggles for camera inversion, map and tooltips
 * plus a difficulty selector inherited from UISettingsSelect. Toggle changes go into the modified
 * settings and flag the settings as changed. Cancel reloads the toggles from the applied settings,
 * and revert writes the defaults into both the toggles and the applied settings. The last
 * difficulty in the enum is offered only after a Steam stat check reports the game completed, or
 * when overrideAllLevelDifficulty is set.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISettingsGame : UISettingsSelect
{
    [SerializeField] private Toggle cameraHorizontal;
    [SerializeField] private Toggle cameraVertical;

    [SerializeField] private Toggle disableMap;
    [SerializeField] private Toggle disableTooltip;

    /// <summary>
    /// Filled in Start with every DifficultyLevel value in declaration order; the selector index
    /// points into this list.
    /// </summary>
    private List<DifficultyLevelManager.DifficultyLevel> difficultyLevels = new ();

    public bool IsNightmareDifficultyUnlocked { get; set; }

    [Tooltip("If True, we enable the nightmare difficulty")]
    [SerializeField] private bool overrideAllLevelDifficulty;

    public override void Enable()
    {
        base.Enable();

        // Each listener passes its own toggle, so ToggleValueChanged can tell which setting to
        // write.
        cameraHorizontal.onValueChanged.AddListener((bool isSelected) => { ToggleValueChanged(isSelected, cameraHorizontal); });
        cameraVertical.onValueChanged.AddListener((bool isSelected) => { ToggleValueChanged(isSelected, cameraVertical); });
        disableMap.onValueChanged.AddListener((bool isSelected) => { ToggleValueChanged(isSelected, disableMap); });
        disableTooltip.onValueChanged.AddListener((bool isSelected) => { ToggleValueChanged(isSelected, disableTooltip); });

        SettingsManager.SettingsHaveBeenCancelled -= SetCurrentSettings;
        SettingsManager.SettingsHaveBeenCancelled += SetCurrentSettings;

        // Once set, the flag stays set, so the Steam check runs only until it succeeds and only
        // while the achievements instance exists.
        if(!IsNightmareDifficultyUnlocked)
        {
            if(SteamworksAchievements.Instance != null)
            {
                this.IsNightmareDifficultyUnlocked = SteamworksAchievements.Instance.ReturnIfSteamStatsIsCompleted(SteamworksAchievements.AchievementEnums.CompleteGame);
            }
        } 

        UpdateAvailableDifficultyLevels();
    }

    public override void Disable()
    {
        base.Disable();

        cameraHorizontal.onValueChanged.RemoveAllListeners();
        cameraVertical.onValueChanged.RemoveAllListeners();

        disableMap.onValueChanged.RemoveAllListeners();
        disableTooltip.onValueChanged.RemoveAllListeners();

        SettingsManager.SettingsHaveBeenCancelled -= SetCurrentSettings;
    }
    private void ToggleValueChanged (bool isSelected, Toggle change)
    {
        if(change == cameraHorizontal)
        {
            SettingsManager.ModifiedPlayerGlobalSettings.invertCamHorizontal = change.isOn;
        }
        else if(change == cameraVertical)
        {
            SettingsManager.ModifiedPlayerGlobalSettings.invertCamVertical = change.isOn;
        }
        else if(change == disableMap)
        {
            SettingsManager.ModifiedPlayerGlobalSettings.disableMap = change.isOn;
        }
        else if(change == disableTooltip)
        {
            SettingsManager.ModifiedPlayerGlobalSettings.disableTooltips = change.isOn;
        }

        // Any toggle change marks the settings as changed, even one that returns a toggle to its
        // applied value.
        SettingsManager.Instance.SettingsHaveChanged(true);
    }

    public void RevertSettingsToDefault ()
    {
        // SetIsOnWithoutNotify keeps ToggleValueChanged from running, so a revert neither marks
        // the settings as changed nor touches the modified settings.
        cameraHorizontal.SetIsOnWithoutNotify(SettingsManager.GameDefaultPlayerGlobalSettings.invertCamHorizontal);
        cameraVertical.SetIsOnWithoutNotify(SettingsManager.GameDefaultPlayerGlobalSettings.invertCamVertical);

        disableMap.SetIsOnWithoutNotify(SettingsManager.GameDefaultPlayerGlobalSettings.disableMap);
        disableTooltip.SetIsOnWithoutNotify(SettingsManager.GameDefaultPlayerGlobalSettings.disableTooltips);      

        // The defaults go directly into the applied settings, not the modified ones.
        SettingsManager.CurrentPlayerGlobalSettings.invertCamHorizontal = cameraHorizontal.isOn;
        SettingsManager.CurrentPlayerGlobalSettings.invertCamVertical = cameraVertical.isOn;

        SettingsManager.CurrentPlayerGlobalSettings.disableMap = disableMap.isOn;
        SettingsManager.CurrentPlayerGlobalSettings.disableTooltips = disableTooltip.isOn;

        SetCurrentDifficultyLevelIndex();
    }

    private void Start()
    {
        foreach (object item in System.Enum.GetValues(typeof(DifficultyLevelManager.DifficultyLevel)))
        {
            this.difficultyLevels.Add((DifficultyLevelManager.DifficultyLevel)item);
        }

        SetCurrentSettings();
        UpdateAvailableDifficultyLevels();
    }

    public void UpdateAvailableDifficultyLevels ()
    {
        // While locked, maxIndex stops one short of the last enum value; with four levels, for
        // example, indices 0 to 2 are selectable instead of 0 to 3.
        if (this.IsNightmareDifficultyUnlocked || overrideAllLevelDifficulty)
        {
            this.maxIndex = this.difficultyLevels.Count - 1;
        }
        else
        {
            this.maxIndex = this.difficultyLevels.Count - 2;
        }

        SetCurrentDifficultyLevelIndex();
    }

    private void SetCurrentSettings ()
    {
        this.cameraHorizontal.SetIsOnWithoutNotify(SettingsManager.CurrentPlayerGlobalSettings.invertCamHorizontal);
        this.cameraVertical.SetIsOnWithoutNotify(SettingsManager.CurrentPlayerGlobalSettings.invertCamVertical);

        this.disableMap.SetIsOnWithoutNotify(SettingsManager.CurrentPlayerGlobalSettings.disableMap);
        this.disableTooltip.SetIsOnWithoutNotify(SettingsManager.CurrentPlayerGlobalSettings.disableTooltips);
    }

    private void SetCurrentDifficultyLevelIndex ()
    {
        StartCoroutine(SetDefaultDifficulty());
    }

    private IEnumerator SetDefaultDifficulty ()
    {
        // Polls once per frame until the SettingsManager singleton exists.
        while(SettingsManager.Instance == null)
        {            
            yield return null;
        }

        // Clears the changed flag first, then waits for the end of the frame before reading the
        // applied difficulty.
        SettingsManager.Instance.SettingsHaveChanged(false);
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < this.difficultyLevels.Count; i++)
        {
            // The index comes from the applied difficulty, not the modified one, and the label is
            // the localized term named after the enum value.
            if(this.difficultyLevels[i] == SettingsManager.CurrentPlayerGlobalSettings.difficultyLevel)
            {
                this.currentIndex = i;
                text.text = LocalizationManager.GetTranslation(this.difficultyLevels[i].ToString());
                break;
            }
        }
    }

    public override void SetText ()
    {
        text.text = LocalizationManager.GetTranslation(this.difficultyLevels[this.currentIndex].ToString());
        // The selection goes only into the modified settings; the applied difficulty is not
        // changed here.
        SettingsManager.ModifiedPlayerGlobalSettings.difficultyLevel = difficultyLevels[currentIndex];
    }
}
