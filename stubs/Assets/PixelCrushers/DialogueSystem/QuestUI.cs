// Stand-in for the Dialogue System's quest displays (QuestInfo, StandardUIQuestLogWindow, StandardUIQuestTracker,
// StandardUIQuestTrackTemplate, QuestStateListener, QuestStateIndicator): they read the quest log and show it; the
// quest log window keeps its list and a row a quest cloned from its template, and the selected quest's details
// (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PixelCrushers.DialogueSystem
{
    /// <summary>One quest as the quest log window lists it.</summary>
    public class QuestInfo
    {
        public string Title;
        public FormattedText Heading;
        public FormattedText Description;
        public FormattedText[] Entries;
        public QuestState[] EntryStates;
    }

    /// <summary>The quest journal: while open it lists the active quests, or the completed ones (success or failure),
    /// each as GetQuestInfo gives it, and shows each as a row cloned from its template under its container, named
    /// after the quest, its label (a TextMeshProUGUI in it) showing the quest's heading. A click on a row's button
    /// selects its quest: while it is listed, the details texts show its heading, description and assigned entries.</summary>
    public class StandardUIQuestLogWindow : MonoBehaviour
    {
        public bool isOpen { get; private set; }
        public bool isShowingActiveQuests { get; private set; } = true;
        public QuestInfo[] quests { get; private set; } = new QuestInfo[0];
        public GameObject questTemplate;
        public Transform questContainer;
        public TextMeshProUGUI questHeadingText;
        public TextMeshProUGUI questDescriptionText;
        public TextMeshProUGUI questEntriesText;

        readonly List<GameObject> rows = new List<GameObject>();
        string selectedQuest = string.Empty;

        public virtual void Open()
        {
            isOpen = true;
            Repaint();
        }

        public virtual void Close()
        {
            isOpen = false;
        }

        public void ClickShowActiveQuests()
        {
            isShowingActiveQuests = true;
            Repaint();
        }

        public void ClickShowCompletedQuests()
        {
            isShowingActiveQuests = false;
            Repaint();
        }

        public virtual void Repaint()
        {
            var states = isShowingActiveQuests ? QuestState.Active : QuestState.Success | QuestState.Failure;
            quests = QuestLog.GetAllQuests(states).Select(quest => GetQuestInfo(string.Empty, quest)).ToArray();
            var selected = quests.FirstOrDefault(quest => quest.Title == selectedQuest);
            questHeadingText.text = selected == null ? string.Empty : selected.Heading.text;
            questDescriptionText.text = selected == null ? string.Empty : selected.Description.text;
            questEntriesText.text = selected == null ? string.Empty : string.Join("\n", selected.Entries.Where((entry, i) => selected.EntryStates[i] != QuestState.Unassigned).Select(entry => entry.text));
            foreach (var row in rows) Destroy(row);
            rows.Clear();
            if (questTemplate == null) return;
            foreach (var quest in quests)
            {
                var row = Instantiate(questTemplate, questContainer);
                row.name = quest.Title;
                row.SetActive(true);
                var label = row.GetComponentInChildren<TextMeshProUGUI>(true);
                if (label != null) label.text = quest.Heading.text;
                row.GetComponent<Button>().onClick.AddListener(() => { selectedQuest = quest.Title; Repaint(); });
                rows.Add(row);
            }
        }

        protected virtual QuestInfo GetQuestInfo(string group, string questName)
        {
            int count = QuestLog.GetQuestEntryCount(questName);
            var info = new QuestInfo
            {
                Title = questName,
                Heading = FormattedText.Parse(QuestLog.GetQuestTitle(questName)),
                Description = FormattedText.Parse(QuestLog.GetQuestDescription(questName, QuestLog.GetQuestState(questName))),
                Entries = new FormattedText[count],
                EntryStates = new QuestState[count]
            };
            for (int i = 0; i < count; i++)
            {
                info.Entries[i] = FormattedText.Parse(QuestLog.GetQuestEntry(questName, i + 1));
                info.EntryStates[i] = QuestLog.GetQuestEntryState(questName, i + 1);
            }
            return info;
        }
    }

    /// <summary>The on-screen tracker: one template instance a quest that is active, listing its assigned entries.</summary>
    public class StandardUIQuestTracker : MonoBehaviour
    {
        public Transform container;
        public StandardUIQuestTrackTemplate questTrackTemplate;

        protected List<StandardUIQuestTrackTemplate> instantiatedItems = new List<StandardUIQuestTrackTemplate>();

        private void Start()
        {
            UpdateTracker();
        }

        public virtual void UpdateTracker()
        {
            foreach (var item in instantiatedItems)
            {
                if (item != null) Destroy(item.gameObject);
            }
            instantiatedItems.Clear();
            if (container == null || questTrackTemplate == null) return;
            foreach (var quest in QuestLog.GetAllQuests(QuestState.Active))
            {
                var questTrack = Instantiate(questTrackTemplate, container);
                questTrack.gameObject.SetActive(true);
                instantiatedItems.Add(questTrack);
                SetupQuestTrackInstance(questTrack, quest, QuestLog.GetQuestTitle(quest));
            }
        }

        public virtual void ShowTracker()
        {
            if (container != null) container.gameObject.SetActive(true);
            UpdateTracker();
        }

        public virtual void HideTracker()
        {
            if (container != null) container.gameObject.SetActive(false);
        }

        protected virtual string GetQuestEntryText(string quest, int entryNum, QuestState entryState)
        {
            return QuestLog.GetQuestEntry(quest, entryNum);
        }

        protected virtual void SetupQuestTrackInstance(StandardUIQuestTrackTemplate questTrack, string quest, string heading)
        {
            questTrack.Initialize();
            questTrack.SetDescription(heading, QuestLog.GetQuestState(quest));
            int count = QuestLog.GetQuestEntryCount(quest);
            for (int i = 1; i <= count; i++)
            {
                var state = QuestLog.GetQuestEntryState(quest, i);
                if (state != QuestState.Unassigned) questTrack.AddEntryDescription(GetQuestEntryText(quest, i, state), state);
            }
        }
    }

    /// <summary>One quest in the tracker: its heading and its entry lines.</summary>
    public class StandardUIQuestTrackTemplate : MonoBehaviour
    {
        public TextMeshProUGUI description;
        public TextMeshProUGUI entryText;
        public List<string> entryDescriptions = new List<string>();

        public virtual void Initialize()
        {
            entryDescriptions.Clear();
            if (description != null) description.text = string.Empty;
            if (entryText != null) entryText.text = string.Empty;
        }

        public virtual void SetDescription(string text, QuestState questState)
        {
            if (description != null) description.text = text;
        }

        public virtual void AddEntryDescription(string text, QuestState entryState)
        {
            entryDescriptions.Add(text);
            if (entryText != null) entryText.text = string.Join("\n", entryDescriptions);
        }
    }

    [Serializable]
    public class Condition
    {
        public string[] luaConditions = new string[0];

        /// <summary>True when every Lua condition holds.</summary>
        public bool IsTrue()
        {
            return luaConditions.All(Lua.IsTrue);
        }
    }

    [Serializable]
    public class QuestStateIndicatorLevel
    {
        [Tooltip("Quest states this level applies to; none means any.")]
        public QuestState questState;
        public Condition condition = new Condition();
        public int indicatorLevel;
    }

    /// <summary>Watches a quest and sets the indicator to the highest level whose state and condition hold (0 if none).</summary>
    public class QuestStateListener : MonoBehaviour
    {
        [QuestPopup] public string questName;
        public QuestStateIndicatorLevel[] questStateIndicatorLevels = new QuestStateIndicatorLevel[0];

        private void Start()
        {
            UpdateIndicator();
        }

        public void UpdateIndicator()
        {
            var state = QuestLog.GetQuestState(questName);
            int level = 0;
            foreach (var candidate in questStateIndicatorLevels)
            {
                if (candidate == null || candidate.indicatorLevel <= level) continue;
                if ((candidate.questState == 0 || (candidate.questState & state) != 0) && candidate.condition.IsTrue()) level = candidate.indicatorLevel;
            }
            var indicator = GetComponent<QuestStateIndicator>();
            if (indicator != null) indicator.SetIndicatorLevel(level);
        }
    }

    /// <summary>Shows the indicator object of the current level and hides the others.</summary>
    public class QuestStateIndicator : MonoBehaviour
    {
        public GameObject[] indicators = new GameObject[0];

        public void SetIndicatorLevel(int level)
        {
            for (int i = 0; i < indicators.Length; i++)
            {
                if (indicators[i] != null) indicators[i].SetActive(i == level);
            }
        }
    }
}
