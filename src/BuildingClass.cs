using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using TMPro;
using UnityEngine;

/// <summary>
/// _Id is read from GUIDGenerator in Awake and keys this building in BuildingManager and the
/// crafting UI.
/// </summary>
[RequireComponent(typeof(GUIDGenerator))]
public class BuildingClass : MonoBehaviour
{
    [Tooltip("Specify what kind of crafting we can do at the station")]
    public BuildingType buildingType;

    [Tooltip("Default building level when we reach it for the first time")]
    public BuildingLevel buildingLevel;

    /// <summary>
    /// SetDefaultFootPrint looks up children named exactly as this value, so an art child with that
    /// name must exist.
    /// </summary>
    [Tooltip("Max level we can reach - NOTE: You need to match the corresponding FootPrintBasementTier (art) with the MAX Level Capacity Tier")]
    public BuildingLevel buildingLevelMaxCapacity;

    protected List<GameObject> BuildingStates { get; set; } = new List<GameObject>();
    protected List<GameObject> BuidingSizeGroups { get; set; } = new List<GameObject>();
    protected List<GameObject> MapBusyTileGroups { get; set; } = new List<GameObject>();

    UICraftingBuilding UICraftingBuilding;

    [SerializeField]
    [Tooltip("Enable the crafting area when the player is closed.")]
    GameObject craftingToolEffect; //When the player or NPC is crafting.

    [SerializeField]
    [Tooltip("GameObject containing all the different visual states for the Building")]
    private GameObject StateGroup; // the prefab itself

    [Tooltip("GameObject containing all the different footprint states for the Building")]
    [SerializeField]
    private GameObject BuidingSizeGroup; //all the different tier sizes.

    [SerializeField]
    [Tooltip("GameObject containing all the different busy tile map behaviours")]
    private GameObject MapBusyTileGroup; // all the different tears of tile behaviours

    [SerializeField]
    private List<TextMeshPro> listOfSigns = new List<TextMeshPro>();

    [ProtoContract(EnumPassthru = true)]
    public enum BuildingLevel
    {
        [ProtoEnum(Name = "None", Value = 0)]
        None = 0,
        [ProtoEnum(Name = "Tier1", Value = 1)]
        Tier1 = 1,
        [ProtoEnum(Name = "Tier2", Value = 2)]
        Tier2 = 2,
        [ProtoEnum(Name = "Tier3", Value = 3)]
        Tier3 = 3,
        [ProtoEnum(Name = "Tier4", Value = 4)]
        Tier4 = 4,
        [ProtoEnum(Name = "Tier5", Value = 5)]
        Tier5 = 5,
        [ProtoEnum(Name = "Tier6", Value = 6)]
        Tier6 = 6,
        [ProtoEnum(Name = "Tier7", Value = 7)]
        Tier7 = 7,
        [ProtoEnum(Name = "Tier8", Value = 8)]
        Tier8 = 8,
        [ProtoEnum(Name = "Tier9", Value = 9)]
        Tier9 = 9,
        /// <summary>
        /// Tier10 is given protobuf value 9, the same as Tier9.
        /// </summary>
        [ProtoEnum(Name = "Tier10", Value = 9)]
        Tier10 = 10,
    }

    public enum BuildingType
    {
        None = 0,
        Blacksmith = 1,
        Bank = 2,
        Alchemist = 3,
        Jeweller = 4,
        Woodworking = 5,
        Enchanting = 6,
        Tailoring = 7,
        Campfire = 8,
    }

    public static ResourcesEnum.CraftingTier ReturnCraftingTierFromBuildingLevel(BuildingLevel buildingLevel)
    {
        // Works only while both enums give the same number to each tier; any other number falls
        // back to None.
        var id = (int)buildingLevel; //They are the same with different indexes. Couldn't help it on initial prod.

        if (System.Enum.IsDefined(typeof(ResourcesEnum.CraftingTier), id))
        {
            return (ResourcesEnum.CraftingTier)id;
        }
        else
        {
            return ResourcesEnum.CraftingTier.None;
        }
    }

    public bool IsPlayerCrafting { get; set; }

    /// <summary>
    /// Cached _Id from GUIDGenerator component.
    /// </summary>
    string _Id { get; set; }

    private void OnEnable()
    {
        Enable();
    }

    private void OnDisable()
    {
        Disable();
    }

