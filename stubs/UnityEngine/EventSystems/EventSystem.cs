// Stand-in for Unity UI's UnityEngine.EventSystems.EventSystem and its input module: keeps the selected
// GameObject, sends the deselect and select events when the selection moves, answers whether the pointer
// (Input.mousePosition) is over a raycast-target graphic of an enabled GraphicRaycaster's canvas, and
// each frame sends the pointer's exit and enter events as the graphic under it changes, and a mouse
// button's down, up and click events to the handlers under it, and the wheel's scroll to the scroll handler under
// it; a press moves the selection to the control pressed.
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
        PointerEventData m_Pointer;
        readonly List<GameObject> m_Hovered = new List<GameObject>();
        readonly PointerEventData[] m_Buttons = new PointerEventData[3]; // each mouse button's, its press kept from down to up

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
            return GraphicRaycaster.Raycast(Input.mousePosition) != null;
        }

        // The input module's pointer pass, each frame: the raycast target drawn on top under the mouse becomes the
        // pointer's enter object (Hover), then the mouse buttons that went down or up act on it (Press), then the
        // wheel's movement goes to the first scroll handler from it up its parents.
        void Update()
        {
            if (current != this) return;
            var pointer = m_Pointer ?? (m_Pointer = new PointerEventData(this));
            Vector2 position = Input.mousePosition;
            pointer.delta = position - pointer.position;
            pointer.position = position;
            var target = GraphicRaycaster.Raycast(position);
            Hover(pointer, target);
            Press(target, position);
            pointer.scrollDelta = Input.mouseScrollDelta;
            if (pointer.scrollDelta.y != 0f) Send<IScrollHandler>(Handler<IScrollHandler>(target), h => h.OnScroll(pointer));
        }

        // The objects left, from the old enter object up to the parent it shares with the new one, hear OnPointerExit
        // (all of them when the pointer meets nothing or its old object is gone), then the objects entered, from the
        // new one up to that parent, OnPointerEnter.
        void Hover(PointerEventData pointer, GameObject target)
        {
            if (target == null || pointer.pointerEnter == null)
            {
                foreach (var left in m_Hovered.ToArray()) Send<IPointerExitHandler>(left, h => h.OnPointerExit(pointer));
                m_Hovered.Clear();
                if (target == null) { pointer.pointerEnter = null; return; }
            }
            if (pointer.pointerEnter == target) return;
            Transform shared = null;
            for (var t = target.transform; t != null && shared == null; t = t.parent)
                if (pointer.pointerEnter != null && Under(pointer.pointerEnter.transform, t)) shared = t;
            for (var t = pointer.pointerEnter != null ? pointer.pointerEnter.transform : null; t != null && t != shared; t = t.parent)
            {
                Send<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(pointer));
                m_Hovered.Remove(t.gameObject);
            }
            pointer.pointerEnter = target;
            for (var t = target.transform; t != null && t != shared; t = t.parent)
            {
                Send<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(pointer));
                m_Hovered.Add(t.gameObject);
            }
        }

        // Each mouse button that went down this frame moves the selection (PressSelection), then sends OnPointerDown to
        // the first handler from the target up its parents, which becomes its press (else the first click handler there
        // does); one that went up sends OnPointerUp to its press and, when the first click handler from the target under
        // the mouse is that press, OnPointerClick. Each button has its own event data, naming it.
        void Press(GameObject target, Vector2 position)
        {
            for (int b = 0; b < m_Buttons.Length; b++)
            {
                var data = m_Buttons[b] ?? (m_Buttons[b] = new PointerEventData(this) { button = (PointerEventData.InputButton)b });
                data.position = position;
                if (Input.GetMouseButtonDown(b))
                {
                    PressSelection(target, b == 0);
                    var down = Handler<IPointerDownHandler>(target);
                    Send<IPointerDownHandler>(down, h => h.OnPointerDown(data));
                    data.pointerPress = down ?? Handler<IPointerClickHandler>(target);
                }
                if (Input.GetMouseButtonUp(b))
                {
                    var pressed = data.pointerPress;
                    Send<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
                    if (pressed != null && Handler<IPointerClickHandler>(target) == pressed) Send<IPointerClickHandler>(pressed, h => h.OnPointerClick(data));
                    data.pointerPress = null;
                }
            }
        }

        // When the nearest select handler from the target up its parents is another object than the selected one (or
        // there is none), the selection moves: to that handler on a left press when it is an active, interactable
        // Selectable, else to nothing.
        void PressSelection(GameObject target, bool left)
        {
            var pressed = Handler<ISelectHandler>(target);
            if (pressed == m_CurrentSelected) return;
            var selectable = pressed != null ? pressed.GetComponent<Selectable>() : null;
            SetSelectedGameObject(left && selectable != null && selectable.isActiveAndEnabled && selectable.IsInteractable() ? pressed : null);
        }

        // The first GameObject from the target up its parents with an active, enabled handler of the event.
        static GameObject Handler<T>(GameObject target) where T : IEventSystemHandler
        {
            for (var t = target != null ? target.transform : null; t != null; t = t.parent)
                foreach (var component in t.gameObject.GetComponents<T>())
                    if (!(component is Behaviour b) || b.isActiveAndEnabled) return t.gameObject;
            return null;
        }

        static bool Under(Transform t, Transform parent)
        {
            for (; t != null; t = t.parent)
                if (t == parent) return true;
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
