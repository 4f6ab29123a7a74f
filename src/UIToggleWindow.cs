/*
 * Shows the panel while the toggle is on and hides it when it is off, through a listener added in
 * Awake. The panel's state is not synced until the toggle's value first changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIToggleWindow : MonoBehaviour
{
    [SerializeField]
    private Toggle toggle;

    [SerializeField]
    private GameObject toggledPanel;

    private void Awake()
    {
        // The listener ignores the new value it receives and reads toggle.isOn, which holds the
        // same value.
        toggle.onValueChanged.AddListener((a) =>
        {
            ToggleValueChanged(toggle);
        });
    }

    private void ToggleValueChanged(Toggle change)
    {
        toggledPanel.SetActive(change.isOn);
    }

    public GameObject ReturnToggleGO
    {
        get { return toggledPanel; }
    }
}
