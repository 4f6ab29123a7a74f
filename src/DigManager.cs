/*
 * Keeps a registry of dug holes keyed by hole id and turns a dig request into a dig on the tile
 * ahead of the player. DigHole checks that the team is free and out of combat, then casts a ray
 * down in front of the player and starts the Dig component's own coroutine on the first dig
 * location hit, unless a forbidden collider comes first. On reload, ReturnIfHoleDugOnReload looks
 * up a registered hole's secret flag, chest id and ground type and returns the matching hole
 * prefabs from ReturnHolesToSpawn. PlayDigSound plays the digging audio and updates the dig
 * achievements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using ProtoBuf;

public class DigManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to be enabled; a later instance leaves it unchanged.
    /// </summary>
    public static DigManager Instance { get; set; }

    /// <summary>
    /// The ray starts tileSize ahead of the player and offsetRaycastDown above, then runs
    /// distanceRaycastDown downward; with 3, 1 and 3 it starts 3 units ahead and 1 up, and reaches
    /// 2 below the player's height.
    /// </summary>
    [Header("Properties for Raycast")]
    [SerializeField] private float offsetRaycastDown = 1f;
    [SerializeField] private float distanceRaycastDown = 3f;
    [SerializeField] private float tileSize = 3f;
    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // Recreated on every enable, so disabling and re-enabling this component drops every
        // registered hole.
        DictOfSpawnedDugHoles = new Dictionary<string, SpawnedDugHoles>();
    }

    /// <summary>
    /// The ProtoMember numbers 1 to 5 identify the fields in serialized data, so they must stay
    /// unchanged for existing data to read back.
    /// </summary>
    [System.Serializable, ProtoContract]

    public class SpawnedDugHoles
    {
        [ProtoMember(1)]
        public AreaLocation.AreaLocationName dugHoleLocationName;
        [ProtoMember(2)]
        public bool isHoleSecret;
        [ProtoMember(3)]
        public Vector3 dugHolePosition;

        [ProtoMember(4)]
        public Dig.DigType digType;
        [ProtoMember(5)]
        public string chestID;
    }

    [SerializeField]
    public Dictionary<string, SpawnedDugHoles> DictOfSpawnedDugHoles = new Dictionary<string, SpawnedDugHoles>();

    /// <summary>
    /// A duplicate id is ignored, so the first record for an id is kept and later position or type
    /// changes are dropped.
    /// </summary>
    public void AddDugHoleToManager(string dugHoleId, AreaLocation.AreaLocationName areaLocationName, Vector3 pos, Dig.DigType digType, bool isSecret, string ChestId)
    {
        if (DictOfSpawnedDugHoles == null)
        {
            DictOfSpawnedDugHoles = new Dictionary<string, SpawnedDugHoles>();
        }

        if (!DictOfSpawnedDugHoles.ContainsKey(dugHoleId))
        {
            DictOfSpawnedDugHoles.Add(dugHoleId, new SpawnedDugHoles { dugHoleLocationName = areaLocationName, dugHolePosition = pos, digType = digType, isHoleSecret = isSecret, chestID = ChestId });
        }

    }

    public void RemoveDugHoleFromManager(string dugHoleId)
    {
        if (DictOfSpawnedDugHoles.ContainsKey(dugHoleId))
        {
            DictOfSpawnedDugHoles.Remove(dugHoleId);
        }
    }

    /// <summary>
    /// The outs start as not secret, empty chest id and not found; only a registered id overwrites
    /// them and returns prefabs for its stored secret flag and dig type, otherwise the result is
    /// null.
    /// </summary>
    public List<GameObject> ReturnIfHoleDugOnReload(string holeId, out bool isSecret, out string chestId, out bool isNotFound)
    {
        isSecret = false;
        chestId = string.Empty;
        isNotFound = true;
        if (DictOfSpawnedDugHoles.ContainsKey(holeId))
        {
            isSecret = DictOfSpawnedDugHoles[holeId].isHoleSecret;
            chestId = DictOfSpawnedDugHoles[holeId].chestID;
            isNotFound = false;
            return ReturnHolesToSpawn(isSecret, DictOfSpawnedDugHoles[holeId].digType);
        }
        return null;
    }

    [Space(6)]
    [Header("Audio played while digging!")]
    [SerializeField] private List<AudioClip> digSounds = new List<AudioClip>();
    [SerializeField] private int nbOfDig = 3;
    [SerializeField] private float pauseBetweenDig = 0.5f;
    [SerializeField] private AudioClip secretFound;

    [Space(4)]
    [Header("Sand Holes")]
    [Header("The visual mesh that represents the surface result of a digging sequence in a specific environment")]
    [Space(6)]
    [SerializeField] private List<GameObject> sandHolesSuccess = new List<GameObject>();
    [SerializeField] private List<GameObject> sandHolesFailure = new List<GameObject>();
    [Space(4)]
    [Header("SnowHoles")]
    [SerializeField] private List<GameObject> snowHolesSuccess = new List<GameObject>();
    [SerializeField] private List<GameObject> snowHolesFailure = new List<GameObject>();
    [Space(4)]
    [Header("Dirt Holes")]
    [SerializeField] private List<GameObject> dirtHolesSuccess = new List<GameObject>();
    [SerializeField] private List<GameObject> dirtHolesFailure = new List<GameObject>();
    [Header("Dirt Light Holes")]
    [Space(4)]

    [SerializeField] private List<GameObject> dirtLightHolesSuccess = new List<GameObject>();
    [SerializeField] private List<GameObject> dirtLightHolesFailure = new List<GameObject>();
    [Header("Stone Holes")]
    [Space(4)]
    [SerializeField] private List<GameObject> stoneHolesSuccess = new List<GameObject>();
    [SerializeField] private List<GameObject> stoneHolesFailure = new List<GameObject>();

    /// <summary>
    /// Secret holes get the success list and others the failure list of their ground type; a dig
    /// type without a case returns null. The configured list itself is returned, not a copy.
    /// </summary>
    public List<GameObject> ReturnHolesToSpawn(bool isHoleSecret, Dig.DigType digType)
    {
        switch (digType)
        {
            case Dig.DigType.Dirt:
                return isHoleSecret ? dirtHolesSuccess : dirtHolesFailure;
            case Dig.DigType.Sand:
                return isHoleSecret ? sandHolesSuccess : sandHolesFailure;
            case Dig.DigType.Stone:
                return isHoleSecret ? stoneHolesSuccess : stoneHolesFailure;
            case Dig.DigType.Snow:
                return isHoleSecret ? snowHolesSuccess : snowHolesFailure;
            case Dig.DigType.DirtLight:
                return isHoleSecret ? dirtLightHolesSuccess : dirtLightHolesFailure;
            default:
                return null;
        }
    }

    /// <summary>
    /// Busy or nightmare state is checked first, so a team that is both busy and in combat gets the
    /// in-action message.
    /// </summary>
    public bool DigHole(out UIMessageManager.DigHoleMsg digHoleMsg)
    {
        if (PlayerMovement.Instance.IsTeamDoingSomething() || PlayerMovement.Instance.IsTeamNightMare)
        {
            digHoleMsg = UIMessageManager.DigHoleMsg.DigHolePlayerIsInAction;
            return false;
        }

        if (CombatManager.Instance.IsTeamInCombat)
        {
            digHoleMsg = UIMessageManager.DigHoleMsg.DigHoleCombat;
            return false;
        }

        return ReturnIfDugHole(out digHoleMsg);
    }

    private bool ReturnIfDugHole(out UIMessageManager.DigHoleMsg digHoleMsg)
    {
        // This message is also left as is when a dig starts, so callers must read the bool for
        // success.
        digHoleMsg = UIMessageManager.DigHoleMsg.DigHoleCantHere;

        foreach (RaycastHit hit in Physics.RaycastAll(PlayerMovement.Instance.playerTr.position + (PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward) * tileSize) + (Vector3.up * offsetRaycastDown), -Vector3.up, distanceRaycastDown))
        {
            if (TagsList.ReturnForbiddenPlacement(hit.collider))
            {
                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Informative, "Diging a Hole is not permitted here! There is a gameplay condition." + hit.collider.name, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                digHoleMsg = UIMessageManager.DigHoleMsg.DigHoleCantHere;
                return false;
            }

            if (hit.collider.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.DigLocation)))
            {
                // A dig-location collider without a Dig component is passed over and the next hit
                // is checked.
                Dig dig = hit.collider.gameObject.GetComponent<Dig>();
                if (dig)
                {
                    if (dig.canDigHole)
                    {
                        // The dig runs as this manager's coroutine, so it stops if this object is
                        // deactivated.
                        StartCoroutine(dig.DigHole());
                        return true;
                    }
                    else
                    {
                        digHoleMsg = UIMessageManager.DigHoleMsg.DigHoleCantHere;
                        return false;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Plays nbOfDig random clips with a pause after each, so the defaults take 3 × 0.5 = 1.5 s
    /// before the result; digSounds must not be empty while nbOfDig is above zero.
    /// </summary>
    public IEnumerator PlayDigSound(bool isSecret)
    {
        for (int i = 0; i < nbOfDig; i++)
        {
            AudioClip clip = digSounds[UnityEngine.Random.Range(0, digSounds.Count)];
            PoolManager.Instance.PlayClipAtPointSpawn(clip, PlayerMovement.Instance.playerTr.position, 1, 1, 1, true, false);
            yield return new WaitForSeconds(pauseBetweenDig);
        }

        // A secret find plays its sound and updates two dig achievements; a plain dig updates only
        // the shovel achievement.
        if (isSecret)
        {
            PoolManager.Instance.PlayClipAtPointSpawn(secretFound, PlayerMovement.Instance.playerTr.position, 1, 1, 1, true, false);
            SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.CompleteDig01, true);
            PlayerManager.Instance.UpdateCustomAchievement(SteamworksAchievements.AchievementEnums.CompleteDig10);
        }
        else
        {
            SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.UseShovel, true);

        }

        yield return null;
    }
}
