/*
 * Plays interface and item sound effects through a pool of AudioSource components, using the first
 * idle pooled source or, when all are busy, one default source. Most calls put a clip on that free
 * source and pass through one gate that drops the request if another pooled source began the same
 * clip too recently. Dropped items are sorted by name and resource class and spawned as positioned
 * one-shots through the pool manager. A coroutine path plays a clip, can fade it out part way, and
 * lets callers wait for its end. Two flags set elsewhere are consumed by the next inventory-item
 * sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIAudioManager : MonoBehaviour
{
    #region Public Variables
    /// <summary>
    /// Set by the first instance to be enabled; a later instance destroys its own game object in
    /// OnEnable, so this keeps pointing at the first.
    /// </summary>
    public static UIAudioManager Instance { get; set; }
    /// <summary>
    /// One-shot flag read by PlayInventoryItem: while true the next call plays nothing, and that
    /// same call clears it again.
    /// </summary>
    public bool DisablePlaySoundOnDestroy { get; set; } //dont play sound on destroy used in dungeon exit to avoid better assets on destroy play bug
    /// <summary>
    /// One-shot flag that picks the throw sound over the drag sound for the next PlayInventoryItem
    /// call, which resets it to false whatever happens.
    /// </summary>
    public bool IsThrowingItem { get; set; } //spin sound based on bool

    /// <summary>
    /// Searched in list order by MyUIAudioSource; the saturation check in PlayMyUIAudioSource
    /// inspects only these sources, not the default one.
    /// </summary>
    [SerializeField] [Header("Audio")] List<AudioSource> myAudioSources;
    [Tooltip("Plays trait effect but not in 3d space")]
    [SerializeField] AudioSource traitSFX;
    /// <summary>
    /// Fallback returned when every pooled source is playing; if it is playing too, Play restarts
    /// it with the newly assigned clip.
    /// </summary>
    [SerializeField] AudioSource defaultAudioSource;
    /// <summary>
    /// A fraction of a clip's length, not seconds: with 0.10 and a 2 s clip, a repeat of that clip
    /// is dropped while another pooled source is less than 0.2 s into it.
    /// </summary>
    [SerializeField][Header("Audio Parameters")][Tooltip("In %, minimum time the previous audio must play in order to play the next similar sound (avoid saturation when playing x sounds at the same time)")] float minPlayingLengthToPlayAudioClip = 0.10f;

    [Header("Gameplay Item Sound")]
    public List<AudioClip> bookIncantations = new List<AudioClip>();
    public List<AudioClip> readBookWhisper = new List<AudioClip>();
    public List<AudioClip> clickRunes = new List<AudioClip>();
    public List<AudioClip> addNotes = new List<AudioClip>();
    public List<AudioClip> openMap = new List<AudioClip>();
    public List<AudioClip> closeMap = new List<AudioClip>();
    public List<AudioClip> farts = new List<AudioClip>();
    public List<AudioClip> throwItems = new List<AudioClip>();
    public List<AudioClip> barkFeedback = new List<AudioClip>();
    public List<AudioClip> fireArms = new List<AudioClip>(); //fire weapons small
    public List<AudioClip> fireArmsLarge = new List<AudioClip>(); // fire weapons large

    //Durability
    public AudioClip brokenDurabilityItem;
    public AudioClip damagedDurabilityItem;

    [Header("Hideout Sound")]
    public AudioClip hideoutHatchOpen;
    public AudioClip hideoutLandEnter;
    public AudioClip hideoutHatchClose;
    public AudioClip hideoutClimbLadder;
    public AudioClip hideoutOpenDoor;
    public AudioClip hideoutCloseDoor;
    public AudioClip hideoutMagicalTeleport;
    public AudioClip hideoutManhole;

    [Header("UI Item Sound")]
    public AudioClip tutorialPopup;
    public AudioClip addXPFromCreature;
    public AudioClip destroyedFireCamp;
    public AudioClip potionDrink;
    public AudioClip readBook;
    public AudioClip spawnFireCamp;
    public AudioClip readBookMagical;
    public AudioClip useMagicalItem;
    public AudioClip useConchItem;
    public AudioClip consumeSpellRune;
    public AudioClip consumeXPSpirit;
    public AudioClip foundSpell;
    public AudioClip noMoreMana;
    public AudioClip stickItemInSocket;
    public AudioClip forbiddenItem;
    public AudioClip foundNewAreaSound;
    public AudioClip dragItem;

    /// <summary>
    /// maxVolume below replaces full volume in ItemFallOnGround when the drop happens at the
    /// player's position; every other drop plays at 1.
    /// </summary>
    [Header("Item Inventory Manipulation / Throw")]
    [Tooltip("This is the max volume for items when selected or dropped close to the player")]
    public float maxVolume = 0.4f;

    public List<AudioClip> fallWeaponItems = new List<AudioClip>();
    public List<AudioClip> fallArmorItems = new List<AudioClip>();
    public List<AudioClip> fallGlassItems = new List<AudioClip>();
    public List<AudioClip> fallChainsItems = new List<AudioClip>();
    public List<AudioClip> fallBooksItems = new List<AudioClip>();
    public List<AudioClip> fallGenericItems = new List<AudioClip>();
    public List<AudioClip> fallLightWoodItems = new List<AudioClip>();
    public List<AudioClip> fallHeavyWoodItems = new List<AudioClip>();
    public List<AudioClip> fallStoneItems = new List<AudioClip>();
    public List<AudioClip> fallKeysItems = new List<AudioClip>();
    public List<AudioClip> fallSpiritsItems = new List<AudioClip>();
    public List<AudioClip> plantsHarvetingItems = new List<AudioClip>();
    public List<AudioClip> solidHarvetingItems = new List<AudioClip>();
    public List<AudioClip> woodHarvetingItems = new List<AudioClip>();
    
    [Header("UI Buttons")]
    public AudioClip pressButton;
    public AudioClip clickSubButton;
    public AudioClip releaseButton;
    public AudioClip overButton;
    [Tooltip("Interact with items, using the most frequent audio feedback clip")]
    public AudioClip interactButton;
    #endregion

    #region Unity API
    /// <summary>
    /// Re-evaluated on every read. Assigning a clip does not start playback, so the read right
    /// after a clip is set still returns that same idle source, which is what the clip-then-play
    /// pattern in this class relies on.
    /// </summary>
    AudioSource MyUIAudioSource { get { for (int i = 0; i < myAudioSources.Count; i++) { if (!myAudioSources[i].isPlaying) { return myAudioSources[i]; } } return defaultAudioSource; } }

    private void OnApplicationFocus(bool hasFocus)
    {
        // Losing focus stops every coroutine on this component (the second fart, clip waits and
        // fades) and silences the pool, the default source and the trait source.
        if (!hasFocus)
        {
            StopAllCoroutines();
            for (int i = 0; i < myAudioSources.Count; i++)
            {
                myAudioSources[i].Stop();
            }

            defaultAudioSource.Stop();
            traitSFX.Stop(); // used for fart trait

        }
    }

    private void OnEnable()
    {
        // Applies only to the single source MyUIAudioSource returns at this moment, not to the
        // whole pool, and it runs before the duplicate check.
        MyUIAudioSource.ignoreListenerPause = true;
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }
    #endregion

    #region FX Specific Methods

    public void PlayFarts()
    {
        // Random.Range with int arguments excludes the upper bound, so any index of farts can be
        // picked; the list must hold at least one clip.
        traitSFX.clip = farts[Random.Range(0, farts.Count)];
        traitSFX.Play();

        //Will be played after trait ends
        StartCoroutine(WaitForFart());
    }

    /// <summary>
    /// Waits for the first clip on traitSFX to finish, then plays one more random clip, so each
    /// PlayFarts call gives two clips back to back unless focus is lost in between.
    /// </summary>
    IEnumerator WaitForFart()
    {
        while (traitSFX.isPlaying)
        {
            yield return null;
        }

        traitSFX.clip = farts[Random.Range(0, farts.Count)];
        traitSFX.Play();
    }

    public void PlayDurabilityItemSound(bool isDamaged)
    {
        PlayDurabilityItem(isDamaged);
    }

    private void PlayDurabilityItem(bool isDamaged)
    {
        // true selects the damaged clip and false the broken one; either way the clip goes through
        // the saturation gate.
        PlayCurrentAudioSource(isDamaged ? damagedDurabilityItem : brokenDurabilityItem);
    }
    #endregion

    #region UI Buttons
    public void PlayButtonPressed()
    {
        PlayUIButton(pressButton);
    }

    public void PlaySubButtonPressed()
    {
        PlayUIButton(clickSubButton);
    }

    public void PlayButtonReleased()
    {
        PlayUIButton(releaseButton);
    }

    public void PlayButtonOver()
    {
        PlayUIButton(overButton);
    }

    public void PlayButtonInteract()
    {
        PlayUIButton(interactButton);
    }

    void PlayUIButton(AudioClip clip)
    {
        // A missing button clip is skipped silently, without the error log that the
        // PlayErrorMessage checks write.
        if (clip == null)
        {
            return;
        }

        PlayCurrentAudioSource(clip);
    }
    #endregion

    #region Public Sound Play - Gameplay FX


    #region Inventory Manipulation

    public void PlayInventoryItem()
    {
        //avoid playing audio when inventory is destroyed in general (used on dungeon exit map to avoid playing audio on facilities room destroy)
        if (!DisablePlaySoundOnDestroy)
        {
            //check if item must spin or drag
            if (IsThrowingItem)
            {
                PlayThrowItem();
            }
            else
            {
                PlayDragItem();
            }
        }

        //disable boolean if called to avoid playing spin sound on next inventory item
        DisablePlaySoundOnDestroy = false; 
        // Both flags are cleared after every call, even when the sound was suppressed, so each
        // setting affects exactly one inventory item.
        IsThrowingItem = false;
    }

    void PlayThrowItem()
    {
        // Like PlayFireArm, this indexes the list with no emptiness check, so the throw list must
        // not be empty.
        PlayCurrentAudioSource(throwItems[Random.Range(0, throwItems.Count)]);
    }

    public void PlayFireArm(bool isLarge)
    {
        if (!isLarge)
        {
            PlayCurrentAudioSource(fireArms[Random.Range(0, fireArms.Count)]);
        }
        else
        {
            PlayCurrentAudioSource(fireArmsLarge[Random.Range(0, fireArmsLarge.Count)]);
        }
    }

    void PlayDragItem()
    {
        MyUIAudioSource.clip = dragItem;
        PlayMyUIAudioSource();
    }

    /// <summary>
    /// Returns the clip length in seconds, or 0 for a null clip; the length is still returned when
    /// the saturation gate drops playback.
    /// </summary>
    public float PlayClip(AudioClip clip)
    {
        if (PlayErrorMessage(clip))
        {
            return 0;
        }

        MyUIAudioSource.clip = clip;
        PlayMyUIAudioSource();
        return clip.length;
    }

    public void PlayForbiddenItem()
    {
        MyUIAudioSource.clip = forbiddenItem;
        PlayMyUIAudioSource();
    }

    #endregion

    public float PlayClip(List<AudioClip> clips)
    {
        if (PlayErrorMessage(clips))
        {
            return 0;
        }

        // One clip is picked at random and its own length returned, so a caller can wait exactly
        // as long as that clip lasts.
        AudioClip clip = clips[Random.Range(0, clips.Count)];
        MyUIAudioSource.clip = clip;
        PlayMyUIAudioSource();
        return clip.length;
    }

    public void AddNoteToMap()
    {
        if (PlayErrorMessage(addNotes))
        {
            return;
        }

        MyUIAudioSource.clip = addNotes[Random.Range(0, addNotes.Count)];
        PlayMyUIAudioSource();
    }

    public void ItemFallOnGround(string itemName, Vector3 position, bool isPlayerPosition, bool isSpatialized = true)
    {
        // Categories are tested in order and the first match wins: an item whose name contains
        // "stone" gets stone clips even if it is a weapon, and the case-insensitive "key" and
        // "scroll" name tests only apply after earlier class checks fail. Every branch logs and
        // returns without sound when its list is empty.
        List<AudioClip> clipsToPlay = new List<AudioClip>();
        ResourcesItem item = ResourceManager.Instance.ReturnItemInstance(itemName);

        //Figure out the audio category we are gonna use
        if (item.itemName.Contains("elevator", System.StringComparison.OrdinalIgnoreCase) || item.itemName.Contains("lever", System.StringComparison.OrdinalIgnoreCase) ||
            item.itemName.Contains("stone", System.StringComparison.OrdinalIgnoreCase) || item.resourceClass == ResourcesEnum.Class.SpellRune || item.resourceClass == ResourcesEnum.Class.EnchantedRune)
        {
            if (PlayErrorMessage(fallStoneItems))
            {
                return;
            }

            clipsToPlay.AddRange(fallStoneItems);
        }
        else if (item.resourceClass == ResourcesEnum.Class.RangeWeapon)
        {
            if (PlayErrorMessage(fallHeavyWoodItems))
            {
                return;
            }

            clipsToPlay.AddRange(fallHeavyWoodItems);
        }
        else if (item.resourceClass == ResourcesEnum.Class.Projectile)
        {
            if (PlayErrorMessage(fallLightWoodItems))
            {
                return;
            }

            clipsToPlay.AddRange(fallLightWoodItems);
        }
        else if (ResourceManager.Instance.ReturnIsWeapon(itemName))
        {
            if (PlayErrorMessage(fallWeaponItems))
            {
                return;
            }

            clipsToPlay.AddRange(fallWeaponItems);
        }
        else if (item.itemTypeEnum == ResourcesEnum.ItemType.Armor)
        {
            if (PlayErrorMessage(fallArmorItems))
            {
                return;
            }

            clipsToPlay.AddRange(fallArmorItems);
        }
        else if (item.IsPotion() || item.IsPotionEmpty(out string potionName) || item.IsPotionWater())
        {
            if (PlayErrorMessage(fallGlassItems))
            {
                return;
            }

            clipsToPlay.AddRange(fallGlassItems);
        }
        else if (item.itemName.Contains("key", System.StringComparison.OrdinalIgnoreCase))
        {
            if (PlayErrorMessage(fallKeysItems))
            {
                return;
            }

            clipsToPlay.AddRange(fallKeysItems);
        }
        else if (item.resourceClass == ResourcesEnum.Class.Ring || item.resourceClass == ResourcesEnum.Class.Necklace)
        {
            if (PlayErrorMessage(fallChainsItems))
            {
                return;
            }

            clipsToPlay.AddRange(fallChainsItems);
        }
        else if (item.resourceClass == ResourcesEnum.Class.Book || item.resourceClass == ResourcesEnum.Class.Scroll ||
            item.resourceClass == ResourcesEnum.Class.TreasureMap || item.itemName.Contains("scroll", System.StringComparison.OrdinalIgnoreCase))
        {
            if (PlayErrorMessage(fallBooksItems))
            {
                return;
            }

            clipsToPlay.AddRange(fallBooksItems);
        }
        //Identify Soul type first - will then identify raw for the other types
        else if (item.resourceClass == ResourcesEnum.Class.Quest)
        {
            //Identify if soul type
            List<AudioClip> clips;

            // Quest items that are a soul type use the spirit clips; every other quest item uses
            // the generic ones.
            if (item.IsSoulType(out bool isTrapped, out bool isFusion))
            {
                clips = fallSpiritsItems;
            }
            else
            {
                clips = fallGenericItems;
            }

            if (PlayErrorMessage(clips))
            {
                return;
            }

            clipsToPlay.AddRange(clips);
        }
        else if (item.resourceClass == ResourcesEnum.Class.Spirits)
        {
            if (PlayErrorMessage(fallSpiritsItems))
            {
                return;
            }

            clipsToPlay.AddRange(fallSpiritsItems);
        }
        else if (item.resourceClass == ResourcesEnum.Class.Raw)
        {
            List<AudioClip> clips;

            // Raw items are tested as plant, solid, wood and then soul, falling back to the
            // generic clips when none match.
            if (item.IsRawPlantType())
            {
                clips = plantsHarvetingItems;
            }
            else if (item.IsRawSolidType())
            {
                clips = solidHarvetingItems;
            }
            else if (item.IsRawWoodType())
            {
                clips = woodHarvetingItems;
            }
            else if (item.IsSoulType(out bool isTrapped, out bool isFusion))
            {
                clips = fallSpiritsItems;
            }
            else
            {
                clips = fallGenericItems;
            }

            if (PlayErrorMessage(clips))
            {
                return;
            }

            clipsToPlay.AddRange(clips);
        }
        else
        {
            if (PlayErrorMessage(fallGenericItems))
            {
                return;
            }

            clipsToPlay.AddRange(fallGenericItems);
        }

        // Example: with maxVolume 0.4, a drop at the player's position plays at 0.4 and any other
        // drop at full volume 1.
        float defaultVol = isPlayerPosition ? maxVolume : 1f;
        // clipsToPlay is never empty here, because each branch returned before adding an empty
        // list.
        PlayClipAtPoint(clipsToPlay[Random.Range(0, clipsToPlay.Count)], position, defaultVol, isSpatialized);
    }

    public void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, bool isAudioSpatialized = true)
    {
        if (clip == null)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Error, "Clip was not found to be played at point!",
                Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }

        //Fix audio not getting played when item is in someone's inventory position is set to zero
        if (position == Vector3.zero)
        {
            // A zero position marks an item held in an inventory, so the sound is moved to the
            // player's transform; a drop exactly at the world origin is handled the same way.
            position = PlayerMovement.Instance.playerTr.position;
        }

        // The one-shot gets a random pitch from the inventory-item category and is spatialized
        // only when isAudioSpatialized is true.
        PoolManager.Instance.PlayClipAtPointSpawn(clip, position, volume, AudioPitchModifier.Instance.ReturnRandomPitchValue(AudioPitchModifier.PitchCategory.InventoryItems), 1, isAudioSpatialized);
    }

    bool PlayErrorMessage(List<AudioClip> clips)
    {
        // Returns true, after logging an error, when there is nothing to play; every caller treats
        // true as a reason to skip.
        if (clips.Count < 1)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Error, "Clip was not found to be played! clips",
                Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return true;
        }

        return false;
    }

    bool PlayErrorMessage(AudioClip clip)
    {
        if (clip == null)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Error, "Clip was not found to be played! clip",
                Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return true;
        }

        return false;
    }

    void PlayCurrentAudioSource(AudioClip clip)
    {
        // Routes through PlayMyUIAudioSource so the saturation gate applies to these calls as
        // well.
        MyUIAudioSource.clip = clip;
        PlayMyUIAudioSource();
    }
    #endregion

    #region PlayAudio and Notify Ending

    /// <summary>
    /// Little hack to ensure we finish the audio loop and dont interfer on the next call after this method
    /// </summary>
    /// <param name="clip"></param>
    /// <returns></returns>
    public IEnumerator PlayClipAndNotifyEnd(AudioClip clip, float fadePercent, float fadeOffAudioSpeed, bool shouldFadeClip = false)
    {
        // A null clip ends this at once; otherwise a caller yielding on it resumes only after the
        // clip stops, at its end or through the fade, plus one frame.
        if (PlayErrorMessage(clip))
        {
            yield break;
        }

        //will wait for audio to end and fade off
        yield return StartCoroutine(WaitForCurrentAudioSourceToComplete(clip, fadePercent, fadeOffAudioSpeed, shouldFadeClip));

        //will notify the ending of audio playing
        yield return null;
    }



    /// <summary>
    /// Stay on hold until audio ends in a loop
    /// </summary>
    /// <param name="clip"></param>
    IEnumerator WaitForCurrentAudioSourceToComplete(AudioClip clip, float fadePercent, float fadeOffAudioSpeed, bool shouldFadeClip = false)
    {
        //set audio source to which we are going to play the audio
        AudioSource audioSource = MyUIAudioSource;

        // Make sure this audio source doesnt tries to play the same audio in other cases
        if (audioSource.isPlaying)
        {
            // MyUIAudioSource hands back a playing source only when every pooled one is busy and
            // the default is playing; then nothing is played and the wait ends at once.
            yield break;
        }

        audioSource.clip = clip;
        // This Play does not pass through PlayMyUIAudioSource, so the saturation gate is not
        // applied on this path.
        audioSource.Play();

        //if we need to fade out the audio clip
        if (shouldFadeClip)
        {
            // The fade runs alongside the loop below, and that loop ends as soon as the fade stops
            // the source.
            StartCoroutine(FadeAudioClip(audioSource, fadePercent, fadeOffAudioSpeed));
        }


        // The source was captured once above, so this loop keeps watching it even after other
        // calls change which source MyUIAudioSource returns.
        while (audioSource.isPlaying)
        {
            yield return null;
        }

        yield return null;
    }

    /// <summary>
    /// Fade off audio clip before finishing loop
    /// </summary>
    /// <param name="audioSource"></param>
    /// <param name="fadePercent"></param>
    /// <returns></returns>
    IEnumerator FadeAudioClip(AudioSource audioSource, float fadePercent, float fadeOffAudioSpeed)
    {
        // Waits until playback reaches fadePercent of the clip's length: a 4 s clip with 0.75
        // starts fading at 3 s. It also stops waiting if the source ends first.
        while (audioSource.isPlaying && audioSource.time < audioSource.clip.length * fadePercent)
        {
            yield return null;
        }

        StartCoroutine(FadeOutAudioCoroutine(audioSource, fadeOffAudioSpeed));
        yield return null;
    }

    /// <summary>
    /// Control and fade off the audio clip volume
    /// </summary>
    /// <param name="audioSource"></param>
    /// <param name="fadeOffAudioSpeed"></param>
    /// <returns></returns>
    IEnumerator FadeOutAudioCoroutine(AudioSource audioSource, float fadeOffAudioSpeed)
    {
        float defaultVolume = audioSource.volume;

        // Volume drops by fadeOffAudioSpeed per second: starting at 1.0 with speed 2, it falls
        // below 0.10 after about 0.45 s.
        while (audioSource.volume >= 0.10f)
        {
            audioSource.volume -= Time.deltaTime * fadeOffAudioSpeed;
            yield return null;
        }

        // Stopping and then restoring the starting volume lets the pooled source be reused at its
        // normal level.
        audioSource.Stop();
        audioSource.volume = defaultVolume;

        yield return null;
    }
    #endregion

    /// <summary>
    /// Drops the request when another pooled source is already playing the same clip and is still
    /// inside the first minPlayingLengthToPlayAudioClip fraction of it; otherwise the currently
    /// free source plays.
    /// </summary>
    void PlayMyUIAudioSource()
    {
        //check for audio clip playback saturation first
        for (int i = 0; i < myAudioSources.Count; i++)
        {
            // A playing match cannot be the idle source MyUIAudioSource returned, so this compares
            // against other sources; the default source is never checked here.
            if (myAudioSources[i].clip == MyUIAudioSource.clip && myAudioSources[i].isPlaying)
            {
                if (myAudioSources[i].time < myAudioSources[i].clip.length * minPlayingLengthToPlayAudioClip)
                {
                    // The debug line is written only when audio debugging is enabled on
                    // DebugPrintManager; the request is dropped either way.
                    if(DebugPrintManager.Instance.enableAudioDebug)
                        Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Audio, myAudioSources[i].isPlaying + myAudioSources[i].time.ToString() + " < " + (myAudioSources[i].clip.length * minPlayingLengthToPlayAudioClip), Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                    return;
                }
            }
        }

        MyUIAudioSource.Play();
    }
}
