/*
 * Drives a single spike trap that either slides a movable part between a retracted and an extended
 * position or swings a pendulum pivot back and forth. Each slide cycle extends the part and
 * enables damage through TrapDamage, then marks the trap's tile unwalkable once the part is fully
 * out. It then retracts the part, turning damage off and freeing the tile near the end of the
 * move. A cycle can start from autoStart, from UpdateGamePlay or from an outside override, and it
 * can repeat with configurable pauses.
 */
using ProtoBuf;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using static PlayerManager;

/// <summary>
/// The object will be a mesh renderer and a collider with a box collider type with he trap option set to
/// </summary>

[System.Serializable]
[ProtoContract]
public class TrapSpikes : Gameplay
{
    /// <summary>
    /// With None the offset stays zero, so the part has nowhere to travel; Pendulum ignores
    /// movableTrap and swings pendulumPivot instead.
    /// </summary>
    public enum TrapMovementOrientation { None, YAxis, ZAxis, XAxis, Pendulum }

    [SerializeField] private AudioClip[] audioClipsExtend;
    [SerializeField] private AudioClip[] audioClipsRetracts;

    public enum SpikeDifficultyLevel { None, Level01, Level02, Level03, Level04, Level05, Level06 };
    [System.Serializable]
    public class SpikeDifficulties
    {
        public SpikeDifficultyLevel spikeDifficultyLevel;
        public GameObject spikeMesh;
    }

    /// <summary>
    /// In Start, only the first entry whose level equals spikeDifficulty gets its mesh enabled;
    /// other entries are left as they are, and with None no mesh is enabled.
    /// </summary>
    [SerializeField]
    private List<SpikeDifficulties> spikeDifficultyList = new List<SpikeDifficulties>();

    public SpikeDifficultyLevel spikeDifficulty;

    [Tooltip("Objects that will move and try to kill the player")]
    public Transform movableTrap;
    private Transform trapTransform;
    /// <summary>
    /// Distance in world units from the extended position back to the retracted one, along the axis
    /// chosen by trapMovementOrientation.
    /// </summary>
    public float movableTrapHeight = 2.5f;

    /// <summary>
    /// Both speeds are lerp fractions per second: trapSpeedUp 5 makes the extension take 0.2
    /// seconds, and trapSpeedDown 2 makes the retraction take 0.5 seconds.
    /// </summary>
    public float trapSpeedUp = 5;
    public float trapSpeedDown = 2;

    [Tooltip("This is a pause delay between each spike attack")]
    public float delayBetweenAttack;

    [Tooltip("This is a delay before the spikes retracts (when extended)")]
    public float delayBetweenMovement = 1.5f;

    public bool isLooping = true;
    public bool autoStart = false;

    [Tooltip("The trap movement. Will follow different axes and will have specific behaviour")]
    public TrapMovementOrientation trapMovementOrientation;

    [Tooltip("Do we have an initial delay")]
    [ConditionalHide("enableSingleTrapOption", true)] public float initialDelay;
    public bool enableSingleTrapOption;

    private Vector3 startPos = Vector3.zero;
    private Vector3 endPos = Vector3.zero;

    private Vector3 defaultAngle = Vector3.zero;

    [Header("Pendulum custom variables")]
    [ConditionalEnumHide("trapMovementOrientation", (int)TrapMovementOrientation.Pendulum, HideInInspector = true)]
    public Transform pendulumPivot;
    [ConditionalEnumHide("trapMovementOrientation", (int)TrapMovementOrientation.Pendulum, HideInInspector = true)]
    public float angle = 70f;
    [ConditionalEnumHide("trapMovementOrientation", (int)TrapMovementOrientation.Pendulum, HideInInspector = true)]
    public float speed = 3f;
    private AudioSource AudioSource { get; set; }
    private TrapDamage TrapDamage { get; set; }
    public float MoveUpPercentage { get; set; }
    public float MoveDownPercentage { get; set; }

    /// <summary>
    /// When true, OverrideGamePlay ignores the call, while UpdateGamePlay and autoStart do not
    /// check this flag.
    /// </summary>
    public bool IsTrapDisabledManuallyOnOverride { get; set; }

