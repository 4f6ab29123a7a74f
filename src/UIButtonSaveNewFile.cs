/*
 * Saves a new game file under the description typed in the input field. The button stays disabled
 * until the field has text. After saving, it raises NewFileSaved, closes the linked menu and
 * clears the field.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(UnityEngine.UI.Button))]
public class UIButtonSaveNewFile : UIButtonBase
{
    public delegate void SavedNewFile();
    public static event SavedNewFile NewFileSaved;

    [SerializeField] private TMP_InputField inputField;
    [SerializeField] UICloseMenu closeUIOnSave;

    private SaveGameManager.SaveGameStats currentSaveGameStats;
    public SaveGameManager.SaveGameStats CurrentSaveGameStats
    {
        get => currentSaveGameStats;
        set
        {
            currentSaveGameStats = value;
            if (currentSaveGameStats != null)
                inputField.text = currentSaveGameStats.saveGameDesc;
            else inputField.text = string.Empty;
        }
    }

    public override void AfterOnEnable()
    {
        base.AfterOnEnable();

        // Starts disabled each time it is shown; OnValueChanged enables it again once the field is
        // not empty.
        MyButton.interactable = false;
    }

    public override void ButtonClicked()
    {
        base.ButtonClicked();

        #region Save characer in the next available slot
        SaveGameManager.Instance.SaveNewFile(inputField.text, CurrentSaveGameStats);
        NewFileSaved?.Invoke();
        #endregion

        if (closeUIOnSave != null)
            closeUIOnSave.ButtonClicked();

        // Cleared after saving so the next opening starts empty.
        inputField.text = string.Empty;
    }

    public void OnValueChanged()
    {
        MyButton.interactable = inputField.text != "" ? true : false;
    }
}
