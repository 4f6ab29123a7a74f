/*
 * Shows either the journal panel or a default message, depending on whether the journal manager
 * holds any chapter; closing the canvas resets it to the panel state.
 */
using TMPro;
using UnityEngine;

public class JournalEmptyPanel : MonoBehaviour
{
    [SerializeField] private GameObject journalPanelToHide;
    [SerializeField] private TextMeshProUGUI defaultTextMsg;

    public void OnCanvasEnabled()
    {
        #region Update Panel to see if has no journal entry
        // A count below 1 means the dictionary has no chapters, so the message replaces the panel.
        if (JournalManager.Instance.dictOfJournalEntries.Count < 1)
        {
            journalPanelToHide.SetActive(false);
            defaultTextMsg.gameObject.SetActive(true);
        }
        else
        {
            journalPanelToHide.SetActive(true);
            defaultTextMsg.gameObject.SetActive(false);
        }
        #endregion
    }

    public void OnCanvasDisabled()
    {
        #region Close EmptyPanel objects on disable
        journalPanelToHide.SetActive(true);
        defaultTextMsg.gameObject.SetActive(false);
        #endregion
    }
}
