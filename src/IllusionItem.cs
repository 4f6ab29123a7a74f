using System.Collections;
using UnityEngine;

/// <summary>
/// A fake item that can only be fake when the player goes up to it.
/// Is installed as reverse of RealImage so despite can visualise from far away, can only be realised in close range
/// </summary>
public class IllusionItem : GameplayTrigger
{
    [SerializeField]
    private float delayBeforeActivation = 0.5f;

    [SerializeField, Space(8), Header("IllusionItem Properties")]
    Fade fadeEfect;
    [SerializeField]
    AudioSource myAudioSource;


    public override void GameplayTriggerAfterStart()
    {
        base.GameplayTriggerAfterStart();
    }
    /// <summary>
    /// On reload the fade object is hidden at once, so the fake item does not show again.
    /// </summary>
    public override void EnableGameplayOnReload()
    {
        base.EnableGameplayOnReload();
        fadeEfect.gameObject.SetActive(false);
    }

    public override IEnumerator Animate()
    {
        // If the gameplay requirement check returns true, nothing happens and the item does not
        // fade.
        if (GamePlayController.Instance.ConfirmTriggerGameplayRequirementInstance(this))
            yield break;

        yield return new WaitForSeconds(delayBeforeActivation);

        FadeFakeItem();
    }


    /// <summary>
    /// Fades out fake object
    /// </summary>
    void FadeFakeItem()
    {
        fadeEfect.enabled = true;
        if(myAudioSource != null)
        {
            myAudioSource.Play();
        }
        // This moves the trigger to its next state after the fade has been enabled.
        UpdateBehaviour();     
    }
}
