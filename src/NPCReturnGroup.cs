/*
 * Lets a spawned NPC rejoin the player's team. Start waits delayBeforeReturnGroup seconds, then
 * caches the child skinned renderers; for quest-recruit NPCs it also turns off the capsule
 * collider. ReturnToGroup checks the dialogue conversant, the team size and CurrentPlayer in that
 * order, and turns off shadows on enabled renderers. It then hands the player to a drop location:
 * the parent AddNewNPC for level-placed NPCs, otherwise the last entry of CurrentGOLocationRef as
 * a FireCamp or a Village. The static Instance is set and cleared through
 * SetNPCReturnGroupInstance.
 */
using System.Collections;
using UnityEngine;

public class NPCReturnGroup : MonoBehaviour
{
    public bool isNPCPlacedInLevel = false;
    [SerializeField]
    private float delayBeforeReturnGroup = 2f;

    [Tooltip("If true, we won't add the character automatically when we click on it")]
    public bool isPartOfQuestRecruitment=false;
    private SkinnedMeshRenderer[] SkinnedMeshRenderers { get; set; }
    public PlayerManager.Player CurrentPlayer { get; set; }

    public static NPCReturnGroup Instance { get; set; }

    public void SetNPCReturnGroupInstance(bool isEnabled)
    {
        // Passing false clears Instance whichever component currently holds it.
        Instance = isEnabled ? this : null;
    }
    
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(delayBeforeReturnGroup);
        SkinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
        
        // A missing capsule only logs an error; the renderers were already cached above.
        if (isPartOfQuestRecruitment)
        {
            var capsule = GetComponent<CapsuleCollider>();
            if (capsule != null)
            {
                capsule.enabled = false;
            }
            else
            {
                Utils.DebugCustomDisplay(true, gameObject,
                    Utils.DebugCode.Error, "No Capsule collider found! Can't disable the capsule!",
                    Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            }
        }
    }

    public void ReturnToGroup()
    {
        // The conversant check runs only when both the callbacks instance and CurrentPlayer exist;
        // a name mismatch aborts with no message.
        if (NPCReturnGroupCallbacks.Instance != null && CurrentPlayer != null)
        {
            //we check when player says yes that the npc has not changed in the dialogue!
            if (NPCReturnGroupCallbacks.Instance.ReturnIfNPCIsCurrentConversant(CurrentPlayer.attributes.name)== false)
            {
                return;
            }
        }
       

        // More than 3 means 4 or more characters already in the team: 4 blocks with a message, 3
        // still allows one more.
        if (PlayerManager.Instance.ReturnAllCharacterInTeam().Count > 3)
        {
            UIMessageManager.Instance.SpawnMessage(
                UIMessageManager.GenericMsg.NoMoreSpaceInTeam);
            return;
        }

        // Checked after the team-size test, so with a full team a null player shows the full-team
        // message rather than this error.
        if (CurrentPlayer == null)
        {
            Utils.DebugCustomDisplay(true, gameObject,
                Utils.DebugCode.Error, "Cannot add the character to the team, did you spawn it outside of a village / firecamp?",
                Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }
        
        Utils.DebugCustomDisplay(true, gameObject,
            Utils.DebugCode.Informative, "Adding Player to the team!",
            Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            
           foreach (SkinnedMeshRenderer skinnedMeshRenderer in SkinnedMeshRenderers)
           {
               if (skinnedMeshRenderer.enabled == true)
               {
                   skinnedMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
               }
           }

        // The branches are tried in order: level-placed first, then the campfire crafting
        // requirement, then village, then resurrection. Resurrection also uses the Village
        // component.
        if (isNPCPlacedInLevel)
        {
            // Climbs to the parent tagged as an NPC player, then searches upward from it for
            // AddNewNPC.
            var tr = Utils.FindParentWithTag(this.gameObject, TagsList.ReturnSelectedTag(TagsList.TagsLists.NPCPlayer));

            var component = tr.GetComponentInParent<AddNewNPC>();
            
            if (component == null)
            {
                Utils.DebugCustomDisplay(true, gameObject,
                    Utils.DebugCode.Error, "AddNewNPC Component not found! The NPC is probably outside of the bounds limit of the village or Resurrection Area!",
                    Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                return;
            }
            PlayerManager.Instance.AddNPCToPlayerCharactersList(CurrentPlayer.attributes.name);

            component.AddCharacterToGroup(CurrentPlayer, false);
            SteamworksAchievements.Instance.UpdateAchievement(
                SteamworksAchievements.AchievementEnums.NPCAddGroup, true);
        }
        else if (PlayerManager.CraftingToolRequiredForPlayer == ResourcesEnum.CraftingToolRequirement.CampFire)
        {
            // The last element of CurrentGOLocationRef is taken as the location the player is at
            // now.
            PlayerManager.CurrentGOLocationRef[PlayerManager.CurrentGOLocationRef.Count - 1].GetComponent<FireCamp>()
                .AddCharacterToGroup(CurrentPlayer, false);
        }
        else if (PlayerManager.PlayerCurrentLocation == PlayerLocation.PlayerLocationEnum.Village)
        {
            PlayerManager.CurrentGOLocationRef[PlayerManager.CurrentGOLocationRef.Count - 1].GetComponent<Village>()
                .AddCharacterToGroup(CurrentPlayer, false);
        }
        else if (PlayerManager.PlayerCurrentLocation == PlayerLocation.PlayerLocationEnum.Resurrection)
        {
            PlayerManager.CurrentGOLocationRef[PlayerManager.CurrentGOLocationRef.Count - 1].GetComponent<Village>()
                .AddCharacterToGroup(CurrentPlayer, false);
        }
    }
}