    private void Start()
    {
        Vector3 direction = Vector3.zero;
        // The authored placement counts as the extended position, and the retracted one is offset
        // from it. Example: YAxis with height 2.5 on an upright trap at y 0 puts startPos at y
        // -2.5. The Y and Z cases offset against the local axis, while X offsets along +right.
        switch (trapMovementOrientation)
        {
            case TrapMovementOrientation.YAxis:
                direction = -movableTrap.TransformDirection(Vector3.up) * movableTrapHeight; break;
            case TrapMovementOrientation.ZAxis:
                direction = -movableTrap.TransformDirection(Vector3.forward) * movableTrapHeight; break;
            case TrapMovementOrientation.XAxis:
                direction = movableTrap.TransformDirection(Vector3.right) * movableTrapHeight; break;
        }

        if(trapMovementOrientation != TrapMovementOrientation.Pendulum)
        { 
            startPos = movableTrap.position + direction;
            endPos = movableTrap.position;

            // Snaps the part to its retracted position so the spikes start hidden.
            movableTrap.position = startPos;
        }
        else
        {
            // The pivot only rotates, so both positions are the pivot itself, and only its
            // starting angle is kept for resets.
            startPos = pendulumPivot.position;
            endPos = startPos;

            defaultAngle = pendulumPivot.eulerAngles;
        }

        AudioSource = GetComponentInChildren<AudioSource>(true);

        if (!TrapDamage)
        {
            TrapDamage = GetComponent<TrapDamage>();
        }

        if (!TrapDamage)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "No TrapDamage component found!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }

        if (spikeDifficulty != SpikeDifficultyLevel.None)
        {
            for (int i = 0; i < spikeDifficultyList.Count; ++i)
            {
                //Activate only the selected difficulty
                if (spikeDifficultyList[i].spikeDifficultyLevel == spikeDifficulty)
                {
                    spikeDifficultyList[i].spikeMesh.SetActive(true);
                    break;
                }
            }
        }

        if (autoStart)
        {
            StartCoroutine(InitialDelayActivation());
        }

        // UpdateTileStateInDictionary reads trapTransform. An autoStart cycle reaches that call
        // only after MoveUp has yielded at least one frame, so the field is set by then.
        trapTransform = transform;
    }

    /// <summary>
    /// This is a method to be sure to move the two states. Us it stop all coroutine. For example after death or respawn.
    /// </summary>
    public void ResetDownTrap()
    {
        // Stops every running cycle first, so an ongoing extension or loop cannot move the part
        // after the reset.
        StopAllCoroutines();
        // The branch depends on whether movableTrap is assigned, not on trapMovementOrientation.
        if (movableTrap) 
            StartCoroutine(ResetTraps());
        else
        {
            //Reset angle
            pendulumPivot.eulerAngles = defaultAngle;

            // A pendulum resets instantly, so its tile is freed right away.
            UpdateTileStateInDictionary(true);
        }
    }

    public void SetTrapDisabled(bool isDisabled)
    {
        IsTrapDisabledManuallyOnOverride = isDisabled;
    }

    private IEnumerator ResetTraps()
    {
        //Get current pos (which is the last pos of the move up part)
        float t = 0;
        bool playOnce = false;

        // Retracts from wherever the part is now, five times faster than MoveDown. With
        // trapSpeedDown 2, t grows by 10 per second, so the move takes about 0.1 seconds. The tile
        // is freed at the halfway point, and damage is turned off only after the move ends.
        float acceleration = 5;

        Vector3 currentPos = movableTrap.position;
        while (t < 1f)
        {
            t += Time.deltaTime * trapSpeedDown * acceleration;
            movableTrap.position = Vector3.Lerp(currentPos, startPos , t);

            if(t >= 0.5 && !playOnce)
            {
                playOnce = true;
                UpdateTileStateInDictionary(true);
            }

            yield return null;
        }

        TrapDamage.SetPlayerCanBeDamaged = false;

        yield return null;
    }

    public override void UpdateGamePlay()
    {
        base.UpdateGamePlay();
        // An inactive result retracts the trap, and an active one starts a cycle through the
        // optional initial delay.
        if (!IsGamePlayActive)
        {
            ResetDownTrap();
            return;
        }

        StartCoroutine(InitialDelayActivation());
    }

    private IEnumerator InitialDelayActivation()
    {
        // initialDelay applies only when enableSingleTrapOption is set; otherwise movement begins
        // in the same frame.
        if (enableSingleTrapOption)
        {
            yield return new WaitForSeconds(initialDelay);
        }
        StartCoroutine(StartMovement());
        yield return null;
    }

    public override void OverrideGamePlay()
    {
        // Skips InitialDelayActivation, so initialDelay never applies here and the caller controls
        // the timing.
        if (!IsTrapDisabledManuallyOnOverride)
        {
            StartCoroutine(StartMovement());
        }
    }

