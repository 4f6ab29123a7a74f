// Stand-in for PixelCrushers.HelpBoxAttribute: in the editor it draws a note above the field; here it keeps the note.
using UnityEngine;

namespace PixelCrushers
{
    public enum HelpBoxMessageType
    {
        Info,
        Warning
    }

    public class HelpBoxAttribute : PropertyAttribute
    {
        public string text;
        public HelpBoxMessageType messageType;

        public HelpBoxAttribute(string text, HelpBoxMessageType messageType)
        {
            this.text = text;
            this.messageType = messageType;
        }
    }
}
