/*
 * Shows a localized message panel when the object is clicked, then closes it once the player
 * clicks outside the panel or starts moving. OnMouseClick picks one translation path, opens the
 * panel through UICanvasManager and keeps the returned RectTransform in SignRectPanel. It then
 * restarts CheckPlayerDistance, and for quests it also starts a delayed quest trigger.
 * CheckPlayerDistance polls every frame while the player stands still, and ResetSigns closes
 * either the NPC panel or the sign panel.
 */
using PixelCrushers.DialogueSystem;
using System.Collections;
using UnityEngine;
using TMPro;
using System.Collections.Generic;
public class Sign : MonoBehaviour
{

    [Tooltip("If TRUE, we localize the message using the story I2 Loc path"), SerializeField, Header("Sign Descriptions")]
    bool isStoryText = false;


    [Tooltip("If TRUE, we localize the message using the quest I2 Loc path")]
    [Header("Quest Setup")]
    public bool isQuest;

    [ConditionalHide("isQuest", true), QuestPopup]
    public string questName;

    [ConditionalHide("isQuest", true)]
    public float delayBeforeDisplayAlertMsg = 1;

    [Tooltip("If FALSE (text space is too short), we don't replace the text mesh pro text by the textMessageID")]
    [SerializeField, Header("Default Message Setup")]
    bool updateTextMeshID = true;

    [Tooltip("Please enter a stringID to display the correct message"), SerializeField]
    string textMessageID = string.Empty;

    [SerializeField]
    private TextMeshPro textToDisplayMsg;
    public TextMeshPro fakeMsg;

    [SerializeField,Header("Streaming Level Section")]
    private bool isLevelDescription = false;     
    [SerializeField, ConditionalHide("isLevelDescription", true)]
    private LevelManager.AllLevels levelName = default;

    [Header("NPC Section")]
    [SerializeField] private bool isUINPCDescription = false;
    [ConditionalHide("isUINPCDescription", true)]
    public AddNewNPC npc;

    [SerializeField] private float delayBeforeCloseCheck = 0.1f;
    private RectTransform SignRectPanel { get; set; }

    private void OnEnable()
    {
        //If Sign bound to gameplay OnEnable is used but we need Default to avoid bug
        if (!updateTextMeshID) return;

        // When updateTextMeshID is false the early return above leaves the TextMeshPro untouched,
        // so a missing reference is only reported when the text would be written.
        if (textToDisplayMsg == null)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.MedWarning, "There is no Text Mesh Pro - Text attached!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative);
            return;
        }

        // Writes the raw id, not a translation, into the world text.
        textToDisplayMsg.text = textMessageID; 
    }

    #region Event that display the UI description parameters

    /// <summary>
    /// When player clicks on item that as a collider display the information U
    /// </summary>
    public void OnMouseClick()
    {
        if (UIUtils.IsCursorOverUserInterface()) return;

        // Checked in order story, NPC, level, default, so only the first true flag counts when
        // several are set.
        if (isStoryText)
        {
            SignRectPanel = UICanvasManager.instance.SetSignMessage(I2.Loc.LocalizationManager.GetTranslation("Story/" + textMessageID),true);
        }
        else if (isUINPCDescription)
        {
            SignRectPanel = UICanvasManager.instance.SetNPCInformation(npc.npcName,true);
        }
        else if (isLevelDescription)
        {
            // The key is built from the enum member name, so a level member named X reads the
            // translation at "Areas/X".
            SignRectPanel = UICanvasManager.instance.SetSignMessage(I2.Loc.LocalizationManager.GetTranslation("Areas/" + levelName.ToString()),true);
        }
        else
        {
            SignRectPanel = UICanvasManager.instance.SetSignMessage(I2.Loc.LocalizationManager.GetTranslation("Messages/" + textMessageID), true);
        }

        // Cancels any close watcher and pending quest trigger from an earlier click, so only one
        // watcher polls the mouse at a time.
        StopAllCoroutines(); 
        StartCoroutine(CheckPlayerDistance()); 

        if (isQuest)
        {
           StartCoroutine(WaitForQuestTrigger());
        }
    }

    /// <summary>
    /// Trigger the quest
    /// </summary>
    /// <returns></returns>
    IEnumerator WaitForQuestTrigger()
    {
        yield return new WaitForSeconds(delayBeforeDisplayAlertMsg);

        // No item is passed, only the quest name chosen in the inspector.
        QuestManager.Instance.StartQuestFromItemOrTrigger(null, questName);
    }

    #endregion
    #region NPC Panel

    /// <summary>
    /// Reset Players UI
    /// </summary>
    public void CloseNPCUIMenu()  =>  UICanvasManager.instance.SetNPCInformation(npc.npcName, false);

   #endregion

    /// <summary>
    /// Validate panel status and close if UI isn't requested
    /// </summary>
    /// <returns></returns>
    IEnumerator CheckPlayerDistance()
    {
        // The short delay keeps the click that opened the panel from being read as a click outside
        // it.
        yield return new WaitForSeconds(delayBeforeCloseCheck);

        // The loop ends as soon as the player moves, and the panel is then closed after the end of
        // the frame.
        while (PlayerMovement.Instance.IsMoving == false)
        {
            if ((Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2)))
            {
              
                //Validate if player clicks on a sign too. If so, we don't want to reset the UI. The OnEnable should take care of the malfunction
                if(ReturnIfPlayerClicksOnOtherSigns())
                {
                    // A click that lands on any Sign, including this one, leaves the panel open.
                    yield return null;
                }else 
               if (SignRectPanel != null  )
                {
                    //Using the rect transform to validate if we are in or out the panel
                    if ( RectTransformUtility.RectangleContainsScreenPoint (SignRectPanel, Input.mousePosition))
                    {
                      //rien faire
                    }else
                    {
                        // Closes the panel and also stops any quest trigger still waiting on its
                        // delay.
                        ResetSigns();
                        StopAllCoroutines();
                    }
               }
            }
            yield return null;
        }
        yield return new WaitForEndOfFrame();

        ResetSigns();

        yield return null;
    }

    bool ReturnIfPlayerClicksOnOtherSigns()
    {
        RaycastHit hit;
        // Casts from the main camera through the mouse position and reports only whether the first
        // hit collider carries a Sign.
        if (Physics.Raycast (Camera.main.ScreenPointToRay(Input.mousePosition),out hit))
        {
            if(hit.collider.GetComponent<Sign>() != null)
            {
                return true;
            }
        }
        return false;
    }

    void ResetSigns()
    {
        if (isUINPCDescription)
        {
            UICanvasManager.instance.SetNPCInformation(npc.npcName, false);
        }
        else
        {
            // Closing goes through the same SetSignMessage call with a false flag, passing the id
            // instead of a translation.
            UICanvasManager.instance.SetSignMessage(textMessageID,false);
        }
    }
}
