/*
 * Shows the localized title and text of whichever journal entry is clicked. It listens to the
 * static JournalEntrySelection event while the canvas is open and clears both texts each time it
 * opens.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public class JournalEntryDescription : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI entryTitle;
    [SerializeField] private TextMeshProUGUI entryDescription;

    public void OnCanvasEnable()
    {
        #region Update Entry Description on Journal Entry Selected
        // Removing first keeps the handler from being added twice if enable runs again without a
        // disable in between.
        JournalEntrySelection.JournalEntrySelected -= JournalEntrySelected;
        JournalEntrySelection.JournalEntrySelected += JournalEntrySelected;
        #endregion

        entryTitle.text = string.Empty;
        entryDescription.text = string.Empty;
    }

    public void OnCanvasDisable()
    {
        #region Remove Entry Description on Journal Entry Selected
        JournalEntrySelection.JournalEntrySelected -= JournalEntrySelected;
        #endregion
    }

    private void JournalEntrySelected(string titleId, string contentId)
    {
        #region Open Journal Entry selected
        entryTitle.text = LocalizationManager.GetTranslation("Journal/" + titleId);
        entryDescription.text = LocalizationManager.GetTranslation("Journal/" + contentId);
        #endregion
    }
}
