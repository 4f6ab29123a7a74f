/*
 * Reveals a secret area when SecretIsFound is called, which Door does once its requirement is met.
 * It caches the TileVisibility under each ground transform, at the end of the first frame or on
 * first use, and on each find updates achievements, marks each ground position as secret on the
 * world map and activates the cached tiles flagged as in the secret room.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using PixelCrushers.DialogueSystem;

public class DoorSecret : MonoBehaviour
{
    [SerializeField] private bool shouldUpdateSteamAchievement = true;
    [SerializeField, Tooltip("These are the grounds positions that need to be enabled once the secret is found!")]
    private Transform[] groundsAccess;
    private TileVisibility[] tilesVisibility;

    private bool IsSecretFound { get; set; }

    private IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        if (tilesVisibility != null)
        {
            yield break;
        }

        SetTileVisibility();
    }

    void SetTileVisibility()
    {
       
        tilesVisibility = new TileVisibility[groundsAccess.Length];
        List<TileVisibility> FoundItems = new List<TileVisibility>();
        foreach (Transform grounds in groundsAccess)
        {
            // Includes inactive children and takes the first match; grounds without one are
            // skipped, so the array can be shorter than groundsAccess.
            TileVisibility FoundItem = grounds.GetComponentInChildren<TileVisibility>(true);
            if (FoundItem != null)
            {
                FoundItems.Add(FoundItem);
            }
        }

        tilesVisibility = FoundItems.ToArray();
    }

    public void SecretIsFound()
    {
        if (tilesVisibility == null)
        {
            SetTileVisibility();
        }

        // The flag does not gate the rest: every call repeats the achievement updates and tile
        // reveals.
        if (!IsSecretFound)
        {
            IsSecretFound = true;
        }

        if(shouldUpdateSteamAchievement)
        {
            SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.CompleteSecret01, true);
            PlayerManager.Instance.UpdateCustomAchievement(SteamworksAchievements.AchievementEnums.CompleteSecret10);
        }

        foreach (Transform grounds in groundsAccess)
        {
            Vector3Int pos = Utils.RoundPositionInt(grounds.position);
            WorldMapManager.Instance.UpdateSpriteTileNameSecret(pos);
        }

        foreach (TileVisibility tileVisibility in tilesVisibility)
        {
            if (tileVisibility.IsTileInSecretRoom)
            {
                tileVisibility.gameObject.SetActive(true);
            }
        }
    }


}
