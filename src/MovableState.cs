/*
 * One interaction handle for a single action on a Movable. On enable it deactivates itself if the
 * Movable does not allow that action. A Rotate handle starts unusable when disableRotationOnEnable
 * is set. A mouse press is passed to the Movable only while the state is usable, and otherwise
 * plays the forbidden sound.
 */
using UnityEngine;
using UnityEngine.Events;

public class MovableState : MonoBehaviour
{
    public enum MovableStates
    {
        Push,
        Pull,
        Rotate,
        None
    }

    [field: Tooltip("Can the player interact with the object and perform the associated MovableStates ?")]
    public bool CanUseMovableState { get; set; } = true;

    public UnityEvent OnMouseEnter;

    public UnityEvent OnMouseLeave;

    public MovableStates movableStates;

    public Movable movableScript;

    private void OnEnable()
    {
        // Deactivates handles whose action the Movable does not allow. An allowed Rotate handle is
        // usable unless disableRotationOnEnable is set.
        if (!movableScript.canRotate && movableStates == MovableState.MovableStates.Rotate)
        {
            gameObject.SetActive(false);
        }
        else if (movableScript.canRotate && movableStates == MovableState.MovableStates.Rotate)
        {
            CanUseMovableState = !movableScript.disableRotationOnEnable;
        }

        if (!movableScript.canPush && movableStates == MovableState.MovableStates.Push)
        {
            gameObject.SetActive(false);
        }

        if (!movableScript.canPull && movableStates == MovableState.MovableStates.Pull)
        {
            gameObject.SetActive(false);
        }
    }

    public void TriggerMouseEnter()
    {
        OnMouseEnter?.Invoke();

        // Also refreshes the Movable's icon text on each hover.
        movableScript.UpdateIconText();
    }

    public void TriggerMouseDown()
    {
        if (CanUseMovableState)
        {
            movableScript.OnMouseDownReady(movableStates);
        }
        else
        {
            UIAudioManager.Instance.PlayForbiddenItem();
        }
    }

    public void TriggerMouseExit()
    {
        OnMouseLeave?.Invoke();
    }
}
