/*
 * Each time the object is enabled, plays one voice-over clip through the shared Cinematics audio
 * source after startingDelay. The clip is loaded from Resources under
 * VOs/<language>/<type>/<name>, with the English folder used when CinematicVideoController asks
 * for English only.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VoiceOver : MonoBehaviour
{
    public VoiceOverType voiceOverType;
    public enum VoiceOverType
    {
        Intro, Outro
    }

    public float startingDelay;



    public AudioClip voiceOver;

    
    private void OnEnable()

    {
        InitLocalization();

        StartCoroutine(StartVoiceOver());
    }

    /// <summary>
    /// Load localization
    /// </summary>
    void InitLocalization()
    {

        string currentLangue = I2.Loc.LocalizationManager.CurrentLanguageCode;

        if (CinematicVideoController.Instance != null)
        {
			if (CinematicVideoController.Instance.isVOInEnglishOnly)
			{
				currentLangue = CinematicVideoController.Instance.defaultEnglishFolder;
			}
		
        }

		// With the defaults and English only on, the path is VOs/En/Intro/CinIntro01; a missing
		// clip leaves voiceOver null and nothing plays.
		string voiceOverPath = "VOs/" + currentLangue + "/" + voiceOverType.ToString() + "/" + cinIntroVoiceOver;

		voiceOver = Resources.Load<AudioClip>(voiceOverPath);

    }

    IEnumerator StartVoiceOver()
    {
		yield return new WaitForSeconds(startingDelay);


		if (Cinematics.Instance && voiceOver != null)
        {

			// Replaces whatever clip the shared source holds, cutting off any voice over still
			// playing.
			Cinematics.Instance.voiceOverAudioSource.clip = voiceOver;

			Cinematics.Instance.voiceOverAudioSource.Play();
		}
    }

    public string cinIntroVoiceOver = "CinIntro01";

}
