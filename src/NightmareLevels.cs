/*
 * Sets up and tears down one nightmare level. EnableNightmarePlayerSetup applies the player
 * settings and registers the aura transition as its shared instance. EnableNightmareLevelSetup
 * toggles NPC barks. Passing true activates one random group and its first child named with
 * "level0"; passing false disables the active groups and restores the settings and the aura
 * strength. Level items are cleared through NightmareManager both during teardown and when this
 * component is disabled.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script to manage the setup of each nightmare levels.
/// </summary>
public class NightmareLevels : MonoBehaviour
{
    public LevelManager.AllLevels nightmareLevel = LevelManager.AllLevels.Nightmare_Easy;
    public List<GameObject> initializeGroup = new List<GameObject>();

    public NightmareSettings nightmareSettings;
    public NightmareEffectTransition nightmareEffectTransition;

    public void EnableNightmarePlayerSetup()
    {
        nightmareSettings.SetNightmareSettings(true);

        //Player aura effect 
        nightmareEffectTransition.SetNightmareEffectTransition(true);
    }

    public void EnableNightmareLevelSetup(bool shouldEnabled)
    {
        NPCBarksSetup.Instance.SetNPCBarks(shouldEnabled);

        if (shouldEnabled == true)
        {
            //turn on one random setup for the nightmare level
            int randomSetuprange = Random.Range(0, initializeGroup.Count);
            // Integer Random.Range leaves out its upper bound, so the index is valid unless
            // initializeGroup is empty.
            initializeGroup[randomSetuprange].SetActive(true);

            //Find the matching name instead of lastchild for added level setups
            for (int c = 0; c < initializeGroup[randomSetuprange].transform.childCount; c++)
            {
                // The match ignores case and the break keeps only the first match; if no child
                // matches, only the group itself is active.
                if (initializeGroup[randomSetuprange].transform.GetChild(c).name.Contains("level0", System.StringComparison.OrdinalIgnoreCase))
                {
                    initializeGroup[randomSetuprange].transform.GetChild(c).gameObject.SetActive(true);
                    break;
                }
            }
        }
        else
        {
            DisableLevel();

            nightmareSettings.SetNightmareSettings(false);

            //Player aura effect 
            nightmareEffectTransition.SetNightmareEffectTransition(false);
        }
    }

    /// <summary>
    /// Called when we're exiting the nightmare level.
    /// </summary>
    private void DisableLevel()
    {
        for (int i = 0; i < initializeGroup.Count; i++)
        {
            if (initializeGroup[i].activeSelf == true)
            {
                for (int j = 0; j < initializeGroup[i].transform.childCount; j++)
                {
                    // Children whose names contain "level" but not "levelsetup" are switched off.
                    // For example, "Level01" is deactivated while "LevelSetup_A" is left as it is.
                    if (initializeGroup[i].transform.GetChild(j).name.Contains("levelsetup", System.StringComparison.OrdinalIgnoreCase) == false
                    && initializeGroup[i].transform.GetChild(j).name.Contains("level", System.StringComparison.OrdinalIgnoreCase) == true)
                    {
                        initializeGroup[i].transform.GetChild(j).gameObject.SetActive(false);
                    }
                }

                initializeGroup[i].SetActive(false);
            }
        }

        // OnDisable also calls ClearItemsInLevel, so items are cleared even when the component is
        // disabled without this teardown.
        NightmareManager.Instance.ClearItemsInLevel();
    }

    private void OnDisable()
    {
        NightmareManager.Instance.ClearItemsInLevel();
    }
}
