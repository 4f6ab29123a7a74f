/*
 * Lets a right-click on a team slot start dropping that character into the world. The click runs a
 * coroutine that rejects the drop during combat, for a dead character, for the player's own
 * character, in forbidden areas or locations, or when the drop location is full, and shows a
 * message for most of these. If every check passes, it spawns a confirmation popup on the main
 * canvas for that slot's character. A busy flag and a static popup reference keep one attempt per
 * slot at a time and one popup across all slots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class UICharacterRemove : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Delay after each attempt before this slot accepts another right-click; it is private and not
    /// serialized, so it stays at 1 second.
    /// </summary>
    private float                       WaitDuration = 1;                           //Wait after spawn a confirmation popup

    [SerializeField] private GameObject confirmationPopup;

    private Canvas                      MyCanvas { get; set; }
    private UICharacterInGame           UICharacterInGame { get; set; }
    /// <summary>
    /// Static, so all slots share it: a new attempt on any slot destroys the popup another slot
    /// opened.
    /// </summary>
    public static GameObject            UIPopupConfirmation { get; set; }           //The popup confirming to remove the character
    /// <summary>
    /// Set at the start of WaitForClick and cleared after WaitDuration, so repeated clicks in that
    /// window are ignored.
    /// </summary>
    private bool                        IsWaitInProgress { get; set; }              //Only one coroutine at a time to wait for click

    [Tooltip("The list of forbidden area locations where we can't drop the character.")]
    public List<AreaLocation.AreaLocationName> forbiddenAreaLocationNames = new List<AreaLocation.AreaLocationName>    {
                                                                                                AreaLocation.AreaLocationName.DungeonRift01,
                                                                                                AreaLocation.AreaLocationName.DungeonRift02,
                                                                                                AreaLocation.AreaLocationName.DungeonRift03,
                                                                                                AreaLocation.AreaLocationName.DungeonRift04,
                                                                                                AreaLocation.AreaLocationName.DungeonRift05,
                                                                                                AreaLocation.AreaLocationName.DungeonRiftBossFight,
                                                                                            };

    private void Start()
    {
        MyCanvas                        = UICanvasManager.instance.Canvas;
        UICharacterInGame               = GetComponentInParent<UICharacterInGame>();

        // MyCanvas must be set here before WaitForClick instantiates the popup under it.
        if (confirmationPopup == null || UICharacterInGame == null) { throw new MissingReferenceException("confirmationPopup is null and /or UICharacterInGame is null"); }
    }

    private void OnDisable()
    {
        // Disabling the object stops its coroutines before they clear the flag, so it is reset
        // here; otherwise the slot would ignore clicks from then on.
        IsWaitInProgress                = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            StartCoroutine(WaitForClick());
        }
    }

    /// <summary>
    /// Wait for character trash drag and drop, check if it's possible to trash the character, and then spawn the confirm popup
    /// </summary>
    /// <returns></returns>
    private IEnumerator WaitForClick()
    {
        // Returns before the busy flag is set, so nothing needs resetting.
        if (NPCDropLocation.IsUpdatingCharacter) { yield break; }

        if (IsWaitInProgress) { yield break; }
        IsWaitInProgress = true;

        // The old popup is destroyed before any check, so even a rejected attempt closes it.
        if (UIPopupConfirmation != null) { Destroy(UIPopupConfirmation); }

            // Combat is checked first, then death, then CanDropCharacter; each early exit still
            // waits WaitDuration and clears the flag itself because yield break skips the shared
            // ending.
            if (CombatManager.Instance.IsTeamInCombat)
            {
                UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.CantDropCharacterDuringCombat, true);
                yield return new WaitForSeconds(WaitDuration);
                IsWaitInProgress = false;
                yield break;
            }
            if(PlayerManager.Instance.ReturnCharacterInGameFromSlotPosition(UICharacterInGame.CharacterInGameSlotCurrentPosition).attributes.isPlayerDead)
            {
                UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.CantDropCharacterDead, true);
                yield return new WaitForSeconds(WaitDuration);
                IsWaitInProgress = false;
                yield break;
            }

            bool noMoreSpace, isCharacterPlayer, forbiddenLocation;
            // Only one message shows, in this priority: own character, then no space, then
            // forbidden location. When CurrentGOLocationRef is null all three flags stay false, so
            // the drop is refused with no message.
            if (!CanDropCharacter(out noMoreSpace, out isCharacterPlayer, out forbiddenLocation))
            {
                if (isCharacterPlayer) { UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.IsCharacterPlayer, true); }
                else if (noMoreSpace) { UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.NoMoreSpaceCharacterVillage, true); }
                else if (forbiddenLocation) { UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.CantDropCharacter, true); }

            }
            else
            {
                UIAudioManager.Instance.PlayButtonPressed();
                // The popup is given the character in this slot so Apply knows whom to spawn.
                UIPopupConfirmation         = Instantiate(confirmationPopup, MyCanvas.transform);
                UIPopupConfirmation.GetComponent<UICharacterRemoveInformation>().UpdateCharacterName(PlayerManager.Instance.ReturnCharacterInGameFromSlotPosition(UICharacterInGame.CharacterInGameSlotCurrentPosition));
            }

        yield return new WaitForSeconds(WaitDuration);
        IsWaitInProgress = false;
    }

    /// <summary>
    /// Check if it's possible to drop the character
    /// </summary>
    /// <param name="noMoreSpace"></param>
    /// <param name="isCharacterPlayer"></param>
    /// <param name="forbiddenLocation"></param>
    /// <returns></returns>
    private bool CanDropCharacter(out bool noMoreSpace, out bool isCharacterPlayer, out bool forbiddenLocation)
    {
        // All out values are set before the first return so every path reports defined flags.
        noMoreSpace = false;
        forbiddenLocation = false;
        isCharacterPlayer = PlayerManager.Instance.ReturnCharacterInGameFromSlotPosition(UICharacterInGame.CharacterInGameSlotCurrentPosition).attributes.isCharacterPlayer;
        if (isCharacterPlayer)
        {
            return false;
        }
        if (PlayerManager.CurrentGOLocationRef == null)
        {
            return false;
        }

        // The serialized list starts with the six dungeon rift areas but can be changed in the
        // inspector.
        if(forbiddenAreaLocationNames.Contains(PlayerManager.AreaLocationName))
        {
            forbiddenLocation = true;
            return false;
        }

        //Check if it's possible / allowed to remove the character based on the location
        if (PlayerManager.PlayerCurrentLocation == PlayerLocation.PlayerLocationEnum.None || 
                PlayerManager.PlayerCurrentLocation == PlayerLocation.PlayerLocationEnum.Resurrection)
        {
            // The None and Resurrection locations also count as forbidden.
            forbiddenLocation = true;
            return false;
        }

        //Check if there is enough space available to remove the character
        if (PlayerManager.CurrentGOLocationRef[PlayerManager.CurrentGOLocationRef.Count - 1].GetComponent<NPCDropLocation>().IsNPCMaxCountReached(
            PlayerManager.Instance.ReturnCharacterInGameFromSlotPosition(UICharacterInGame.CharacterInGameSlotCurrentPosition)))
        {
            // Capacity comes from the NPCDropLocation on the last entry of CurrentGOLocationRef,
            // the same object the popup later spawns the character at.
            noMoreSpace = true;
            return false;

        }

        return true;
    }
}
