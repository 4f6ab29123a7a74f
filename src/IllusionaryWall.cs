using System.Collections;
using UnityEngine;

/// <summary>
/// Used for walls that need to be destroyed to find the next step
/// </summary>
public class IllusionaryWall : GameplayTrigger
{

    [SerializeField, Header("Audio")]
    AudioSource audioSource;

    [SerializeField]
    Fade fade;
    [SerializeField]
    DoorSecret doorSecret;

    [SerializeField]
    GameObject wallToDisable;
    [SerializeField, Tooltip("If we want to disable a VFX when the wall is disabled. Ignored if null")]
    GameObject vfxToDisable;

    bool IsWallDisabled;


    public override void GameplayAfterStart()
    {
    
        base.GameplayAfterStart();
        
    }



    /// <summary>
    /// On reload the wall goes straight to its broken state, with no fade, audio or secret-found
    /// call.
    /// </summary>
    public override void EnableGameplayOnReload()
    {
    
        IsWallDisabled = true;
        DisableWall();
        DisableFVX();
    }

    /// <summary>
    /// IsWallDisabled is set before the coroutine starts, so repeated updates during the fade start
    /// only one fade.
    /// </summary>
    public override void UpdateGamePlay()
    {

        if (this.gameObject.activeInHierarchy && !IsWallDisabled)
        {
            IsWallDisabled = true;
            StartCoroutine(StartFadeOut());
        }
    }


    /// <summary>
    /// Starts fading out the Walls
    /// </summary>
    IEnumerator StartFadeOut()
    {
        PlayAudio();
        DisableFVX();
        // The wall stays active until the fade has fully finished. Only after that is it hidden
        // and the secret reported.
        yield return StartCoroutine(fade.FadeOutWaitForEnd());
        DisableWall();
        if (doorSecret != null)
        {
            doorSecret.SecretIsFound();
        }
        yield return null;
    }


    void DisableWall()
    {
        wallToDisable.SetActive(false);
    }

    /// <summary>
    /// Disables the AssociateFX. It terminates aggressively
    /// </summary>
    void DisableFVX()
    {
        if (vfxToDisable != null)
        {
            Utils.SetVFXEffects(vfxToDisable, false,true, true);
        }
    }

    /// <summary>
    /// Plays audio when fadeout of the wall is active
    /// </summary>
    void PlayAudio()
    {
        audioSource.Play();
    }

}
