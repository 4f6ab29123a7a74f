// Stand-in for the Dialogue System's manager (PixelCrushers.DialogueSystem.DialogueManager and the component in the
// scene that it fronts): the master database, the running conversation, barks, alerts and the language. Showing
// lines is the dialogue UI's part; conversations are started and stopped here and announced to their participants.
using System.Collections.Generic;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public static class DialogueManager
    {
        public static DialogueSystemController instance { get; internal set; }

        public static DialogueDatabase masterDatabase { get { return instance != null ? instance.masterDatabase : null; } }
        public static DialogueDatabase MasterDatabase { get { return masterDatabase; } }

        public static bool isConversationActive { get { return instance != null && instance.isConversationActive; } }

        public static void StartConversation(string title, Transform actor, Transform conversant)
        {
            if (instance != null) instance.StartConversation(title, actor, conversant);
        }

        public static void StopAllConversations()
        {
            if (instance != null) instance.StopAllConversations();
        }

        public static void ShowAlert(string message, float duration)
        {
            if (instance != null) instance.ShowAlert(message, duration);
        }

        /// <summary>Sets the language code (such as "fr") whose localized fields are read.</summary>
        public static void SetLanguage(string language)
        {
            DialogueLua.language = language ?? string.Empty;
        }

        /// <summary>The speaker barks one line of the conversation, picked at random among those whose condition holds.</summary>
        public static void Bark(string conversationTitle, Transform speaker)
        {
            var conversation = masterDatabase == null ? null : masterDatabase.GetConversation(conversationTitle);
            if (conversation == null || speaker == null)
            {
                Debug.LogWarning("Dialogue System: no conversation '" + conversationTitle + "' to bark");
                return;
            }
            var lines = conversation.dialogueEntries.FindAll(e => !string.IsNullOrEmpty(e.text) && Lua.IsTrue(e.condition));
            if (lines.Count == 0) return;
            var line = lines[Random.Range(0, lines.Count)];
            Lua.Run(line.script);
            speaker.gameObject.BroadcastMessage("OnBarkStart", speaker, SendMessageOptions.DontRequireReceiver);
            var dialogueActor = DialogueActor.GetDialogueActorComponent(speaker);
            var speakerInfo = new CharacterInfo(dialogueActor != null ? dialogueActor.GetActorName() : speaker.name,
                dialogueActor != null ? dialogueActor.spritePortrait : null);
            var barkUI = dialogueActor != null && dialogueActor.barkUISettings.barkUI != null ? dialogueActor.barkUISettings.barkUI
                : speaker.GetComponentInChildren<StandardBarkUI>();
            if (barkUI != null) barkUI.Bark(new Subtitle(speakerInfo, FormattedText.Parse(line.text)));
            PlaySequence(line.sequence);
        }

        /// <summary>Runs sequencer commands such as "GiveItem(Apple, 2); Other()" on the manager's object.</summary>
        public static void PlaySequence(string sequence)
        {
            SequencerCommand.Play(sequence, instance != null ? instance.gameObject : null);
        }

        /// <summary>After a quest change: tells the manager's object, and refreshes the trackers and quest indicators.</summary>
        internal static void RefreshQuestDisplays(string questName)
        {
            if (instance != null && questName != null)
            {
                instance.gameObject.BroadcastMessage("OnQuestStateChange", questName, SendMessageOptions.DontRequireReceiver);
            }
            foreach (var tracker in Object.FindObjectsOfType<StandardUIQuestTracker>())
            {
                if (tracker.isActiveAndEnabled) tracker.UpdateTracker();
            }
            foreach (var listener in Object.FindObjectsOfType<QuestStateListener>())
            {
                if (questName == null || listener.questName == questName) listener.UpdateIndicator();
            }
        }
    }

    /// <summary>The dialogue manager component of the scene; the first one to wake is DialogueManager.instance.</summary>
    public class DialogueSystemController : MonoBehaviour
    {
        [Tooltip("The database loaded at start.")]
        public DialogueDatabase initialDatabase;

        public DialogueDatabase masterDatabase { get; private set; }
        public bool isConversationActive { get { return activeConversation != null; } }
        public Conversation activeConversation { get; private set; }
        public string alertMessage { get; private set; }

        private Transform conversationActor;
        private Transform conversationConversant;
        private float alertEndTime;

        private void Awake()
        {
            if (DialogueManager.instance != null && DialogueManager.instance != this) return;
            DialogueManager.instance = this;
            masterDatabase = ScriptableObject.CreateInstance<DialogueDatabase>();
            masterDatabase.Add(initialDatabase);
            DialogueLua.ResetTo(masterDatabase);
        }

        private void OnDestroy()
        {
            if (DialogueManager.instance == this) DialogueManager.instance = null;
        }

        private void Update()
        {
            if (alertMessage != null && Time.time >= alertEndTime) alertMessage = null;
        }

        public void StartConversation(string title, Transform actor, Transform conversant)
        {
            var conversation = masterDatabase.GetConversation(title);
            if (conversation == null || isConversationActive)
            {
                Debug.LogWarning("Dialogue System: can't start conversation '" + title + "'");
                return;
            }
            activeConversation = conversation;
            conversationActor = actor;
            conversationConversant = conversant;
            Announce("OnConversationStart");
        }

        public void StopAllConversations()
        {
            if (!isConversationActive) return;
            Announce("OnConversationEnd");
            activeConversation = null;
            conversationActor = null;
            conversationConversant = null;
        }

        public void ShowAlert(string message, float duration)
        {
            alertMessage = message;
            alertEndTime = Time.time + duration;
        }

        /// <summary>Sends a conversation message, with the actor, to the manager and the participants.</summary>
        private void Announce(string message)
        {
            var targets = new List<GameObject> { gameObject };
            if (conversationActor != null && !targets.Contains(conversationActor.gameObject)) targets.Add(conversationActor.gameObject);
            if (conversationConversant != null && !targets.Contains(conversationConversant.gameObject)) targets.Add(conversationConversant.gameObject);
            foreach (var target in targets)
            {
                target.BroadcastMessage(message, conversationActor, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
