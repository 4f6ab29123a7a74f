/*
 * Runs one binding stone in the world. It shows whether the stone is active and opens the binding
 * stone menu when clicked. Whether a stone is active is stored in BindingStoneManager under the
 * stone's GUID, so the stone's look is restored from there each time it is enabled. The first
 * click records the activation and turns on the floating, rotation, glow and looping sound
 * effects. Every click that comes while the menu is closed plays the activation clip and, a moment
 * later, raises BindingStoneActivatedOpenMenu for the menu to respond.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BindingStone : MonoBehaviour
{
    #region Binding Stone References for effects and activation
    public delegate void BindingStoneIsActivated();
    /// <summary>
    /// Static and without arguments, so listeners learn only that some stone was clicked, not which
    /// one.
    /// </summary>
    public static event BindingStoneIsActivated BindingStoneActivatedOpenMenu;

    [Header("Binding Stone References for effects and activation")]
    [SerializeField] private GUIDGenerator guidGenerator;
    [SerializeField] private FloatingBounceEffect bounceEffect;
    [SerializeField] private RandomRotation randomRotation;

    [SerializeField] private GameObject floatingStone;
    #endregion
    public Transform spawnPosition;


    #region Audio
    [Header("Audio")]
    [SerializeField] private AudioClip bindingStoneActivation;
    [SerializeField] private AudioClip bindingStoneTeleport;
    [SerializeField] private AudioClip bindingStoneLoopEnabled;
    [SerializeField] private AudioSource myAudioSource;
    #endregion

    #region MonoBehavior
    /// <summary>
    /// Runs on each enable, so the effects match the saved state after the stone is reactivated or
    /// a scene is reloaded.
    /// </summary>
    private void OnEnable()
    {
        if (BindingStoneManager.Instance)
        {
            EnableEffects(BindingStoneManager.Instance.ReturnIfBindingStoneAlreadyActivated(guidGenerator._id));
        }
        else
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "No binding stone manager found!");
        }

    }
    #endregion

    public void OnMouseDownEvent()
    {
        MouseDownTriggered();
    }

    private void MouseDownTriggered()
    {
        // Clicks made while the menu is open do nothing, so the activation sound does not play and
        // the event is not raised again.
        if (UIBindingStoneWindow.Instance.ReturnIfBindingStoneMenuIsOpened()) { return; }



        if (!BindingStoneManager.Instance.ReturnIfBindingStoneAlreadyActivated(guidGenerator._id))
        {
            BindingStoneManager.Instance.UpdateBindingStoneInDict(guidGenerator._id, true);
            EnableEffects(true);
        }

        StartCoroutine(EnableBindingStoneMenu());

    }

    private IEnumerator EnableBindingStoneMenu()
    {
        PoolManager.Instance.PlayClipAtPointSpawn(bindingStoneActivation, transform.position);

        // The short wait lets the activation clip start before the menu opens.
        yield return new WaitForSeconds(0.1f);


        BindingStoneActivatedOpenMenu?.Invoke();
        yield return null;

    }

    /// <summary>
    /// Starts the clip only if the source and clip exist and nothing is already playing. Because of
    /// the playing check, enabling the stone twice does not restart the loop. The else branch logs
    /// in all three failing cases, including when the source is already playing.
    /// </summary>
    private void PlayLoopingAudioEffect(AudioClip clip, bool isLooping)
    {
        if (myAudioSource && clip && !myAudioSource.isPlaying)
        {
            myAudioSource.clip = clip;
            myAudioSource.loop = isLooping;
            myAudioSource.Play();
        }
        else
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Audio, "No Clip or Source found!");
        }

    }
    #region Binding Stone Effects
    /// <summary>
    /// Turning the effects off stops the motion scripts and the glow, but it does not stop a loop
    /// that is already playing.
    /// </summary>
    private void EnableEffects(bool isEnabled)
    {
        bounceEffect.enabled = isEnabled;
        randomRotation.enabled = isEnabled;
        SetGlow(isEnabled);
        if (isEnabled) PlayLoopingAudioEffect(bindingStoneLoopEnabled, true);
    }
    private void SetGlow(bool isEnabled)
    {
        // Changes every material on the first Renderer found under the floating stone. Unity's
        // Renderer.materials returns copies owned by this renderer, so other objects that share
        // the material keep their colour.
        foreach (Material mat in floatingStone.GetComponentInChildren<Renderer>().materials)
        {
            if (isEnabled)
            {
                mat.SetColor("_EmissionColor", new Vector4(4, 4, 4, 1));
            }
            else
            {
                mat.SetColor("_EmissionColor", new Vector4(0, 0, 0, 1));
            }

        }
    }
    #endregion
}
