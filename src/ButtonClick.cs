/*
 * Pressable button trigger. Animate fires the gameplay either directly or through the gameplay
 * validator, chooses a success or plain click sound, runs the nightmare swap once, then moves the
 * button in and back out. IsAnimationPlaying blocks new presses until both movement coroutines
 * finish. Start caches the rest position and hides the renderers of silent buttons, while a reload
 * only switches the current state.
 */
using System.Collections;
using UnityEngine;

public class ButtonClick : GameplayTrigger
{
    #region - NightMare Variables -

    [SerializeField, Header("NightMare Variables"), Tooltip("Nightmare features. Should only be used in a Nightmare level.")] private bool isNightmare;
    [SerializeField, ConditionalHide(nameof(isNightmare), true)] private ItemDelayActivation itemDelayActivation;
    [ConditionalHide(nameof(isNightmare), true)] public GameObject swappableVFX;
    [SerializeField, ConditionalHide(nameof(isNightmare), true)]
    private AudioClip swappedItemSFX;


    [SerializeField, ConditionalHide(nameof(isNightmare), true)]
    private AudioSource GenericAudioSource;


    #endregion

    #region - Button Properties -

    [SerializeField, Header("Button Properties"), Tooltip("If TRUE, the button is invisible and won't play any sound."), Space(10f)] private bool isButtonSilentAndHidden;

    [SerializeField] private System.Collections.Generic.List<MeshRenderer> buttonRenderers;
    #endregion

    #region - Audio Properties for button feedback.-

    [SerializeField, Header("Audio Properties for button feedback."), ] private bool shouldDisplayMsg;
    [field: SerializeField, Tooltip("If the gameplay is not yet completed"), ConditionalHide(nameof(shouldDisplayMsg), true)] private string uncompletedGameplayMsg;


    [SerializeField, ConditionalHide(nameof(shouldDisplayMsg), true), Tooltip("If the gameplay is currently playing, we need to wait the end")] private string activeGameplayMsg;

    [SerializeField, Space(10f)] private AudioSource AudioSource;
    [SerializeField] private AudioClip buttonPressSuccess;
    [SerializeField] private AudioClip buttonPress;

    #endregion

    public Transform button;
    public float buttonSpeed = 5;
    public float endPosOffset = -0.25f;

    /// <summary>
    /// Cached once at start, and both movement coroutines lerp against it, so the button always
    /// returns to the same spot.
    /// </summary>
    private Vector3 startingPos = Vector3.zero;
    private Vector3 endPos = Vector3.zero;

    

    public override void GameplayTriggerAfterStart()
    {
        base.GameplayTriggerAfterStart();

        // Without a button transform, the rest of setup, including hiding the renderers, is
        // skipped.
        if (button == null)
        {
            Utils.DebugCustomDisplay(true,this.gameObject, Utils.DebugCode.Error, "Button hasn't been assigned! Cancelling Script");
            return;
        }

        startingPos = button.position;


        if (isButtonSilentAndHidden)
        {
            if(buttonRenderers != null)
            {
                for (int i = 0; i < buttonRenderers.Count; i++)
                {
                    buttonRenderers[i].enabled = false;
                }
            }
            else
            {
                Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Error, "the list of button Renderers is not assigned!");

            }
        }
    }

    public override void EnableGameplayOnReload()
    {
        SwitchCurrentState();
    }

    public override IEnumerator Animate()
    {

        // Presses are ignored while any target is still animating.
        if (ReturnIfObjectsToTriggerAreAnimating())
            yield break;


        if (IsAnimationPlaying)
            yield break;

        IsAnimationPlaying = true;

        // Stays false on the validator path, so the success clip can play only when no validator
        // is used.
        bool isActivated = false;

        if (!isUsingGameplayValidator)
        {
            UpdateBehaviour();
            isActivated = GamePlayController.Instance.ConfirmTriggerGameplayRequirement(objectToTrigger);
        }
        else
        {
            if (IsGameplayValidatorFullyComplete())
            {
                UpdateBehaviour();
            }
            else
            {
                if (shouldDisplayMsg)
                    UIMessageManager.Instance.SpawnMessage(uncompletedGameplayMsg, true);
            }
        }

        // The success clip needs both an activated requirement and a true
        // ReturnIfMultipleControllers.
        if (isActivated && GamePlayController.Instance.ReturnIfMultipleControllers(objectToTrigger))
        {
            AudioSource.clip = buttonPressSuccess;
        }
        else
        {
            AudioSource.clip = buttonPress;
        }

        if (isNightmare)
        {
            // The swap runs once: after the VFX is active, later presses skip it.
            if (!swappableVFX.activeSelf)
            {
                itemDelayActivation.ShutDown();

                swappableVFX.SetActive(true);
                if (GenericAudioSource)
                {
                    GenericAudioSource.clip = swappedItemSFX;
                    GenericAudioSource.Play();
                }
            }

        }

        // A silent button still gets a clip assigned above but never plays it.
        if (!isButtonSilentAndHidden)
            AudioSource.Play();


        yield return StartCoroutine(PushButton());
        yield return StartCoroutine(PullButton());

        IsAnimationPlaying = false;

        yield return null;




    }

    private IEnumerator PushButton()
    {
        float t = 0f;

        // The end point is taken along the player's facing. With endPosOffset -0.25, subtracting
        // forward×-0.25 moves the button 0.25 units away from the player.
        endPos = button.position - PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward) * endPosOffset;

        while (t < 1)
        {
            // With buttonSpeed 5, t reaches 1 after about 0.2 seconds. Lerp clamps a t that goes
            // past 1, so the last frame lands exactly on the target.
            t += Time.deltaTime * buttonSpeed;
            button.position = Vector3.Lerp(startingPos, endPos, t);
            yield return null;
        }
    }

    private IEnumerator PullButton()
    {
        float t = 0f;
        while (t < 1)
        {
            t += Time.deltaTime * buttonSpeed;
            button.position = Vector3.Lerp(endPos, startingPos, t);
            yield return null;
        }
    }


}
