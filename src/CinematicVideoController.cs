using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Video;


public class CinematicVideoController : MonoBehaviour
{
    [SerializeField]
    private VideoPlayer videoPlayer;

    /// <summary>
    /// The cinematics clip which will have sound frequency slices
    /// </summary>
    [SerializeField]
    private Cinematics cinematics;

    /// <summary>
    /// Singleton property
    /// </summary>
    public static CinematicVideoController Instance;

    /// <summary>
    /// Code of the current game language
    /// </summary>
    public string currentLangue;

    public VoiceOverType voiceOverType;

    /// <summary>
    /// Voice overs for DRG dialogues
    /// </summary>
    public List<AudioClip> voiceOvers = new List<AudioClip>();


    public GenericDictionary<double, double> videoPlayRates = new GenericDictionary<double, double>();

    /// <summary>
    /// The delay before each voice over starts
    /// </summary>
    public double delayBeforeVoiceOverStart = 0.5;

    public double delayAfterVoiceOverEnds = 1;


    [Tooltip("If true, the VO will be played in English only.")]
    public bool isVOInEnglishOnly = true;

    [ConditionalHide("isVOInEnglishOnly", true)]
    public string defaultEnglishFolder = "En";

    public List<double> videoClipSegments = new List<double>() { 0, 9.6, 20.3, 27, 33.3, 41.8, 49.15, 58, 65.25, 68 };

    public List<double> videoClipSegmentsOutro = new List<double>() { 0, 9.6, 20.3, 27, 33.3, 41.8, 49.15, 58, 65.25, 68 };

    public enum VoiceOverType
    {
        Intro, Outro
    }

	/// <summary>
	/// The clip is left on the list so the skip prompt does not flash off and on between presses.
	/// </summary>
	public float startingDelay;

	private void OnEnable()
	{
        Instance = this;
	}

	private void Awake()
    {
        currentLangue = I2.Loc.LocalizationManager.CurrentLanguageCode;


        if (isVOInEnglishOnly)
        {
            currentLangue = defaultEnglishFolder;
        }

        string voiceOversPath = "VOs/" + currentLangue + "/" + voiceOverType.ToString() + "/";


        // Clips are sorted by name so their order does not depend on what Resources returns.
        voiceOvers = Resources.LoadAll<AudioClip>(voiceOversPath).ToList();

        voiceOvers = voiceOvers.OrderBy(x => x.name).ToList();


        double totalTime = 0;

        double clipSegmentsTotalDuration = 0;

        // Each subtitle entry i uses segment i to i+1, so videoClipSegments needs one more element
        // than there are entries.
        for (int i = 0; i < cinematics.cinematicProperties.Count; i++)
        {

            // For example 4 s of voice over across 2 ids with delays of 0.5 and 1 gives 4 + 1 + 1
            // = 6 s.
            totalTime = ReturnTotalVoiceOverLength(cinematics.cinematicProperties[i].cinIds) + (delayBeforeVoiceOverStart * cinematics.cinematicProperties[i].cinIds.Length) + delayAfterVoiceOverEnds;

            var segments = voiceOverType == VoiceOverType.Outro ? videoClipSegmentsOutro : videoClipSegments;

            var clipDurationDifference = segments[i + 1] - segments[i];

            // The key is the segment's start in video time; a segment of 9.6 s over 6 s
            // of voice over gives rate 1.6. Duplicate keys throw on Add.
            videoPlayRates.Add(segments[i], clipDurationDifference / totalTime);

            clipSegmentsTotalDuration += totalTime;
        }

	}


    private float ReturnTotalVoiceOverLength(string[] cinIds)
    {
        float returnDuration = 0;
        // return the aggregate vo length from a set of available cinID voice overs
        for (int i = 0; i < voiceOvers.Count; i++)
        {
            for (int j = 0; j < cinIds.Length; j++)
            {
                // Substring match, so an id contained in another clip's name also adds that clip's
                // length.
                if (voiceOvers[i].name.Contains(cinIds[j], StringComparison.OrdinalIgnoreCase))
                {
                    returnDuration += voiceOvers[i].length;
                }
            }
        }

        return returnDuration;
    }

    private void Update()
	{
            if (videoPlayer.isPlaying)
            {


                double currentVideoTime = videoPlayer.time;

                // The last key at or below the current time wins, which assumes the keys are
                // iterated in ascending order.
                foreach(KeyValuePair<double, double> kvp in videoPlayRates)
                {
                    if(currentVideoTime >= kvp.Key)
                     videoPlayer.playbackSpeed = (float)kvp.Value;
                }


            }

       
        
	

    }

}
