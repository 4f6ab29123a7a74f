/*
 * Labels a journal entry button with its localized title. On click, it raises a static event with
 * the entry's title and content ids, which JournalEntryDescription listens to.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class JournalEntrySelection : MonoBehaviour, IPointerClickHandler
{
    public delegate void JournalEntryIsSelected(string titleId, string contentId);
    public static event JournalEntryIsSelected JournalEntrySelected;

    [SerializeField] private TextMeshProUGUI eventTitle;
    /// <summary>
    /// Set by JournalAddEntry before the button is activated, so OnEnable can read its title id.
    /// </summary>
    public JournalManager.JournalEntries journalEntries;

    private void OnEnable()
    {
        #region Update text
        eventTitle.text = LocalizationManager.GetTranslation("Journal/" + journalEntries.entryTitleId);
        #endregion
    }

    public void OnPointerClick(PointerEventData eventData)
	{
        #region Update Journal Entry on Click
        JournalEntrySelected?.Invoke(journalEntries.entryTitleId, journalEntries.entryContentId);
        #endregion
    }
}
