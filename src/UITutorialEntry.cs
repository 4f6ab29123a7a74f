/*
 * One row of the tutorial list whose button toggles its description. AddTutorialEvent stores the
 * section and writes the title and description keys; the description key is the title key plus the
 * manager's suffix.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITutorialEntry : MonoBehaviour
{
    private TutorialManager.TutorialSection TutorialSection { get; set; }
    private Button ExpandableButton { get; set; }

    [SerializeField]
    private TextMeshProUGUI titleTextMesh;
    [SerializeField]
    private TextMeshProUGUI descTextMesh;

    private void OnEnable()
    {
        if (!ExpandableButton)
        {
            ExpandableButton = GetComponentInChildren<Button>();
        }

        // Added on every enable; OnDisable removes all listeners, so they don't pile up.
        ExpandableButton.onClick.AddListener(() => { ButtonPressed(); });
    }

    private void OnDisable()
    {
        ExpandableButton.onClick.RemoveAllListeners();
    }

    public void AddTutorialEvent(TutorialManager.TutorialSection section)
    {
        TutorialSection = section;
        SetText(section);
    }

    private void SetText(TutorialManager.TutorialSection section)
    {
        titleTextMesh.text = "Tutorials/" + section.ToString();
        descTextMesh.text = "Tutorials/" + section.ToString() + TutorialManager.descSuffixTutorial;
    }

    private void ButtonPressed()
    {
        // Uses the active-in-hierarchy state, so toggling while a parent is inactive always
        // activates the description.
        descTextMesh.gameObject.SetActive(!descTextMesh.gameObject.activeInHierarchy);
    }
}
