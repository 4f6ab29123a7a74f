/*
 * Forwards a panel's toggle state to the tooltip manager. Start hooks every value change of the
 * Toggle, then waits for the manager singleton before registering the Toggle's starting state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TooltipHelper : MonoBehaviour
{
    [SerializeField]
    private UIPanelType.PanelType myPanel;

    private Toggle myToggle;

    IEnumerator Start()
    {
        if (myToggle == null)
        {
            myToggle = GetComponent<Toggle>();
        }

        if (myToggle)
        {
            myToggle.onValueChanged.AddListener((bool isSelected) =>
            {
                Clicked(isSelected);
            });
        }

        // Checks once per frame, because the manager only sets its instance in its own OnEnable,
        // which may run later than this Start.
        while (TooltipManager.Instance == null)
        {
            yield return null;
        }

        TooltipManager.Instance.AddTooltipHelper(myPanel, myToggle.isOn);
    }

    private void Clicked(bool isSelected)
    {
        TooltipManager.Instance.UpdateToolTipHelper(myPanel, isSelected);
    }
}
