// Stand-in for TextMeshPro's TMPro.TMP_InputField: holds the text the host types in (setting text raises
// onValueChanged when it changes, as Unity's setter does); selected through the EventSystem (a click, Select())
// it raises onSelect, and onEndEdit when editing ends (Enter, or deselect) before onDeselect. Nothing is drawn.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable, IPointerClickHandler
    {
        [SerializeField] string m_Text = string.Empty;
        [System.NonSerialized] bool m_Editing;

        public UnityEvent<string> onValueChanged { get; set; } = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit { get; set; } = new UnityEvent<string>();
        public UnityEvent<string> onSelect { get; set; } = new UnityEvent<string>();
        public UnityEvent<string> onDeselect { get; set; } = new UnityEvent<string>();

        public string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text == (value ?? string.Empty)) return;
                m_Text = value ?? string.Empty;
                onValueChanged.Invoke(m_Text);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData) { Select(); }

        public override void OnSelect(BaseEventData eventData)
        {
            m_Editing = true;
            onSelect.Invoke(m_Text);
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            EndEdit();
            onDeselect.Invoke(m_Text);
        }

        // Enter ends the editing; the field stays selected.
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) EndEdit();
        }

        void EndEdit()
        {
            if (!m_Editing) return;
            m_Editing = false;
            onEndEdit.Invoke(m_Text);
        }
    }
}
