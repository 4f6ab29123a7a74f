/*
 * Drives the settings screen's section tabs: every UISettingsButton under this object, inactive
 * ones included, becomes one entry that pairs its Button, its category and its script. A tab click
 * stores the clicked index. If SettingsManager reports unsaved changes, the click shows the
 * confirmation popup; otherwise it switches straight to that section. The popup's own buttons call
 * UpdateSettingsPage, which saves or cancels, clears the pending flag and activates only the
 * sections that match the stored index. Instance is set on enable so those callers reach the open
 * menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISettingsMenu : MonoBehaviour
{
    /// <summary>
    /// Index into uISettingsButtonLists of the last clicked tab. It starts at 0, so
    /// UpdateSettingsPage before any click shows the first entry's category.
    /// </summary>
    private int currentSelectedSettingsSection;
    private List<UISettingsButtonList> uISettingsButtonLists { get; set; } = new List<UISettingsButtonList>();

    public static UISettingsMenu Instance { get; set; }

    private GameObject WarningSettingsPopupMsg { get; set; }
    private CanvasGroup MissingKeyWarning { get; set; }
    private void Awake()
    {
        // Both lookups go by tag. Only the popup is checked for null here, so the warning's tagged
        // object must exist and carry a CanvasGroup.
        MissingKeyWarning = GameObject.FindGameObjectWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.KeyWarningUnassigned)).GetComponent<CanvasGroup>();
        WarningSettingsPopupMsg = GameObject.FindGameObjectWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.ConfirmSettingsChange));
        if (WarningSettingsPopupMsg == null)
        {
            throw new MissingReferenceException("DeletePopupMsg is missing!");
        }

        // The true argument includes inactive children, so tabs hidden at load still get entries.
        UISettingsButton[] settButton = GetComponentsInChildren<UISettingsButton>(true);
        if (settButton.Length < 1)
        {
            throw new System.Exception("No script UISettingsButton found");
        }
        foreach (UISettingsButton button in settButton)
        {
            uISettingsButtonLists.Add(new UISettingsButtonList()
            {
                button = button.gameObject.GetComponent<Button>(),
                settingButton = button.settings,
                uISettingsButton = button,
            });
        }
    }
    private void OnEnable()
    {

        Instance = this;
        for (int i = 0; i < uISettingsButtonLists.Count; i++)
        {
            // Copies the loop counter, because a lambda capturing i directly would share one
            // variable and every tab would report the final count.
            int n = i;
            uISettingsButtonLists[i].button.onClick.AddListener(() => ClickedOnSettingsButton(n));
        }

        UISettingsKeys keyS = FindAnyObjectByType<UISettingsKeys>();
        if (keyS != null)
        {
            // Syncs the missing-key warning when the menu opens, if a key settings component
            // exists in the scene.
            UpdateWarningKeyMsg(keyS.ReturnIfUnassignedKey());
        }
    }
    private void OnDisable()
    {
        for (int i = 0; i < uISettingsButtonLists.Count; i++)
        {
            // Removes every runtime listener on each tab Button, not only the ones added in
            // OnEnable.
            uISettingsButtonLists[i].button.onClick.RemoveAllListeners();
        }
    }
    /// <summary>
    /// Show an alert about missing key assignements
    /// </summary>
    /// <param name="isActive"></param>
    public void UpdateWarningKeyMsg(bool isActive)
    {
        // Raycast blocking and interactivity follow the alpha, so the hidden warning does not
        // catch clicks.
        MissingKeyWarning.alpha = isActive ? 1.0f : 0.0f;
        MissingKeyWarning.blocksRaycasts = isActive;
        MissingKeyWarning.interactable = isActive;
    }
    private void ClickedOnSettingsButton(int sectionIndex)
    {
        // Stored before validation because the popup path calls UpdateSettingsPage later, and that
        // method reads this index.
        currentSelectedSettingsSection = sectionIndex;
        ValidateChangeMenu();
    }
    /// <summary>
    /// Validate the function of changing setting menu
    /// </summary>
    public void ValidateChangeMenu()
    {
        if (CheckIfSettingsHaveBeenModified())
        {
            // With pending changes the popup is shown, and the switch waits for its save or ignore
            // choice.
            WarningSettingsPopupMsg.GetComponentInChildren<UIPopupSetPosition>(true).SetPopupPosition(null);
        }
        else
        {
            UpdateSettingsPage(false);
        }
    }
    /// <summary>
    /// Update the settings page
    /// </summary>
    public void UpdateSettingsPage(bool shouldSaveSettings)
    {
        if (shouldSaveSettings)
        {
            SettingsManager.Instance.SaveSettings(true, false);
        }
        else
        {
            if (SettingsManager.Instance.SettingsHaveBeenChanged)
            {
                SettingsManager.Instance.CancelSettings();
            }
        }
        // Cleared after saving or cancelling so the next section starts with no pending changes,
        // and told to the Apply button.
        SettingsManager.Instance.SettingsHaveBeenChanged = false;
        SettingsManager.Instance.SettingsHaveChanged(false);
        for (int i = 0; i < uISettingsButtonLists.Count; i++)
        {
            // Activates every entry whose category equals the selected entry's category and
            // deactivates the rest. For example, categories [A, B, A] with index 2 activates
            // entries 0 and 2.
            uISettingsButtonLists[i].uISettingsButton.ActivateMenu(uISettingsButtonLists[i].settingButton == uISettingsButtonLists[currentSelectedSettingsSection].settingButton);
        }
    }
    public bool CheckIfSettingsHaveBeenModified()
    {
        if (SettingsManager.Instance.SettingsHaveBeenChanged)
        {
            return true;
        }
        return false;
    }
    private class UISettingsButtonList
    {
        public Button button;
        public SettingsManager.SettingCategory settingButton;
        public UISettingsButton uISettingsButton;
    }
}
