/*
 * Builds one chapter object under this transform for each key in the journal manager's entry
 * dictionary when the canvas opens, giving each chapter its key as index, and destroys those
 * objects when the canvas closes.
 */
using System.Collections.Generic;
using UnityEngine;

public class JournalAddChapter : MonoBehaviour
{
    [SerializeField] private GameObject chapterPrefab;

    List<GameObject> listOfChapters = new List<GameObject>();

    public void OnCanvasEnabled()
    {
        foreach (KeyValuePair<int, List<JournalManager.JournalEntries>> item in JournalManager.Instance.dictOfJournalEntries)
        {
            GameObject tempChapterGO = Instantiate(chapterPrefab, transform);

            JournalChapterIndex journalChapterIndex = tempChapterGO.GetComponentInChildren<JournalChapterIndex>(true);
            if (journalChapterIndex)
                journalChapterIndex.chapterIndex = item.Key;

            // Orders each chapter among its siblings by its key, so key 2 moves to sibling slot 2.
            tempChapterGO.transform.SetSiblingIndex(item.Key);
            tempChapterGO.SetActive(true);

            listOfChapters.Add(tempChapterGO);
        }
    }
    public void OnCanvasDisabled()
    {
        for (int i = 0; i < listOfChapters.Count; i++)
        {
            Destroy(listOfChapters[i]);
        }
    }
}
