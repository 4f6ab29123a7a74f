/*
 * Base for cyclic option selectors. The previous and next buttons step currentIndex through
 * 0..maxIndex with wrap-around, then call the subclass's SetText and flag the settings as changed.
 * Subclasses set maxIndex in Start and add extra setup and teardown through Enable and Disable.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISettingsSelect : MonoBehaviour
{
    public Button previous;
    public Button next;
    public TextMeshProUGUI text;
    [Tooltip("if TRUE, this is used as a debug tool from the debug menu")]
    public bool isOnUIDebugTool;

    public int currentIndex;
    /// <summary>
    /// Stays 0 until a subclass sets it, so clicks before that keep the index at 0.
    /// </summary>
    protected int maxIndex;

    public void OnEnable()
    {
        if (previous != null)
            previous.onClick.AddListener(() => OnPrevious());
        if (next != null)
            next.onClick.AddListener(() => OnNext());
        Enable();
    }
    public void OnDisable()
    {
        if (previous != null)
            previous.onClick.RemoveAllListeners();
        if (next != null)
            next.onClick.RemoveAllListeners();
        Disable();
    }
    public virtual void Enable()
    {

    }
    public virtual void Disable()
    {

    }
    private void OnPrevious()
    {
        currentIndex--;
        // Wraps around: with maxIndex 2, Previous from 0 goes to 2 and Next from 2 goes to 0.
        if (currentIndex < 0)
        {
            currentIndex = maxIndex;
        }
        SettingsHaveChanged();
    }
    private void OnNext()
    {
        currentIndex++;
        if (currentIndex > maxIndex)
        {
            currentIndex = 0;
        }
        SettingsHaveChanged();
    }
    private void SettingsHaveChanged()
    {
        SetText();
        SettingsManager.Instance.SettingsHaveChanged(true);
    }
    public virtual void SetText()
    {

    }
}
