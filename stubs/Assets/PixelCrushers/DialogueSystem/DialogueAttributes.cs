// Stand-in for the Dialogue System's inspector attributes (QuestPopup, QuestEntryPopup, QuestState, VariablePopup,
// ActorPopup, ConversationPopup): in the editor they draw a picker of the database's names; here they only mark the field.
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class QuestPopupAttribute : PropertyAttribute
    {
        public bool showReferenceDatabase;
        public QuestPopupAttribute(bool showReferenceDatabase = false) { this.showReferenceDatabase = showReferenceDatabase; }
    }

    public class QuestEntryPopupAttribute : PropertyAttribute
    {
    }

    public class QuestStateAttribute : PropertyAttribute
    {
    }

    public class VariablePopupAttribute : PropertyAttribute
    {
        public bool showReferenceDatabase;
        public VariablePopupAttribute(bool showReferenceDatabase = false) { this.showReferenceDatabase = showReferenceDatabase; }
    }

    public class ActorPopupAttribute : PropertyAttribute
    {
    }

    public class ConversationPopupAttribute : PropertyAttribute
    {
    }
}
