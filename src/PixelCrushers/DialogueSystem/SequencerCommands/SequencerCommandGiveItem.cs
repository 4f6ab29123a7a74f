/*
 * Sequencer command that reads an item name and an integer amount from its parameters in Awake,
 * asks QuestManager to give that item, then stops at once.
 */
using UnityEngine;
namespace PixelCrushers.DialogueSystem.SequencerCommands
{
    /// <summary>
    /// Gives an item from a conversation.
    /// </summary>
    public class SequencerCommandGiveItem : SequencerCommand
    {
		string itemName;
		int amount;
        public void Awake()
        {
            itemName = GetParameter(0);
			amount = GetParameterAsInt(1);

			QuestManager.Instance.GiveItemFromConversation(itemName, amount, true);

            Stop();
        }
    }
}
