using UnityEngine;
using ProtoBuf;

public class SetAnimateBehavior : MonoBehaviour
{
    // This scripts is used to update all "PlaySuccessAnimation" behavior if the objects are either rotating or using "Animate" mode

    /// <summary>
    /// This function called when we want to update the random speed setting of every child PlaySuccessAnimation
    /// </summary>
    /// <param name="isRotating"></param>
    public void SetRotation(bool isRotating)
    {
        PlaySuccessAnimation[] successAnimations = GetComponentsInChildren<PlaySuccessAnimation>();

        // GetComponentsInChildren returns an empty array rather than null, so the log still runs
        // with a count of 0.
        if (successAnimations != null)
        {
            foreach (PlaySuccessAnimation successAnimation in successAnimations)
            {
                successAnimation.shouldPlayRandomSpeed = isRotating;
                // This is an empty hook, so nothing is marked dirty here.
                SetDirty(successAnimation);
            }

            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Settings, successAnimations.Length + " PlaySuccessAnimation script have been their rotation updated.");
        }
    }

    void SetDirty(PlaySuccessAnimation successAnimation)
    {
    }
}
