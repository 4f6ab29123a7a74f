/*
 * Keeps the asset group that matches the difficulty setting visible and copies that difficulty
 * into the saved game stats. On enable, after a short realtime delay, it shows the applied
 * difficulty and pushes it to the saves. On a settings change it shows the modified, not yet
 * applied difficulty. On Apply for the Game category, the level of the visible group is written to
 * every returned save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UISettingsDifficultyUpdate : MonoBehaviour
{
    /// <summary>
    /// Pairs a difficulty level with the object shown while that level is selected.
    /// </summary>
    [Serializable]
    public class DifficultyProperties
    {
        public DifficultyLevelManager.DifficultyLevel difficultyLevel;
        public GameObject difficultyAssets;
    }

    public List<DifficultyProperties> difficultyProperties = new List<DifficultyProperties>();

    private void OnEnable()
    {
        SettingsManager.SettingsChanged -= SettingsChanged;
        SettingsManager.SettingsChanged += SettingsChanged;

        UISettingsConfirm.ApplyChangesSettings -= ApplyChangesSettings;
        UISettingsConfirm.ApplyChangesSettings += ApplyChangesSettings;

        SetDifficultyAssets();
    }

    private void OnDisable()
    {
        SettingsManager.SettingsChanged -= SettingsChanged;
        UISettingsConfirm.ApplyChangesSettings -= ApplyChangesSettings;
    }

    private void SetDifficultyAssets ()
    {
        StartCoroutine(UpdateDifficultyAssets(false));
    }

    private void SettingsChanged ()
    {
        StartCoroutine(UpdateDifficultyAssets(true));
    }

    private IEnumerator UpdateDifficultyAssets (bool isModifiedSettings)
    {
        // A realtime wait still completes when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(0.1f);

        DifficultyLevelManager.DifficultyLevel difficultySelected = isModifiedSettings ? SettingsManager.ModifiedPlayerGlobalSettings.difficultyLevel : SettingsManager.CurrentPlayerGlobalSettings.difficultyLevel;

        for (int i = 0; i < difficultyProperties.Count; i++)
        {
            // Every entry whose level matches is activated and all others are deactivated; if
            // nothing matches, no group stays active.
            difficultyProperties[i].difficultyAssets.SetActive(difficultyProperties[i].difficultyLevel == difficultySelected);
        }
        
        // Called directly only for the applied settings; a modified selection reaches saved
        // games when Apply is pressed.
        if (!isModifiedSettings) ApplyChangesSettings(SettingsManager.SettingCategory.Game);
    }

    private void ApplyChangesSettings (SettingsManager.SettingCategory settingCategory)
    {
        if(settingCategory != SettingsManager.SettingCategory.Game) return;

        List<SaveGameManager.SaveGameStats> allSaves = SaveGameManager.Instance.ReturnLastSaveGamePlayed();

        if(allSaves == null) return;

        // Reads the level back from whichever asset group is active rather than from the settings,
        // so it reflects the last UpdateDifficultyAssets run.
        DifficultyLevelManager.DifficultyLevel difficultySelected = ReturnCurrentDifficultyAssetsLevel();

        foreach (var item in allSaves)
        {
            item.difficultyLevel = difficultySelected;
        }
    }
    
    private DifficultyLevelManager.DifficultyLevel ReturnCurrentDifficultyAssetsLevel ()
    {
        for (int i = 0; i < difficultyProperties.Count; i++)
        {
            if(difficultyProperties[i].difficultyAssets.activeSelf) return difficultyProperties[i].difficultyLevel;
        }

        // With no active group, Normal is used.
        return DifficultyLevelManager.DifficultyLevel.Normal;
    }
}
