/*
 * Adds the serialized journalEntries to JournalManager after delayDisplay seconds. It starts
 * either directly through TriggerJournalEvent or through EnteredTrigger when a player collider
 * enters, and the player path stops once an add has completed and set IsTriggered.
 */
namespace Dravivan.Environment
{
    using System.Collections;
    using UnityEngine;

    public class JournalTrigger : MonoBehaviour
    {
        [Tooltip("Set the journal entries we want to add to the journal manager.")]
        [SerializeField]
        public JournalManager.JournalEntries journalEntries;

        [Tooltip("Will wait this time before adding the journal entries")]
        [SerializeField]
        private float delayDisplay = 0.25f;

        private bool IsTriggered { get; set; }

        /// <summary>
        /// Unlike EnteredTrigger, this does not check IsTriggered, so the entries are added again
        /// on every call.
        /// </summary>
        public void TriggerJournalEvent()
        {
            StartCoroutine(DelayBeforeDisplayJournalEntry());
        }

        public void EnteredTrigger(Collider other)
        {
            if (TagsList.CompareColliderTagWithPlayer(other))
            {
                if(IsTriggered == false)
                StartCoroutine(DelayBeforeDisplayJournalEntry());
            }
        }

        /// <summary>
        /// If no JournalManager instance exists, this returns before setting IsTriggered, so a
        /// later player enter can try again.
        /// </summary>
        public IEnumerator DelayBeforeDisplayJournalEntry()
        {
            if (JournalManager.Instance == null)
            {
                yield break;
            }
            yield return new WaitForSeconds(delayDisplay);

            IsTriggered = true;

            JournalManager.Instance.AddNewJournalEntryToDict(journalEntries);
            
            yield return null;
        }

    }
}
