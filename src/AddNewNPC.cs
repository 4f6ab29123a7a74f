/*
 * A drop location that holds a single recruitable NPC, named by npcName. Start waits for the
 * PlayerManager singleton, then either hides everything if that NPC was already found, or binds
 * the NPC's player record to the PlayerNPC and adds it to AssignedNPCRef. QuestCompleted hides the
 * same objects at runtime and sends the NPC back through NPCReturnGroup.
 */
using System.Collections;
using UnityEngine;

public class AddNewNPC : NPCDropLocation
{
    /// <summary>
    /// Copied into the inherited MaxNPC in AfterOnEnable, so this location accepts one NPC.
    /// </summary>
    private int maxNPCCount = 1;
    [Tooltip("If false, we don't show the name of the NPC over his head")]
    [SerializeField]
    private bool shouldDisplayCharacterName = true;
    [Tooltip("If false, we don't show sign on the wall")]
    [SerializeField]
    private bool isSignActive = true;
    [Tooltip("The name of the NPC created in the database")]
    public string npcName;
    [SerializeField]
    [Tooltip("If the NPC has been added to the team, we disable all linked assets when we reload")]
    private GameObject[] linkedGo;
    [SerializeField]
    private PlayerNPC playerNpc;
    [SerializeField]
    private Sign signNPC;
    public PlayerManager.Player CurrentPlayer { get; set; }

    public override void AfterOnEnable()
    {
        base.AfterOnEnable();
        // FireCamp sets this flag to true; here the location is marked as not a fire camp.
        IsFireCamp = false;
        MaxNPC = maxNPCCount;
    }

    public void QuestCompleted()
    {
        // Passing true also finds an NPCReturnGroup on an inactive child.
        NPCReturnGroup group = GetComponentInChildren<NPCReturnGroup>(true);
        if (group) { group.ReturnToGroup(); }
        foreach (var item in linkedGo)
        {
            item.SetActive(false);
        }
        // The sign's menu is closed before its parent object is switched off.
        signNPC.CloseNPCUIMenu();
        signNPC.transform.parent.gameObject.SetActive(false);
    }

    private IEnumerator Start()
    {
        // Start runs as a coroutine and polls once per frame, because the lookups below need
        // PlayerManager and its Start order against this object is not fixed.
        while (PlayerManager.Instance == null) { yield return null; }
        // An NPC already found gets the same hiding as QuestCompleted, plus the character object;
        // yield break skips registration, so no AssignedNPC entry is made.
        if (PlayerManager.Instance.ReturnIfNPCIsFound(npcName))
        {
            foreach (var item in linkedGo)
            {
                item.SetActive(false);
            }
            characterPrefab.SetActive(false);
            signNPC.transform.parent.gameObject.SetActive(false);
            yield break;
        }

        // Only the sign is hidden here; the NPC is still set up below.
        if (!isSignActive)
        {
            signNPC.transform.parent.gameObject.SetActive(false);
        }

        CurrentPlayer = PlayerManager.Instance.ReturnNPCPlayer(npcName);
        // A random character is used instead, so the code below always works with a non-null
        // player, and a warning is logged.
        if (CurrentPlayer == null)
        {
            CurrentPlayer = PlayerManager.Instance.CreateRandomCharacter();
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.HighWarning, "New character is null and hasn't been created correctly!  npcName:" + npcName);
        }

        if (playerNpc != null)
        {
            playerNpc.SetCharacter(CurrentPlayer, null, PlayerLocation.PlayerLocationEnum.AddNewNPC, false);
            if (!shouldDisplayCharacterName)
            {
                playerNpc.characterNameCanvas.gameObject.SetActive(false);
            }
            // The NPC is registered only when a PlayerNPC is assigned.
            AssignedNPCRef.Add(new AssignedNPC { player = CurrentPlayer, point = characterPrefab });
        }
        else
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "No PlayerNPC Component found on my parent!");
        }
    }
}
