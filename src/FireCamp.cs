using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireCamp : NPCDropLocation
{
    [SerializeField]
    [Tooltip("Parent that contains all the positions for the players")]
    private GameObject refPoint;
    /// <summary>
    /// GetComponentsInChildren includes refPoint's own transform; the loop in AfterOnEnable skips
    /// it, and occupiedPoints stores indices into this array.
    /// </summary>
    private Transform[] refPoints;
    [Tooltip("If TRUE, the fire camp is already placed in the level and we don't need to spawn another one")]
    public bool isPlacedInLevel;
    [SerializeField]
    private FireCampPlayerRest fireCampPlayerRest;
    public FireCampEffects fireCampEffects;

    public string FireCampId { get; set; } = string.Empty;

    [SerializeField]
    private int maxNPCCount = 4;
    [SerializeField]
    private string fireCampRecipeName = "FireCamp";
    public bool IsSpawned {get;set;} 

    public override void AfterOnEnable()
    {
        base.AfterOnEnable();
        refPoints = refPoint.GetComponentsInChildren<Transform>(true);
        IsFireCamp = true;
        MaxNPC = maxNPCCount;

        // For example, if refPoint comes first and four untagged children follow, indices 1 to 4
        // are added; children tagged EditorOnly never become seats.
        for (int i = 0; i < refPoints.Length; i++)
        {
            if (refPoints[i] != refPoint.transform  && !refPoints[i].CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.EditorOnly)))
            { occupiedPoints.Add(i); }
        }
    }

    private IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        // With no GUIDGenerator here, FireCampId stays empty and RemoveFireCamp skips
        // unregistering.
        GUIDGenerator guidComponent = GetComponent<GUIDGenerator>();
        if (guidComponent)
        { FireCampId = guidComponent._id; }

        Dictionary<string, string> npcPathIdReference = new Dictionary<string, string>();
        //A bit weird but we also find an ID on the fire camp itself
        GUIDGenerator[] arrayOfGuid = GetComponentsInChildren<GUIDGenerator>(true);
        // The camp's own GUIDGenerator is also returned by GetComponentsInChildren, so its id is
        // filtered out; the rest are keyed by object name, and Dictionary.Add throws on a
        // duplicate name.
        foreach (var item in arrayOfGuid)
        {
            if(item._id != FireCampId)
            npcPathIdReference.Add(item.name, item._id);
        }
        FireCampManager.Instance.AddFireCampToManager(FireCampId, npcPathIdReference, PlayerManager.AreaLocationName, transform.position, gameObject, isPlacedInLevel);
    }

    public void RemoveFireCamp()
    {
        // The tile at the camp's position is updated with true once the camp is gone.
        TileManager.instance.UpdateTileStateInDictionary(transform.position, true);
        Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.LowWarning, "FireCamp has been removed / destroyed so we update the tile manager!");
        if (FireCampId != string.Empty)
        { FireCampManager.Instance.RemoveFireCampToManager(FireCampId); }
        foreach (var resource in ResourceManager.Instance.ReturnRequirementForCrafting(fireCampRecipeName))
        {
            // Integer division rounds down: a cost of 5 returns 2, while a cost of 1 gives 0 and
            // is skipped by the check below.
            int amount = resource.Value / 2;
            if (amount >= 1)
            {
                if (DebugPrintManager.Instance.enableCraftingDebug) { Utils.DebugCustomDisplay(true, null, Utils.DebugCode.CustomEditorTool, "Fire Camp has been recycled! Gives back half of the resources: " + resource.Key + " " + amount); }
                InventoryManager.Instance.DropItemOnGround(ResourceManager.Instance.ReturnItemInstance(resource.Key), amount, false);
            }
        }
        UIAudioManager.Instance.PlayClip(UIAudioManager.Instance.destroyedFireCamp);
        UICanvasManager.instance.ShowFireCampRestButton(false);

        // Uncraft runs as a coroutine on this object and receives the camp's GameObject.
        StartCoroutine(GetComponentInChildren<BuildingClass>(true).Uncraft(gameObject));
    }

    public void RestAtFireCamp()
    {
        // Without a FireCampPlayerRest nothing happens; NightmareManager decides between the
        // nightmare and a normal rest, given its force flag.
        if (fireCampPlayerRest != null)
        {
            if (NightmareManager.Instance.ReturnPlayerNightmareDestination(NightmareManager.Instance.shouldForcePlayerIntoNightmare))
            {
                StartCoroutine(fireCampPlayerRest.StartNightmare());
            }
            else { StartCoroutine(fireCampPlayerRest.StartRest()); }
        }
    }
    public void ReturnFromNightmare(bool isSuccessExit) { StartCoroutine(fireCampPlayerRest.EndNightmare(isSuccessExit)); }

    public override void SpawnCharacterAtPosition(PlayerManager.Player currentPlayer, bool isFromReload, PlayerLocation.PlayerLocationEnum location)
    {
        if (PlayerMovement.Instance.IsTeamResting && fireCampPlayerRest.DictOfPlayerRefAtCamp.ContainsKey(currentPlayer._Id))
        {
            Vector3 position = fireCampPlayerRest.DictOfPlayerRefAtCamp[currentPlayer._Id].transform.position;

            GameObject character = Instantiate(characterPrefab, position, Quaternion.identity);
            character.GetComponent<PlayerNPC>().SetCharacter(currentPlayer, transform, location, true);
            Animator animator = character.GetComponentInChildren<Animator>();
            AnimatorStateInfo stateInfo = fireCampPlayerRest.DictOfPlayerRefAtCamp[currentPlayer._Id].GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0);
            animator.Play(0, 0, stateInfo.normalizedTime);

            FireCampNPCPosition npcPosition = fireCampPlayerRest.DictOfPlayerRefAtCamp[currentPlayer._Id].GetComponentInChildren<FireCampNPCPosition>(true);

            // Set character ref
            AssignedNPCRef.Add(new AssignedNPC { player = currentPlayer, point = character, occupiedPoint = npcPosition.npcIndexPosition, transform = npcPosition.npcPosition });
            fireCampPlayerRest.HideCharacter(currentPlayer._Id);
            occupiedPoints.Remove(npcPosition.npcIndexPosition);
            // On reload, RemoveCharacterFromGroup is not called.
            if (!isFromReload)
                RemoveCharacterFromGroup(currentPlayer);

            MoveCharacterInScene(character);
        }
        else
        {
            // With no free seat, nothing is spawned and nothing is logged.
            if (occupiedPoints.Count > 0)
            {
                //spawn character in existing scene
                GameObject character = Instantiate(characterPrefab, refPoints[occupiedPoints[0]].position, Quaternion.identity);
                character.GetComponent<PlayerNPC>().SetCharacter(currentPlayer, transform, location, false);
                // Set character ref
                AssignedNPCRef.Add(new AssignedNPC { player = currentPlayer, point = character, occupiedPoint = occupiedPoints[0], transform = refPoints[occupiedPoints[0]] });
                // The lowest free index is always taken, since AddCharacterToGroup keeps the list
                // sorted.
                occupiedPoints.Remove(occupiedPoints[0]);
                if (!isFromReload)
                    RemoveCharacterFromGroup(currentPlayer);
                // The fire effects are switched on as soon as any NPC is seated.
                fireCampEffects.UpdateEffects(true);

                MoveCharacterInScene(character);
            }
        }
    }

    public override void AddCharacterToGroup(PlayerManager.Player player, bool isRestingAtCamp)
    {
        if (PlayerMovement.Instance.IsTeamResting)
        {
            Transform tempTransform = null;
            GameObject tempPoint = null;
            if(AssignedNPCRef.Count > 0)
            {
                for (int i = 0; i < AssignedNPCRef.Count; i++)
                {
                    if(AssignedNPCRef[i].player._Id == player._Id)
                    {
                        tempTransform = AssignedNPCRef[i].transform;
                        tempPoint = AssignedNPCRef[i].point;
                        break;
                    }
                }
            }

            fireCampPlayerRest.ShowCharacter(player, tempTransform, tempPoint.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime);
        }

        // The base receives the current resting state, not the isRestingAtCamp argument.
        base.AddCharacterToGroup(player, PlayerMovement.Instance.IsTeamResting);
        // ReleasedOccupiedPoint is read only after the base call; sorting keeps the lowest index
        // first for the next spawn.
        occupiedPoints.Add(ReleasedOccupiedPoint);
        occupiedPoints.Sort();
        // The effects turn off only when the last assigned NPC has left.
        if (AssignedNPCRef.Count < 1)
        {
            fireCampEffects.UpdateEffects(false);
        }
    }

    /// <summary>
    /// Resting always lights the fire; otherwise it is put out only when no NPC is assigned.
    /// </summary>
    public void UpdateFireEffect(bool isResting)
    {
        if (isResting)
        {
            fireCampEffects.UpdateEffects(true);
        }
        else
        {
            if (AssignedNPCRef.Count < 1)
            {
                fireCampEffects.UpdateEffects(false);
            }
        }
    }
}
