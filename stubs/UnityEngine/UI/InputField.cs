// Stand-in for Unity UI's UnityEngine.UI.InputField: holds the text the host types in.
// Nothing is drawn.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [SerializeField] string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        // Starts editing: the field takes the selection, so typed input goes to it.
        public void ActivateInputField() { Select(); }
    }
}
