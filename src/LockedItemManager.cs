/*
 * Keeps a per-id record of lockable items: lock state, loot spawn and treasure-hunter flags,
 * per-ingredient repair flags, and the level at which each player last failed a lock pick. Callers
 * first register an id through one of the two Register methods, which create or overwrite the
 * entry. Afterwards the query and update methods read or change that same entry. Every reader
 * returns neutral defaults when the dictionary is null or empty or the id is unknown.
 * LockedItemStatus is the stored record, and its ProtoMember tags let it be serialized with
 * protobuf-net.
 */
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;
using System.Linq;

public class LockedItemManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in OnEnable only while still null, so the first enabled instance stays the shared
    /// one.
    /// </summary>
    public static LockedItemManager Instance;
    [SerializeField]
    public Dictionary<string, LockedItemStatus> DictOfLockedItems = new Dictionary<string, LockedItemStatus>();


    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }
    /// <summary>
    /// Counts only entries whose isTreasureHunterLootFound is true; a null or empty dictionary
    /// gives 0.
    /// </summary>
    public int ReturnNbOfTreasureHunterLooted()
    {
        if(DictOfLockedItems == null || DictOfLockedItems.Count < 1)
        {
            return 0; 
        }
        return DictOfLockedItems.Values.Where(x => x.isTreasureHunterLootFound == true).ToList().Count;
    }
    /// <summary>
    /// An unknown id reads as false, the same as a registered id without the flag.
    /// </summary>
    public bool ReturnIfTreasureHunterLootStoryEvent(string _Id)
    {
        if (DictOfLockedItems == null || DictOfLockedItems.Count < 1)
        {
            return false;
        }

        if (DictOfLockedItems.ContainsKey(_Id))
        {
            return DictOfLockedItems[_Id].isTreasureHunterStoryEvent;
        }

        return false;
    }
    /// <summary>
    /// At most one entry can receive the story flag through this method: once any entry holds it,
    /// later calls return early even for a different id.
    /// </summary>
    public void SetTreasureHunterLootStoryEvent(string _Id)
    {
        if (DictOfLockedItems == null || DictOfLockedItems.Count < 1)
        {

            return;
        }

        List<LockedItemStatus> list = DictOfLockedItems.Values.Where(x => x.isTreasureHunterStoryEvent == true).ToList();
        if (list.Count > 0) // Already found a story one don't redo it.
        {
            return;
        }

        if (DictOfLockedItems.ContainsKey(_Id))
        {
            DictOfLockedItems[_Id].isTreasureHunterStoryEvent = true;
        }


    }
    /// <summary>
    /// Returns true only when the id is registered, so callers can tell an unknown id apart from a
    /// registered item that is unlocked with no loot spawned, since both leave the out values
    /// false.
    /// </summary>
    public bool ReturnLockedItemStatus(string _Id, out bool isLocked, out bool isLootSpawned)
    {
        isLocked = false;
        isLootSpawned = false;
        if (DictOfLockedItems == null || DictOfLockedItems.Count < 1)
        {
            
            return false;
        }

        if (DictOfLockedItems.ContainsKey(_Id))
        {
            isLocked = DictOfLockedItems[_Id].isLocked;
            isLootSpawned = DictOfLockedItems[_Id].isLootSpawned;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Is Locked is to determine if you already unlocked. ==> Set to False it means unlocked.
    /// </summary>
    public void ReturnLockedItemStatusWithMultipleIngredients(string _Id, out List<bool> lockedItems, out bool isAddedToManager, out bool isLocked)
    {
        // Defaults report an unknown id as not added, locked, with no ingredients.
        lockedItems = new List<bool>();
        isAddedToManager = false;
        isLocked = true;
        if (DictOfLockedItems == null || DictOfLockedItems.Count < 1)
        {

            return;
        }

        if (DictOfLockedItems.ContainsKey(_Id))
        {
            // The out list is the stored list itself, not a copy, so changes made by the caller
            // alter the stored repair state.
            lockedItems = DictOfLockedItems[_Id].myRepairItems;
            List<bool> myList = DictOfLockedItems[_Id].myRepairItems.FindAll(x => x == true).ToList();
            // Locked until every ingredient flag is true: [true,false,true] gives 2 != 3, so
            // locked; an empty list gives 0 == 0, so unlocked.
            isLocked = myList.Count != DictOfLockedItems[_Id].myRepairItems.Count;
            isAddedToManager = true;
        }


        return;
    }


    /// <summary>
    /// unlockedItem must be a valid index into myRepairItems or the list throws; unknown ids are
    /// ignored, and isLocked is not touched because the multi-ingredient lock state is derived from
    /// the flags when read.
    /// </summary>
    public void UpdateLockedItemStatusWithMultipleIngredients(string _Id, int unlockedItem)
    {
        if (DictOfLockedItems == null || DictOfLockedItems.Count < 1)
        {

            return;
        }

        if (DictOfLockedItems.ContainsKey(_Id))
        {
            DictOfLockedItems[_Id].myRepairItems[unlockedItem] = true;
        }
    }


    /// <summary>
    /// On an existing id this overwrites the three flags but keeps myRepairItems,
    /// playersIdLevelFailure and isTreasureHunterStoryEvent; omitted optional arguments default to
    /// false and so clear the loot flags.
    /// </summary>
    public void RegisterLockedItemToManager(string _Id, bool islocked, bool isLootSpawned = false, bool isTreasureHunterLootFound = false)
    {
        if (DictOfLockedItems == null)
        {
            DictOfLockedItems = new Dictionary<string, LockedItemStatus>();
        }


        if (!DictOfLockedItems.ContainsKey(_Id))
        {
            DictOfLockedItems.Add(_Id, new LockedItemStatus() { isLocked = islocked, _Id = _Id, isLootSpawned = isLootSpawned, isTreasureHunterLootFound = isTreasureHunterLootFound });
        }
        else
        {
            DictOfLockedItems[_Id].isLocked = islocked;
            DictOfLockedItems[_Id].isLootSpawned = isLootSpawned;
            DictOfLockedItems[_Id].isTreasureHunterLootFound = isTreasureHunterLootFound;
        }
    }

    /// <summary>
    /// A player waits only when their recorded failure level equals their current level: failed at
    /// 3 and still at 3 means wait, now at 4 means they can try. An unregistered id leaves both
    /// lists empty.
    /// </summary>
    public void ReturnPlayerWhoCanTryToLockPick(string _Id, List<PlayerManager.Player> listOfPlayers, out List<PlayerManager.Player> playersWhoCanTry, out List<PlayerManager.Player> playersWhoNeedToWait)
    {
        playersWhoCanTry = new List<PlayerManager.Player>();
        playersWhoNeedToWait = new List<PlayerManager.Player>();

        if (DictOfLockedItems == null)
        {
            return;
        }

        if (listOfPlayers == null || listOfPlayers.Count < 1)
        {
            return;
        }

        if (DictOfLockedItems.ContainsKey(_Id)) // if player is already registered we check all his property to avoid him to fail at the same level.
        {
            for (int i = 0; i < listOfPlayers.Count; i++)
            {
                int valueOut = 0;
                if (DictOfLockedItems[_Id].playersIdLevelFailure.TryGetValue(listOfPlayers[i]._Id, out valueOut))
                {
                    if(listOfPlayers[i].attributes.currentLevel == valueOut)
                    {
                        playersWhoNeedToWait.Add(listOfPlayers[i]);
                        continue;
                    }
                }

                playersWhoCanTry.Add(listOfPlayers[i]); // if player can try, we add it too.
            }
        }
    }
    public void AddFailedPlayerToLockedItem(string _Id, List<PlayerManager.Player> playersWhoFailed)
    {
        if (DictOfLockedItems == null)
        {
            return;
        }
        if (DictOfLockedItems.ContainsKey(_Id)) // if player is already registered we check all his property to avoid him to fail at the same level.
        {
            for (int i = 0; i < playersWhoFailed.Count; i++)
            {
                // TryAdd records a first failure; when the player already has one, the else branch
                // overwrites it with the current level.
                if (!DictOfLockedItems[_Id].playersIdLevelFailure.TryAdd(playersWhoFailed[i]._Id, playersWhoFailed[i].attributes.currentLevel))
                {
                    DictOfLockedItems[_Id].playersIdLevelFailure[playersWhoFailed[i]._Id] = playersWhoFailed[i].attributes.currentLevel;
                }
            }

        }
    }
    /// <summary>
    /// Stores the caller's list reference, so later edits to that list show up in the entry.
    /// </summary>
    public void RegisterLockedItemToManagerWithMultipleIngredients(string _Id, bool islocked, List<bool> myLockedIngredientList)
    {
        if (DictOfLockedItems == null)
        {
            DictOfLockedItems = new Dictionary<string, LockedItemStatus>();
        }


        if (!DictOfLockedItems.ContainsKey(_Id))
        {
            DictOfLockedItems.Add(_Id, new LockedItemStatus() { isLocked = islocked, _Id = _Id, myRepairItems = myLockedIngredientList});
        }
        else
        {
            DictOfLockedItems[_Id].isLocked = islocked;
            DictOfLockedItems[_Id].myRepairItems = myLockedIngredientList;
        }
    }

    /// <summary>
    /// The ProtoMember numbers identify the fields in serialized data; changing or reusing them
    /// stops older saved data from mapping onto the right fields.
    /// </summary>
    [System.Serializable]
    [ProtoContract()]
    public class LockedItemStatus
    {
        [ProtoMember(1)]
        public string _Id;
        [ProtoMember(2)]
        public bool isLocked;
        [ProtoMember(3)]
        public bool isLootSpawned;
        [ProtoMember(4)]
        public List<bool> myRepairItems = new List<bool>();
        [ProtoMember(5)]
        public Dictionary<string, int> playersIdLevelFailure = new Dictionary<string, int>();

        [ProtoMember(6)]
        public bool isTreasureHunterLootFound;
        [ProtoMember(7)]
        public bool isTreasureHunterStoryEvent;

    }
}
