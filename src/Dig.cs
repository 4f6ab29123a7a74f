using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ProtoBuf;
using PixelCrushers.DialogueSystem;
using UnityEngine.EventSystems;

/// <summary>
/// We spawn the hole / treasure box if the player currently digging is targeting a Dig trigger. In the DigManager, we store the dug hold Id, the hole visual (mesh) index and the chest Id to respawn same reward
/// </summary>
public class Dig : MonoBehaviour
{
    /// <summary>
    /// This hole's GUID, the key used to store and reload its dug state in DigManager.
    /// </summary>
    private string Id { get; set; } = string.Empty;
   
    [HeaderAttribute("Reward")]
    public GameObject chestReward;

    [SerializeField]
    private GUIDGenerator chestGuid;

    private string ChestId { get; set; } = string.Empty;
   
    
    [ProtoContract(EnumPassthru = true)]
    public enum DigType
    {
        [ProtoEnum(Name = "Sand", Value = 0)]
        Sand = 0,
    
        [ProtoEnum(Name = "Dirt", Value = 1)]
        Dirt = 1,
    
        [ProtoEnum(Name = "Snow", Value = 2)]
        Snow = 2,
    
        [ProtoEnum(Name = "Stone", Value = 3)]
        Stone = 3,
        
        [ProtoEnum(Name = "DirtLight", Value = 4)]
        DirtLight = 4,
    }
    
    [SerializeField]
    [Space(6)]
    private DigType digType = DigType.Stone;

    [SerializeField]
    [Tooltip("If we want to disable a deco when the hole is dug, we set it here.")]
    private Transform decoToDisableOnDigSuccess;

    /// <summary>
    /// Used in DialogueLua for Gils. We use it to skip the original reward.
    /// </summary>
    [SerializeField]
    [Tooltip(" If we want to spawn an alternate reward, we set the bool to TRUE, and the chest won't spawn, but the list of items below will spawn instead.")]
    [Header("Alternate Reward")]
    private bool shouldSpawnAlternateReward;
    
    /// <summary>
    /// Example: Gils dog corpse for the spawned treasure chest
    /// </summary>
    [SerializeField]
    [Tooltip("If we want to spawn an alternate reward, we add it here. Items are set to false when the hole is not found in case they are not disabled already.")]
    private List<GameObject> alternateRewards = new List<GameObject>();

    [Tooltip("We only set it to true when we want to hav a secret sapwning at that location")]
    public bool isHoleSecret;

    [Tooltip("Define if we can dig on that tile (sometimes the tiles are stone / marble / etc.)")]
    public bool canDigHole;
    
    private bool DugHole { get; set; } = false;

    private void OnEnable()
    {
        Id = GetComponent<GUIDGenerator>()._id;
    }

    /// <summary>
    /// On start, we check if the hole was already dug, then we spawn it
    /// </summary>
    private void Start()
    {
        // Returns null when this hole was never dug; the outputs carry the stored secret flag,
        // chest id and whether an alternate reward was used.
        List<GameObject> digTypeArray = DigManager.Instance.ReturnIfHoleDugOnReload(Id, out bool holeTypeSecretFound,
            out string storedChestId, out bool rewardIsAlternateOnReload);

        if (rewardIsAlternateOnReload)
        {
            // A hole reloaded with an alternate reward only hides the alternate items and spawns
            // no hole mesh.
            SetAlternateRewardVisibility(false);
            return;
        }
        
        if (digTypeArray == null)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "No dug meshes found!", Utils.DebugCode.Informative, string.Empty, Utils.DebugCode.Informative, string.Empty, Utils.DebugCode.Informative, string.Empty);
            return;
        }
        
        isHoleSecret = holeTypeSecretFound;
        
        //We assign the chest id if present and if there was a hole found. We also need to make sure we didn't declare an alternate reward to always grab the secret (ex: Gils case)
        if (chestGuid && !shouldSpawnAlternateReward)
        {
            // Restores the chest GUID saved when the hole was dug, so the respawned chest keeps
            // the same saved contents.
            chestGuid._id = storedChestId;
        }

        InstantiateHole(digTypeArray);
    }
    
    /// <summary>
    /// No hole found, we spawn the new hole (based on digType). We also Random the possible meshes list based on the digType
    /// </summary>
    private void SpawnHole()
    {
        // Guard against digging the same spot twice in one session.
        if (DugHole)
        {
            return;
        }

        //We make sure the chest is instanced before declaring il anywhere
        if (chestGuid && !shouldSpawnAlternateReward)
        {
            // A fresh chest GUID is generated before saving so the stored record and the chest
            // share the same id.
            chestGuid.OnEnableGenerateGUID();
            ChestId = chestGuid._id;
        }

        DigManager.Instance.AddDugHoleToManager(Id, PlayerManager.AreaLocationName, transform.position, digType, isHoleSecret, ChestId);

        InstantiateHole(DigManager.Instance.ReturnHolesToSpawn(isHoleSecret, digType));
    }

    public void InstantiateHole(List<GameObject> holes)
    {
        DugHole = true;
        // Picks one mesh at random from the list for this dig type; an empty list throws here. The
        // mesh is parented to this trigger.
        Instantiate(holes[Random.Range(0, holes.Count)], transform.position, Quaternion.Euler(0, 0, 0), transform);

        // Rewards and deco changes only apply to secret holes; ordinary holes just show the mesh.
        if (isHoleSecret)
        {
            //We spawn the treasure chest with its own GUID, and we re-set later (2sec after, see spellEffects) the list of items from the corpse to this chest.
            if (chestReward && !shouldSpawnAlternateReward)
            {
                chestReward.SetActive(true);
            }
            //If we skip the original reward, we need to spawn the new items (Gils)
            else if (shouldSpawnAlternateReward)
            {
                SetAlternateRewardVisibility(true);
            }
            
            if (decoToDisableOnDigSuccess)
            {
                decoToDisableOnDigSuccess.gameObject.SetActive(false);
            }
        }
    }

    private void SetAlternateRewardVisibility(bool isEnabled)
    {
        foreach (GameObject alternateItemToActivate in alternateRewards)
        {
            if (alternateItemToActivate != null)
            {
                alternateItemToActivate.SetActive(isEnabled);
            }
        }
    }

    /// <summary>
    /// Fading the screen, and playing the sound
    /// </summary>
    /// <returns></returns>
    public IEnumerator DigHole()
    {
        // The digging flag is held for the whole fade so movement is blocked until the screen
        // fades back to the game.
        PlayerMovement.Instance.IsTeamDigging = true;
        yield return StartCoroutine(LoadingScreen.Instance.FadeToBlack());
        
        // The hole spawns while the screen is black, hiding the mesh pop-in.
        SpawnHole();
        yield return StartCoroutine(DigManager.Instance.PlayDigSound(isHoleSecret));
        
        yield return StartCoroutine(LoadingScreen.Instance.FadeToGame());
        PlayerMovement.Instance.IsTeamDigging = false;
        yield return null;
    }
}
