/*
 * Cycles a settings selector through the localization library's language list. Start loads the
 * list, sets maxIndex as the last index and finds the saved language's index. SetText applies the
 * language at currentIndex: it writes it into both the current and modified settings, persists it,
 * switches the live language when available, and refreshes the label and the settings manager.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using TMPro;

public class UILanguageSelection : UISettingsSelect
{
    #region VARIABLES

    List<string> allLanguages = new List<string>();
    string currentTextLanguage;

    #endregion

    #region LIFE CYCLE

    void Start()
    {
        allLanguages = LocalizationManager.GetAllLanguages(true);
        // With an empty language list this becomes -1.
        maxIndex = allLanguages.Count - 1;

        if (text == null)
        {
            throw new MissingReferenceException("textLanguage is null");
        }

        currentTextLanguage = SettingsManager.ModifiedPlayerGlobalSettings.currentLanguage;

        SetCurrentLanguageIndex();
    }

    #endregion

    #region PRIVATE METHODS

    void SetCurrentLanguageIndex()
    {
        // If the saved language is not in the list, currentIndex and the label are left unchanged.
        for (int i = 0; i < allLanguages.Count; i++)
        {
            if (allLanguages[i] == currentTextLanguage)
            {
                // The label shows the "LanguageCode" translation of whichever language the manager
                // has active, not the list entry itself.
                string langCodeTranslation = LocalizationManager.GetTranslation("LanguageCode");
                text.text = langCodeTranslation.ToString();
                currentIndex = i;
                return;
            }
        }
    }

    public override void SetText()
    {
        currentTextLanguage = allLanguages[currentIndex];

        SettingsManager.CurrentPlayerGlobalSettings.currentLanguage = currentTextLanguage;
        SettingsManager.ModifiedPlayerGlobalSettings.currentLanguage = currentTextLanguage;
        PersistentStorage.SetSetting_String("I2 Language", currentTextLanguage);

        // Settings and storage are updated even when the language is unavailable; only the live
        // switch is skipped.
        if (LocalizationManager.HasLanguage(currentTextLanguage))
        {
            LocalizationManager.CurrentLanguage = currentTextLanguage;
        }

        string langCodeTranslation = LocalizationManager.GetTranslation("LanguageCode");
        text.text = langCodeTranslation.ToString();

        // Uses the manager's current code, which stays on the previous language if the switch
        // above was skipped.
        SettingsManager.Instance.RefreshCurrentLanguage(LocalizationManager.CurrentLanguageCode);
    }

    #endregion

}
