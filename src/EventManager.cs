/*
 * Lets code subscribe to, unsubscribe from and fire parameterless events by string name, keeping
 * one UnityEvent per name. The static methods go through Instance, which finds the manager in the
 * scene on first use and creates its dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EventManager : MonoBehaviour
{
    private Dictionary<string, UnityEvent> eventDictionary;

    private static EventManager eventManager;

    /// <summary>
    /// Logs an error and returns null when no EventManager is active in the scene, so one must be
    /// active before any static method that reaches the dictionary is called.
    /// </summary>
    public static EventManager Instance
    {
        get
        {
            if (!eventManager)
            {
                eventManager = FindObjectOfType(typeof(EventManager)) as EventManager;

                if (!eventManager)
                {
                    Utils.DebugCustomDisplay<string, string, string>(true, null, Utils.DebugCode.Error, "There needs to be one active EventManger script on a GameObject in your scene.");
                }
                else
                {
                    eventManager.Init();
                }
            }

            return eventManager;
        }
    }

    private void Init()
    {
        if (eventDictionary == null)
        {
            eventDictionary = new Dictionary<string, UnityEvent>();
        }
    }

    public static void StartListening(string eventName, UnityAction listener)
	{
		UnityEvent thisEvent = null;
		// The first listener for a name creates and registers its UnityEvent; later listeners are
		// added to that event.
		if (Instance.eventDictionary.TryGetValue (eventName, out thisEvent)) {
			thisEvent.AddListener (listener);
		} else {
			thisEvent = new UnityEvent ();
			thisEvent.AddListener (listener);
			Instance.eventDictionary.Add (eventName, thisEvent);
		}
	}

	public static void StopListening(string eventName, UnityAction listener)
	{
        // Returns without searching the scene when no manager has been found yet, so unsubscribing
        // never starts the lookup.
        if (eventManager == null) return;

        UnityEvent thisEvent = null;
		if (Instance.eventDictionary.TryGetValue (eventName, out thisEvent)) {
			thisEvent.RemoveListener (listener);
		}
	}

	public static void TriggerEvent(string eventName)
	{
		UnityEvent thisEvent = null;
		// A name with no registered event does nothing.
		if (Instance.eventDictionary.TryGetValue (eventName, out thisEvent)) {
			thisEvent.Invoke ();
		}
	}

    public enum EventType
    {
        PlayerEnterTrigger,
        PlayerExitTrigger
    }
}
