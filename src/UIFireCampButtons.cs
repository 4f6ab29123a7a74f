/*
 * Drives a campfire panel button that acts on the fire camp selected in UICraftingBuilding: a
 * click removes it or rests there, chosen by two inspector flags. After enabling, it waits one
 * frame. It then makes the button non-interactable when the location has an assigned NPC, and
 * enables the tooltip only in that case.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;


public class UIFireCampButtons : UIButtonBase
{
    //*****[ MONODEVELOP ]*****
    [SerializeField]
    private bool isButtonDestroy = false;

    [SerializeField]
    private bool isButtonRest = false;

    [SerializeField]
    private UIToolTip UIToolTip = null;

    //*****[ OVERRIDE ]*****
    public override void ButtonClicked()
    {
        // The destroy flag is checked first, so with both flags set only removal happens; with
        // neither set a click does nothing.
        if(isButtonDestroy)
        {
            UICraftingBuilding.Instance.SelectedFireCamp.RemoveFireCamp(); 
        }
        else if(isButtonRest)
        {
            UICraftingBuilding.Instance.SelectedFireCamp.RestAtFireCamp();
        }
    }

    //*****[ METHODS ]*****
    //Disable the rest button if there is a NPC with a chore in this region.
    public override void AfterOnEnable()
    {
        base.AfterOnEnable();
        StartCoroutine(ActivateToolTipInfo());
    }

    private IEnumerator ActivateToolTipInfo()
    {
        //-> Wait for anchor recalculation since we moved their positioning at runtime.
        yield return new WaitForEndOfFrame();

        // Without a tooltip reference the interactability check is skipped entirely.
        if (!this.UIToolTip)
        {
            yield break;
        }

        bool isNPCOnHirenpc = UICraftingBuilding.Instance.SelectedFireCamp.ReturnIfLocationHasAssignedNPC();
        Button button = gameObject.GetComponentInChildren<Button>(true);

        if(button)
        {
            button.interactable = !isNPCOnHirenpc;
        }
        else
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Error, "There is no button available", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            yield break;
        }

        // The tooltip is enabled exactly when the button is disabled.
        if (button.interactable)
        {
            this.UIToolTip.enabled = false;
        }
        else
        {
            this.UIToolTip.enabled = true;
        }

        yield return null;
    }
}
