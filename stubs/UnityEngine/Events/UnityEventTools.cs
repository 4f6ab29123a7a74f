// Stand-in for the editor's UnityEditor.Events.UnityEventTools: how the inspector sets a persistent
// listener on an event. The host's scene and prefab builders play the inspector with it.
using UnityEngine.Events;

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) { unityEvent.AddPersistentCall(call); }
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) { unityEvent.AddPersistentCall(call); }
    }
}
