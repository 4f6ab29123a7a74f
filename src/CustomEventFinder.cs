/*
 * At Start, it looks for scripts on the target GameObject that have a public method named
 * targetMethod. For each such script, it scans every scene GameObject for UnityEvent fields whose
 * persistent listeners call that method on that exact script. StartEvents picks the scripts,
 * SearchForEvent walks the scene and compares listeners, and RetreiveEvents gathers event fields
 * by reflection. Results only go to the console, each with the matching GameObject as log context
 * so it can be selected from the log.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Reflection;

// Search all methods linked to Unity event, and show GameObject of the found method(s)
public class CustomEventFinder : MonoBehaviour
{
    public GameObject   targetGameObject;
    public string       targetMethod;

    public bool         showRequiredEventsInScripts     = true;
    public bool         showFoundEventsInScripts        = false;
 
    void Start()
    {
        StartEvents();
    }

    void StartEvents()
    {
        if (targetGameObject != null)
        {
            // FindObjectsOfType skips inactive objects; the array is gathered once and reused for
            // each script that has the method.
            GameObject[]    gameObjects     = FindObjectsOfType<GameObject>();

            MonoBehaviour[]  components = targetGameObject.GetComponents<MonoBehaviour>();

            foreach (MonoBehaviour component in components)
            {
                // GetMethod with only a name finds public methods only, so a private handler with
                // that name is not matched.
                if (component.GetType().GetMethod(targetMethod) != null)
                {
                    Debug.Log("Script component with the target method found: " + component.GetType().Name);
                    SearchForEvent(component, gameObjects);
                }
            }
        }
    }

    void SearchForEvent(MonoBehaviour targetScript, GameObject[] gameObjects)
    {
        foreach (GameObject gameObject in gameObjects)
        {
            List<UnityEvent> uEvents    = RetreiveEvents(gameObject);

            if (uEvents != null)
            {
                for (int i = 0; i < uEvents.Count; i++)
                {
                    // Counts only persistent listeners, the ones saved with the object; listeners
                    // added from code through AddListener are not seen here.
                    int listenerCount   = uEvents[i].GetPersistentEventCount();
                    for (int j = 0; j < listenerCount; j++)
                    {
                        // A listener target that is not a MonoBehaviour becomes null here and
                        // never matches.
                        MonoBehaviour   callback    = uEvents[i].GetPersistentTarget(j) as MonoBehaviour;

                        string methodName   = uEvents[i].GetPersistentMethodName(j);

                        // The comparison is against this exact component instance, so the same
                        // script type on another object is not reported.
                        if ((callback == targetScript) && (methodName == targetMethod))
                        {
                            if (showRequiredEventsInScripts)
                                Debug.Log("GameObject with custom event referencing the target script and method: " + gameObject.name, gameObject);
                        }
                    }
                }
            }
        }
    }

    List<UnityEvent>    RetreiveEvents(GameObject go)
    {
        // Includes inactive children, so an event on a child is reported again under each of its
        // ancestors in the scanned array.
        MonoBehaviour[]     components  = go.GetComponentsInChildren<MonoBehaviour>(true);

        List<UnityEvent>    uEvents     = new List<UnityEvent>();

        // Search for all fields, no reliable way to do it with method name for delegates (whereas works for slot data, like Slider.SetEvent for example)
        foreach (MonoBehaviour component in components)
        {
            // Reads public and private instance fields; private fields declared in base classes
            // are not returned for the derived type.
            foreach (FieldInfo fieldInfo in component.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance))
            {
                // Matches fields typed as UnityEvent itself or as a class derived from it.
                if ((fieldInfo.FieldType == typeof(UnityEvent)) || fieldInfo.FieldType.IsSubclassOf(typeof(UnityEvent)))
                {
                    UnityEvent uEvent = (UnityEvent)fieldInfo.GetValue(component);
                    if (uEvent != null)
                        uEvents.Add(uEvent);

                    // Logged for each matching field, whether or not its value was null.
                    if (showFoundEventsInScripts)
                        Debug.Log("UnityEvent component found in script: " + component.GetType().Name);
                }
            }
        }

        return uEvents;
    }

    void RetreiveEventTriggers(GameObject go)
    {
        List<EventTrigger>  eventTriggers   = go.GetComponentsInChildren<EventTrigger>().ToList();
        if (eventTriggers != null)
        {
            for (int i = 0; i < eventTriggers.Count; ++i)
            {
                foreach (FieldInfo fieldInfo in eventTriggers[i].GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance))
                {
                    if (typeof(System.Delegate).IsAssignableFrom(fieldInfo.FieldType))
                    {
                        if ((System.Delegate)fieldInfo.GetValue(eventTriggers[i]) != null)
                            Debug.Log("EventTrigger event found: " + fieldInfo.Name);
                    }
                }
            }
        }
    }
}
