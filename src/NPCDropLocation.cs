/*
 * Handles a place where characters are left behind and later taken back into the party. OnEnable
 * calls the virtual AfterOnEnable, which reads _Id from the GUID generator; Village extends it to
 * set MaxNPC. AssignedNPCRef holds one entry per character object spawned here.
 * IsNPCMaxCountReached compares its size against MaxNPC, and AddCharacterToGroup removes the
 * matching entry. RemoveCharacterFromGroup moves a player from the party into the location
 * registry under this _Id, and AddCharacterToGroup reverses that. AddCharacterToGroup also fades
 * out or destroys the spawned object, and it keeps the static IsUpdatingCharacter flag up while
 * the fade runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NPCDropLocation : MonoBehaviour
{
    public List<int> occupiedPoints = new List<int>();
    /// <summary>
    /// One entry per spawned character; entries are matched by player _Id when the character is
    /// taken back.
    /// </summary>
    public List<AssignedNPC> AssignedNPCRef { get; set; } = new List<AssignedNPC>();

    [SerializeField,
     Tooltip("The prefab of the character to spawn when we leave it at a camp or in a village.")]
    protected GameObject characterPrefab;

    public GUIDGenerator _guidGenerator;
    [SerializeField,Tooltip("These NPCs will ignore the max count and will spawn if the village contains the list.")] public List<NPCsSO> npcsSOIgnoreCount = new List<NPCsSO>();
    /// <summary>
    /// Static, so it is shared by every location: AddCharacterToGroup sets it, and WaitForFadeToEnd
    /// clears it after the fade delay.
    /// </summary>
    public static bool IsUpdatingCharacter { get; set; }
    
    public string _Id { get; set; }
    /// <summary>
    /// Holds the occupiedPoint of the entry most recently removed by AddCharacterToGroup.
    /// </summary>
    protected int ReleasedOccupiedPoint { get; set; }
    public bool IsFireCamp { get; set; } = false;
    /// <summary>
    /// Stays 0 unless a subclass sets it; with 0, Count &gt;= 0 holds, so every character that is
    /// not exempt is reported as over the cap.
    /// </summary>
    public int MaxNPC { get; set; }

    private void OnEnable()
    {
        AfterOnEnable();
    }
    

    /// <summary>
    /// Village calls this base first, so _Id is already set when its own setup runs.
    /// </summary>
    public virtual void AfterOnEnable()
    {
        _Id = _guidGenerator._id;
    }

    /// <summary>
    /// A match on either the NPC name or the guid exempts the player before the cap is checked, so
    /// exempt characters can always be placed.
    /// </summary>
    public bool IsNPCMaxCountReached(PlayerManager.Player player)
    {
        if (npcsSOIgnoreCount.Any(x => x.myItem.npcName == player.attributes.name))
        {
            return false;
        }

        if (npcsSOIgnoreCount.Any(x => x.myItem._guid == player._Id))
        {
            return false;
        }
        
        // This is a >= check. If AssignedNPCRef ever grows past MaxNPC, the cap still reports
        // true. Example: MaxNPC 8 with 9 assigned returns true.
        if (AssignedNPCRef.Count >= MaxNPC)
        {
            return true;
        }

        return false;
    }

    public bool ReturnIfLocationHasAssignedNPC()
    {
        if (AssignedNPCRef.Count <= 0)
            return false;
        return true;
    }

    /// <summary>
    /// Does nothing here; subclasses choose the position and spawn the object.
    /// </summary>
    public virtual void SpawnCharacterAtPosition(PlayerManager.Player currentPlayer, bool isFromReload,
        PlayerLocation.PlayerLocationEnum location)
    {
    }

    public virtual void MoveCharacterInScene(GameObject go)
    {
        SerializationManager.Instance.SetAssetToCorrectRootScene(go);
    }

    public virtual void RemoveCharacterFromGroup(PlayerManager.Player currentPlayer)
    {
        if (currentPlayer == null)
        {
            Utils.DebugCustomDisplay(true, gameObject,
                Utils.DebugCode.Error, "Can't remove character from group! Character is null - Did you use a debug command?",
                Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }
        
        // Quest items are transferred before the player leaves the group. The location is recorded
        // under the current area name, the location enum and this _Id.
        InventoryManager.Instance.TransferQuestItemOnCharacterDrop(currentPlayer);

        PlayerManager.Instance.RemoveCharacterFromGroup(currentPlayer, _Id,PlayerManager.AreaLocationName, PlayerManager.PlayerCurrentLocation);
        NPCLocationManager.Instance.AddCharacterToLocation(currentPlayer, PlayerManager.AreaLocationName,
            PlayerManager.PlayerCurrentLocation, _Id);
    }

    public virtual void AddCharacterToGroup(PlayerManager.Player player,bool isRestingAtCamp)
    {
        IsUpdatingCharacter = true;
        PlayerManager.Instance.AddCharacterToGroup(player);
        NPCLocationManager.Instance.RemoveCharacterFromLocation(_Id,player);

        // The default is 0.5 seconds. It becomes 0 when resting at camp, because the object is
        // destroyed at once instead of fading.
        var fadeTime = 0.5f;
        
        if (AssignedNPCRef.Count > 0)
        {
            for (int i = 0; i < AssignedNPCRef.Count; i++)
            {
                // Only the first entry with this _Id is handled; the break matters because Remove
                // shifts the list under the loop index.
                if (AssignedNPCRef[i].player._Id == player._Id)
                {
                    if(isRestingAtCamp)
                    {
                        Destroy(AssignedNPCRef[i].point);
                        fadeTime = 0f;
                    }
                    else
                    {
                        var fades = AssignedNPCRef[i].point.GetComponentsInChildren<Fade>();
                        if (fades.Length > 0)
                        {
                            foreach (Fade fadeElement in fades)
                            {
                                fadeElement.fadeTime = fadeTime;
                                // The fade destroys the point object when it ends; if there are no
                                // Fade children, the object is left in place.
                                fadeElement.DestroyOnEndFadeOut = AssignedNPCRef[i].point;
                                fadeElement.FadeOut();
                            }
                        }
                    }
                    
                    ReleasedOccupiedPoint = AssignedNPCRef[i].occupiedPoint;
                    AssignedNPCRef.Remove(AssignedNPCRef[i]);
                    break;
                }
                

            }
            // Started only when the list was non-empty. Example: resting gives a 0 s wait;
            // otherwise the flag clears after 0.5 s.
            StartCoroutine(WaitForFadeToEnd(fadeTime));
        }
    }

    protected virtual IEnumerator WaitForFadeToEnd(float time)
    {
        yield return new WaitForSeconds(time);
        IsUpdatingCharacter = false;
    }
    
    public class AssignedNPC
    {
        public PlayerManager.Player player;
        public GameObject point;
        public int occupiedPoint;
        public Transform transform;
    }
}
