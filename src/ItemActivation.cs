using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/*List of behaviors that we apply on an object where the activation is dependent on a gameplay behavior
 - Activate a list of items on gameplay completion
 - Deactivate a list of items on gameplay completion
 - Execute a list of Event on gameplay completion
 - Activate a gameplay trigger on gameplay completion 
 - When gameplay is completed, we need to be able to disable certain hacked VFX */

public class ItemActivation : Gameplay
{
    #region Attributes

    //Audio & UI msg touch here
    [SerializeField, HeaderAttribute("Enable / Activates Gameobjects when the gameplay is completed")]
    private AudioSource myAudioSource;

    [SerializeField, Tooltip("If TRUE, then the activation doesn't make any sound!")]
    private bool isActivationSilent;

    [SerializeField, Tooltip("When the item is activated, we display a feedback msg")]
    private bool shouldPlayFeedbackMsg;

    [SerializeField, ConditionalHide("shouldPlayFeedbackMsg", true)]
    private UIMessageManager.RepairItemMsg repairMsg;

    [Tooltip("Delay between each \"Event - Item - Etc.\" to activate. If Null no delay. If 2 values, will pick random between the two.")]
    [SerializeField]
    private float[] delayToActivate = new float[] { };


    [SerializeField, HeaderAttribute("List of items / action to execute when activated."), SpaceAttribute(6), Tooltip(" If TRUE, the gameplay is bypassed and the items are activated right away.")]
    private bool bypassGameplayRequirement;

    [Tooltip("List of items that will be activated")]
    public GameObject[] itemsToActivate;

    [Tooltip("List of items that will be De-activated")]
    public GameObject[] itemsToDeactivate;

    [Tooltip("List of Box Colliders that will be De-activated")]
    public BoxCollider[] collidersToDeactivate;

    [Tooltip("List of events that will be disabled when the GAMEPLAY IS TRUE")]
    public UnityEvent[] eventsToDisable;

    [Tooltip("List of events that will be triggered when the GAMEPLAY IS TRUE")]
    public UnityEvent[] eventsToExecute;

    [Tooltip("List of events that will be triggered when the GAMEPLAY IS FALSE")]
    public UnityEvent[] eventsToExecuteOnFALSE;

    [Tooltip("List of animation events that will be triggered when the GAMEPLAY IS TRUE")]
    public MyAnimationsEvent[] eventsAnimationToExecute;

    [Tooltip("List of ground tile to activate")]
    public TileWalkabilityUpdate[] tilesToActivate;

    [Tooltip("List of gameplay to activate")]
    public Gameplay[] gameplayToActivate;

    [Tooltip("List of gameplay triggers to activate")]
    public GameplayTrigger[] gameplayTriggersToActivate;


    private bool isFromReload = false;

    #endregion Attributes

    #region Overrides
    public override void GameplayAfterStart()
    {
        base.GameplayAfterStart();

        SetDefaultSetup();
    }

    #endregion Overrides

    #region Trigger Methods
    public override void EnableGameplayOnReload()
    {
        if (gameObject.activeInHierarchy)
        {
            isFromReload = true;
            ActivateAllItems();
        }
    }

    public override void UpdateGamePlay()
    {
        if (gameObject.activeInHierarchy)
        {
            ActivateAllItems();
        }
    }

    /// <summary>
    /// Returns without doing anything unless the requirement is met or bypassGameplayRequirement is
    /// set.
    /// </summary>
    public virtual void ActivateAllItems()
    {
        if (!GamePlayController.Instance.ConfirmTriggerGameplayRequirement(this) && !bypassGameplayRequirement)
        {
            return;
        }

        SetItems(true);
    }

    ///<summary>
    ///If no values, returns 0. If 1 value, multiply by 1. If 2 values, we return a randomValue
    ///</summary>
    private float ReturnDelay()
    {
        if (delayToActivate.Length == 0)
        {
            return 0;
        }

        if (delayToActivate.Length == 1)
        {
            return delayToActivate[0];
        }

        return UnityEngine.Random.Range(delayToActivate[0], delayToActivate[1]);
    }
    #endregion Trigger_Methods

    #region Basic Mechanisms

