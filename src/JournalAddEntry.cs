/*
 * Each time the object is enabled, makes one selection button for every journal entry in the
 * chapter whose key equals chapterIndex, passing the entry to the button; on disable, every child
 * is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class JournalAddEntry : MonoBehaviour
{
    /// <summary>
    /// Written by JournalChapterIndex; it must hold the right key before this OnEnable runs, or no
    /// dictionary key matches and no buttons are made.
    /// </summary>
    public int chapterIndex;
    [SerializeField] private GameObject entryButton;

    private void OnEnable()
    {
        #region Add selection button per entry
        foreach (KeyValuePair<int, List<JournalManager.JournalEntries>> item in JournalManager.Instance.dictOfJournalEntries)
        {
            if (item.Key == chapterIndex)
            {
                foreach (var entry in item.Value)
                {
                    GameObject tempEntryButtonGO = Instantiate(entryButton, transform);

                    JournalEntrySelection entrySelection = tempEntryButtonGO.GetComponentInChildren<JournalEntrySelection>(true);
                    if (entrySelection)
                        entrySelection.journalEntries = entry;

                    tempEntryButtonGO.SetActive(true);
                }
            }
        }
        #endregion
    }

    private void OnDisable()
    {
        #region Delete all entries when the Journal Chapter gets disabled
        // Destroy takes effect at the end of the frame, so childCount stays the same during this
        // loop and every child is reached.
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
        #endregion
    }
}
