// Stand-in for Unity UI's UnityEngine.EventSystems.EventSystem: keeps the selected GameObject, sends
// the deselect and select events when the selection moves, and answers whether the pointer
// (Input.mousePosition) is over a raycast-target graphic of an enabled GraphicRaycaster's canvas.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        // Enabled event systems in the order they were enabled; the first one is current.
        static readonly List<EventSystem> s_Enabled = new List<EventSystem>();

        public static EventSystem current { get { return s_Enabled.Count > 0 ? s_Enabled[0] : null; } }

        GameObject m_CurrentSelected;

        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
        public bool alreadySelecting { get; private set; }

        void OnEnable() { s_Enabled.Add(this); }
        void OnDisable() { s_Enabled.Remove(this); }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (alreadySelecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            if (selected == m_CurrentSelected) return;
            alreadySelecting = true;
            try
            {
                Send<IDeselectHandler>(m_CurrentSelected, h => h.OnDeselect(new BaseEventData(this)));
                m_CurrentSelected = selected;
                Send<ISelectHandler>(selected, h => h.OnSelect(new BaseEventData(this)));
            }
            finally
            {
                alreadySelecting = false;
            }
        }

        public bool IsPointerOverGameObject()
        {
            Vector2 pointer = Input.mousePosition;
            foreach (var raycaster in FindObjectsOfType<GraphicRaycaster>())
                if (raycaster.Hits(pointer)) return true;
            return false;
        }

        // Runs the handler on each of the GameObject's active and enabled components implementing it.
        internal static void Send<T>(GameObject target, Action<T> handler) where T : IEventSystemHandler
        {
            if (target == null) return;
            foreach (var component in target.GetComponents<T>())
                if (!(component is Behaviour b) || b.isActiveAndEnabled) handler(component);
        }
    }
}