    /// <summary>
    /// Only the activation, event, trigger and gameplay lists are delayed through coroutines.
    /// Deactivations, colliders and tiles change immediately in the same call.
    /// </summary>
    protected void SetItems(bool isGameplayEnabled)
    {
        StartCoroutine(DelayItemToActivate(isGameplayEnabled));

        //First, disable all unwanted items
        foreach (GameObject go in itemsToDeactivate)
        {
            // Only objects not yet in the target state are touched, so a false gameplay switches
            // back on what a true one switched off.
            if (go.activeSelf == isGameplayEnabled)
            {
                go.SetActive(!isGameplayEnabled);
            }
        }

        foreach (BoxCollider bc in collidersToDeactivate)
        {
            bc.enabled = !isGameplayEnabled;
        }

        //Then, trigger all event
        if (isGameplayEnabled)
        {
            // Listeners are cleared for good, so these events stay empty even if the gameplay
            // later becomes false.
            foreach (UnityEvent ev in eventsToDisable)
            {
                ev.RemoveAllListeners();
            }

            StartCoroutine(DelayEventToExecute());

            StartCoroutine(DelayTriggerAnimationEvent());
        }
        else
        {
            StartCoroutine(DelayEventToExecuteOnFalse());
        }

        //Lastly, trigger all gameplayTrigger
        if (isGameplayEnabled)
        {
            StartCoroutine(DelayTriggerGameplayTrigger());

            StartCoroutine(DelayTriggerGameplay());
        }

        foreach (TileWalkabilityUpdate tileWalkable in tilesToActivate)
        {
            tileWalkable.SetTileWalkability(isGameplayEnabled);
        }

        // Sound and message are suppressed on reload, so restoring a saved state gives no
        // feedback. The non-short-circuit & gives the same result here.
        if (!isActivationSilent & isGameplayEnabled && !isFromReload)
        {
            PlayAudio();
        }

        if (shouldPlayFeedbackMsg & isGameplayEnabled && !isFromReload)
        {
            PlayUIMessage();
        }
    }

    #region VFX Delayer
    /// <summary>
    /// Waits are sequential: three inactive items with a delay of 1 appear at 1 s, 2 s and 3 s.
    /// Items that are already in the target state add no wait.
    /// </summary>
    private IEnumerator DelayItemToActivate(bool isGameplayEnabled)
    {
        foreach (GameObject go in itemsToActivate)
        {
            if (go.activeSelf != isGameplayEnabled)
            {
                yield return new WaitForSeconds(ReturnDelay());
                go.SetActive(isGameplayEnabled);
            }
        }
    }
    #endregion VFX Delayer


    #region Event Delayer
    private IEnumerator DelayEventToExecute()
    {
        foreach (UnityEvent ev in eventsToExecute)
        {
            yield return new WaitForSeconds(ReturnDelay());

            if (ev != null)
            {
                ev.Invoke();
            }
        }
    }

    private IEnumerator DelayEventToExecuteOnFalse()
    {
        foreach (UnityEvent ev in eventsToExecuteOnFALSE)
        {
            yield return new WaitForSeconds(ReturnDelay());

            if (ev != null)
            {
                ev.Invoke();
            }
        }
    }
    #endregion Event Delayer

    #region Animation Event Delayer

    private IEnumerator DelayTriggerAnimationEvent()
    {
        foreach (MyAnimationsEvent ev in eventsAnimationToExecute)
        {
            // Each event receives isFromReload so a listener can skip its animation when state is
            // being restored.
            yield return new WaitForSeconds(ReturnDelay());

            if (ev != null)
            {
                ev.Invoke(isFromReload);
            }
        }
    }
    #endregion Animation Event Delayer

    #region GameplayTrigger Delayer

    private IEnumerator DelayTriggerGameplayTrigger()
    {
        foreach (GameplayTrigger go in gameplayTriggersToActivate)
        {
            yield return new WaitForSeconds(ReturnDelay());
            go.UpdateBehaviour();
        }
    }

    private IEnumerator DelayTriggerGameplay()
    {
        foreach (Gameplay go in gameplayToActivate)
        {
            yield return new WaitForSeconds(ReturnDelay());
            go.UpdateGamePlay();
        }
    }
    #endregion GameplayTrigger Delayer

    /// <summary>
    /// We disable the tile in collision manager
    /// We set all items required list to setActive(false)
    /// </summary>
    protected void SetDefaultSetup()
    {
        //Nothing to reset if the gameplay is already completed
        if (GamePlayController.Instance.ConfirmTriggerGameplayRequirement(this))
        {
            return;
        }

        //Set the current tile status in the list to FALSE since the requirement wasn't completed
        foreach (TileWalkabilityUpdate tileWalkable in tilesToActivate)
        {
            tileWalkable.SetTileWalkability(false);
        }

        //Set every items from the list to false
        foreach (GameObject go in itemsToActivate)
        {
            if (go.activeSelf)
            {
                go.SetActive(false);
            }
        }

        foreach (GameObject go in itemsToDeactivate)
        {
            if (!go.activeSelf)
            {
                go.SetActive(true);
            }
        }

    }

    /// <summary>
    /// When the gameplay is completed, we play an audio
    /// </summary>
    protected void PlayAudio()
    {
        if (myAudioSource != null)
        {
            myAudioSource.Play();
        }
    }

    protected void PlayUIMessage()
    {
        UIMessageManager.Instance.SpawnMessage(repairMsg.ToString(), false, true, false, "", 1);
    }
    #endregion Basic Mechanisms
}
