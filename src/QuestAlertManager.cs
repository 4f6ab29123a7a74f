/*
 * Shows an on-screen alert and plays a sound once when a quest becomes active and once when it
 * succeeds, then gives the quest reward after the alert duration. Quest state changes only record
 * the quest name and raise QuestStateHasChanged. Whether to alert is decided later, when a
 * conversation ends or SetQuestAlertManually is called, using per-quest flags in
 * questAlertProperties. IsQuestCompleted lets a pending conversation quest take priority over the
 * name passed in.
 */
using PixelCrushers.DialogueSystem;
using ProtoBuf;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class QuestAlertManager : MonoBehaviour
{
    private const string questAlertSuccess = "QAlertSuccess";

    private const string questAlertActive = "QAlertStart";

    public static QuestAlertManager Instance { get; set; }

    public delegate void OnNewQuestAdded(bool isCompleted);
    public static event OnNewQuestAdded NewQuestAdded;

    public delegate void OnQuestStateChanged(string quest);
    public static event OnQuestStateChanged QuestStateHasChanged;

    public string QuestName { get; private set; }

    public enum CustomAlertType
    {
        None, NewEntryAdded, EntryCompleted
    }

    [System.Serializable]
    [ProtoContract]
    public class AlertProperties
    {
        /// <summary>
        /// Per-quest flags, marked for protobuf so that alerts already shown can be remembered.
        /// </summary>
        [ProtoMember(1)] public bool isStartPlayed = false;
        [ProtoMember(2)] public bool isSuccessPlayed = false;
    }
    /// <summary>
    /// Keyed by quest name; an entry is created the first time a quest is checked.
    /// </summary>
    [SerializeField] public Dictionary<string, AlertProperties> questAlertProperties = new Dictionary<string, AlertProperties>();

    [System.Serializable]
    public class CustomAlertMsgProperty
    {
        [Tooltip("will play an alert message for a new entry completed. Especially when the entry is updated, but multiple entries are already visible in the tracker.\n " +
            "Usually the notification happens only when all the entries are completed, not when only one from the list of entries.")]
        [QuestPopup] public string questName;
        public CustomAlertType customAlertType = CustomAlertType.NewEntryAdded;
    }

    [Tooltip("Duration for the alert message")] public float showAlertDuration = 2f;

    [SerializeField] [Space(8)] private bool showAlertMsg = true;

    /// <summary>
    /// When set, this overrides any quest name given to IsQuestCompleted.
    /// </summary>
    private string ConversationTransitionQuestName { get; set; }

    public bool IsAlertMsgPlaying { get; set; }

    private void OnEnable()
    {
        if (!Instance)
            Instance = this;

        ConversationTransitionQuestName = string.Empty;
    }

    public void SetQuestAlertManually(string quest)
    {
        QuestName = quest;
        SetQuestAlertState();
    }

    /// <summary>
    /// Only stores the name and notifies listeners; no alert is shown until SetQuestAlertState
    /// runs.
    /// </summary>
    public void OnQuestStateChange(string quest)
    {
        QuestName = quest;

        if (QuestStateHasChanged != null)
            QuestStateHasChanged(quest);
    }

    public void OnConversationEnd(Transform actor)
    {
        SetQuestAlertState();
    }

    private void SetQuestAlertState()
    {
        // Nothing happens until a quest name has been recorded.
        if (string.IsNullOrEmpty(QuestName))
            return;

        AlertProperties alertProperties;
        if (!questAlertProperties.TryGetValue(QuestName, out alertProperties))
        {
            alertProperties = new AlertProperties
            {
                isStartPlayed = false,
                isSuccessPlayed = false
            };
            questAlertProperties.Add(QuestName, alertProperties);
        }

        if (QuestLog.GetQuestState(QuestName) == QuestState.Active && !alertProperties.isStartPlayed)
        {
            StartCoroutine(QuestIsStarted());
            // The flag is set right after the coroutine starts, so a second call before it runs
            // does not queue another alert.
            alertProperties.isStartPlayed = true;
        }

        // A quest cannot be Active and Success at once, so one call starts at most one alert. A
        // quest first seen already in Success skips the start alert.
        if (QuestLog.GetQuestState(QuestName) == QuestState.Success && !alertProperties.isSuccessPlayed)
        {
            StartCoroutine(QuestIsComplete(QuestName));
            alertProperties.isSuccessPlayed = true;
        }
    }

    public void SetConversationQuestTo(string questName)
    {
        ConversationTransitionQuestName = questName;
    }

    public void ResetConversationQuestTo()
    {
        ConversationTransitionQuestName = string.Empty;
    }

    /// <summary>
    /// After SetConversationQuestTo("A"), IsQuestCompleted("B") sets QuestName to "A" and reports
    /// A's state. With no transition quest it checks "B". With neither name, it checks the last
    /// recorded QuestName.
    /// </summary>
    public bool IsQuestCompleted(string questName = "")
    {
        if (!string.IsNullOrEmpty(questName) && string.IsNullOrEmpty(ConversationTransitionQuestName))
            QuestName = questName;

        if (!string.IsNullOrEmpty(ConversationTransitionQuestName))
            QuestName = ConversationTransitionQuestName;

        if (QuestLog.GetQuestState(QuestName) == QuestState.Success)
            return true;

        return false;
    }

    private IEnumerator QuestIsComplete(string questName)
    {
        yield return new WaitForEndOfFrame();

        if (!UIAudioManager.Instance)
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "The UI Audio Singleton Manager is not available!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        else
            QuestManager.Instance.PlayQuestAlertComplete();

        ShowAlertMessage(questAlertSuccess, true, questName);

        // The reward delay starts whether or not ShowAlertMessage actually displayed anything.
        StartCoroutine(DelayMsgFeedback(questName));
    }

    private IEnumerator QuestIsStarted()
    {
        yield return new WaitForEndOfFrame();

        if (!UIAudioManager.Instance)
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "The UI Audio Singleton Manager is not available!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");

        ShowAlertMessage(questAlertActive, false);
        QuestManager.Instance.PlayQuestAlertAdd();
    }

    private IEnumerator DelayMsgFeedback(string questName)
    {
        yield return new WaitForSeconds(showAlertDuration);

        QuestManager.Instance.GiveRewardItem(questName);
    }

    private void ShowAlertMessage(string msg, bool isCompleted, string questName = "")
    {
        if (showAlertMsg == false)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.LowWarning, "The Alert Msg Bool is set to False, so the msg won't be displayed.", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }

        // The title comes from the QuestName property; the questName parameter is used only for
        // the XP line.
        string alert = I2.Loc.LocalizationManager.GetTranslation("Quests/" + msg) + "\n\n" 
            + QuestLog.GetQuestTitle(QuestName);

        if (!string.IsNullOrEmpty(questName))
        {
            QuestManager.Instance.allQuestsSO.ReturnSelectedQuest(questName, out QuestManagerSO.MyQuests quest);
            if (quest == null)
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Quests, "No Quest SO Found! Name: " + questName, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                // Without a matching quest asset, both the alert and the NewQuestAdded event are
                // skipped.
                return;
            }

            // A finished alert reads as the translated success text, a blank line, the quest
            // title, then the translated XP label with "+50" for a 50 XP reward.
            alert += "\n" + I2.Loc.LocalizationManager.GetTranslation("XP") + ": +" + quest.ReturnXPReward().ToString();
        }

        NewQuestAdded?.Invoke(isCompleted);

        PixelCrushers.DialogueSystem.DialogueManager.ShowAlert(alert, showAlertDuration);
    }

    /// <summary>
    /// Shows an alert directly from the given text, without touching the quest flags.
    /// </summary>
    public void ShowAlertEntryAdded(string msgTitle, string msgContent, bool isPlayingAudio = true)
    {
        PixelCrushers.DialogueSystem.DialogueManager.ShowAlert(msgTitle + "\n\n" + msgContent, showAlertDuration);

        if (isPlayingAudio)
            QuestManager.Instance.PlayQuestAlertComplete();
    }
}
