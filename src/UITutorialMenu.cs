/*
 * On each enable, adds an entry for every section in the manager's completed-tutorials dictionary
 * that this menu hasn't added yet, so earlier entries aren't duplicated.
 */
using System.Collections.Generic;
using UnityEngine;

public class UITutorialMenu : MonoBehaviour
{
    [SerializeField]
    private GameObject tutorialEntry;
    [SerializeField]
    private Transform content;

    /// <summary>
    /// Only its keys are used, to remember which sections are already shown.
    /// </summary>
    private Dictionary<TutorialManager.TutorialSection, bool> addedTutorials = new();

    private void OnEnable()
    {
        if (TutorialManager.Instance == null) return;

        foreach (var section in TutorialManager.Instance.dictOfCompletedTutorials)
        {
            if (!addedTutorials.ContainsKey(section.Key))
            {
                Instantiate(tutorialEntry, content).GetComponent<UITutorialEntry>().AddTutorialEvent(section.Key);
                addedTutorials.Add(section.Key, true);
            }
        }
    }
}
