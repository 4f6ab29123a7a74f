/*
 * Runs the intro and outro cutscenes around the Cinematics video player and a UIFade overlay.
 * TriggerCutscene may pause the game. For the outro it first fades music and screen to black, then
 * starts the matching video and polls Cinematics.IsCinematicCompleted each frame. When the video
 * ends or is skipped, the outro hands off to the main menu through LevelManager, while the intro
 * writes a marker file that IsCinematicAlreadyPlayed checks later. The cutsceneType field is
 * shared state: TriggerCutscene overwrites it, and the saved file path, fade speeds and slide
 * sprites all read it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ProtoBuf;
using System.IO;

public class Cutscenes : MonoBehaviour
{
	public static Cutscenes Instance;

	[Header("Cutscenes Properties")]
	public bool skipCinematicIntro;

	[SerializeField]
	private bool pauseGameDuringCinematics;

	[SerializeField]
	private Image cinematicImagePanel;

	[Header("Cinematics")]
	[SerializeField]
	private UIFade uIFade;

	[SerializeField]
	private CutsceneType cutsceneType;

	public List<UIFade.UIFadeSequence> uIFadeSequenceOutro = new List<UIFade.UIFadeSequence>();
	public List<UIFade.UIFadeSequence> uIFadeSequenceIntro = new List<UIFade.UIFadeSequence>();

	public List<Sprite> spritesIntro = new List<Sprite>();

	public List<Sprite> spritesOutro = new List<Sprite>();

	/// <summary>
	/// Track the current slide to display
	/// </summary>
	public int CurrentSpriteIndexPlaying { get; set; }

	public bool IsCutscenePlaying { get; set; }

	/// <summary>
	/// This is used to override the cinematic playing. This is used for debugging purposes.
	/// </summary>
	[Tooltip("This is used to override the cinematic playing. This is used for debugging purposes.")]
	[SerializeField]
	private bool OverrideCinematicDebugPlaying;

	[SerializeField]
	[ConditionalHide("OverrideCinematicDebugPlaying", true)]
	private CutsceneType OverrideCinematicType;

	[SerializeField]
	private Cinematics cinematics;

	[SerializeField]
	private Camera cinematicCamera;

	/// <summary>
	/// Delay before we start the boss fight fade sequence. We need time to save the game first
	/// </summary>
	[Tooltip("Delay before we start the boss fight fade sequence. We need time to save the game first")]
	[SerializeField]
	private float delayBeforeBossFightFadeSequence = 1;

    /// <summary>
    /// Delay before we start and fade back to the end cinematic
    /// </summary>
    [Tooltip("Delay before we start and fade back to the end cinematic")]
    [SerializeField]
    private float bossFightFadeToCinematicDelay = 0.5f;

	[SerializeField]
	private float fadeSpeedToCinematicOutro = 0.5f;

	[SerializeField]
	private float fadeSpeedToCinematicIntro = 2f;

    /// <summary>
    /// This is the fade speed to black before we return to the main menu (boss fight is over)
    /// </summary>
    [Tooltip("This is the fade speed to black before we return to the main menu (boss fight is over)")]
    [SerializeField]
    private float fadeSpeedBeforeLoadingScreen = 2f;

	private void Awake()
	{
		// Assigned unconditionally, so the last component to wake becomes the instance.
		Instance = this;
	}

	public bool IsCinematicAlreadyPlayed()
	{
		// The inspector flag makes the intro count as seen without any file on disk.
		if (skipCinematicIntro)
			return true;

		// Only the file's existence is checked; its contents are never read here.
		return File.Exists(PathsList.ReturnCinematicsFile(cutsceneType));
	}

	private void SaveCinematicsFile()
	{
		using (var file = new FileStream(PathsList.ReturnCinematicsFile(cutsceneType), FileMode.OpenOrCreate, FileAccess.Write))
		{
			// Writes one boolean true with a Base128 length prefix and field number 0.
			Serializer.SerializeWithLengthPrefix(file, true, PrefixStyle.Base128, 0);
			file.Flush();
		}
	}

	/// <summary>
	/// Trigger a cutscene/cinematic
	/// </summary>
	/// <param name="cutscene"></param>
	/// <returns></returns>
	public IEnumerator TriggerCutscene(Cutscenes.CutsceneType cutscene)
	{

		if (pauseGameDuringCinematics)
			PauseGame.Instance.PauseTheGame(true, true);

		cutsceneType = cutscene;

		// The debug override replaces the requested type, so the rest of the coroutine follows it,
		// including which file gets saved.
		if (OverrideCinematicDebugPlaying)
		{
			cutsceneType = OverrideCinematicType;
		}

		// The music fade, the delay and the black fade run only for the outro and only when a
		// MusicManager exists.
		if (cutsceneType == CutsceneType.Outro && MusicManager.Instance != null)
		{
			MusicManager.Instance.FadeInMusic(true);

			yield return new WaitForSeconds(delayBeforeBossFightFadeSequence);

			SetCutsceneImagePanelVisibility(true);

			uIFade.gameObject.SetActive(true);

			// Waiting on the nested coroutine keeps the video from starting until the fade to
			// black has finished.
			yield return StartCoroutine(FadeToBlack());

		}

		if (cutsceneType == CutsceneType.Intro)
		{
			cinematics.StartCinematic(Cinematics.CinematicType.Intro);

		}
		else if (cutsceneType == CutsceneType.Outro)
		{
            yield return new WaitForSeconds(bossFightFadeToCinematicDelay);

            cinematics.StartCinematic(Cinematics.CinematicType.Outro);

			yield return new WaitForSeconds(bossFightFadeToCinematicDelay);

			// Not awaited, so the overlay fades back while the outro video is already playing.
			StartCoroutine(FadeToInGame());
		}



		// Polled once per frame; Cinematics sets the flag when the video is within 0.1 s of its
		// length or when the skip input has been held long enough.
		while (!cinematics.IsCinematicCompleted)
		{
			yield return null;

		}

		if (cutsceneType == CutsceneType.Outro)
		{
			// After the outro the main menu is loaded additively, and no cinematics file is
			// written.
			LevelManager.Instance.UpdateLevelsInGame(LevelManager.AllLevels.MainMenu, LoadSceneMode.Additive, LevelManager.AllLevels.None, true, false, false, null);

		}
		else
		{
			// Any type other than Outro, None included, saves a file for the current cutsceneType.
			SaveCinematicsFile();
		}


		yield return null;
	}

	/// <summary>
	/// Fade ingame to escape cutscene or if we skip the intro cutscene
	/// </summary> 
	public IEnumerator FadeToInGame(bool autoHide = false, bool isReturningMainMenu = false)
	{

		// Speed priority: returning to the main menu first, then the outro speed, otherwise the
		// intro speed.
		if (isReturningMainMenu)
		{
			uIFade.fadeSpeed = fadeSpeedBeforeLoadingScreen;
		}
		else if (cutsceneType == CutsceneType.Outro)
		{
			uIFade.fadeSpeed = fadeSpeedToCinematicOutro;
		}
		else
		{
			uIFade.fadeSpeed = fadeSpeedToCinematicIntro;
		}

		uIFade.AutoHide = autoHide;

		yield return StartCoroutine(uIFade.FadeMe(false, uIFade.gameObject));
	}

	public IEnumerator FadeToBlack()
	{
		yield return StartCoroutine(uIFade.FadeMe(true, uIFade.gameObject));
	}

	public void SetCutsceneImagePanelVisibility(bool isVisible)
	{
		// Every show or hide restarts the slide sequence at the first sprite.
		CurrentSpriteIndexPlaying = 0;

		cinematics.gameObject.SetActive(isVisible);

		IsCutscenePlaying = isVisible;

		if (!isVisible)
		{
			// Hiding stops the video, resets the skip indicator and turns the fade overlay off.
			cinematics.StopCinematic();
			uIFade.gameObject.SetActive(false);
		}


		cinematicCamera.gameObject.SetActive(isVisible);
	}

	/// <summary>
	/// Display the next slide
	/// </summary>
	public void DisplayNextCinematicSlide()
	{

		if (CurrentSpriteIndexPlaying >= spritesIntro.Count || CurrentSpriteIndexPlaying >= spritesOutro.Count)
		{
			SetCutsceneImagePanelVisibility(false);
		}

		switch (cutsceneType)
		{
			case Cutscenes.CutsceneType.Intro: cinematicImagePanel.sprite = spritesIntro[CurrentSpriteIndexPlaying]; break;
			case Cutscenes.CutsceneType.Outro: cinematicImagePanel.sprite = spritesOutro[CurrentSpriteIndexPlaying]; break;
		}


        // Only non-intro cutscenes advance the index and re-show the cinematics object; for the
        // intro this call leaves the index unchanged.
        if (cutsceneType != CutsceneType.Intro)
        {
            if (!cinematics.gameObject.activeSelf)
            {
                IsCutscenePlaying = true;
                cinematics.gameObject.SetActive(true);
            }
            CurrentSpriteIndexPlaying += 1;
        }
 

	}

	public enum CutsceneType
	{
        None, Intro, Outro

    }


}
