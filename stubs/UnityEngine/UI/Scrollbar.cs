// Stand-in for Unity UI's UnityEngine.UI.Scrollbar: a 0..1 value with a direction.
namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        [SerializeField] Direction m_Direction = Direction.LeftToRight;
        [SerializeField] float m_Value;

        public Direction direction { get { return m_Direction; } set { m_Direction = value; } }

        public float value
        {
            get { return m_Value; }
            // Unlike Unity's, this setter raises no onValueChanged event.
            set { m_Value = Mathf.Clamp01(value); }
        }
    }
}
