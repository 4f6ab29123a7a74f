// Stand-in for the Dialogue System's manager (PixelCrushers.DialogueSystem.DialogueManager and the component in the
// scene that it fronts): the master database, the running conversation, barks, alerts and the language. A conversation
// runs its entries here (scripts, sequences, conditions) and is announced to its participants; the dialogue UI shows
// its lines and offers the player's responses.
using System.Collections.Generic;
using System.Linq;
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
            var barkUI = dialogueActor != null && dialogueActor.barkUISettings.barkUI != null ? dialogueActor.barkUISettings.barkUI
                : speaker.GetComponentInChildren<StandardBarkUI>();
            if (barkUI != null) barkUI.Bark(new Subtitle(SpeakerInfo(speaker), FormattedText.Parse(line.text)));
            PlaySequence(line.sequence);
        }

        /// <summary>Who says a line: the name and portrait of the speaker's DialogueActor, else the object's name.</summary>
        internal static CharacterInfo SpeakerInfo(Transform speaker)
        {
            var dialogueActor = DialogueActor.GetDialogueActorComponent(speaker);
            return new CharacterInfo(dialogueActor != null ? dialogueActor.GetActorName() : speaker.name,
                dialogueActor != null ? dialogueActor.spritePortrait : null);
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
            foreach (var window in Object.FindObjectsOfType<StandardUIQuestLogWindow>())
            {
                if (window.isOpen) window.Repaint();
            }
        }
    }

    /// <summary>The dialogue manager component of the scene; the first one to wake is DialogueManager.instance. A
    /// conversation starts at its first entry; each line of the conversant stays shown for its reading time, then the
    /// conversation goes on; the player's responses wait for a choice on the dialogue UI; the cancel key cancels.</summary>
    public class DialogueSystemController : MonoBehaviour
    {
        [Tooltip("The database loaded at start.")]
        public DialogueDatabase initialDatabase;
        [Tooltip("Shows the lines and offers the responses.")]
        public StandardDialogueUI dialogueUI;
        [Tooltip("A line stays shown for its characters at this rate, and at least minSubtitleSeconds.")]
        public float subtitleCharsPerSecond = 30f;
        public float minSubtitleSeconds = 2f;
        [Tooltip("Key that cancels the conversation.")]
        public KeyCode cancelKey = KeyCode.Escape;

        public DialogueDatabase masterDatabase { get; private set; }
        public bool isConversationActive { get { return activeConversation != null; } }
        public Conversation activeConversation { get; private set; }
        public string alertMessage { get; private set; }

        private Transform conversationActor;
        private Transform conversationConversant;
        private float alertEndTime;
        private DialogueEntry currentLine;
        private float lineEndTime;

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
            if (!isConversationActive) return;
            if (Input.GetKeyDown(cancelKey))
            {
                Announce("OnConversationCancelled");
                StopAllConversations();
            }
            else if (currentLine != null && Time.time >= lineEndTime)
            {
                var line = currentLine;
                currentLine = null;
                GoOn(line);
            }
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
            if (dialogueUI != null) dialogueUI.Open();
            if (conversation.dialogueEntries.Count > 0) Run(conversation.dialogueEntries[0]);
            else StopAllConversations();
        }

        public void StopAllConversations()
        {
            if (!isConversationActive) return;
            activeConversation = null;
            currentLine = null;
            if (dialogueUI != null) dialogueUI.Close();
            Announce("OnConversationEnd");
        }

        /// <summary>The player chose a response the dialogue UI offered.</summary>
        internal void ChooseResponse(Response response)
        {
            if (isConversationActive) Run(response.destinationEntry);
        }

        /// <summary>Runs the entry's script and sequence, then shows a conversant's line or goes straight on.</summary>
        private void Run(DialogueEntry entry)
        {
            Lua.Run(entry.script);
            DialogueManager.PlaySequence(entry.sequence);
            if (!isConversationActive) return;
            if (entry.isPlayer || string.IsNullOrEmpty(entry.text))
            {
                GoOn(entry);
                return;
            }
            currentLine = entry;
            lineEndTime = Time.time + Mathf.Max(minSubtitleSeconds, entry.text.Length / subtitleCharsPerSecond);
            if (dialogueUI != null) dialogueUI.ShowSubtitle(new Subtitle(DialogueManager.SpeakerInfo(conversationConversant), FormattedText.Parse(entry.text)));
        }

        /// <summary>Of the linked entries whose condition holds, the player's are offered as responses, else the first
        /// is taken; with none the conversation ends.</summary>
        private void GoOn(DialogueEntry entry)
        {
            var next = entry.links.Select(id => activeConversation.dialogueEntries.Find(e => e.id == id))
                .Where(e => e != null && Lua.IsTrue(e.condition)).ToList();
            var responses = next.Where(e => e.isPlayer).Select(e => new Response(FormattedText.Parse(e.text), e)).ToArray();
            if (responses.Length > 0 && dialogueUI != null) dialogueUI.ShowResponses(responses);
            else if (next.Count > 0) Run(next[0]);
            else StopAllConversations();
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
