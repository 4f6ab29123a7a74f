// Stand-in for the Dialogue System's scene components (DialogueActor, DialogueSystemTrigger, Usable, Selector,
// BarkOnIdle): who speaks, what starts a conversation or a bark when used, the player's pointer that uses it, and idle
// barks.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace PixelCrushers.DialogueSystem
{
    [Serializable]
    public class BarkUISettings
    {
        public StandardBarkUI barkUI;
    }

    /// <summary>Names the database actor a GameObject speaks as, with its portrait and bark UI.</summary>
    public class DialogueActor : MonoBehaviour
    {
        [ActorPopup] public string actor;
        public string persistentDataName;
        public Sprite spritePortrait;
        public BarkUISettings barkUISettings = new BarkUISettings();

        /// <summary>The actor's name, or the GameObject's when none is set.</summary>
        public string GetActorName()
        {
            return string.IsNullOrEmpty(actor) ? name : actor;
        }

        public static DialogueActor GetDialogueActorComponent(Transform t)
        {
            if (t == null) return null;
            var dialogueActor = t.GetComponent<DialogueActor>();
            return dialogueActor != null ? dialogueActor : t.GetComponentInChildren<DialogueActor>();
        }
    }

    /// <summary>Marks an object the player can use (talk to).</summary>
    public class Usable : MonoBehaviour
    {
    }

    /// <summary>When used, starts its conversation (the actor talking with this object) and/or barks its bark conversation.</summary>
    public class DialogueSystemTrigger : MonoBehaviour
    {
        [ConversationPopup] public string conversation;
        public Transform conversationActor;
        [ConversationPopup] public string barkConversation;

        public virtual void OnUse(Transform actor)
        {
            if (!enabled) return;
            if (!string.IsNullOrEmpty(conversation))
            {
                DialogueManager.StartConversation(conversation, conversationActor != null ? conversationActor : actor, transform);
            }
            if (!string.IsNullOrEmpty(barkConversation))
            {
                DialogueManager.Bark(barkConversation, conversationActor != null ? conversationActor : transform);
            }
        }
    }

    /// <summary>The player's pointer on usable objects: each frame the object under the mouse, if usable and not behind
    /// the UI under the pointer, is selected; the use key sends the selected object OnUse with this transform (the
    /// player) as the actor.</summary>
    public class Selector : MonoBehaviour
    {
        public event Action<Usable> SelectedUsableObject;
        public event Action<Usable> DeselectedUsableObject;
        public float maxSelectionDistance = 30f;
        public KeyCode useKey = KeyCode.Space;

        Usable m_Current;

        void Update()
        {
            Usable usable = null;
            Camera cam = Camera.main;
            bool overUI = EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
            if (cam != null && !overUI && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, maxSelectionDistance))
            {
                usable = hit.collider.GetComponentInParent<Usable>();
                if (usable != null && !usable.enabled) usable = null;
            }
            if (usable != m_Current)
            {
                if (m_Current != null) DeselectedUsableObject?.Invoke(m_Current);
                m_Current = usable;
                if (usable != null) SelectedUsableObject?.Invoke(usable);
            }
            if (m_Current != null && Input.GetKeyDown(useKey))
            {
                m_Current.gameObject.BroadcastMessage("OnUse", transform, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>Barks a line of its conversation every few seconds while enabled and its condition holds.</summary>
    public class BarkOnIdle : MonoBehaviour
    {
        [ConversationPopup] public string conversation;
        public Condition condition = new Condition();
        public float minSeconds = 5f;
        public float maxSeconds = 10f;

        private float nextBarkTime;

        private void OnEnable()
        {
            nextBarkTime = Time.time + UnityEngine.Random.Range(minSeconds, maxSeconds);
        }

        private void Update()
        {
            if (Time.time < nextBarkTime) return;
            nextBarkTime = Time.time + UnityEngine.Random.Range(minSeconds, maxSeconds);
            if (!string.IsNullOrEmpty(conversation) && !DialogueManager.isConversationActive && condition.IsTrue())
            {
                DialogueManager.Bark(conversation, transform);
            }
        }
    }
}
