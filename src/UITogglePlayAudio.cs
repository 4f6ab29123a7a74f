/*
 * Plays a UI click sound when the toggle changes. Turning the toggle off is silent while
 * isAudioIsOnOnly is set. Otherwise the sub-button sound takes priority over the interact sound,
 * and with neither flag set nothing plays.
 */
using UnityEngine;

public class UITogglePlayAudio : UIToggleBase
{
    [SerializeField]
    [Tooltip("Plays Audio only if the toggle is \"On\"")]
    private bool isAudioIsOnOnly = true;
    [SerializeField] private bool isPlayingSubButtons;
    [SerializeField] private bool isPlayingInteractButtons = true;
    public override void ToggleHasChanged(bool isOn)
    {
        base.ToggleHasChanged(isOn);

        if (!isOn && isAudioIsOnOnly)
            return;

        if (isPlayingSubButtons)
        {
            UIAudioManager.Instance.PlaySubButtonPressed();
        }
        else if (isPlayingInteractButtons)
        {
                UIAudioManager.Instance.PlayButtonInteract();
        }
    }
}
