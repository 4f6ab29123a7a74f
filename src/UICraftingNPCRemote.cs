/*
 * Switches crafting panels for a remote NPC. While enabled and the selected character is not in a
 * team, the disable groups lose interaction, the hide groups vanish and the enable groups appear.
 * Any other state reverses this. Character changes reapply it only while enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICraftingNPCRemote : MonoBehaviour
{
    [SerializeField]
    List<CanvasGroup> canvasGroupsToHide = new List<CanvasGroup>();
    [SerializeField]
    List<CanvasGroup> canvasGroupsToDisable = new List<CanvasGroup>();
    [SerializeField]
    List<CanvasGroup> canvasGroupsToEnable = new List<CanvasGroup>();

    private bool IsCanvasEnabled { get; set; }

    private void EnableCallback()
    {
        // Unsubscribing first keeps repeated enables from adding the handler twice.
        UICharacterIconCreation.CharacterSelectionChanged -= CharacterSelectionChanged;
        UICharacterIconCreation.CharacterSelectionChanged += CharacterSelectionChanged;
    }

    private void DisableCallback()
    {
        UICharacterIconCreation.CharacterSelectionChanged -= CharacterSelectionChanged;
    }

    /// <summary>
    /// Switching character may change team membership, so the groups are recomputed.
    /// </summary>
    private void CharacterSelectionChanged()
    {
        if (IsCanvasEnabled)
        {
            SetCanvas(true);
        }
    }

    public void SetCanvasAvailabilityForRemoteNPC(bool isEnabled)
    {
        IsCanvasEnabled = isEnabled;

        if (IsCanvasEnabled)
        {
            EnableCallback();
        }
        else
        {
            DisableCallback();
        }

        SetCanvas(isEnabled);
    }

    private void SetCanvas(bool isEnabled)
    {
        bool isNoneTeamUser = !PlayerManager.Instance.ReturnCurrentSelectedCharacter().attributes.isInTeam;

        // Only true for a non-team character while the panel is enabled; disabling always restores
        // the normal groups.
        bool isNoneTeamMemberGo = isNoneTeamUser && isEnabled;

        for (int i = 0; i < canvasGroupsToDisable.Count; i++)
        {
            canvasGroupsToDisable[i].interactable = !isNoneTeamMemberGo;
        }

        for (int i = 0; i < canvasGroupsToHide.Count; i++)
        {
            canvasGroupsToHide[i].alpha = isNoneTeamMemberGo ? 0 : 1;
            canvasGroupsToHide[i].interactable = !isNoneTeamMemberGo;
            canvasGroupsToHide[i].blocksRaycasts = !isNoneTeamMemberGo;
        }

        for (int i = 0; i < canvasGroupsToEnable.Count; i++)
        {
            canvasGroupsToEnable[i].alpha = isNoneTeamMemberGo ? 1 : 0;
            canvasGroupsToEnable[i].blocksRaycasts = isNoneTeamMemberGo;
        }
    }
}
