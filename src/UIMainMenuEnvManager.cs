/*
 * Chooses the main-menu scenery and character lineup from the most recent save. Start maps every
 * child UIMainMenuEnvSelection, including inactive ones, by mainAreaName and then applies that
 * save. With no saves, the start-new-game scenery is shown and the default characters are hidden.
 * Otherwise, the group listing the save's sub-area, or failing that its area, is enabled, and the
 * default characters are re-dressed from the save's team. IsCharacterCreationEnabled records which
 * mode is active.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIMainMenuEnvManager : MonoBehaviour
{
    #region STATICS

    /// <summary>
    /// Only the first enabled instance is kept.
    /// </summary>
    public static UIMainMenuEnvManager Instance { get; set; }

    #endregion VARIABLES

    #region VARIABLES

    /// <summary>
    /// Filled once in Start, so selection components added later are not seen.
    /// </summary>
    Dictionary<string, Locations> DictOfMainMenuCustomEnvAreas { get; set; } = new Dictionary<string, Locations>();

    [Tooltip("This is the character setup when we set an existing environment for the save game")]
    [SerializeField] GameObject defaultCharacterSetup;

    public bool IsCharacterCreationEnabled { get; set; }

    #endregion VARIABLES

    #region LIFE CYCLE

    void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Start()
    {
        var uiEnvSetup = GetComponentsInChildren<UIMainMenuEnvSelection>(true);
        foreach (var setup in uiEnvSetup)
        {
            // On a duplicate mainAreaName, the first group found wins and later ones are ignored.
            if (!DictOfMainMenuCustomEnvAreas.ContainsKey(setup.mainAreaName))
            {
                DictOfMainMenuCustomEnvAreas.Add(setup.mainAreaName, 
                    new Locations() { areaLocationNames = setup.AreaLocationNames, envGroup = setup.gameObject });
            }
        }

        SetCurrentEnviroFromRecentSaveGame();
    }

    #endregion

    #region PUBLIC METHODS

    public void RefreshCurrentEnvironmentOnNewSaveGame()
    {
        SetCurrentEnviroFromRecentSaveGame();
    }

    #endregion

    #region PRIVATE METHODS

    void SetCurrentEnviroFromRecentSaveGame()
    {
        List<SaveGameManager.SaveGameStats> listOfRecentSaveGames = SaveGameManager.Instance.ReturnLastSaveGamePlayed();
        bool isFound = false;

        if (listOfRecentSaveGames.Count < 1)
        {
            //set your default setup
            SetDefaultSetup(true);
            return;
        }
        else
        {
            // This hides only the StartNewGame group and shows the default characters; the loops
            // below set the other groups.
            SetDefaultSetup(false);
        }

        // Within a group, each non-matching name deactivates it until a match activates it and
        // ends that group's scan. A group with an empty area list is left untouched. The outer
        // loop continues, so later groups are still processed.
        foreach (var item in DictOfMainMenuCustomEnvAreas)
        {
            var values = item.Value;

            foreach (var areaLocation in values.areaLocationNames)
            {
                if (areaLocation == listOfRecentSaveGames[0].currentAreaSubName)
                {
                    values.envGroup.SetActive(true);
                    UpdateCharactersFromSaveGames(listOfRecentSaveGames[0].saveGameName);
                    isFound = true;
                    break;
                }
                else
                {
                    values.envGroup.SetActive(false);
                }
            }
        }

        //not saved during combat. Random position set from LevelManager. Re search the area name
        if (isFound)
        {
            return;
        }

        // Runs only when no sub-area matched. If neither name matches, every group with a
        // non-empty list ends up inactive and the characters are not updated.
        foreach (var item in DictOfMainMenuCustomEnvAreas)
        {
            var values = item.Value;

            foreach (var areaLocation in values.areaLocationNames)
            {
                if (areaLocation == listOfRecentSaveGames[0].currentAreaName)
                {
                    values.envGroup.SetActive(true);
                    UpdateCharactersFromSaveGames(listOfRecentSaveGames[0].saveGameName);
                    break;
                }
                else
                {
                    values.envGroup.SetActive(false);
                }
            }
        }
    }

    void UpdateCharactersFromSaveGames(string saveGameName)
    {
        // Includes inactive slots, in hierarchy order.
        List<PlayerCustomizationFireCamp> defaultCharactersToChange = defaultCharacterSetup.
            GetComponentsInChildren<PlayerCustomizationFireCamp>(true).ToList();

        SaveGameManager.Instance.ReturnSaveGameInfo(saveGameName, out List<PlayerManager.Player> listOfPlayers);
        // If the save's info cannot be read, the current lineup is kept.
        if (listOfPlayers == null) return;

        List<PlayerManager.Player> recentListOfPlayer = listOfPlayers.
            Where(x => x.attributes.isInTeam == true).ToList();

        if (recentListOfPlayer.Count < 1)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "There is no character from the save game!",
                Utils.DebugCode.Informative, "",
                Utils.DebugCode.Informative, "",
                Utils.DebugCode.Informative, "");
            return;
        }

        // Slots are filled in order, and surplus slots get null. Example: 4 slots and 2 team
        // members fill slots 0 and 1 and pass null to slots 2 and 3. Team members beyond the slot
        // count are ignored.
        for (int i = 0; i < defaultCharactersToChange.Count; i++)
        {
            if (i < recentListOfPlayer.Count)
            {
                defaultCharactersToChange[i].EnableCharacterSetup(recentListOfPlayer[i]);
            }
            else
            {
                defaultCharactersToChange[i].EnableCharacterSetup(null);
            }
        }
    }
    #endregion

    #region PUBLIC METHODS

    public void ForceCharacterCreation()
    {
        SetDefaultSetup(true);
    }

    #endregion

    #region PRIVATE METHODS

    /// <summary>
    /// With true, only the StartNewGame group is shown, and every other group and the default
    /// characters are hidden. With false, the StartNewGame group is hidden and the default
    /// characters are shown, while other groups are left for the caller. Keys match the enum's
    /// ToString text.
    /// </summary>
    void SetDefaultSetup(bool shouldEnable)
    {
        IsCharacterCreationEnabled = shouldEnable;

        foreach (var item in DictOfMainMenuCustomEnvAreas)
        {
            var values = item.Value;

            if (item.Key == AreaLocation.AreaLocationName.StartNewGame.ToString())
            {
                values.envGroup.SetActive(shouldEnable);
            }

            if (shouldEnable)
            {
                if (item.Key != AreaLocation.AreaLocationName.StartNewGame.ToString())
                {
                    values.envGroup.SetActive(!shouldEnable);
                }
            }
        }
        defaultCharacterSetup.SetActive(!shouldEnable);
    }

    #endregion

    /// <summary>
    /// One scenery group and the area names that select it.
    /// </summary>
    public class Locations
    {
        public GameObject envGroup;
        public List<AreaLocation.AreaLocationName> areaLocationNames = new List<AreaLocation.AreaLocationName>();
    }
}
