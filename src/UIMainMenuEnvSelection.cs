using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Groups levels under one themed menu environment.
/// </summary>
public class UIMainMenuEnvSelection : MonoBehaviour
{
    [Tooltip("Unique name to specify a section. Should be still related to the levels theme.")]
    public string mainAreaName = "Prison"; //to make sure we don't have 2 str with the same name. Should all start with main area env (ex: prison, dungeon)
    [Tooltip("All levels that are linked to the theme. When the player is in one of the level, the theme will be enabled.")]
    [SerializeField] public List<AreaLocation.AreaLocationName> AreaLocationNames = new List<AreaLocation.AreaLocationName>();
}
