// Stand-in for Unity UI's UnityEngine.EventSystems event data: what a pointer or selection event
// carries to its handlers. The event system fills a PointerEventData as the pointer moves and its buttons go down and up.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 scrollDelta { get; set; }
        public GameObject pointerEnter;
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
    }
}
