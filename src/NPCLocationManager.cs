/*
 * Keeps a registry of NPC players grouped by a location id string, and spawns them at the matching
 * NPCDropLocation objects in the scene. Spawning runs once at Start, and again after each scene
 * load other than the base level and main menu, but only when the player's position maps to that
 * scene. GenerateContent waits for the end of the frame, finds every NPCDropLocation and spawns
 * each stored player for that location's id. AddCharacterToLocation and
 * RemoveCharacterFromLocation edit the registry, and PlayerNPCLocation is its
 * protobuf-serializable entry.
 */
using System.Collections;
using UnityEngine;
using ProtoBuf;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class NPCLocationManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first manager to be enabled; later managers do not replace it, and disabling does
    /// not clear it.
    /// </summary>
    public static NPCLocationManager Instance;

    [SerializeField]
    public Dictionary<string, PlayerNPCLocation> dictOfPlayersCamp = new Dictionary<string, PlayerNPCLocation>();

    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // Removing the handler before adding it keeps repeated enables from subscribing twice,
        // which would spawn every stored NPC twice per scene load.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void Start()
    {
        StartCoroutine(GenerateContent());
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Scene names are compared to the enum names, so the base level and the main menu never
        // trigger spawning.
        if (scene.name == LevelManager.AllLevels.BaseLevel.ToString() || scene.name == LevelManager.AllLevels.MainMenu.ToString())
        {
            return;
        }
             
        StartCoroutine(SceneIsLoaded(scene));
    }

    private IEnumerator SceneIsLoaded(Scene scene)
    {
        // Waits until ScenesManager reports its container as filled, so the player's position can
        // be mapped to a level in the next step.
        yield return StartCoroutine(ScenesManager.Instance.ReturnWhenContainerIsNotEmpty());

        // Several sceneLoaded events can arrive. Only the one whose scene name equals the level at
        // the player's current position goes on to spawn.
        if (ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(PlayerMovement.Instance.playerTr.position).ToString() != scene.name)
        {
            //Player is not inside the scene - wait for next one
            yield break;
        }

        StartCoroutine(GenerateContent());
    }

    public IEnumerator GenerateContent()
    {
        // Defers the search to the end of the current frame, so drop locations that become active
        // during this frame are included.
        yield return new WaitForEndOfFrame();

        if (dictOfPlayersCamp.Count > 0)
        {
            // Every drop location found spawns the whole list for its id. Two locations that share
            // an id would each spawn the same players.
            NPCDropLocation[] dropLocations = FindObjectsByType<NPCDropLocation>(FindObjectsSortMode.None);
            foreach (NPCDropLocation item in dropLocations)
            {
                if (dictOfPlayersCamp.ContainsKey(item._Id))
                {
                    for (int i = 0; i < dictOfPlayersCamp[item._Id].players.Count; i++)
                    {
                        //Spawn character from npc file
                        item.SpawnCharacterAtPosition(dictOfPlayersCamp[item._Id].players[i], true, dictOfPlayersCamp[item._Id].campType);
                    }
                }
            }
        }    
    }

    public List<PlayerManager.Player> ReturnNPCsAtLocation(string _id)
    {
        // Returns the stored list itself, so changes a caller makes to it change the registry. It
        // returns null for an unknown id.
        dictOfPlayersCamp.TryGetValue(_id, out PlayerNPCLocation playerNPCLocation);
        if (playerNPCLocation != null)
        {
            return playerNPCLocation.players;
        }

        return null;
    }

    public void AddCharacterToLocation(PlayerManager.Player player, 
        AreaLocation.AreaLocationName campLocation, 
        PlayerLocation.PlayerLocationEnum campType, string id)
    {
        // The first character for an id creates the entry with this camp location and camp type.
        // Later calls only append the player and ignore those two arguments. Adding the same
        // player twice lists them twice.
        if (!dictOfPlayersCamp.ContainsKey(id))
        {
            //Add the camp location
            dictOfPlayersCamp.Add(id, new PlayerNPCLocation()
            {
                campLocationName = campLocation,
                campType = campType,
                _Id = id,
                players = new List<PlayerManager.Player>() {player },
            });
        }
        else
        {
            //Key already exists, add new player
            dictOfPlayersCamp[id].players.Add(player);
        }
    }

    public void RemoveCharacterFromLocation(string Id, PlayerManager.Player player)
    {
        if (dictOfPlayersCamp.ContainsKey(Id))
        {
            // Removes the first matching entry only. The location entry stays even when its list
            // becomes empty, and an unknown id is ignored.
            dictOfPlayersCamp[Id].players.Remove(player);
        }
    }

    /// <summary>
    /// ProtoMember numbers 1 to 4 identify the fields in saved data, so renumbering them stops
    /// existing saves from reading correctly.
    /// </summary>
    [System.Serializable, ProtoContract]
    public class PlayerNPCLocation
    {
        [ProtoMember(1)]
        public string _Id;
        [ProtoMember(2)]
        public AreaLocation.AreaLocationName campLocationName;
        [ProtoMember(3)]
        public PlayerLocation.PlayerLocationEnum campType;
        [ProtoMember(4)]
        public List<PlayerManager.Player> players = new List<PlayerManager.Player>();
    }

}
