/*
 * Forwards a slider's value to the audio manager; the three flags tell which audio group it sets.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAudioSliderUpdate : MonoBehaviour
{
    // control the button pressed in the script
    public bool isAmbiant = false;
    public bool isUI = false;
    public bool isMusic = false;

    #region CLASS PROPERTIES METHODS
    private Slider Slider { get; set; }
    #endregion

    void Start()
    {
        Slider = GetComponent<Slider>();
    }

    public void SliderValueChange()
	{
        // Stops calls that arrive before Start has cached the slider, or when no Slider is on this
        // object.
        if (Slider == null) return;

        #region Update Audio based on the Slider Value changed by the Player
        AudioManager.instance.UpdateAudioRealTime(isAmbiant, isUI, isMusic, Slider.value);
        #endregion
    }
}
