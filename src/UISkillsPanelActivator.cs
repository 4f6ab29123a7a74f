using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// It's hard to see how effective this class is. Could it all be done within UISetCurrentSkill?
/// 
/// Should be called by a parent group to individual pieces of UI, as it could null ref this method
/// if called before the Play() method is called.
/// </summary>
public class UISkillsPanelActivator : MonoBehaviour
{
    [Tooltip("Used in the main menu to reset the character when we create a new one")]
    [SerializeField] private bool resetCurrentSelectedPlayer = false;

    [Tooltip("When we load / reload a level from a save game we init the UI icons")]
    [SerializeField] private UICreateSkills uICreateSkills = null;
    [Tooltip("When we load / reload a level from a save game we init the UI icons")]
    [SerializeField] private UICreateTraits uICreateTraits = null;

    private void OnEnable()
    {
        StartCoroutine(WaitForInit());
    }

    private IEnumerator WaitForInit()
    {
        // The short delay lets other managers finish initialising before skills and traits are
        // built.
        yield return new WaitForSeconds(.1f);

        if (resetCurrentSelectedPlayer)
        {
            // Resets selection to index 0 so a newly created character starts from the first slot.
            PlayerManager.CurrentSelectedPlayer = 0;
        }

        if (uICreateSkills)
        { 
            uICreateSkills.InitializeSkills(); 
        }
            
        if (uICreateTraits)
        {
            uICreateTraits.GenerateUITraits();
        }
    }
}
