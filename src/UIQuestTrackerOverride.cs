/*
 * Extends the quest tracker so that each update, show or hide is followed, at end of frame, by
 * matching the title and background visibility to the container. TriggerTransformChildrenChanged
 * resizes the background to the content height, capped at maxHeight, and widens it for a scrollbar
 * at the cap. Before each track is set up, its completion flag comes from the quest manager, which
 * plays a completion cue.
 */
using PixelCrushers.DialogueSystem;
using System.Collections;
using UnityEngine;

public class UIQuestTrackerOverride : StandardUIQuestTracker
{
    /// <summary>
    /// Height cap for the background; reaching it adds the scrollbar width offset.
    /// </summary>
    [SerializeField]
    private float maxHeight = 300;
    [SerializeField]
    private float defaultContainerWidth = 225;
    [SerializeField]
    private float containerWidthOffsetWithScrollbar = 15;
    [SerializeField]
    private float sizeIncreaseRect = 5;    

    [SerializeField]
    private GameObject trackerTitle;
    [SerializeField]
    private RectTransform myTrackerContent;
    [SerializeField]
    private RectTransform containerBackground;

    public override void UpdateTracker()
    {
        base.UpdateTracker();
        StartCoroutine(ToggleUI());
    }

    public override void ShowTracker()
    {
        base.ShowTracker();
        StartCoroutine(ToggleUI());
    }


    public override void HideTracker()
    {
        base.HideTracker();
        StartCoroutine(ToggleUI());
    }

    IEnumerator ToggleUI()
    {
        // We wait at the end of the frame, to ensure all the other code will be executed before continuing.
        yield return new WaitForEndOfFrame();
        // Both follow the container's active flag after the base code has toggled it.
        trackerTitle.SetActive(container.gameObject.activeSelf);
        containerBackground.gameObject.SetActive(container.gameObject.activeSelf);
    }

    public void TriggerTransformChildrenChanged()
    {
        StartCoroutine(WaitAFrame());
    }

    IEnumerator WaitAFrame()
    {        
        yield return new WaitForEndOfFrame();
        // Content height plus padding, clamped to 0..maxHeight; content 180 with padding 5 gives
        // 185, while 320 gives 300.
        containerBackground.sizeDelta = new Vector2(defaultContainerWidth, Mathf.Clamp(myTrackerContent.sizeDelta.y + sizeIncreaseRect, 0, maxHeight));

        if (containerBackground.sizeDelta.y >= maxHeight)
        {
            containerBackground.sizeDelta = new Vector2(defaultContainerWidth + containerWidthOffsetWithScrollbar, containerBackground.sizeDelta.y);
        }
        else
        {
            containerBackground.sizeDelta = new Vector2(defaultContainerWidth, containerBackground.sizeDelta.y);
        }
        // Title and background show only while the tracker has instantiated items.
        trackerTitle.SetActive(instantiatedItems.Count > 0);
        containerBackground.gameObject.SetActive(instantiatedItems.Count > 0);

    }

    protected override string GetQuestEntryText(string quest, int entryNum, QuestState entryState)
    {
        return base.GetQuestEntryText(quest, entryNum, entryState);
    }

    protected override void SetupQuestTrackInstance(StandardUIQuestTrackTemplate questTrack, string quest, string heading)
    {

        var areQuestEntriesCompleted = QuestManager.Instance.ReturnQuestEntriesCompletedStatus(quest);
        var questInstance = questTrack.GetComponentInChildren<StandardUIQuestTrackTemplateOverride>();
        if (questInstance != null)
        {
            questInstance.IsQuestCompleted = areQuestEntriesCompleted;

            // The cue plays only when all entries are complete and the template does not report
            // the quest as already completed.
            if (areQuestEntriesCompleted && !questInstance.IsQuestAlreadyCompleted())
            {
                QuestManager.Instance.PlayQuestEntriesComplete();
            }
        }

        base.SetupQuestTrackInstance(questTrack, quest, heading);
    }
}
