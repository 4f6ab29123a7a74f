using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The audio section of the settings menu. Each volume slider carries a UIAudioSliderUpdate, whose
/// flags name its channel (ambiance, UI, music, else master) and which sets the mixer live; this
/// script keeps the sliders and the settings copies in step.
/// </summary>
public class UISettingsAudio : MonoBehaviour
{
    private List<UIAudioSliderUpdate> AudioSliders { get; set; } = new List<UIAudioSliderUpdate>();
    /// <summary>
    /// True while the sliders are set from the settings, so that is not taken for a player change.
    /// </summary>
    private bool IsRefreshingSliders { get; set; }

    private void Awake()
    {
        AudioSliders.AddRange(GetComponentsInChildren<UIAudioSliderUpdate>(true));
    }
    private void Start()
    {
        SetSliders(SettingsManager.CurrentPlayerGlobalSettings);
    }
    private void OnEnable()
    {
        foreach (UIAudioSliderUpdate audioSlider in AudioSliders)
        {
            audioSlider.GetComponent<Slider>().onValueChanged.AddListener((float volume) => { SliderValueChanged(audioSlider, volume); });
        }

        // Removing first keeps exactly one subscription even if OnEnable runs twice without
        // OnDisable.
        SettingsManager.SettingsHaveBeenCancelled -= SettingsHaveBeenCancelled;
        SettingsManager.SettingsHaveBeenCancelled += SettingsHaveBeenCancelled;
    }
    private void OnDisable()
    {
        foreach (UIAudioSliderUpdate audioSlider in AudioSliders)
        {
            audioSlider.GetComponent<Slider>().onValueChanged.RemoveAllListeners();
        }
        SettingsManager.SettingsHaveBeenCancelled -= SettingsHaveBeenCancelled;
    }
    /// <summary>
    /// Revert the volumes to default
    /// </summary>
    public void RevertSettingsToDefault()
    {
        foreach (UIAudioSliderUpdate audioSlider in AudioSliders)
        {
            float defaultVolume = ReturnVolume(SettingsManager.GameDefaultPlayerGlobalSettings, audioSlider);
            SetVolume(SettingsManager.CurrentPlayerGlobalSettings, audioSlider, defaultVolume);
            SetVolume(SettingsManager.ModifiedPlayerGlobalSettings, audioSlider, defaultVolume);
        }
        SetSliders(SettingsManager.GameDefaultPlayerGlobalSettings);
        SettingsManager.Instance.SettingsHaveChanged(false);
    }
    private void SettingsHaveBeenCancelled()
    {
        SetSliders(SettingsManager.CurrentPlayerGlobalSettings);
    }
    /// <summary>
    /// Moves every slider to the given volumes and sets the mixer to match, since the live mixer
    /// may still hold a volume the player dragged to.
    /// </summary>
    private void SetSliders(SettingsManager.GlobalSettings globalSettings)
    {
        IsRefreshingSliders = true;
        foreach (UIAudioSliderUpdate audioSlider in AudioSliders)
        {
            float volume = ReturnVolume(globalSettings, audioSlider);
            audioSlider.GetComponent<Slider>().value = volume;
            if (AudioManager.instance != null)
            {
                AudioManager.instance.UpdateAudioRealTime(audioSlider.isAmbiant, audioSlider.isUI, audioSlider.isMusic, volume);
            }
        }
        IsRefreshingSliders = false;
    }
    /// <summary>
    /// Only the modified copy changes; the volume is kept when the settings are saved.
    /// </summary>
    private void SliderValueChanged(UIAudioSliderUpdate audioSlider, float volume)
    {
        // If the player left the services we had to check here otherwise NRE are raised
        if (IsRefreshingSliders || SettingsManager.Instance == null)
            return;
        SetVolume(SettingsManager.ModifiedPlayerGlobalSettings, audioSlider, volume);
        SettingsManager.Instance.SettingsHaveChanged(true);
    }
    /// <summary>
    /// The flags are read in the order UpdateAudioRealTime reads them; none set means master.
    /// </summary>
    private float ReturnVolume(SettingsManager.GlobalSettings globalSettings, UIAudioSliderUpdate audioSlider)
    {
        if (audioSlider.isAmbiant)
            return globalSettings.ambianceVolume;
        if (audioSlider.isUI)
            return globalSettings.uIVolume;
        if (audioSlider.isMusic)
            return globalSettings.musicVolume;
        return globalSettings.masterVolume;
    }
    private void SetVolume(SettingsManager.GlobalSettings globalSettings, UIAudioSliderUpdate audioSlider, float volume)
    {
        if (audioSlider.isAmbiant)
            globalSettings.ambianceVolume = volume;
        else if (audioSlider.isUI)
            globalSettings.uIVolume = volume;
        else if (audioSlider.isMusic)
            globalSettings.musicVolume = volume;
        else
            globalSettings.masterVolume = volume;
    }
}
