/*
 * On enable, shows the localized chapter title built from the journal prefix plus chapterIndex,
 * and hands the same index to the chapter's entry list.
 */
using UnityEngine;
using I2.Loc;
using TMPro;

public class JournalChapterIndex : MonoBehaviour
{
    public int chapterIndex;

    [SerializeField] private JournalAddEntry journalAddEntry;
    [SerializeField] private TextMeshProUGUI chapterTitle;

    private void OnEnable()
    {
        #region Update Title of Chapter
        chapterTitle.text = LocalizationManager.GetTranslation("Journal/" + JournalManager.Instance.journalChapitrePrefix + chapterIndex);
        #endregion

        #region Update to the correct Chapter
        if (journalAddEntry)
            journalAddEntry.chapterIndex = chapterIndex;
        #endregion
    }
}
