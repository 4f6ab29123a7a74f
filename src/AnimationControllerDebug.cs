/*
 * Debug hook that poses the first customisation NPC found: it plays an Animator action, puts the
 * NPC's parent at a fixed local pose, and switches the rotation and new-game menu components to
 * their debug overrides.
 */
using System.Linq;
using UnityEngine;

public class AnimationControllerDebug : MonoBehaviour
{
    public int actionId;
    public string actionName = "Action";
    public string triggerName = "TriggerAnimation";

    public Vector3 npcPosition = new Vector3(0, 0.8f, 1.8f);
    public Vector3 npcRotation = new Vector3(0, 180, 0);

    public void SetNPCIdle()
    {
        var theNPC = FindAnyObjectByType<DebugSaveCharacterCusto>();

        if (theNPC)
        {
            var theAnimator = theNPC.GetComponentInChildren<Animator>();

            if (theAnimator)
            {
                theAnimator.SetInteger(actionName, actionId);
                theAnimator.SetTrigger(triggerName);
            }

            theNPC.transform.parent.localPosition = npcPosition;
            theNPC.transform.parent.localEulerAngles = npcRotation;
            
            theNPC.transform.localEulerAngles = Vector3.zero;
            // Keeps the NPC's own height but zeroes its X and Z offset and its rotation, so only
            // the parent pose decides placement.
            theNPC.transform.localPosition = new Vector3(0, theNPC.transform.localPosition.y, 0);

            theNPC.transform.parent.GetComponent<UICharacterRotate>().IsUsingUIDebugOverride = true;
            
            // Only the first selector of the create-new-game type is flagged; with none, nothing
            // is.
            var mainMenuSelector = FindObjectsByType<UIMainMenuSelector>(FindObjectsSortMode.None)
                .Where(x => x.menuType == UIMainMenuSelector.MenuType.CreateNewGame).FirstOrDefault();

            if (mainMenuSelector)
            {
                mainMenuSelector.IsUIDebugOverride = true;
            }
        }
    }
}
