using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// Trap script control : will auto open and close on timer
/// </summary>
[System.Serializable]
[ProtoContract]
public class TrapHoleSingle : Gameplay
{
    [SerializeField] [Header("Audio")]
    AudioClip openTrap;
    [SerializeField]
    AudioClip closeTrap;
    public float animationSpeed = 3f;

    [Header("Custom Variables")]
    /// <summary>
    /// the trap's item animation
    /// </summary>
    public Animation animationItem;
    /// <summary>
    /// When set, the trap does not start itself on load and is driven only through OverrideGamePlay
    /// and the reset calls.
    /// </summary>
    public bool isControlledByMultiGroup;

    AudioSource AudioSource { get; set; }
    public bool IsGamePlayConfirmed { get; set; }
    /// <summary>
    /// true by default = means the trap is opened up
    /// </summary>
    public bool IsTrapOpened { get; set; } = true;
    public string AnimName { get; set; }
    public string PlayedAnim { get; set; }
    /// <summary>
    /// list of game objects currently on the trap
    /// </summary>
    public List<GameObject> GameObjectsOnTrap { get; set; }
    public Hole Hole { get; set; }

    public override void GameplayAfterStart()
    {
        AudioSource = GetComponentInChildren<AudioSource>(true);
        GameObjectsOnTrap = new List<GameObject>();
        Hole = GetComponent<Hole>();

        base.GameplayAfterStart();

        // Iterating an Animation yields its AnimationStates, so every clip plays at
        // animationSpeed.
        foreach (AnimationState animationState in animationItem)
        {
            animationState.speed = animationSpeed;
        }

        // Traps restored by a reload are animated through EnableGameplayOnReload instead.
        if (!isControlledByMultiGroup && !IsGamePlayReadyOnReload)
        {
            UpdateGamePlay();
        }
    }

    public override void EnableGameplayOnReload()
    {
        StartCoroutine(Animate());
    }

    public void ResetOpenTrap()
    {
        // Already open means nothing to do. ResetCloseTrap has no such guard and always replays
        // Close.
        if (IsTrapOpened)
            return;

        IsGamePlayConfirmed = false;
        IsTrapOpened = true;
        AnimName = "Open";
        StartCoroutine(ActivateTrap(AnimName));
    }

    public void ResetCloseTrap()
    {
        IsGamePlayConfirmed = false;
        IsTrapOpened = false;
        AnimName = "Close";
        StartCoroutine(ActivateTrap(AnimName));
    }

    public override void UpdateGamePlay()
    {
        IsGamePlayConfirmed = GamePlayController.Instance.ConfirmTriggerGameplayRequirement(this);
        StartCoroutine(Animate());
    }

    /// <summary>
    /// Unregister a game object when it leaves the trap
    /// </summary>
    public void UnregisterGameObjectOnTrap(GameObject gObject)
    {
        if (GameObjectsOnTrap.Contains(gObject))
            GameObjectsOnTrap.Remove(gObject);
    }

    /// <summary>
    /// Register a game object when on the trap
    /// </summary>
    public void RegisterGameObjectOnTrap(GameObject gObject)
    {
        if (!GameObjectsOnTrap.Contains(gObject))
            GameObjectsOnTrap.Add(gObject);
    }

    public override void OverrideGamePlay()
    {
        IsGamePlayConfirmed = true;
        StartCoroutine(Animate());
    }

    /// <summary>
    /// Confirmed gameplay toggles the trap. Unconfirmed gameplay only ever reopens a closed trap.
    /// An open, unconfirmed trap does nothing.
    /// </summary>
    public override IEnumerator Animate()
    {
        AnimName = string.Empty;
        if (IsGamePlayConfirmed)
        {
            if (!IsTrapOpened)
                AnimName = "Open";
            else
                AnimName = "Close";
        }
        else if(!IsTrapOpened)
        {
            AnimName = "Open";
        }

        if (AnimName == string.Empty)
        {
            yield break;
        }

        // The state flips before the animation plays, so ActivateTrap sees the new state and drops
        // items when the trap has just opened.
        IsTrapOpened = !IsTrapOpened;
        yield return StartCoroutine(ActivateTrap(AnimName));

        yield return null;
    }

    /// <summary>
    /// Play audio when the player is close enough
    /// </summary>
    void PlayAudio(AudioClip clip)
    {
        if (AudioSource == null)
            AudioSource = GetComponentInChildren<AudioSource>(true);

        // The sound is skipped entirely when the player is beyond the source's maxDistance.
        if (!Utils.IsPlayerCloseToDistance(gameObject.transform, AudioSource.maxDistance))
        {
            return;
        }

        AudioSource.clip = clip;
        AudioSource.Play();
    }

    /// <summary>
    /// Animate the trap (open - close)
    /// </summary>
    IEnumerator ActivateTrap(string animName)
    {
        // Before the level is ready, the clip is sampled at its end so the trap snaps to its final
        // pose without playing audio timing.
        if (!LevelManager.Instance.IsLevelReady)
            animationItem[animName].clip.SampleAnimation(animationItem.gameObject, animationItem[animName].length);
        else
            animationItem.Play(animName);

        if (IsTrapOpened)
        {
            Hole.CheckIfPlayerOnTile();
            MakeItemsFall();
        }

        if (animName == "Open")
            PlayAudio(openTrap);
        else
            PlayAudio(closeTrap);

        while (animationItem.isPlaying)
        {
            yield return null;
        }

        yield return null;
    }

    /// <summary>
    /// Make sure that any obstacles and player that was on the hole will get down all together on the right level
    /// </summary>
    void MakeItemsFall()
    {
        if (GameObjectsOnTrap == null)
            return;

        ///move down on the right level (depends of hole's vertical offset)
        for (int idx = 0; idx < GameObjectsOnTrap.Count; ++idx)
        {
            // Objects move along their local up by the hole's vertical offset, truncated to an
            // integer, so an offset of -1.7 moves them by -1.
            GameObjectsOnTrap[idx].transform.position += GameObjectsOnTrap[idx].transform.TransformDirection(Vector3.up) * (int) Hole.offsetVertical;
        }

        // The list is cleared so objects that fell are not moved again on the next opening.
        GameObjectsOnTrap.Clear();
    }
}
