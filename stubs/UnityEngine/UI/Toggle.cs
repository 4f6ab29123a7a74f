// Stand-in for Unity UI's UnityEngine.UI.Toggle and ToggleGroup: an on/off control that raises
// onValueChanged when its state changes, and that a left click flips while it is active and
// interactable; toggles of an active group turn the others off, and a group that does not allow
// switching off keeps one toggle on.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public Graphic graphic;
        [SerializeField] ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group == value) return;
                if (m_Group != null) m_Group.Toggles.Remove(this);
                m_Group = value;
                if (m_Group != null && IsActive())
                {
                    m_Group.Register(this);
                    if (m_IsOn && m_Group.IsActive()) m_Group.NotifyToggleOn(this, true);
                }
            }
        }

        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.IsActive() && IsActive())
            {
                if (m_IsOn) m_Group.NotifyToggleOn(this, sendCallback);
                else if (!m_Group.allowSwitchOff && !m_Group.AnyTogglesOn())
                {
                    m_IsOn = true; // the group keeps its last toggle on: nothing changed
                    return;
                }
            }
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && isActiveAndEnabled && IsInteractable()) isOn = !isOn;
        }

        void OnEnable() { if (m_Group != null) m_Group.Register(this); }
        void OnDisable() { if (m_Group != null) m_Group.Toggles.Remove(this); }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        [NonSerialized] List<Toggle> m_Toggles; // the enabled toggles of this group

        internal List<Toggle> Toggles { get { return m_Toggles ?? (m_Toggles = new List<Toggle>()); } }

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        internal void Register(Toggle toggle) { if (!Toggles.Contains(toggle)) Toggles.Add(toggle); }

        internal void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            foreach (var other in Toggles.ToArray())
            {
                if (other == toggle) continue;
                if (sendCallback) other.isOn = false;
                else other.SetIsOnWithoutNotify(false);
            }
        }

        internal bool AnyTogglesOn() { return Toggles.Any(t => t.isOn); }

        public IEnumerable<Toggle> ActiveToggles() { return Toggles.Where(t => t.isOn); }
    }
}