    public virtual void Enable()
    {
        // Removing before adding keeps a single subscription when OnEnable runs more than once.
        UICraftingBuilding.CraftingUIIsClosedSilently -= CraftingUIIsClosedSilently;
        UICraftingBuilding.CraftingUIIsClosedSilently += CraftingUIIsClosedSilently;

        ResourceInProgress.CraftingBuildingComplete -= IsCraftingBuildingComplete;
        ResourceInProgress.CraftingBuildingComplete += IsCraftingBuildingComplete;

        SaveGameManager.SaveGameIsReloaded -= ResetBuildingOnReload;
        SaveGameManager.SaveGameIsReloaded += ResetBuildingOnReload;
    }

    public virtual void Disable()
    {
        ResourceInProgress.CraftingBuildingComplete -= IsCraftingBuildingComplete;
        SaveGameManager.SaveGameIsReloaded -= ResetBuildingOnReload;
        UICraftingBuilding.CraftingUIIsClosedSilently -= CraftingUIIsClosedSilently;
    }

    private void Awake()
    {
        _Id = GetComponent<GUIDGenerator>()._id;

        // Runs in Awake so the state lists are filled before Start configures the building.
        SetFromEditor(); //this is hit before UI Load
    }

    /// <summary>
    /// When we load, we check the BuildingID and re-set the building state.
    /// </summary>
    public virtual void ResetBuildingOnReload()
    {
        // Lists are rebuilt first, then the saved level is applied, then the visuals are reset
        // from that level.
        SetFromEditor();
        ConfigureBuilding();
        ResetAllStates();
    }

    private void CraftingUIIsClosedSilently()
    {
        CloseWindowsSilentMode();
    }

    /// <summary>
    /// Can be called from the Editor.
    /// Sets the building level, the state groups and the busy tile groups.
    /// </summary>
    public void SetFromEditor()
    {
        SetBuildingLevel();

        SetStateGroup();

        SetMapBusyTileGroup();
    }

    public void SetBuildingLevel()
    {
        // basically the members should already be in the correct index, alphabeticall order... But whatever :)
        if (buildingType != BuildingType.Bank && (int)buildingLevel > (int)BuildingLevel.Tier5)
        {
            //Prevent a level higher than what our crafting supports.
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "The building level is higher than what is allowed! Setting the max to Tier5", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");

            buildingLevel = BuildingLevel.Tier5;
        }

        BuidingSizeGroups.Sort(delegate (GameObject x, GameObject y)
        {
            return x.name.CompareTo(y.name);
        });
    }

    /// <summary>
    /// Set the members for StatesGroups, that way we don't stare at a blank component -
    /// with sane and alphabetically sorted members.
    /// </summary>
    public void SetStateGroup()
    {
        //We need to clear the list first, because you dont take off the previous members
        //upon a second call and so your members look like duplicated
        BuildingStates.Clear();
        // Cleared here so repeated calls from the Editor do not duplicate entries.
        BuidingSizeGroups.Clear();

        //Note : this is assuming the visual has already been baked. It requires a Tier1, Tier2, Tier3 GameObject
        for (int i = 0; i < StateGroup.transform.childCount; i++)
        {
            BuildingLevel visualState;
            // Visual and footprint children are paired by child index, so both groups need their
            // tiers in the same order.
            bool isVisualState = System.Enum.TryParse(StateGroup.transform.GetChild(i).name, out visualState);

            BuildingLevel footprintState;
            System.Enum.TryParse(BuidingSizeGroup.transform.GetChild(i).name, out footprintState);

            if (isVisualState == true)
            {
                BuildingStates.Add(StateGroup.transform.GetChild(i).gameObject);
                BuidingSizeGroups.Add(BuidingSizeGroup.transform.GetChild(i).gameObject);
            }
        }

        // Each visual state needs a matching footprint, else the tiers cannot line up.
        if (BuildingStates.Count != BuidingSizeGroups.Count)
        {
            throw new MissingComponentException("The nb of Tiers for the visual VS the increment is different, please fix.");
        }

        // Sorting is by name as text, so "Tier10" lands between "Tier1" and "Tier2".
        BuildingStates.Sort(delegate (GameObject x, GameObject y)
        {
            return x.name.CompareTo(y.name);
        });
    }

    public void SetMapBusyTileGroup()
    {
        MapBusyTileGroups.Clear();

        for (int i = 0; i < MapBusyTileGroup.transform.childCount; i++)
        {
            BuildingLevel mapTileTierState;
            if (System.Enum.TryParse(MapBusyTileGroup.transform.GetChild(i).name, out mapTileTierState))
            {
                MapBusyTileGroups.Add(MapBusyTileGroup.transform.GetChild(i).gameObject);
            }
        }

        MapBusyTileGroups.Sort(delegate (GameObject x, GameObject y)
        {
            return x.name.CompareTo(y.name);
        });
    }

    IEnumerator Start()
    {
        // Waits one frame so BuildingManager and UICraftingBuilding.Instance exist before they are
        // used.
        yield return new WaitForEndOfFrame();

        ConfigureBuilding();
    }

