/*
 * Tracks how far a harvestable node has been broken down: it swaps stage meshes, plays hit and
 * break effects, grants resources and later restores the node. Start resolves the resource name
 * and amount from the sibling HarvestingType, then lets any saved HarvestingStatus from
 * HarvestingManager replace the fresh one, so a reloaded node keeps its step. Tool classes advance
 * through UpdateProgress and the Alchemist class advances one step per click in OnMouseDown. Both
 * paths go through IncrementCounter, after which UpdateMesh and UpdateCollider decide what is
 * shown and whether the node is spent. Every change is written back to HarvestingManager.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ProtoBuf;

/// <summary>
/// This script does not require an interactable
/// </summary>
[RequireComponent(typeof(HarvestingType)), RequireComponent(typeof(GUIDGenerator)), RequireComponent(typeof(BoxCollider))]
public class HarvestingProgress : MonoBehaviour
{
    [SerializeField]
    AudioClip[] brokenSequence;
    [SerializeField]
    AudioClip[] hitSequence;
    [SerializeField]
    AudioSource vfxAudioSource;
    [SerializeField, Range(0.0f, 1f)]
    float vfxAudioVolume = 0.5f;
    [SerializeField]
    AudioClip vfxAudioSupport;
    [Header("VFX")]
    [Tooltip("The VFX to play"), SerializeField]
    GameObject particleEffect;

    /// <summary>
    /// Maps each index of allVfxStages to its locator transforms; the key lines up with
    /// CurrentStepForVisualAsset, so each mesh step can have its own effect spots.
    /// </summary>
    Dictionary<int, List<Transform>> dictOfVfxStages = new Dictionary<int, List<Transform>>();
    [Tooltip("Set the stage for the VFx. All locators inside will be used to reposition the VFX close to the player")]
    [Header("VFXs Stages Location")]
    [SerializeField]
    Transform[] allVfxStages;

    [SerializeField, Tooltip("The VFX that support the asset - helper to define an usable asset. Can use the parent. " +
        "Will stop all vfx under the transform."), Header("VFX Support")]
    GameObject vfxSupports;
    /// <summary>
    /// Half-range of the random per-axis offset added to the chosen effect spot; the default moves
    /// it by up to 0.25 on each axis.
    /// </summary>
    [Tooltip("Randomize the position for the VFX"), SerializeField]
    Vector3 randomizePosition = new Vector3(0.25f, 0.25f, 0.25f);

    [Header("Default Time before the item can respawn"), SerializeField]
    float defaultRespawnTimeInSeconds = 1800;

    [Header("Minimum distance to respawn"), SerializeField]
    float minDistanceToRespawnInMeter = 15;

    ParticleSystem[] particleEffectsVFXSupport;

    [Header("Meshes")]
    public GameObject[] allSteps;

    Fade FadeInOut { get; set; }

    [SerializeField]
    public HarvestingStatus harvestingStatus = new HarvestingStatus();

    /// <summary>
    /// Cached allSteps.Length; UpdateProgress divides by it, so allSteps must not be empty.
    /// </summary>
    int nbOfSequences;

    BoxCollider BoxCollider { get; set; }

    int CollectedResources { get; set; }
    string CollectedResourcesName { get; set; }

    HarvestingType harvestingType;

    /// <summary>
    /// Per-node save state that HarvestingManager keeps under Id. Only the ProtoMember fields are
    /// serialized, so harvestingProgress is set again in Start and on reset.
    /// </summary>
    [System.Serializable, ProtoContract]
    public class HarvestingStatus
    {
        [ProtoMember(1)]
        public int CurrentStepForVisualAsset;
        [ProtoMember(2)]
        public int NbOfHit;
        [ProtoMember(3)]
        public bool IsDestroyed;

        [ProtoMember(4)]
        public string Id;

        /// <summary>
        /// Current time of item respawn.
        /// </summary>
        [ProtoMember(5)]
        public float respawnTime;

        /// <summary>
        /// Time to respawn this item (default, set when harvested)
        /// </summary>
        [ProtoMember(6)]
        public float defaultRespawnTime;

        public HarvestingProgress harvestingProgress;
    }

    ParticleSystem[] particleEffectsVFX;

    void Start()
    {
        FadeInOut = GetComponentInChildren<Fade>(true);
        particleEffectsVFX = particleEffect != null ? particleEffect.GetComponentsInChildren<ParticleSystem>(true) : null;

        particleEffectsVFXSupport = vfxSupports != null ? vfxSupports.GetComponentsInChildren<ParticleSystem>(true) : null;
        BoxCollider = GetComponent<BoxCollider>();
        harvestingType = GetComponent<HarvestingType>();
        nbOfSequences = allSteps.Length;

        int index = 0;
        foreach (Transform start in allVfxStages)
        {
            // GetComponentsInChildren includes the stage transform itself, so it is also a
            // candidate spot; children tagged EditorOnly are left out.
            dictOfVfxStages.Add(index, start.GetComponentsInChildren<Transform>().Where(x => !x.CompareTag(
                TagsList.ReturnSelectedTag(TagsList.TagsLists.EditorOnly))).ToList());
            index++;
        }

        // Amount granted per step, taken from the node's size.
        CollectedResources = harvestingType.ReturnCurrentCollectedHarvest;

        // The raw type wins when both types are set; with neither set, the node throws below and
        // cannot start.
        if(harvestingType.HarvestingCustomItemTypeRaw != ResourcesEnum.RawType.None)
        {
            CollectedResourcesName = harvestingType.HarvestingCustomItemTypeRaw.ToString();
        }
        else if(harvestingType.HarvestingCustomItemTypeRefined != ResourcesEnum.RefinedType.None)
        {
            CollectedResourcesName = harvestingType.HarvestingCustomItemTypeRefined.ToString();
        }

        if (CollectedResourcesName == null) throw new MissingReferenceException("CollectedResourcesName is not assigned for the harvesting item!");

        var idFound = GetComponent<GUIDGenerator>()._id;

        harvestingStatus.Id = idFound;
        // Set before the saved-entry lookup, so a node with no saved data uses these values, while
        // a saved entry replaces the whole status.
        harvestingStatus.defaultRespawnTime = defaultRespawnTimeInSeconds;

        var entryFound = HarvestingManager.Instance.ReturnEntryInDict(idFound);

        if (entryFound != null)
        {
            harvestingStatus = entryFound;
        }

        // The back-reference is not serialized, so it is restored on both the fresh status and the
        // saved one.
        harvestingStatus.harvestingProgress = this;

        HarvestingManager.Instance.UpdateEntryInDict(harvestingStatus);

        // A node already destroyed in saved data keeps its support effects off.
        if (!harvestingStatus.IsDestroyed) SetVfxSupport(true);
        UpdateMesh();
        UpdateCollider();
    }

    /// <summary>
    /// Resets the harvesting node back to a full state.
    /// </summary>
    public void ResetHarvestItem()
    {
        StartCoroutine(StartFadeItem());
    }
    IEnumerator StartFadeItem() // we want the item to respawn /reset ONLY when the player is far enough
    {
        var playerTr = PlayerMovement.Instance.playerTr;
        // Polls every frame until the player is farther away than minDistanceToRespawnInMeter (15
        // m by default), so the reset never happens right next to the player.
        while (Vector3.Distance(playerTr.position, transform.position) <= minDistanceToRespawnInMeter)
        {
            yield return null;
        }

        // The fresh status has a zero hit count and step and a cleared IsDestroyed flag.
        harvestingStatus = new HarvestingStatus
        {
            Id = GetComponent<GUIDGenerator>()._id,
            respawnTime = defaultRespawnTimeInSeconds,
            harvestingProgress = this
        };

        HarvestingManager.Instance.UpdateEntryInDict(harvestingStatus);

        // Step 0 starts at zero alpha and fades in; the support effects, the collider and the
        // hiding of the other meshes follow one second after the fade starts.
        FadeInOut.SetAlpha(0);
        allSteps[0].SetActive(true);
        FadeInOut.FadeIn();

        yield return new WaitForSeconds(1);
        SetVfxSupport(true);
        UpdateCollider();
        UpdateMesh();
    }

    /// <summary>
    /// Triggered only by the HarvestingSelector in charge of raw resources
    /// </summary>
    public void UpdateProgress()
    {
        // Alchemist nodes are harvested by clicking in OnMouseDown, so this path ignores them.
        if (harvestingType.harvestingClass == ResourcesEnum.CraftingToolRequirement.Alchemist)
            return;

        // this is used only with raw resources not server based
        harvestingStatus.NbOfHit += 1;

        // Hit threshold for the next step, with the integer division done first. Example: Medium
        // needs 6 hits over 3 meshes, and 6 / 3 = 2, so step 0 advances at hit 2 and step 1 at hit
        // 4. Step 2 is the last mesh, so the node is spent after 4 hits.
        int IncrementValue = harvestingType.ReturnCurrentHitNeededForCompleteHarvest / nbOfSequences * (harvestingStatus.CurrentStepForVisualAsset + 1);

        // A one-hit node (size None) advances on its first hit. For any other size the first hit
        // never advances; for example, Small (3 hits, 3 meshes) advances at hits 2 and 3.
        if (harvestingType.ReturnCurrentHitNeededForCompleteHarvest == 1 && harvestingStatus.NbOfHit == 1) IncrementCounter();
        else if (harvestingStatus.NbOfHit >= IncrementValue && harvestingStatus.NbOfHit != 1) IncrementCounter();
        else PlayHitAudio();

        PlayVisualEffect();
        HarvestingManager.Instance.UpdateEntryInDict(harvestingStatus);
    }

    /// <summary>
    /// Grants the resources for one step (tool classes only) and awards the achievement for the
    /// class. It then advances the visual step and refreshes the mesh, the break sound and the
    /// collider, in that order.
    /// </summary>
    void IncrementCounter()
    {
        if (harvestingType.harvestingClass != ResourcesEnum.CraftingToolRequirement.Alchemist)
        {
            int randomAddedValue = 0;
            int[] valueFound;
            if (TraitsManager.instance.ReturnPlayerTrait(PlayerManager.Instance.ReturnCurrentSelectedCharacter(), out valueFound, Traits.TraitsClass.Thrifty))
            {
                // With the Thrifty trait the bonus is 1 plus a random int below valueFound[0]; for
                // example, valueFound[0] = 3 gives 1 to 3 extra, so a Large node (2 per step)
                // yields 3 to 5.
                randomAddedValue = 1 + Random.Range(0, valueFound[0]);
            }
            if (DebugPrintManager.Instance.enableHarvestingDebug) Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Informative, "Player used his Trait to collect more resources!",
                Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");

            InventoryManager.Instance.UpdateInventory(ResourceManager.Instance.ReturnItemInstance(CollectedResourcesName),
                CollectedResources + randomAddedValue, InventoryManager.InventorySection.BackPack);

            ResourceInProgress.instance.ItemIsCraftedDisplayUIMessage(CollectedResourcesName, CollectedResources + randomAddedValue);
        }

        if (harvestingType.harvestingClass == ResourcesEnum.CraftingToolRequirement.Blacksmith)
        {            
            SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.HarvestRock01, true);
        }
        else if (harvestingType.harvestingClass == ResourcesEnum.CraftingToolRequirement.Alchemist)
        {
            SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.HarvestPlant01, true);
        }

        // Incremented after the grant, so the mesh and collider updates below see the new step.
        harvestingStatus.CurrentStepForVisualAsset++;

        UpdateMesh();
        PlayBreakAudio();
        UpdateCollider();
    }

    /// <summary>
    /// Activates only the mesh at the current step; a step past the end, as on a spent single-mesh
    /// node, leaves every mesh hidden.
    /// </summary>
    void UpdateMesh()
    {
        for (int i = 0; i < allSteps.Length; i++)
        {
            if (i == harvestingStatus.CurrentStepForVisualAsset)
            {
                if (allSteps[i] != null) allSteps[i].SetActive(true);
            }
            else
            {
                if (allSteps[i] != null) allSteps[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Set all VFX Support under the vfxSupports property
    /// </summary>
    void SetVfxSupport(bool isEnabled)
    {
        if (particleEffectsVFXSupport == null)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.HighWarning, "No particleEffectsVFXSupport assigned!",
                Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }

        // Only systems that are active in the hierarchy are touched. Disabling turns looping off
        // without calling Stop, so particles already running finish their current cycle.
        foreach (var part in particleEffectsVFXSupport)
        {
            if (part.gameObject.activeInHierarchy)
            {
                var particleSystemMain = part.main;
                particleSystemMain.loop = isEnabled;

                if (isEnabled) part.Play();
            }

        }
    }

    /// <summary>
    /// Player is near and in the direction of the harvester.
    /// Usefull for nearby assets who needs to toggle audio within those conditions.
    /// </summary>
    /// <param name="isEnabled"></param>
    public void TriggerVfxAudioSupportOnEvent(bool isEnabled)
    {
        if (vfxAudioSource != null && vfxAudioSupport != null)
        {
            // A spent node always turns the loop off and stops the clip.
            if (harvestingStatus.IsDestroyed)
                isEnabled = false;

            vfxAudioSource.volume = vfxAudioVolume;
            vfxAudioSource.clip = vfxAudioSupport;
            vfxAudioSource.loop = isEnabled;


            // Plays only when the source is not already playing, so repeated enable events do not
            // restart the clip.
            if (isEnabled && !vfxAudioSource.isPlaying)
                vfxAudioSource.Play();
            else if (!isEnabled)
                vfxAudioSource.Stop();
        }
    }

    /// <summary>
    /// Plays the proper audio clip depending on the stage of the harvesting item.
    /// </summary>
    void PlayHitAudio() => PlayAudioSource(hitSequence[Random.Range(0, hitSequence.Length)]);

    /// <summary>
    /// Plays the proper audio clip depending on the stage of the harvesting item.
    /// </summary>
    void PlayBreakAudio() => PlayAudioSource(brokenSequence[Random.Range(0, brokenSequence.Length)]);

    void PlayAudioSource(AudioClip clip)
    {
        if (clip != null)
        {
            // Sounds play at the player's last known position, not at the node.
            PoolManager.Instance.PlayClipAtPointSpawn(clip, PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition, 1 , 1, 1, true);
        }
    }

    void PlayVisualEffect()
    {
        if (particleEffectsVFX == null)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.HighWarning, "No particleEffectsVFX assigned!",
                Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }

        particleEffect.transform.position = ReturnClosestPositionForVFX();
        
        foreach (var part in particleEffectsVFX)
        {
            part.Play();
        }
    }

    Vector3 ReturnClosestPositionForVFX()
    {
        Vector3 result = Vector3.zero;
        int IndexUsed = 0;
        // When there are several stages but none matches the current step, this returns
        // Vector3.zero with no offset; with a single stage, stage 0 is used for every step.
        if (!dictOfVfxStages.ContainsKey(harvestingStatus.CurrentStepForVisualAsset) && dictOfVfxStages.Count > 1)
            return result; // we have extra placeholders

        if (dictOfVfxStages.Count > 1)
        {
            IndexUsed = harvestingStatus.CurrentStepForVisualAsset;
        }
        result = dictOfVfxStages[IndexUsed][0].position;

        var startingDistance = Utils.Distance(result, PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition);
        // Keeps the locator nearest to the player; because the test is <=, a later locator at
        // equal distance wins.
        foreach (var tr in dictOfVfxStages[IndexUsed])
        {
            var distance = Utils.Distance(PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition, tr.position);
            if (distance <= startingDistance)
            {
                result = tr.position;
                startingDistance = distance;
            }
        }        

        return result + new Vector3(Random.Range(-randomizePosition.x, randomizePosition.x),
                                    Random.Range(-randomizePosition.y, randomizePosition.y),
                                    Random.Range(-randomizePosition.z, randomizePosition.z));
    }

    void UpdateCollider()
    {
        if (!BoxCollider)
        {
            Debug.LogWarning("No Collider found: " + name, gameObject);
            return;
        }

        // && binds tighter than ||. A multi-mesh node is spent on reaching its last mesh, which
        // stays visible, while a single-mesh node is spent only when its step moves from 0 to 1.
        if (harvestingStatus.CurrentStepForVisualAsset == allSteps.Length - 1 && allSteps.Length != 1 ||
            harvestingStatus.CurrentStepForVisualAsset == allSteps.Length && allSteps.Length == 1)
        {
            BoxCollider.enabled = false;
            harvestingStatus.IsDestroyed = true;

            SetVfxSupport(false);
            TriggerVfxAudioSupportOnEvent(false);
        }
        else
            BoxCollider.enabled = true;
    }

    void OnMouseDown()
    {
        // The guards run in order: an item being dragged, the cursor over the UI, the player too
        // far away, then non-Alchemist classes, which are harvested through UpdateProgress
        // instead.
        if (DragHandler.ItemBeingDragged) return; // we are dragging an item over the resource (probably mixing)

        if (UIUtils.IsCursorOverUserInterface()) return; // check if user is over HUD

        if (!Utils.IsPlayerCloseToDistance(transform, harvestingType.maxInteractionDistance)) return; // is player close enough?      

        if (harvestingType.harvestingClass != ResourcesEnum.CraftingToolRequirement.Alchemist) return;

        // Alchemist harvesting shows a loot icon here instead of the inventory grant, which
        // IncrementCounter skips for this class.
        UIUtils.CreateIconFromLoot(ResourceManager.Instance.ReturnItemInstance(CollectedResourcesName), CollectedResources);
        IncrementCounter();
        PlayVisualEffect();

        HarvestingManager.Instance.UpdateEntryInDict(harvestingStatus);
    }

    public ResourcesEnum.CraftingToolRequirement ReturnHarvestingResourceClass()
    {
        return harvestingType.harvestingClass;
    }
}
