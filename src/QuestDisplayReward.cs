/*
 * Shows the selected quest's rewards in the quest log and hides them by fading a CanvasGroup.
 * UpdateRewardListOnUIQuestUpdate is the entry point when a quest is selected or deselected. It
 * records which quest panel is open at that moment, asks QuestManager for the item rewards and XP,
 * and rebuilds the entries through UpdateRewardList. QuestPanelChanged later compares the recorded
 * panel with the one now open. The rewards stay hidden while another panel is shown and reappear
 * when the player returns with a quest still selected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestDisplayReward : MonoBehaviour
{
    [Tooltip("As the reward is increasing with the player's level, we don't want to display it.")]
    [SerializeField] private bool shouldDisplayXPReward;
    [SerializeField] private CanvasGroup myCanvasGroup;
    [SerializeField] private GameObject rewardTemplate;
    [SerializeField] private GameObject rewardXPTemplate;
    /// <summary>
    /// Item entries cloned from rewardTemplate; all of them are destroyed and recreated on each
    /// rebuild.
    /// </summary>
    private List<GameObject> myListOfRewards = new List<GameObject>();
    /// <summary>
    /// Single XP entry, created on first use and kept across rebuilds.
    /// </summary>
    GameObject currentRewardXP;
    /// <summary>
    /// Panel that was open when the rewards were last loaded; None until the first quest is
    /// selected.
    /// </summary>
    QuestManager.QuestPanels myCurrentSelectedQuestPanel;
    private bool isQuestSelected;

    public void QuestPanelChanged()
    {
        // A different panel is now open than the one these rewards belong to, so they are hidden.
        if (myCurrentSelectedQuestPanel != QuestManager.QuestPanels.None && myCurrentSelectedQuestPanel != QuestManager.Instance.CurrentOpenedQuestPanel)
        {
            UpdateCanvasVisibility(false);
            return;
        }

        if (myCurrentSelectedQuestPanel != QuestManager.QuestPanels.None)
        {
            // Shown again only while a quest is still selected; with no selection, visibility is
            // left unchanged.
            if (isQuestSelected)
            {
                UpdateCanvasVisibility(true);
            }
        }
    }

    public void UpdateRewardListOnUIQuestUpdate(bool isDisplayQuest)
    {
        isQuestSelected = isDisplayQuest;
        if (!isDisplayQuest)
        {
            UpdateCanvasVisibility(false);
            return;
        }

        myCurrentSelectedQuestPanel = QuestManager.Instance.CurrentOpenedQuestPanel;
        var rewards = QuestManager.Instance.ReturnRewardItems(out var xpReward);
        // A null or empty item dictionary hides the block even when XP is positive, so XP is never
        // shown on its own.
        if (rewards == null || rewards.Count <1)
        {
            UpdateCanvasVisibility(false);
            return;
        }

        UpdateRewardList(rewards, xpReward, isDisplayQuest);
    }

    private bool ReturnIfQuestDetailsAreVisible()
    {
        for (int i = 0; i < transform.parent.childCount; i++)
        {
            if(transform.parent.GetChild(i).gameObject.activeSelf && transform.parent.GetChild(i).name != name)
            {
                return true;
            }
        }
        return false;
    }

    private void UpdateRewardList(Dictionary<string,int> items, int xp, bool isDisplayQuest)
    {
        // SetCanvasVisibility sets the alpha too; it reports false only when there are no items
        // and XP is below 1.
        SetCanvasVisibility(items, xp, isDisplayQuest, out var canSetRewards);
        if (!canSetRewards)
        {
            return;
        }

        // The XP entry is created once and reused; it is hidden when XP is zero or
        // disabled.
        if (xp >0 && shouldDisplayXPReward)
        {   if(currentRewardXP == null && isDisplayQuest)
            {
                currentRewardXP = Instantiate(rewardXPTemplate, transform);
            }
            currentRewardXP.SetActive(isDisplayQuest);
            currentRewardXP.GetComponent<QuestReward>().XP = xp;
        }
        else
        {
            Utils.DebugCustomDisplay(true,null,Utils.DebugCode.Quests,"No xp to give, disabling the xp text in the quest log.");
            if (currentRewardXP != null)
            {
                currentRewardXP.SetActive(false);
            }
        }

        // Old entries are destroyed before new ones are made, so entries don't pile up across
        // selections.
        for (int i = 0; i < myListOfRewards.Count; i++)
        {
            Destroy(myListOfRewards[i]);
        }

        myListOfRewards.Clear();

        if (!isDisplayQuest)
        {
            return;
        }
        foreach (KeyValuePair<string,int> item in items)
        {
            // Clones are placed beside the template and activated explicitly, so they show even if
            // the template itself is inactive.
            GameObject currentReward = Instantiate(rewardTemplate, rewardTemplate.transform.parent);
            currentReward.SetActive(true);
            currentReward.GetComponent<QuestReward>().ItemName = item.Key;
            currentReward.GetComponent<QuestReward>().ItemCnt = item.Value;
            // Each item entry gets a reference to the XP entry, which is null if an XP entry was
            // never created.
            currentReward.GetComponent<QuestReward>().XpRewardParent = currentRewardXP;
            myListOfRewards.Add(currentReward);
        }
    }

    private void SetCanvasVisibility(Dictionary<string,int> items, int xp, bool isDisplayQuest, out bool hasReward)
    {
        hasReward = true;
        if (items.Count < 1 && xp < 1)
        {
            UpdateCanvasVisibility(false);
            hasReward = false;
            return;
        }
        UpdateCanvasVisibility(isDisplayQuest);
    }

    private void UpdateCanvasVisibility(bool isDisplayQuest)
    {
            // Alpha 0 plus non-interactable hides the block without deactivating the GameObject.
            myCanvasGroup.alpha = isDisplayQuest? 1f : 0f;
            myCanvasGroup.interactable = isDisplayQuest;
    }
}
