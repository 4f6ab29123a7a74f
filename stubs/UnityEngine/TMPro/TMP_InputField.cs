// Stand-in for TextMeshPro's TMPro.TMP_InputField: holds its text (setting text raises onValueChanged when it
// changes, as Unity's setter does); selected through the EventSystem (a click, Select()) it raises onSelect and takes
// what the player types (Input.inputString, a backspace taking the last character) until editing ends (Enter, or
// deselect), which raises onEndEdit before onDeselect; a click into it starts editing again. Nothing is drawn.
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

        public virtual void OnPointerClick(PointerEventData eventData) { Select(); m_Editing = true; }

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

        // Typed characters go into the field being edited; Enter ends the editing, the field staying selected.
        void Update()
        {
            if (m_Editing && Input.inputString.Length > 0)
            {
                var typed = new System.Text.StringBuilder(m_Text);
                foreach (char c in Input.inputString)
                {
                    if (c == '\b') { if (typed.Length > 0) typed.Length--; }
                    else if (c != '\n' && c != '\r') typed.Append(c);
                }
                text = typed.ToString();
            }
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