    public void ConfigureBuilding()
    {
        UICraftingBuilding = UICraftingBuilding.Instance;

        BuildingLevel buildingState;
        bool returnValue;
        // A saved level wins over the Inspector default; otherwise the building registers with its
        // default level.
        buildingState = BuildingManager.Instance.ReturnBuildingStatus(_Id, out returnValue);
        if (returnValue)
        {
            buildingLevel = buildingState;
        }
        else
        {
            //Register the building to the BuildingManager
            BuildingManager.Instance.RegisterBuildingToManager(_Id, buildingLevel);
        }

        FadeInNewState();

        SetDefaultFootPrint();
    }

    //Set the (+array mapTileBusyObject).
    //Logic is eactly the same as the crafting tier levels :
    //Has to match the Building state inside the BuildingClass.
    // So, the first Tier has a level going from 0 to tierVisualizer[0]
    //               the second tier has a level going from tierVisualizer[0] to tierVisualizer[1]...
    //              and so on.
    public virtual void SetDefaultFootPrint()
    {
        for (int i = 0; i < MapBusyTileGroups.Count; i++)
        {
            MapBusyTileGroups[i].SetActive(true);

            // Tile groups up to and including the max-capacity tier are enabled and all later ones
            // disabled, e.g. max Tier3 keeps Tier1 to Tier3.
            if (MapBusyTileGroups[i].name == buildingLevelMaxCapacity.ToString())
            {
                for (int j = i + 1; j < MapBusyTileGroups.Count; j++)
                {
                    MapBusyTileGroups[j].SetActive(false);
                }
                break;
            }
        }

        // Only one footprint, the one for the max-capacity tier, is ever active.
        for (int i = 0; i < BuidingSizeGroups.Count; i++)
        {
            if (BuidingSizeGroups[i].name == buildingLevelMaxCapacity.ToString())
            {
                BuidingSizeGroups[i].SetActive(true);
            }
            else
            {
                BuidingSizeGroups[i].SetActive(false);
            }
        }
    }

    void IsCraftingBuildingComplete(string id)
    {
        // The event goes to every building, so only the one whose id matches levels up.
        if (_Id != id) return;

        int increment = (int)buildingLevel;

        // The enum has 11 names, so the level stops growing past Tier9.
        if (increment + 1 >= System.Enum.GetNames(typeof(BuildingLevel)).Length)
        {
            buildingLevel = BuildingLevel.Tier9;
        }
        else
        {
            buildingLevel = buildingLevel + 1;
        }

        // The first achievement whose name contains the building type is unlocked.
        if (buildingLevel == BuildingLevel.Tier5)
        {
            var achievementToReach = SteamworksAchievements.Instance.ReturnAllAchievementEnums().Where(x => x.ToString().Contains(buildingType.ToString(), System.StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            SteamworksAchievements.Instance.UpdateAchievement(achievementToReach);
        }

        FadeInNewState();

        // Reopens the menu so it shows the next upgrade after the level changes.
        if (IsPlayerCrafting)
        {
            EnablePanel();
        }
    }

    public void UpdateVisualState()
    {
        buildingLevel = HideoutManager.Instance.CurrentHideoutLevel;

        FadeInNewState();
    }

    public void FadeInNewState()
    {
        if (buildingLevel == BuildingLevel.None) return;

        for (int i = 0; i < listOfSigns.Count; i++)
        {
            listOfSigns[i].text = ReturnSignText();
        }

        // States are turned on up to and including the current tier, so lower tiers stay visible
        // under higher ones; nothing is turned off here.
        for (int i = 0; i < BuildingStates.Count; i++)
        {
            BuildingStates[i].SetActive(true);

            if (BuildingStates[i].name == buildingLevel.ToString())
            {
                break;
            }
        }
    }

    protected void ResetAllStates()
    {
        // At None every state is hidden; otherwise states up to and including the current tier are
        // shown and later ones hidden.
        bool stateReached = buildingLevel == BuildingLevel.None ? true : false;

        for (int i = 0; i < BuildingStates.Count; i++)
        {
            BuildingStates[i].SetActive(!stateReached);

            if (BuildingStates[i].name == buildingLevel.ToString())
            {
                stateReached = true;
            }
        }

        for (int i = 0; i < listOfSigns.Count; i++)
        {
            listOfSigns[i].text = ReturnSignText();
        }
    }

    private string ReturnSignText()
    {
        // Only tiers 1 to 5 get a numeral; other levels leave the sign empty.
        switch (buildingLevel)
        {
            case BuildingLevel.Tier1:
                return "I";
            case BuildingLevel.Tier2:
                return "II";
            case BuildingLevel.Tier3:
                return "III";
            case BuildingLevel.Tier4:
                return "IV";
            case BuildingLevel.Tier5:
                return "V";
        }

        return string.Empty;
    }

    private void OnMouseDown()
    {
        //ignore clicks over the user interface
        if (UIUtils.IsCursorOverUserInterface()) return;

        if (CombatManager.Instance.IsTeamInCombat)
        {
            UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.CantInteractDuringCombat, true);
            return;
        }

        // Clicking an open station closes its menu.
        if (IsPlayerCrafting)
        {
            CloseWindowsSilentMode();
            return;
        }

        EnablePanel();
    }

    private void EnablePanel()
    {
        if (PlayerMovement.Instance == null)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "PlayerMovement.Instance is null for building class. Playing with no characters?", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }

        if (!Utils.IsPlayerCloseToDistance(transform, PlayerMovement.Instance.maxMouseOverDistance))
        {
            return;
        }

        SetCraftingEffect(true);

        IsPlayerCrafting = true;

        // The GUID marks which building owns the shared crafting UI; OnExit checks it before
        // acting.
        UICraftingBuilding.GUID = _Id;

        if (PlayerManager.PlayerCurrentLocation == PlayerLocation.PlayerLocationEnum.CampFire)
        {
            UICraftingBuilding.SelectedFireCamp = Utils.FindParentWithTag(gameObject, TagsList.ReturnSelectedTag(TagsList.TagsLists.CampFire)).GetComponent<FireCamp>(); //we log the current campfire we pressed;
        }

        //Handle UI Crafting Visual State
        //Handle UI -  if we are at the max level don't display anything.
        if (buildingLevel.Equals(buildingLevelMaxCapacity)) //If we are at the max level, close the windows.
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Inventory, "buildingLevel.ToString() : " + buildingLevel.ToString(), Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            UICraftingBuilding.MaxReached(buildingType, true, buildingLevel, true);
        }
        else
        {
            // Shows the recipe for the next tier, one above the current one.
            UICraftingBuilding.DisplayBuildingCraftingMenu(buildingType, true, buildingLevel + 1);
        }

