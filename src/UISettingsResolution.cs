/*
 * Left/right selector over the monitor's resolutions, reduced to one entry per width and height.
 * Start builds and sorts that list, then selects the entry matching the current settings;
 * reverting selects the game default's size instead. Matching and display ignore refresh rate.
 * Both paths store the matched list entry itself in the current settings, while arrow clicks store
 * it in the modified settings.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class UISettingsResolution : UISettingsSelect
{
    List<Resolution> allResolutions = new List<Resolution>();

    private void OnEnable()
    {
        base.OnEnable();
    }
    private void OnDisable()
    {
        base.OnDisable();
    }
    private void Start()
    {
        Resolution[] allResolutionArray = Screen.resolutions;
        // Groups by size and keeps the mode with the highest refresh rate in each group, so
        // 1920x1080 at 60 and 144 Hz leaves only the 144 Hz mode.
        allResolutions = Screen.resolutions
            .GroupBy(resolution => (resolution.width, resolution.height))
            .Select(group => group.OrderByDescending(resolution => resolution.refreshRateRatio).First())
            .ToList();

        // Appends any size from the raw list that is not already present, compared by width and
        // height.
        for (int l = 0; l < allResolutionArray.Length; l++)
        {
            bool sameResFound = false;
            for (int i = 0; i < allResolutions.Count; i++)
            {
                if (allResolutions[i].width == allResolutionArray[l].width)
                {
                    if (allResolutions[i].height == allResolutionArray[l].height)
                    {
                        sameResFound = true;
                        break;
                    }
                }
            }
            if (!sameResFound)
            {
                allResolutions.Add(allResolutionArray[l]);
            }
        }
        // Sorted by width only, so entries that share a width have no guaranteed height order.
        allResolutions.Sort((x, y) => x.width.CompareTo(y.width));
        maxIndex = allResolutions.Count - 1;

        SetCurrentResolutionIndex(false);
    }
    /// <summary>
    /// Revert the resolution settings to default
    /// </summary>
    public void RevertSettingsToDefault()
    {
        SetCurrentResolutionIndex(true);
    }
    private void SetCurrentResolutionIndex(bool isDefault)
    {
        Resolution currentResolutionToUse = isDefault == false ? SettingsManager.CurrentPlayerGlobalSettings.currentResolution : SettingsManager.GameDefaultPlayerGlobalSettings.currentResolution;
        for (int i = 0; i < allResolutions.Count; i++)
        {
            if (allResolutions[i].width == currentResolutionToUse.width)
            {
                if (allResolutions[i].height == currentResolutionToUse.height)
                {
                    currentIndex = i;
                    // Keeps the text before '@', so a Resolution string such as "1920 x 1080 @
                    // 60Hz" shows only its size.
                    string[] resoUsed = allResolutions[i].ToString().Split('@');
                    text.text = resoUsed[0];
                    SettingsManager.CurrentPlayerGlobalSettings.currentResolution = allResolutions[i];
                    break;
                }
            }
        }
    }
    public override void SetText()
    {
        string[] resoUsed = allResolutions[currentIndex].ToString().Split('@');
        text.text = resoUsed[0];
        SettingsManager.ModifiedPlayerGlobalSettings.currentResolution = allResolutions[currentIndex];
    }
}