    /// <summary>
    /// This also sets the active flag, so an override from a group starts the trap even when it was
    /// never switched on itself. The next cycle begins delayBetweenAttack after the retraction
    /// of this one has finished.
    /// </summary>
    private IEnumerator StartMovement()
    {
        IsGamePlayActive = true;

        if (trapMovementOrientation == TrapMovementOrientation.Pendulum)
            StartCoroutine(PendulumMovement());
        else
        { 
            //First move up the spikes; Then dmg and move down
            StartCoroutine(MoveUp());
            // MoveUp is not awaited, so this delay counts from the start of the extension. With
            // trapSpeedUp 5 and a delay of 1.5, the spikes stay fully out for about 1.3 seconds.
            yield return new WaitForSeconds(delayBetweenMovement);
            // Waiting on MoveDown makes delayBetweenAttack count from the end of the retraction.
            yield return StartCoroutine(MoveDown());

            yield return new WaitForSeconds(delayBetweenAttack);

            // Each new cycle is a fresh coroutine, so the loop is ended by StopAllCoroutines in
            // ResetDownTrap.
            if (isLooping)
            {
                StartCoroutine(StartMovement());
            }
        }

        yield return null;
    }

    private IEnumerator PendulumMovement()
    {
        // Both end angles come from the pivot's rotation at the moment the swing starts, offset on
        // Z by plus and minus angle.
        Vector3 qStart = pendulumPivot.eulerAngles + new Vector3(0, 0, angle);
        Vector3 qEnd = pendulumPivot.eulerAngles + new Vector3(0, 0, -angle);
        

        // Checked once per frame, so the swing ends on the first frame after the active flag is
        // cleared.
        while (IsGamePlayActive)
        {
            // The sine is mapped from -1..1 to 0..1, so with angle 70 the pivot sweeps between +70
            // and -70 degrees, and with speed 3 one full swing takes about 2.09 seconds. Because
            // it uses Time.time, the phase depends on game time and not on when the swing began.
            pendulumPivot.eulerAngles = Vector3.Lerp(qStart, qEnd, (Mathf.Sin(Time.time * speed) + 1) / 2);
            yield return null;
        }

        yield return null;
    }

    private IEnumerator MoveDown()
    {
        MoveDownPercentage = 0;
        bool playOnce = false;

        PlaySound(audioClipsRetracts);
        while (MoveDownPercentage < 1f)
        {
            MoveDownPercentage += Time.deltaTime * trapSpeedDown;
            movableTrap.position = Vector3.Lerp(endPos, startPos, MoveDownPercentage);

            // At 75% the spikes count as out of reach: damage stops and the tile becomes walkable
            // before the part is fully down. With trapSpeedDown 2 this happens after about 0.375
            // seconds.
            if(MoveDownPercentage >= 0.75f && !playOnce)
            {
                playOnce = true;

                TrapDamage.SetPlayerCanBeDamaged = false;
                UpdateTileStateInDictionary(true);
            }
            yield return null;
        }

        yield return null;
    }

    private IEnumerator MoveUp()
    {
        MoveUpPercentage = 0;

        PlaySound(audioClipsExtend);
        // Damage is enabled as soon as the extension begins, not when the spikes are fully out.
        TrapDamage.SetPlayerCanBeDamaged = true;

        while (MoveUpPercentage < 1f)
        {
            MoveUpPercentage += Time.deltaTime * trapSpeedUp;
            movableTrap.position = Vector3.Lerp(startPos, endPos, MoveUpPercentage);
            yield return null;
        }

        // The tile is blocked only once the part has fully extended.
        UpdateTileStateInDictionary(false);

        yield return null;
    }

    /// <summary>
    /// Update the unwalkable tile dictionary to not allow player to go through
    /// </summary>
    void UpdateTileStateInDictionary(bool isWalkable)
    {
        // Uses the trap root's position, not the moving part's.
        TileManager.instance.UpdateTileStateInDictionary(trapTransform.position, isWalkable);
    }

    private void PlaySound(AudioClip[] audioClips)
    {
        if (audioClips == null || audioClips.Length < 1)
            return;

        // Looks the source up again when Start found none.
        if (AudioSource == null)
        {
            AudioSource = GetComponentInChildren<AudioSource>(true);
        }

        //We check if the player is close to the audio source to decided of the matter. If too far we don't need to update the sound
        if (!Utils.IsPlayerCloseToDistance(transform, AudioSource.maxDistance))
        {
            return;
        }

        //Then play once
        AudioSource.clip = audioClips[UnityEngine.Random.Range(0, audioClips.Length)];
        // The integer Random.Range above excludes its upper bound, so any index from 0 to Length -
        // 1 can be picked.
        AudioSource.Play();
    }
}
