/*
 * In Awake, once save info records the boss of the current New Game Plus cycle as killed,
 * activates one list of objects and disables the other. Nothing changes when there is no save
 * info, when the cycle index is outside the list, or when that boss is not marked killed.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewGameTrigger : MonoBehaviour
{
    [Tooltip("Items to (de)activate when the boss fight is killed but the player hasn't tranferred to a new NG+")]
    public List<GameObject> gameObjectsToActivate = new List<GameObject>();
    public List<GameObject> gameObjectsToDisable = new List<GameObject>();

    public void Awake()
    {
        var stats = SaveGameManager.ReturnCurrentSaveGameInfo();
        if (stats != null)
        {
            // Index guard: a cycle value of 2 with a two-entry list returns, since only indices 0
            // and 1 exist.
            if (stats.currentNewGamePlusValue >= stats.currentBossKilledInNewGamePlus.Count)
                return;

            if (stats.currentBossKilledInNewGamePlus[stats.currentNewGamePlusValue]==false)
                return;

            for (int i = 0; i < gameObjectsToActivate.Count; i++)
            {
                gameObjectsToActivate[i].SetActive(true);
            }
            for (int i = 0; i < gameObjectsToDisable.Count; i++)
            {
                gameObjectsToDisable[i].SetActive(false);
            }
        }
    }
}
