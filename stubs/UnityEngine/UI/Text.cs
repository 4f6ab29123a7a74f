// Stand-in for Unity UI's UnityEngine.UI.Text: keeps its string; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = string.Empty;
        [SerializeField] bool m_RichText = true;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
        public bool supportRichText { get { return m_RichText; } set { m_RichText = value; } }
    }
}
