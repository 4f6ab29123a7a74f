/*
 * Spawns trophy objects under this transform on enable and destroys them on disable. The count
 * comes from the New Game Plus value of the last played save, or from a debug override. The count
 * is capped at maxTrophies and laid out in rows of nbOfTrophiesPerRow. The trophies list is shared
 * between OnEnable and OnDisable, so OnDisable can destroy what OnEnable built.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewGamePlusTrophy : MonoBehaviour
{
    [SerializeField] private bool isTrophyEnabled;
    
    /// <summary>
    /// At -1 the save's value is used, and any positive value replaces it.
    /// </summary>
    [SerializeField] private int debugNewGamePlusValue = -1;
    [SerializeField] private int nbOfTrophiesPerRow = 3;
    [SerializeField] private float spaceBetweenTrophies = 0.75f;
    [SerializeField] private float spaceBetweenRows = 0.6f;
    [SerializeField] private GameObject bossFightTrophy;
    [SerializeField] private GameObject bossFightExtraHead;
    [SerializeField] private int maxTrophies = 12;
    
    private List<GameObject> trophies = new List<GameObject>();
    
    void OnEnable()
    {
        // With this flag off nothing is spawned, and OnDisable checks the same flag before
        // destroying anything.
        if (!isTrophyEnabled)
        {
            return;
        }

        if (SaveGameManager.CurrentSaveGameStats.Count > 0)
        {
            List<SaveGameManager.SaveGameStats> lastSaveGameStats = SaveGameManager.Instance.ReturnLastSaveGamePlayed();
            
            int nbOfTrophies = debugNewGamePlusValue;
            
            // Keep the same max amount of trophies for aesthetic
            if (nbOfTrophies > maxTrophies)
            {
                nbOfTrophies = maxTrophies;
            }

            // Only the first entry of the returned save list is read, so that list must hold at
            // least one entry whenever it is non-null.
            if ((lastSaveGameStats != null && lastSaveGameStats[0].currentNewGamePlusValue > 0) ||
                debugNewGamePlusValue > 0)
            {
                nbOfTrophies = nbOfTrophies == -1
                    ? lastSaveGameStats[0].currentNewGamePlusValue
                    : debugNewGamePlusValue;
                nbOfTrophies = Mathf.Min(nbOfTrophies, maxTrophies);
                
                // Example: with a count of 7 and 3 per row, CeilToInt(7/3f) gives 3 rows that hold
                // 3, 3 and 1 trophies.
                int nbOfRows = Mathf.CeilToInt(nbOfTrophies / (float) nbOfTrophiesPerRow);

                int iTrophyCounter = 0;
                for (int r = 0; r < nbOfRows; r++)
                {
                    for (int i = 0; i < nbOfTrophiesPerRow; i++)
                    {
                        // Make sure we are not creating trophies we don't need
                        if (iTrophyCounter < nbOfTrophies)
                        {
                            // The first row uses the boss trophy prefab, and every later row uses
                            // the extra-head prefab.
                            GameObject newTrophy = r < 1
                                ? Instantiate(bossFightTrophy, transform)
                                : Instantiate(bossFightExtraHead, transform);
                            
                            newTrophy.SetActive(true);
                            // Rows grow downward. The 5th trophy (r=1, i=1) lands at (0.75, -0.6,
                            // 0) with the default spacing.
                            newTrophy.transform.localPosition = new Vector3(i * spaceBetweenTrophies, -r * spaceBetweenRows, 0);
                            
                            iTrophyCounter++;
                            trophies.Add(newTrophy);
                        }
                    }
                }
            }
        }
    }

    void OnDisable()
    {
        if (!isTrophyEnabled)
        {
            return;
        }
        
        foreach (GameObject trophy in trophies)
        {
            Destroy(trophy);
        }
        trophies.Clear();
    }
}
