/*
 * Replaces each quest log entry's text with a localized per-entry details field when the quest
 * defines one, and otherwise keeps the base entry text.
 */
using PixelCrushers.DialogueSystem;

public class StandardUIQuestLogWindowOverride : StandardUIQuestLogWindow
{
    protected override QuestInfo GetQuestInfo(string group, string questName)
    {
        var questInfo = base.GetQuestInfo(group, questName);
        // Check for custom quest entries in the Quest:
        for (int i = 0; i < questInfo.Entries.Length; i++)
        {
            // Detail fields are numbered from 1, so array slot 0 reads "Entry 1 Details".
            var entryDetails = DialogueLua.GetLocalizedQuestField(questName, string.Format("Entry {0} Details", i + 1)).asString;
            if (!string.IsNullOrEmpty(entryDetails))
            {
                questInfo.Entries[i] = FormattedText.Parse(entryDetails);
            }            
        }

        return questInfo;
    }
}
