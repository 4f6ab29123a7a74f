/*
 * Shows a one-time warning when the active language is not in listOfOfficialLanguages. The check
 * runs on Start and again whenever settings are applied. The first time the warning appears, a
 * marker file is written so later checks hide it. The confirm button is also disabled for
 * delayButtonTimer seconds of real time.
 */
using UnityEngine;
using ProtoBuf;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;

public class UILanguageWarningMessage : MonoBehaviour
{
    #region VARIABLES

    [SerializeField] GameObject warningMessage;
    [SerializeField] Button buttonValidation;
    [SerializeField] List<string> listOfOfficialLanguages = new List<string>() { "English", "French" };
    [SerializeField] float delayButtonTimer = 2;

    #endregion

    #region LIFE CYCLE

    void OnEnable()
    {
        UISettingsConfirm.ApplyChangesSettings -= ApplyChangesSettings;
        UISettingsConfirm.ApplyChangesSettings += ApplyChangesSettings;
    }

    void OnDisable()
    {
        UISettingsConfirm.ApplyChangesSettings -= ApplyChangesSettings;
    }

    void Start()
    {
        ApplyChangesSettings(SettingsManager.SettingCategory.None);
    }

    #endregion

    #region PRIVATE METHODS

    void ApplyChangesSettings(SettingsManager.SettingCategory settingCategory)
    {
        // The warning shows only when the language is unofficial and the marker file is absent.
        // Example: an unlisted language with no file shows it once; the next apply finds the file
        // and hides it.
        if (!listOfOfficialLanguages.Contains(LocalizationManager.CurrentLanguage) && !File.Exists(PathsList.ReturnConfirmLanguageMsgFile()))
        {
            StartCoroutine(WaitButtonTimer());
            warningMessage.SetActive(true);
            SaveConfirmMsgFile();
        }
        else
        {
            warningMessage.SetActive(false);
        }
    }

    IEnumerator WaitButtonTimer()
    {
        buttonValidation.interactable = false;
        // A realtime wait, so the delay still elapses when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(delayButtonTimer);
        buttonValidation.interactable = true;
    }

    void SaveConfirmMsgFile()
    {
        using (FileStream fs = new FileStream(PathsList.ReturnConfirmLanguageMsgFile(), FileMode.OpenOrCreate, FileAccess.Write))
        {
            // Later checks test only whether the file exists; its content is a length-prefixed
            // protobuf boolean.
            Serializer.SerializeWithLengthPrefix(fs, true, PrefixStyle.Base128, 0);
            fs.Flush();
        }
    }

    #endregion
}
