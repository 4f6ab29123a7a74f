using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;


public class Cinematics : MonoBehaviour
{
    /// <summary>
    /// Singleton
    /// </summary>
    public static Cinematics Instance { get; set; }

    public AudioSource voiceOverAudioSource;

    /// <summary>
    /// Displays the current video time
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI textMeshProUGUIVideoTime;

    [SerializeField]
    private VideoPlayer videoPlayer;

    [SerializeField]
    private GameObject skipImage;


    [SerializeField]
    private Image skipImageProgress;

    [SerializeField]
    private VideoClip clipIntro;

    [SerializeField]
    private VideoClip clipOutro;


    private int currentTextIndex = 0;

    private int previousTextIndex = 0;

    public List<CinematicProperty> cinematicProperties = new List<CinematicProperty>();

    public List<CinematicProperty> cinematicPropertiesOutro = new List<CinematicProperty>();

	/// <summary>
	/// Cinematic playing for intro or outro
	/// </summary>
	private List<CinematicProperty> cinematicPropertiesPlaying = new List<CinematicProperty>();

    /// <summary>
    /// Pass the cinematic
    /// </summary>
    public bool IsCinematicCompleted { get; private set; }


	[Header("Skip Options")]
	private bool isInputHeld = false;
    public float holdDuration = 1f;
    private float inputStartTime;

    /// <summary>
    /// Types of cinematics
    /// </summary>
	public enum CinematicType
	{
        Intro,
        Outro

    }

    [System.Serializable]
	public class CinematicProperty
    {
        /// <summary>
        /// Voice over IDs to play for displaying subtitles
        /// </summary>
        public string[] cinIds;

        /// <summary>
        /// Subtitles label
        /// </summary>
        public GameObject displayTextLabel;

        /// <summary>
        /// Video time at which the subtitle is displayed
        /// </summary>
        public float startTime;

        /// <summary>
        /// Whether the subtitle has been displayed
        /// </summary>
        public bool hasPlayed;
    }



    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void StartCinematic(CinematicType cinematicType)
    {

        if (cinematicType == CinematicType.Intro)
        {
            videoPlayer.clip = clipIntro;
        }
        else if (cinematicType == CinematicType.Outro)
        {
            videoPlayer.clip = clipOutro;

        }

        IsCinematicCompleted = false;

		isInputHeld = false;

        // A copy of the list is played from its first subtitle, with no label of an earlier
        // cinematic left shown.
        cinematicPropertiesPlaying = cinematicType == CinematicType.Intro ? new List<CinematicProperty>(cinematicProperties) : new List<CinematicProperty>(cinematicPropertiesOutro);
        currentTextIndex = 0;
        previousTextIndex = 0;
        foreach (CinematicProperty property in cinematicProperties.Concat(cinematicPropertiesOutro))
        {
            property.hasPlayed = false;
            property.displayTextLabel.SetActive(false);
        }

        videoPlayer.Play();
    }

    public void StopCinematic()
    {
        videoPlayer.Stop();

		skipImageProgress.fillAmount = 1;

		skipImage.SetActive(false);

	}

    private void DisplaySubtitle()
    {
        // Guards against an empty list or an index past its end.
        if (currentTextIndex + 1 > cinematicPropertiesPlaying.Count)
        {
            return;
        }

        // Hides the previous subtitle before showing the current one, so only one label is visible
        // at a time.
        if(cinematicPropertiesPlaying[previousTextIndex].hasPlayed)
            cinematicPropertiesPlaying[previousTextIndex].displayTextLabel.SetActive(false);


        cinematicPropertiesPlaying[currentTextIndex].displayTextLabel.SetActive(true);



        cinematicPropertiesPlaying[currentTextIndex].hasPlayed = true;

        previousTextIndex = currentTextIndex;

        // increase count after setting subtitle and voice over
        if (cinematicPropertiesPlaying.Count > currentTextIndex + 1)
        {
            currentTextIndex++;
        }


    }


    private void Update()
    {
		// Skipping only completes the cinematic flag; the video itself is stopped elsewhere.
		if (videoPlayer.isPlaying && !IsCinematicCompleted && SkipCinematic())
	    {
                IsCinematicCompleted = true;
        }

         double videoPlayerTime = videoPlayer.time;

        if (textMeshProUGUIVideoTime.gameObject.activeSelf)
        {
            textMeshProUGUIVideoTime.text = System.Math.Round(videoPlayerTime, 1).ToString();
        }

        // on cinematic start
        if (videoPlayer.isPlaying && currentTextIndex < cinematicPropertiesPlaying.Count && videoPlayerTime >= cinematicPropertiesPlaying[currentTextIndex].startTime && !cinematicPropertiesPlaying[currentTextIndex].hasPlayed && !IsCinematicCompleted)
        {
			DisplaySubtitle();
		}


        //Video cannot end compared with video length so we need this method
        if (videoPlayerTime + 0.1f >= videoPlayer.length && !IsCinematicCompleted)
        {
    
            IsCinematicCompleted = true;
		}
    }


	private bool SkipCinematic()
	{

		if (Input.anyKeyDown)
		{
            isInputHeld = true;
            //Record the time when the requirement is fulfilled
			inputStartTime = Time.time;
		}

		if (isInputHeld)
		{
            // Cancels a pending WaitForHide so the skip image is not hidden while a key is still
            // held.
            StopAllCoroutines();

            //Enable the skip prefab once an input is sensed
            if (!skipImage.activeSelf)
            {
                skipImage.SetActive(true);
            }

			var timeElapsed = Time.time - inputStartTime;
            // The fill only counts down while held; for example with holdDuration 1 it drops about
            // 1 per second, matching the elapsed-time check.
            skipImageProgress.fillAmount -= Time.deltaTime;

			if (timeElapsed >= holdDuration)
            {
                // skip the cinematic
                return true;
            }
            else
            {
                //Stop the action if the requirement is not full filled
                if (!Input.anyKey)
				{
					isInputHeld = false;
					skipImageProgress.fillAmount = 1;
                    // A released key resets the progress and hides the prompt one second later.
                    StartCoroutine(WaitForHide());
				}
			}
        }


		return false;
	}
    IEnumerator WaitForHide()
    {
        yield return new WaitForSeconds(1);
        //Remove the skip prefab
        skipImage.SetActive(false);
    }
}