        //Handle UI - Quit Button
        UICraftingBuilding.exitButton.onClick.RemoveAllListeners();
        // Listeners are cleared first so the shared exit button closes only this building.
        UICraftingBuilding.exitButton.onClick.AddListener(() => ExitFromBuildingMenu());

        //Can detect player moving and close windows
        StartCoroutine(WaitForPlayerMoveOrClicked());
    }

    //Wait for some player interaction to exit the Menu (Moving the character or clicking out)
    IEnumerator WaitForPlayerMoveOrClicked()
    {
        bool waiting = true;
        // Polls each frame until the menu is closed or the player stops crafting at this building,
        // then closes it.
        while (waiting)
        {
            //For toggling the Menu
            if (!IsPlayerCrafting)
            {
                waiting = false;
            }

            //Exit the Menu when the player is building, BUT click somewhere else in the Map.
            if (!PlayerCraftingLocation.instance.IsPlayerCraftingBuilding)
            {
                waiting = false;
            }
            yield return null;
        }

        ExitFromBuildingMenu();
        yield return null;
    }
    public void DisableFireCampOptions(bool isHidden)
    {
        UICraftingBuilding.UpdateFireCampButtonOnRest(isHidden);
    }

    public void ExitFromBuildingMenu()
    {
        StartCoroutine(OnExit());
    }

    public IEnumerator Uncraft(GameObject go)
    {
        yield return StartCoroutine(OnExit());
        Destroy(go);
    }

    public void CloseWindowsSilentMode()
    {
        //Build Button is pressed in this mode
        StartCoroutine(OnExit());
    }

    private IEnumerator OnExit()
    {
        // Waits to the end of the frame so a click that opens the menu on another building can set
        // its GUID before this check.
        yield return new WaitForEndOfFrame();

        if (UICraftingBuilding == null) yield break;

        // Skips when another building now owns the UI, so its menu is left open.
        if (UICraftingBuilding.GUID != _Id) yield break;

        IsPlayerCrafting = false;
        UICraftingBuilding.GUID = null;
        UICraftingBuilding.exitButton.onClick.RemoveAllListeners();

        SetCraftingEffect(false);

        //Handle UI Crafting Visual State
        UICraftingBuilding.DisplayBuildingCraftingMenu(buildingType, false, buildingLevel + 1, true);
        yield return null;
    }

    private void SetCraftingEffect(bool isEnabled)
    {
        if (craftingToolEffect != null) craftingToolEffect.SetActive(isEnabled);
    }
}
