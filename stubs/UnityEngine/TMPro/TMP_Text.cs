// Stand-in for TextMeshPro's TMPro.TMP_Text, TextMeshProUGUI (UI text) and TextMeshPro (text in
// the world): keep their string and settings; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = string.Empty;
        [SerializeField] float m_fontSize = 36f;
        [SerializeField] int m_maxVisibleCharacters = 99999;

        public virtual string text { get { return m_text; } set { m_text = value ?? string.Empty; } }
        public float fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
        public int maxVisibleCharacters { get { return m_maxVisibleCharacters; } set { m_maxVisibleCharacters = value; } }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
