/*
 * Shows short on-screen notices from a fixed pool of prefab copies that is built on the first
 * enable, reusing idle slots instead of creating new ones. AddMessage takes the first idle slot
 * and sets its image. DisplayMessage then sets the text, warning state, order stamp and lifetime,
 * and SetCanvasVisibility shows the notice on top and starts its timer coroutine. When the timer
 * ends, CheckEndMessage frees the slot. When the pool is nearly full, UpdateListOfMessages fades
 * out the oldest visible notice early. isMessageEnabled and spawnIndex are the shared state that
 * decides which slots are free and which one is oldest.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI Canvas that displays the UIMessages
/// </summary>
public class UIMessageContainer : MonoBehaviour
{
    /// <summary>
    /// The pool gets maxMessages + 1 slots (5 gives 6); the extra slot is what stays free when the
    /// oldest notice is pushed out.
    /// </summary>
    [SerializeField] private int maxMessages = 5;
    
    [Tooltip("Duration on screen before it fades out again")]
    [SerializeField] private float messageDuration = 5;

    /// <summary>
    /// Fizzle notices use this lifetime whether or not they are warnings.
    /// </summary>
    [SerializeField] private float messageFizzleDuration = 5;

    [SerializeField] private float messageWarningDuration = 5;

    [SerializeField] private AudioSource myAudioSource = null;
    [SerializeField] private AudioClip myClipWarning = null;
    [SerializeField] private AudioClip myClipMessage = null;

    public GameObject message;

    public static UIMessageContainer Instance { get; set; }

    #region PoolOfMessages
    /// <summary>
    /// One pooled notice: its GameObject, cached components, in-use flag, order stamp and the
    /// coroutine that will hide it.
    /// </summary>
    public class Messages
    {
        public GameObject messageGO;
        public UIMessage uIMessage;
        public CanvasGroup canvasGroup;
        public UIMessageWarning uIMessageWarning;
        public UIMessageDuration uIMessageDuration;
        public UIFade uIFade;

        public bool isMessageEnabled;
        public int spawnIndex;
        public Coroutine endMessageCoroutine;
    }

    private List<Messages> poolOfMessagesPrefab = new List<Messages>();
    #endregion PoolOfMessages
    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // The pool is built only once, so later re-enables keep the existing slots and their
        // state.
        if (poolOfMessagesPrefab.Count < 1)
        {
            for (int i = 0; i < (maxMessages + 1); i++)
            {
                GameObject newMessageWindow = Instantiate(message, transform);

                // Clone names take the pool index instead, e.g. X(Clone) becomes X_0, X_1 and so
                // on.
                newMessageWindow.name = newMessageWindow.name.Replace("(Clone)", "_" + i);

                poolOfMessagesPrefab.Add(new Messages { messageGO = newMessageWindow });
                // Stamp 0 marks an idle slot; shown notices get 1 or more.
                poolOfMessagesPrefab[poolOfMessagesPrefab.Count - 1].messageGO.SetActive(false);
                poolOfMessagesPrefab[poolOfMessagesPrefab.Count - 1].uIMessage = poolOfMessagesPrefab[poolOfMessagesPrefab.Count - 1].messageGO.GetComponent<UIMessage>();
                poolOfMessagesPrefab[poolOfMessagesPrefab.Count - 1].uIMessageWarning = poolOfMessagesPrefab[poolOfMessagesPrefab.Count - 1].messageGO.GetComponent<UIMessageWarning>();
                poolOfMessagesPrefab[poolOfMessagesPrefab.Count - 1].uIMessageDuration = poolOfMessagesPrefab[poolOfMessagesPrefab.Count - 1].messageGO.GetComponent<UIMessageDuration>();
                poolOfMessagesPrefab[poolOfMessagesPrefab.Count - 1].uIFade = poolOfMessagesPrefab[poolOfMessagesPrefab.Count - 1].messageGO.GetComponent<UIFade>();
                poolOfMessagesPrefab[poolOfMessagesPrefab.Count - 1].canvasGroup = poolOfMessagesPrefab[poolOfMessagesPrefab.Count - 1].messageGO.GetComponent<CanvasGroup>();
                poolOfMessagesPrefab[poolOfMessagesPrefab.Count - 1].isMessageEnabled = false;
                poolOfMessagesPrefab[poolOfMessagesPrefab.Count - 1].spawnIndex = 0;
            }
        }
    }

    /// <summary>
    /// Frees every slot at once; stamps and timer coroutines are not touched here.
    /// </summary>
    public void ResetAllMessages()
    {
        for (int i = 0; i < poolOfMessagesPrefab.Count; i++)
        {
            poolOfMessagesPrefab[i].messageGO.SetActive(false);
            poolOfMessagesPrefab[i].isMessageEnabled = false;
        }
    }

    /// <summary>
    /// A plain notice is dropped silently when no slot is free, and it never uses the fizzle
    /// lifetime.
    /// </summary>
    public void AddMessage(string message, bool isWarning)
    {
        Messages myMessage = ReturnAvailableMessage();

        if (myMessage == null)
            return;

        myMessage.uIMessage.UpdateImage();
        DisplayMessage(myMessage, message, isWarning, false);
    }

    /// <summary>
    /// A null recipeName shows the fizzle image instead of the recipe. Either way this overload
    /// passes isFizzle true, so the fizzle lifetime applies.
    /// </summary>
    public void AddMessage(string message, bool isWarning, string recipeName, int? cnt)
    {
        Messages myMessage = ReturnAvailableMessage();

        if(myMessage == null)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "No More UI Message available!");
            return;
        }

        if (recipeName != null)
        {
            myMessage.uIMessage.UpdateImage(recipeName, cnt);
        }
        else
        {
            myMessage.uIMessage.UpdateFizzleImage();
        }

        DisplayMessage(myMessage, message, isWarning, true);

    }

    public void DisplayMessage(Messages message, string msgText, bool isWarning, bool isFizzle)
    {
        message.uIMessage.UpdateText(msgText);
        message.uIMessageWarning.EnableWarningText(isWarning);

        // The new notice is stamped one above the pool's highest stamp, so the newest is largest.
        // Visible stamps 3 and 4 give 5, and once every slot is idle (all 0) numbering restarts at
        // 1.
        message.spawnIndex = poolOfMessagesPrefab.Max(x => x.spawnIndex) + 1;

        float msgDuration = isWarning ? messageWarningDuration : messageDuration;
        message.uIMessageDuration.messageDuration = isFizzle ? messageFizzleDuration : msgDuration;
        
        SetCanvasVisibility(message);

        // A clip that is already playing is not cut off, so a notice that arrives mid-clip plays
        // no sound.
        if (!myAudioSource.isPlaying)
        {
            myAudioSource.clip = isWarning ? myClipWarning : myClipMessage;
            myAudioSource.Play();
        }
    }

    /// <summary>
    /// Returns the first idle slot in pool order, or null when every slot is in use.
    /// </summary>
    private Messages ReturnAvailableMessage()
    {
        for (int i = 0; i < poolOfMessagesPrefab.Count; i++)
        {
            if (!poolOfMessagesPrefab[i].isMessageEnabled)
            {
                return poolOfMessagesPrefab[i];
            }
        }

        return null;
    }

    private void SetCanvasVisibility(Messages myMessage)
    {
        if (myMessage == null)
        {
            return;
        }

        myMessage.isMessageEnabled = true;

        // As the last sibling, the notice is drawn above the earlier ones.
        myMessage.messageGO.transform.SetAsLastSibling();
        myMessage.messageGO.SetActive(true);

        myMessage.uIFade.Fade(true, myMessage.messageGO);

        // A reused slot's earlier timer is stopped, so it cannot fade out or hide the newer notice.
        if (myMessage.endMessageCoroutine != null) StopCoroutine(myMessage.endMessageCoroutine);
        myMessage.endMessageCoroutine = StartCoroutine(CheckEndMessage(myMessage));
        UpdateListOfMessages();
    }

    /// <summary>
    /// The duration component's timer fades the notice out; afterwards the slot is hidden and
    /// returned to the pool.
    /// </summary>
    private IEnumerator CheckEndMessage(Messages myMessage)
    {
        // Run inside this coroutine, so stopping it stops the timer too.
        yield return myMessage.uIMessageDuration.StartMessageTimer(myMessage.uIFade);

        myMessage.isMessageEnabled = false;
        myMessage.messageGO.SetActive(false);
        myMessage.spawnIndex = 0;
    }

    private void UpdateListOfMessages()
    {
        // The count starts at 1, so the check fires one slot early. With 6 slots, the 5th visible
        // notice makes the count 6 and pushes out the oldest.
        int messageCounter = 1;

        for (int i = 0; i < poolOfMessagesPrefab.Count; i++)
        {
            if (poolOfMessagesPrefab[i].isMessageEnabled)
            {
                messageCounter++;
            }
        }

        if (messageCounter >= poolOfMessagesPrefab.Count)
        {
            Messages myMessage = ReturnOlderMessage();

            if (myMessage != null)
            {
                StartCoroutine(ForceEndMessage(myMessage));
            }
        }
    }

    private Messages ReturnOlderMessage()
    {
        // The lowest stamp among visible notices is the oldest. Idle slots are left out, and their
        // stamp 0 cannot match in the loop below.
        int poolOfMessageSpawnIndex = poolOfMessagesPrefab.Where(x => x.isMessageEnabled == true).Min(x => x.spawnIndex);
        
        for (int i = 0; i < poolOfMessagesPrefab.Count; i++)
        {
            if (poolOfMessagesPrefab[i].spawnIndex == poolOfMessageSpawnIndex)
            {
                return poolOfMessagesPrefab[i];
            }
        }

        return null;
    }

    /// <summary>
    /// The slot still counts as in use during the 0.1 s fade before it is hidden and freed.
    /// </summary>
    private IEnumerator ForceEndMessage(Messages message)
    {
        if (message.messageGO.activeSelf)
        {
            message.uIFade.Fade(false, message.messageGO);
        }
        yield return new WaitForSeconds(0.1f);
        message.messageGO.SetActive(false);
        message.isMessageEnabled = false;
        message.spawnIndex = 0;
    }
}
