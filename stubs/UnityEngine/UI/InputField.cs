// Stand-in for Unity UI's UnityEngine.UI.InputField: holds the text the host types in and shows it in its
// text component (setting text raises onValueChanged when it changes, as Unity's setter does; an IntegerNumber
// field keeps only its digits and a leading '-'); editing starts
// when it is selected (a click, Select(), ActivateInputField()) and ends with onEndEdit (Enter, or deselect).
// Nothing is drawn.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler
    {
        [SerializeField] string m_Text = string.Empty;
        [System.NonSerialized] bool m_Editing;

        public enum ContentType { Standard, IntegerNumber }

        public ContentType contentType { get; set; }
        public Text textComponent { get; set; }
        public UnityEvent<string> onValueChanged { get; set; } = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit { get; set; } = new UnityEvent<string>();

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? string.Empty;
                if (contentType == ContentType.IntegerNumber)
                {
                    var kept = new System.Text.StringBuilder();
                    foreach (char c in value)
                        if ((c >= '0' && c <= '9') || (c == '-' && kept.Length == 0)) kept.Append(c);
                    value = kept.ToString();
                }
                if (textComponent != null) textComponent.text = value;
                if (m_Text == value) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }

        // Starts editing: the field takes the selection, so typed input goes to it.
        public void ActivateInputField() { Select(); m_Editing = true; }

        public virtual void OnPointerClick(PointerEventData eventData) { ActivateInputField(); }

        public override void OnSelect(BaseEventData eventData) { m_Editing = true; }

        public override void OnDeselect(BaseEventData eventData)
        {
            if (!m_Editing) return;
            m_Editing = false;
            onEndEdit.Invoke(m_Text);
        }

        // Enter ends the editing as a deselect does; the field stays selected.
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) OnDeselect(null);
        }
    }
}
