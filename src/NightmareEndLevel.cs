/*
 * Ends a nightmare run when the player enters the trigger, and resets the level's pieces when this
 * object is disabled. A success exit always sends the players back to the camp fire, while a
 * failure exit does so only while the player is falling. OnEnable starts the flame effects;
 * OnDisable hides the listed objects, resets those flames and sets back the button triggers.
 */
using System.Collections.Generic;
using UnityEngine;


public class NightmareEndLevel : MonoBehaviour
{
    [SerializeField] public List<ButtonClick> gameplayTriggers = new List<ButtonClick>();

    [SerializeField] private bool isSuccessExit;

    [Tooltip("When the gameobject is disabled, we reset the items")]
    [SerializeField] public List<GameObject> gameObjectsToDisable = new List<GameObject>();

    [Tooltip("When the gameobject is disabled, we reset the items")]
    [SerializeField] public List<ItemDelayActivation> buttonFlamesToReset = new List<ItemDelayActivation>();

    public void TriggerEnter(Collider other)
    {
        // The early return happens only for a failure exit when the player is not falling.
        if (PlayerMovement.Instance.IsFalling == false && isSuccessExit == false) //used when we're leaving with success
        {
            return;
        }

        // The loading flag is set before the return request so the player is marked as loading for
        // the whole transition.
        PlayerMovement.Instance.IsLoadingScreen = true;
        NightmareManager.Instance.ReturnPlayersToCampFire(isSuccessExit);
    }

    public void TriggerExit(Collider other)
    {

    }

    private void OnEnable()
    {
        //Setup all VFX and trigger behaviour here
        for (int i = 0; i < buttonFlamesToReset.Count; i++)
        {
            buttonFlamesToReset[i].StartEffect();
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < gameObjectsToDisable.Count; i++)
        {
            gameObjectsToDisable[i].SetActive(false);
        }

        for (int i = 0; i < buttonFlamesToReset.Count; i++)
        {
            buttonFlamesToReset[i].ResetEffect();
        }

        for (int i = 0; i < gameplayTriggers.Count; i++)
        {
            // UpdateBehaviour is called only on triggers whose state is still Off.
            if (gameplayTriggers[i].currentTriggerState == GameplayTrigger.TriggerStateCurrent.Off)
            {
                gameplayTriggers[i].UpdateBehaviour();
            }

            // The Unity object check skips triggers that have no swappable VFX assigned.
            if (gameplayTriggers[i].swappableVFX)
            {
                gameplayTriggers[i].swappableVFX.SetActive(false);
            }
        }
    }
}
