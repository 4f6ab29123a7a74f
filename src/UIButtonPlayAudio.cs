/*
 * On click, plays one UI sound chosen by the flags below, or the plain press clip if none is set.
 */
using UnityEngine;

public class UIButtonPlayAudio : UIButtonBase
{
    [Header("If nothing is selected, will play the \"pressButton\" clip by default.")]

    [SerializeField] bool isPlayingSubButtons;
    [SerializeField] bool isPlayingInteractButtons;
    [SerializeField] bool isPlayingRuneButton;
    [SerializeField] bool isPlayingForbiddenButton;

    public override void ButtonClicked()
    {
        base.ButtonClicked();

        // Only one sound plays; when several flags are set, the earliest in this chain wins, e.g.
        // sub and rune both set plays the sub button sound.
        if (isPlayingSubButtons)
            UIAudioManager.Instance.PlaySubButtonPressed();
        else if (isPlayingInteractButtons)
            UIAudioManager.Instance.PlayButtonInteract();
        else if (isPlayingRuneButton)
            UIAudioManager.Instance.PlayClip(UIAudioManager.Instance.clickRunes);
        else if (isPlayingForbiddenButton)
            UIAudioManager.Instance.PlayForbiddenItem();
        else
            UIAudioManager.Instance.PlayButtonPressed();
    }
}
