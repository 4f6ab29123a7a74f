/*
 * Moves a teleport object through the child positions of a container, holding each for
 * delayBetweenMoves, and repeats while the gameplay is active. UpdateGamePlay sets the flag and
 * starts MoveTeleport. isLoopRunning stops a second loop from starting on repeated activations.
 */
using System.Collections;
using UnityEngine;

public class TeleportMove : MonoBehaviour 
{
    public GameObject teleportPointsLocation;
    public GameObject teleport;

    private Transform[] transformsLocation;
    public bool IsGamePlayActive { get; set; }
    private bool isLoopRunning;

    public float delayBetweenMoves = 1;

    private void Start()
    {
        AssignVariables();
    }

    private void OnDisable()
    {
        // Unity stops coroutines when disabled, so the loop must be allowed to start again.
        isLoopRunning = false;
    }

    void AssignVariables()
    {
        // The child order at this moment is the visiting order.
        transformsLocation = new Transform[teleportPointsLocation.transform.childCount];
        for (int i = 0; i < teleportPointsLocation.transform.childCount; i++)
        {
            transformsLocation[i] = teleportPointsLocation.transform.GetChild(i);
        }
        if (transformsLocation.Length < 1)
        {
            // A container without children is rejected at once.
            throw new System.ArgumentNullException();
        }
    }

    //Used to make the teleport available is gameplay in enabled
    public void UpdateGamePlay(bool isActive)
    {
        IsGamePlayActive = isActive;

        // An activation while the loop is already running keeps the existing loop.
        if (isActive && isLoopRunning)
        {
            return;
        }
        StartCoroutine(MoveTeleport());
    }
    IEnumerator MoveTeleport()
    {
        if(!IsGamePlayActive)
        {
            // Deactivation stops the loop coroutines and clears the running flag, so the next
            // activation starts fresh.
            StopAllCoroutines();
            isLoopRunning = false;
        }
        else
        {
            isLoopRunning = true;
            while (IsGamePlayActive)
            {
                // Each pass finishes before the active flag is checked again.
                yield return StartCoroutine(LoopTeleport());
            }
            isLoopRunning = false;
        }
    }

    IEnumerator LoopTeleport()
    {
        // Builds the list on demand if the loop runs before Start.
        if(transformsLocation == null)
        {
            AssignVariables(); 
        }

        foreach (var loc in transformsLocation)
        {
            if(IsGamePlayActive)
            {
                // With three children and a 1 s delay, one pass holds each point for 1 s, takes
                // about 3 s plus a frame, and then restarts.
                teleport.transform.position = loc.position;
                yield return new WaitForSeconds(delayBetweenMoves);
            }
            else
            {
                // Leaves partway through a pass as soon as the gameplay turns inactive.
                yield break;
            }
        }
        yield return null;
    }
}
