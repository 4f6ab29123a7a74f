using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class CustomMouseEvents : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Ignore all mouse input if the game is on the loading screen, or loading")]
    private bool ignoreMouseClickOnLoad = true;
    
    [SerializeField]
    [Tooltip("Ignore all mouse input when the game gains focus again")]
    private bool delayMouseClickOnRegainFocus = true;
    
    [ConditionalHide("ignoreMouseClickOnLostFocus", true)]
    [SerializeField]
    private float delayRegainFocusTime = 0.5f;

    [SerializeField]
    [Tooltip("Max distance interaction")]
    private float maxInteractionDistance = 3.5f;

    [SerializeField]
    [Tooltip("Do we ignore the click through the UI")]
    private bool ignoreUIClick = true;

    [Tooltip("Do we ignore player's distance to click on the item")]
    [SerializeField]
    private bool ignorePlayerDistance = true;

    [Header("Custom Mouse Events")]
    [SerializeField]
    [Tooltip("Ignore all mouse input if the player is in a combat.")]
    private bool isDisabledDuringCombat;
    
    [ConditionalHide("isDisabledDuringCombat", true)]
    [SerializeField]
    [Tooltip("Display a message if True")]
    private bool displayMessageIfDisabled;
    
    [ConditionalHide("isDisabledDuringCombat", true)]
    [Tooltip("Allow interaction(s) and /or feedback on mouse over while in combat")]
    [SerializeField]
    private bool allowInteractionOnMouseEvents = false;
    
    /// <summary>
    /// Time.time until which clicks and hovers are ignored after the window regains focus.
    /// </summary>
    private float applicationFocusCurrentTime = 0;

    [SerializeField]
    [Tooltip("Ignore all mouse input if the player is moving or doing any action while clicking.")]
    [Space(10)]
    private bool ignoreMouseClickOnPlayerMove = false;

    [Tooltip("Do we skip mouse inside check? If Not, we call OnMouseEnter if Inside")]
    [SerializeField]
    private bool ignoreMouseInsideCheck;
    
    [System.Serializable]
    public class MyOwnEvent : UnityEvent { }

    /// <summary>
    /// Minimum interval in seconds between hover re-checks in OnMouseOver, so the enter event is
    /// re-run at most once per 0.1s.
    /// </summary>
    private float CheckDelay { get; set; } = 0.1f;

    private float CurrentTime { get; set; }
    
    [SerializeField]
    private MyOwnEvent OnMouseDownEvent = new MyOwnEvent();

    public MyOwnEvent onMouseDownEvent
    {
        get => OnMouseDownEvent;
        set => OnMouseDownEvent = value;
    }

    [SerializeField]
    private MyOwnEvent onMouseEnterEvent = new MyOwnEvent();

    public MyOwnEvent OnMouseEnterEvent
    {
        get => onMouseEnterEvent;
        set => onMouseEnterEvent = value;
    }

    [SerializeField]
    private MyOwnEvent onMouseExitEvent = new MyOwnEvent();

    public MyOwnEvent OnMouseExitEvent
    {
        get => onMouseExitEvent;
        set => onMouseExitEvent = value;
    }

    private bool IsApplicationFocused { get; set; } = true;

    private void OnApplicationFocus(bool focus)
    {
        if (!delayMouseClickOnRegainFocus)
        {
            return;
        }
        
        if (focus)
        {
            //We are back on the game, we delay interactions with the items for x seconds. We avoid after Alt+tabbing interacting with items while in mid-combat
            applicationFocusCurrentTime = Time.time + delayRegainFocusTime;
        }
        
        // Only tracked when the regain delay is enabled; otherwise IsApplicationFocused stays
        // true.
        IsApplicationFocused = focus;
    }

    private void OnDisable()
    {
        // Sends an exit on disable so a hover highlight is not left active when the object is
        // switched off.
        OnMouseExitEvent?.Invoke();
    }

    //When we enter the game from another app, we still call the OnMouseDown even if we were not in the game window, so we avoided any mouse interaction with an interactable until we are back in the game.
    public void OnMouseDown()
    {
        if (!IsApplicationFocused)
        {
            return;
        }
        
        //We check if we are not in the first few seconds to regain focus
        if (delayMouseClickOnRegainFocus && applicationFocusCurrentTime > Time.time)
        {
            return;
        }
        
        if (!IsGameReady())
        {
            return;
        }
        
        // Note the inverted naming: a UI hit blocks the click only when ignoreUIClick is false;
        // the same holds for ignorePlayerDistance below.
        if (!ignoreUIClick && UIUtils.IsCursorOverUserInterface())
        {
            return;
        }
        
        if (ignoreMouseClickOnPlayerMove && PlayerMovement.Instance.IsMoving)
        {
            return;
        }

        if (!ignorePlayerDistance && !Utils.IsPlayerCloseToDistance(transform, maxInteractionDistance))
        {
            return;
        }
        
        //Do we ignore mouse interaction with items while in combat? This is NOT related to enemies / creatures.
        if (IsPlayerInCombat(true))
        {
            return;
        }

        onMouseDownEvent?.Invoke();
    }
    
    public void OnMouseEnter()
    {
        if (!IsApplicationFocused)
        {
            return;
        }
        
        //We check if we are not in the first few seconds to regain focus
        if (delayMouseClickOnRegainFocus && applicationFocusCurrentTime > Time.time)
        {
            return;
        }
        
        if (!IsGameReady())
        {
            return;
        }
        
        //Do we ignore mouse interaction with items while in combat? This is NOT related to enemies / creatures.
        if (IsPlayerInCombat() && !allowInteractionOnMouseEvents)
        {
            return;
        }
        
        RunMouseEvent();
    }

    public void OnMouseOver()
    {
        if (!IsApplicationFocused)
        {
            return;
        }
        
        //We check if we are not in the first few seconds to regain focus
        if (delayMouseClickOnRegainFocus && applicationFocusCurrentTime > Time.time)
        {
            return;
        }
        
        if (!IsGameReady())
        {
            return;
        }

        //Do we ignore mouse interaction with items while in combat? This is NOT related to enemies / creatures.
        if (IsPlayerInCombat() && !allowInteractionOnMouseEvents)
        {
            return;
        }

        if (ignoreMouseInsideCheck)
        {
	        return;
        }
        
        // Throttles the per-frame hover check to CheckDelay, re-running enter or exit as UI
        // overlap or distance changes.
        if (CurrentTime <= Time.time)
        {
            CurrentTime = Time.time + CheckDelay;
            RunMouseEvent();
        }
    }
    
    private void RunMouseEvent()
    {
	    if (!ignoreUIClick && UIUtils.IsCursorOverUserInterface())
	    {
		    // Exiting the mouse over events if our mouse goes on UI (or the close icon) while we're in move
		    OnMouseExitEvent?.Invoke();
		    return;
	    }
	    
	    if (!ignorePlayerDistance && !Utils.IsPlayerCloseToDistance(transform, maxInteractionDistance))
	    {
		    // Exiting the mouse over events if our mouse goes on UI (or the close icon) while we're in move
		    OnMouseExitEvent?.Invoke();
		    return;
	    }

	    OnMouseEnterEvent?.Invoke();
    }

    public void OnMouseExit()
    {
        // Exit events are suppressed while loading, so a hover started before loading can stay
        // active.
        if (!IsGameReady())
        {
            return;
        }
        
        OnMouseExitEvent?.Invoke();
    }
    
    private bool IsGameReady()
    {
        if (!ignoreMouseClickOnLoad || LevelManager.Instance.IsGameReady())
        {
            return true;
        }

        return false;
    }

    private bool IsPlayerInCombat(bool shouldDisplayCombatMessage = false)
    {
        if (CombatManager.Instance != null && CombatManager.Instance.IsTeamInCombat && isDisabledDuringCombat && displayMessageIfDisabled
                   && shouldDisplayCombatMessage && UIMessageManager.Instance != null)
        {
            UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.CantInteractDuringCombat);
        }
        
        // Treated as not in combat when no CombatManager.Instance exists, as in the message check
        // above.
        return isDisabledDuringCombat && CombatManager.Instance != null && CombatManager.Instance.IsTeamInCombat;
    }
}
