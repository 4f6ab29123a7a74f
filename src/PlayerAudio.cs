/*
 * Plays every player-side sound effect through a small set of AudioSources, picking a random clip
 * from the array that matches the event, ground type or water hazard. General sounds and footsteps
 * each rotate over three pooled sources: a pool getter hands out the first idle one, and when all
 * three are busy the third is reused and its current sound is cut off. Death, slash and nightmare
 * sounds have dedicated sources. Coroutines chain the nightmare failure clip after the falling
 * sound and fade clips out, recording original volumes in a shared dictionary so that losing
 * application focus can restore them before stopping everything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAudio : MonoBehaviour
{
    [Header("Audio")]
    [SerializeField] private AudioSource myPlayerAudioSource01;
    [SerializeField] private AudioSource myPlayerAudioSource02;
    [SerializeField] private AudioSource myPlayerAudioSource03;
    [SerializeField] private AudioSource myPlayerFootStepsAudioSource01;
    [SerializeField] private AudioSource myPlayerFootStepsAudioSource02;
    [SerializeField] private AudioSource myPlayerFootStepsAudioSource03;
    [SerializeField] private AudioSource myPlayerSlashAudioSource;
    [SerializeField] private AudioSource myPlayerDeathAudioSource;
    /// <summary>
    /// Used instead of the general pool for the falling sound while the player is in nightmare
    /// mode, so the failure clip can be chained on it and the exit clip can replace it.
    /// </summary>
    [SerializeField] private AudioSource myPlayerNightmareAudioSource;

    [Header("Falling / Landing")]
    [SerializeField] private AudioClip falling = default;
    /// <summary>
    /// Every clip array needs at least one entry: Random.Range(0, 0) returns 0, so indexing an
    /// empty array throws.
    /// </summary>
    [SerializeField] private AudioClip[] maleLand = default;
    [SerializeField] private AudioClip[] femaleLand = default;

    [Header("Combat")]
    [SerializeField] private AudioClip[] hitDmgMale = default;
    [SerializeField] private AudioClip[] hitDmgFemale = default;
    [SerializeField] private AudioClip[] hitDmgUnderwater = default;
    [SerializeField] private AudioClip[] hitDmgPoisonHazard = default;

    [Header("Navigation")]
    [SerializeField] private AudioClip[] sandSteps = default;
    [SerializeField] private AudioClip[] iceSteps = default;
    [SerializeField] private AudioClip[] woodSteps = default;
    [SerializeField] private AudioClip[] waterSteps = default;
    [SerializeField] private AudioClip[] underwaterSteps = default;
    [SerializeField] private AudioClip[] mudSteps = default;
    [SerializeField] private AudioClip[] dirtSteps = default;
    [SerializeField] private AudioClip[] stoneSteps = default;
    [SerializeField] private AudioClip[] snowSteps = default;
    [SerializeField] private AudioClip[] grassSteps = default;
    [SerializeField] private AudioClip[] metalSteps = default;
    [SerializeField] private AudioClip[] hitWallMale = default;
    [SerializeField] private AudioClip[] hitStrong = default;
    [SerializeField] private AudioClip[] hitWallFemale = default;
    [SerializeField] private AudioClip[] climbWoodenLadder = default;
    [SerializeField] private AudioClip[] fallShortDistance = default;

    [Header("All Death!")]
    [SerializeField] private float deathVolume = 0.5f;
    /// <summary>
    /// Seconds PlayAllDeath waits after starting the male clip before starting the female one.
    /// </summary>
    [SerializeField] private float deathDelayFemaleVoice = 0.25f;
    [SerializeField] private AudioClip deathFemale = default;
    [SerializeField] private AudioClip deathMale = default;
    [SerializeField] private AudioClip deathUnderwater = default;

    public static PlayerAudio Instance { get; set; }

    /// <summary>
    /// Volume each source had before FadeOutAudioCoroutine began lowering it, kept only while that
    /// fade runs, so OnApplicationFocus can undo a fade it interrupts.
    /// </summary>
    private readonly Dictionary<AudioSource, float> fadeDefaultVolumes = new Dictionary<AudioSource, float>();
    /// <summary>
    /// Handle to the running StackNightmareAudioClips, kept so PlayExitNightmareAudioClip can
    /// cancel it before the failure clip starts.
    /// </summary>
    private Coroutine nightmareClipCoroutine;

    private AudioSource MyPlayerAudioSource
    {
        // Returns the first of the three sources that is not playing; if all three are busy,
        // source 03 is returned and restarting it cuts off its sound. Spatialize is set on
        // whichever source is handed out.
        get
        {
            if (!myPlayerAudioSource01.isPlaying)
            {
                myPlayerAudioSource01.spatialize = true;
                return myPlayerAudioSource01;
            }
            else if (!myPlayerAudioSource02.isPlaying)
            {
                myPlayerAudioSource02.spatialize = true;
                return myPlayerAudioSource02;
            }
            else
            {
                myPlayerAudioSource03.spatialize = true;
                return myPlayerAudioSource03;
            }
        }
    }

    private AudioSource MyPlayerFootStepsAudioSource
    {
        // Same first-idle selection as the general pool, over the footstep sources, without
        // touching spatialize.
        get
        {
            if (!myPlayerFootStepsAudioSource01.isPlaying)
            {
                return myPlayerFootStepsAudioSource01;
            }
            else if (!myPlayerFootStepsAudioSource02.isPlaying)
            {
                return myPlayerFootStepsAudioSource02;
            }
            else
            {
                return myPlayerFootStepsAudioSource03;
            }
        }
    }

    private void Awake()
    {
        // The first instance to wake keeps the static slot; later ones do not overwrite it.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            // Stopping coroutines here can leave a fade half done, so the recorded volumes are
            // restored before the dictionary is cleared; otherwise a source would stay quiet after
            // focus returns.
            StopAllCoroutines();
            foreach (KeyValuePair<AudioSource, float> pair in fadeDefaultVolumes)
            {
                pair.Key.volume = pair.Value;
            }
            fadeDefaultVolumes.Clear();
            myPlayerAudioSource01.Stop();
            myPlayerAudioSource02.Stop();
            myPlayerAudioSource03.Stop();
            myPlayerFootStepsAudioSource01.Stop();
            myPlayerFootStepsAudioSource02.Stop();
            myPlayerFootStepsAudioSource03.Stop();
            myPlayerSlashAudioSource.Stop();
            myPlayerDeathAudioSource.Stop();
            myPlayerNightmareAudioSource.Stop();
        }
    }

    #region Death / Falling / Landing 

    public void PlayCharacterDeath(bool isMale)
    {
        // A death cry already in progress is not restarted or replaced.
        if (!myPlayerDeathAudioSource.isPlaying)
        {
            myPlayerDeathAudioSource.clip = isMale ? deathMale : deathFemale;
            myPlayerDeathAudioSource.volume = deathVolume;
            myPlayerDeathAudioSource.Play();
        }
    }

    /// <summary>
    /// Meant to be yielded on: it lasts about as long as the longer death clip, measured from its
    /// start. Both clips share one source, so with both flags set the female clip replaces the male
    /// one after the delay. Example: male 2.0 s, female 1.5 s, delay 0.25 s gives a wait of about
    /// 2.0 s, with the male clip cut at 0.25 s.
    /// </summary>
    public IEnumerator PlayAllDeath(bool hasMale, bool hasFemale)
    {
        float maleDuration = deathMale.length;
        float femaleDuration = deathFemale.length;
        float bestTime = maleDuration >= femaleDuration ? maleDuration : femaleDuration;
        // Taken before the female delay, so the delay is part of the total wait rather than added
        // to it.
        float finalTime = Time.time + bestTime;

        if (myPlayerDeathAudioSource.isPlaying)
        {
            myPlayerDeathAudioSource.Stop();
        }

        if (hasMale)
        {
            myPlayerDeathAudioSource.clip = deathMale;
            myPlayerDeathAudioSource.volume = deathVolume;
            myPlayerDeathAudioSource.Play();
        }

        yield return new WaitForSeconds(deathDelayFemaleVoice);

        if (hasFemale)
        {
            myPlayerDeathAudioSource.clip = deathFemale;
            myPlayerDeathAudioSource.volume = deathVolume;
            myPlayerDeathAudioSource.Play();
        }

        while (Time.time <= finalTime)
        {
            yield return null;
        }

        yield return null;
    }

    public void PlayFall()
    {
        AudioSource source = MyPlayerAudioSource;
        // In nightmare mode the pooled source picked on the line above is left unused.
        if (NightmareManager.Instance.IsPlayerInNightmareMode) source = myPlayerNightmareAudioSource;
        source.clip = falling;
        source.Play();

        if (NightmareManager.Instance.IsPlayerInNightmareMode)
        {
            nightmareClipCoroutine = StartCoroutine(StackNightmareAudioClips(source));
        }
    }

    private IEnumerator StackNightmareAudioClips(AudioSource source)
    {
        // Ends once the falling clip has played past the transition fraction of its length, or has
        // stopped. Example: a 4 s clip and a fraction of 0.75 switch to the failure clip at 3 s.
        while (source.isPlaying && source.time <= falling.length * NightmareManager.Instance.failureClipTransitionTime)
        {
            yield return null;
        }

        source.clip = NightmareManager.Instance.failureAudioClip;
        source.Play();
    }

    public void PlayExitNightmareAudioClip()
    {
        AudioSource source = myPlayerNightmareAudioSource;
        // The clip is assigned before the null check, so a missing success clip still replaces
        // whatever clip the nightmare source held.
        source.clip = NightmareManager.Instance.successAudioClip;

        if (source.clip != null)
        {
            // Cancelling the pending chain keeps the failure clip from overriding the success clip
            // a moment later.
            if (nightmareClipCoroutine != null)
            {
                StopCoroutine(nightmareClipCoroutine);
                nightmareClipCoroutine = null;
            }
            source.Play();
        }
    }

    public void StopFall()
    {
        // Matches on the assigned clip in pool order and stops only the first source holding it;
        // the nightmare source is not checked.
        if (myPlayerAudioSource01.clip == falling)
        {
            myPlayerAudioSource01.Stop();
        }
        else if (myPlayerAudioSource02.clip == falling)
        {
            myPlayerAudioSource02.Stop();
        }
        else if (myPlayerAudioSource03.clip == falling)
        {
            myPlayerAudioSource03.Stop();
        }
    }

    public void PlayLand()
    {
        var myCharacter = PlayerManager.Instance.ReturnCharacterPlayer();
        // Falls back to the male clips when no character is returned.
        var isMale = true;

        if (myCharacter != null)
        {
            isMale = myCharacter.attributes.isCharacterMale;
        }

        PlayClip(isMale ? maleLand[Random.Range(0, maleLand.Length)] : femaleLand[Random.Range(0, femaleLand.Length)]);
    }

    #endregion

    #region Combat 

    public void PlaySlash(AudioClip clip)
    {
        myPlayerSlashAudioSource.clip = clip;
        myPlayerSlashAudioSource.Play();
    }

    public void PlayHitDamage(bool isMale)
    {
        // The hazard is checked before gender: water takes precedence, then poison, and only
        // outside both do the male or female clips play.
        if (WaterManager.Instance.HazardType == WaterManager.HazardEnumType.Water)
        {
            PlayClip(hitDmgUnderwater[Random.Range(0, hitDmgUnderwater.Length)]);
        }
        else if (WaterManager.Instance.HazardType == WaterManager.HazardEnumType.Poison)
        {
            PlayClip(hitDmgPoisonHazard[Random.Range(0, hitDmgPoisonHazard.Length)]);
        }
        else
        {
            if (isMale)
            {
                PlayClip(hitDmgMale[Random.Range(0, hitDmgMale.Length)]);
            }
            else
            {
                PlayClip(hitDmgFemale[Random.Range(0, hitDmgFemale.Length)]);
            }
        }
    }

    public void PlayUnderwaterEffect()
    {
        if (WaterManager.Instance.HazardType == WaterManager.HazardEnumType.Water)
        {
            PlayClip(hitDmgUnderwater[Random.Range(0, hitDmgUnderwater.Length)]);
        }
    }

    #endregion

    #region Navigation

    public void PlayShortFall()
    {
        PlayClip(fallShortDistance[Random.Range(0, fallShortDistance.Length)]);
    }

    public void PlayClimbLadder()
    {
        PlayClip(climbWoodenLadder[Random.Range(0, climbWoodenLadder.Length)]);
    }

    public void PlayHitWall()
    {
        // Always uses the male wall clips, whatever the character.
        PlayClip(hitWallMale[Random.Range(0, hitWallMale.Length)]);
    }

    public void PlayHitHard()
    {
        PlayClip(hitStrong[Random.Range(0, hitStrong.Length)]);
    }

    public void PlayFootSteps()
    {
        // Stone is the default when both ground lists are empty; the override list's first entry
        // beats the regular list, and a water hazard beats both.
        var effect = NavigationBase.PlayerGroundEffect.Stone;

        if (NavigationBase.PlayerAudioGroundEffectOverride.Count > 0)
        {
            effect = NavigationBase.PlayerAudioGroundEffectOverride[0];
        }
        else if (NavigationBase.PlayerAudioGroundEffect.Count > 0)
        {
            effect = NavigationBase.PlayerAudioGroundEffect[0];
        }

        if (WaterManager.Instance.HazardType == WaterManager.HazardEnumType.Water)
        {
            effect = NavigationBase.PlayerGroundEffect.Underwater;
        }

        switch (effect)
        {
            // Ground types without a case play no footstep.
            default:
                {
                    break;
                }
            // Earth shares the dirt clips with Dirt.
            case NavigationBase.PlayerGroundEffect.Earth:
                {
                    PlayFootstepsClip(dirtSteps[Random.Range(0, dirtSteps.Length)]);
                    break;
                }
            case NavigationBase.PlayerGroundEffect.Grass:
                {
                    PlayFootstepsClip(grassSteps[Random.Range(0, grassSteps.Length)]);
                    break;
                }
            case NavigationBase.PlayerGroundEffect.Metal:
                {
                    PlayFootstepsClip(metalSteps[Random.Range(0, metalSteps.Length)]);
                    break;
                }
            case NavigationBase.PlayerGroundEffect.Snow:
                {
                    PlayFootstepsClip(snowSteps[Random.Range(0, snowSteps.Length)]);
                    break;
                }
            case NavigationBase.PlayerGroundEffect.Stone:
                {
                    PlayFootstepsClip(stoneSteps[Random.Range(0, stoneSteps.Length)]);
                    break;
                }
            case NavigationBase.PlayerGroundEffect.Ice:
                {
                    PlayFootstepsClip(iceSteps[Random.Range(0, iceSteps.Length)]);
                    break;
                }
            case NavigationBase.PlayerGroundEffect.Water:
                {
                    PlayFootstepsClip(waterSteps[Random.Range(0, waterSteps.Length)]);
                    break;
                }
            case NavigationBase.PlayerGroundEffect.Mud:
                {
                    PlayFootstepsClip(mudSteps[Random.Range(0, mudSteps.Length)]);
                    break;
                }
            case NavigationBase.PlayerGroundEffect.Wood:
                {
                    PlayFootstepsClip(woodSteps[Random.Range(0, woodSteps.Length)]);
                    break;
                }
            case NavigationBase.PlayerGroundEffect.Sand:
                {
                    PlayFootstepsClip(sandSteps[Random.Range(0, sandSteps.Length)]);
                    break;
                }
            case NavigationBase.PlayerGroundEffect.Dirt:
                {
                    PlayFootstepsClip(dirtSteps[Random.Range(0, dirtSteps.Length)]);
                    break;
                }
            case NavigationBase.PlayerGroundEffect.Underwater:
                {
                    PlayFootstepsClip(underwaterSteps[Random.Range(0, underwaterSteps.Length)]);
                    break;
                }
        }
    }

    #endregion

    #region Private Methods

    private void PlayFootstepsClip(AudioClip clip)
    {
        AudioSource audioSource = MyPlayerFootStepsAudioSource;
        audioSource.clip = clip;
        audioSource.Play();
    }

    private void PlayClip(AudioClip clip)
    {
        AudioSource audioSource = MyPlayerAudioSource;
        audioSource.clip = clip;
        audioSource.Play();
    }

    /// <summary>
    /// Callers yield on this to learn when the clip ends. The pool getter returns a busy source
    /// only when all three are busy; in that case nothing plays and the coroutine ends at once.
    /// fadePercent is the fraction of the clip length at which fading starts.
    /// </summary>
    public IEnumerator PlayClipAndNotifyEnd(AudioClip clip, float fadePercent, float fadeOffAudioSpeed, bool shouldFadeClip = false)
    {
        AudioSource audioSource = MyPlayerAudioSource;

        if (audioSource.isPlaying)
        {
            yield break;
        }

        audioSource.clip = clip;
        audioSource.Play();

        if (shouldFadeClip)
        {
            StartCoroutine(FadeAudioClip(audioSource, fadePercent, fadeOffAudioSpeed));
        }

        while (audioSource.isPlaying)
        {
            yield return null;
        }

        yield return null;
    }

    private IEnumerator FadeAudioClip(AudioSource audioSource, float fadePercent, float fadeOffAudioSpeed)
    {
        // The fade also starts if the source stops before the threshold, for example when another
        // sound takes it over.
        while (audioSource.isPlaying && audioSource.time < audioSource.clip.length * fadePercent)
        {
            yield return null;
        }

        StartCoroutine(FadeOutAudioCoroutine(audioSource, fadeOffAudioSpeed));
        yield return null;
    }

    private IEnumerator FadeOutAudioCoroutine(AudioSource audioSource, float fadeOffAudioSpeed)
    {
        float defaultVolume = audioSource.volume;
        // Written through the indexer, so a second fade on the same source replaces the stored
        // value instead of throwing.
        fadeDefaultVolumes[audioSource] = defaultVolume;

        // Each frame removes deltaTime times speed. Example: volume 1.0 at speed 2 drops below 0.1
        // after about 0.45 s. A speed of zero or less never lowers the volume, so the loop does
        // not end.
        while (audioSource.volume >= 0.1f)
        {
            audioSource.volume -= Time.deltaTime * fadeOffAudioSpeed;
            yield return null;
        }

        audioSource.Stop();
        // The volume is restored after stopping so the pooled source plays its next clip at normal
        // volume.
        audioSource.volume = defaultVolume;
        fadeDefaultVolumes.Remove(audioSource);

        yield return null;
    }

    #endregion
}
