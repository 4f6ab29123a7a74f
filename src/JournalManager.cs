/*
 * Records journal entries unlocked by items, grouped by chapter index, and shows a localized alert
 * the first time each entry appears. The item overload builds an entry from the item's journal
 * title, content and chapter, updates a chapter-specific achievement, then passes the entry to the
 * entry overload. That overload keeps at most one entry per title within each chapter. Other code
 * reaches the component through the static Instance, which is set when the component is enabled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class JournalManager : MonoBehaviour
{
    public static JournalManager Instance { get; set; }

    /// <summary>
    /// One journal entry as stored per chapter; the ProtoMember numbers key fields in protobuf
    /// data, and journalEntry carries no ProtoMember, so protobuf-net does not write it.
    /// </summary>
    [System.Serializable, ProtoBuf.ProtoContract]
    public class JournalEntries
    {
        [ProtoBuf.ProtoMember(1)]
        public int chapterIndex;
        public JournalEntry journalEntry;
        [ProtoBuf.ProtoMember(3)]
        public string entryTitleId;
        [ProtoBuf.ProtoMember(4)]
        public string entryContentId;
    }
    public enum JournalEntry
    {
        None,

        //CH01
        ch01_journalintro,
        ch01_journalcell,
        ch01_journaladdnpc,
        ch01_journalwards,
        ch01_journalresurrection,
        ch01_journalrecipe,
        ch01_journalsenya01,
        ch01_journalhideout,
        ch01_journalhideoutnetwork,
        ch01_journalbindingstone,
        ch01_journalmine,
        ch01_journalrift,
        ch01_journalriftboss,
        ch01_journalcemetery,
        ch01_journalcouncilor,
        ch01_journalswamp,
        ch01_journalbeach,
        ch01_journalbeachlighthouse,
        ch01_journalburntland,
        ch01_journalnightmare,
        ch01_journalfirecamp01,
        ch01_journalfirecamp02,
    }

    public string journalChapitrePrefix = "Chapter";

    public string journalTitleSuffix = "_title";
    public string journalContentSuffix = "_content";

    [SerializeField]
    public Dictionary<int, List<JournalEntries>> dictOfJournalEntries = new Dictionary<int, List<JournalEntries>>();
    private void OnEnable()
    {
        // The first instance enabled becomes the singleton; later ones leave Instance unchanged.
        if (!Instance)
        {
            Instance = this;
        }
    }
    public void AddNewJournalEntryToDict(ResourcesItem item)
    {
        JournalEntries journalEntries = new JournalEntries
        {
            entryContentId = item.journalContent,
            entryTitleId = item.journalTitle,
            chapterIndex = item.chapterIndex
        };

        // Runs before the duplicate check, so it is called even when the entry already exists.
        IncreaseSteamAchievements(item);

        AddNewJournalEntryToDict(journalEntries);
    }

    void IncreaseSteamAchievements(ResourcesItem item)
    {
        // Only chapter indexes 99, 100 and 101 update an achievement, each a different one; any
        // other index does nothing.
        if (PlayerManager.Instance)
        {
            if (item.chapterIndex == 99)
            {
                PlayerManager.Instance.UpdateCustomAchievement(SteamworksAchievements.AchievementEnums.CompleteScrollsElora10);
                return;
            }
            if (item.chapterIndex == 100)
            {
                PlayerManager.Instance.UpdateCustomAchievement(SteamworksAchievements.AchievementEnums.CompleteScrollsElayne10);
                return;
            }
            if (item.chapterIndex == 101)
            {
                PlayerManager.Instance.UpdateCustomAchievement(SteamworksAchievements.AchievementEnums.CompleteScrollsDravivan10);
                return;
            }
        }
    }
    public void AddNewJournalEntryToDict(JournalEntries journalEntries)
    {
        bool doesItemExistInDict = false;

        //jouneantry was not existing, add new entry with key and list
        if (!dictOfJournalEntries.ContainsKey(journalEntries.chapterIndex))
        {
            dictOfJournalEntries.Add(journalEntries.chapterIndex, new List<JournalEntries> { journalEntries });
        }
        else
        {
            // Duplicates are matched by title id only within the same chapter: title "a" already
            // in chapter 3 blocks another "a" in chapter 3, but "a" in chapter 4 is added.
            doesItemExistInDict = dictOfJournalEntries[journalEntries.chapterIndex].Any(x => x.entryTitleId == journalEntries.entryTitleId);

            if (!doesItemExistInDict)
            {
                dictOfJournalEntries[journalEntries.chapterIndex].Add(journalEntries);
            }
        }

        // Stays false when a new chapter key is created, so the alert shows both for a new chapter
        // and for a new title in an existing chapter.
        if (!doesItemExistInDict)
        {
            // display alert msg new entry
            ShowAlertMsg(journalEntries);
        }
    }

    void ShowAlertMsg(JournalEntries journalEntries)
    {
        string text = UIMessageManager.Instance.ReturnMessageLocalized(UIMessageManager.GenericMsg.NewJournalEntry);
        // The entry name is looked up under the journal localization prefix, e.g. "Journal/"
        // followed by the title id.
        string entryName = I2.Loc.LocalizationManager.GetTranslation(LocalizationPathsList.journalPath + journalEntries.entryTitleId);

        QuestAlertManager.Instance.ShowAlertEntryAdded(text, entryName, isPlayingAudio: true);
    }
}
