/*
 * Picks which animated VFX a spawned creature shows, based on the level its position falls in.
 * Each time the object is enabled, a coroutine waits for the scene manager. It then enables the
 * first area entry that matches both that level and the selected animation type, otherwise the
 * default VFX.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreatureVFXSetOnSpawn : MonoBehaviour
{
    // we create a list of game objects for each area
    public List<SpawnVFXAreaType> spawnVFXAreaTypes = new List<SpawnVFXAreaType>();
    public GameObject defaultAnimatedVfx;
    public CreatureAnimController.AnimationType selectedAnimationType;

    public void OnEnable()
    {
        StartCoroutine(WaitForManager());
    }

    private IEnumerator WaitForManager()
    {
        
        // Polls once per frame, because the level lookup needs the scene manager singleton to
        // exist.
        while(ScenesManager.Instance == null)
        {
            yield return null;
        }
        LevelManager.AllLevels getLevel = ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(transform.position);
        bool isValueFound = false;
        for (int i = 0; i < spawnVFXAreaTypes.Count; i++)
        {
            // List order settles overlaps: the first entry matching both level and animation type
            // wins, and the loop stops there.
            if (spawnVFXAreaTypes[i].vfxSpawnInLevels.Contains(getLevel) && spawnVFXAreaTypes[i].animationType == selectedAnimationType)
            {
                defaultAnimatedVfx.SetActive(false);
                spawnVFXAreaTypes[i].animatedVfx.SetActive(true);
                isValueFound = true;
                break;
            }
        }

        // When nothing matches, only the default is switched on; no entry's VFX object is touched.
        if (!isValueFound)
        {
            defaultAnimatedVfx.SetActive(true);
        }
    }

    [System.Serializable]
    public class SpawnVFXAreaType
    {
        public CreatureAnimController.AnimationType animationType;
        public GameObject animatedVfx;
        public List<LevelManager.AllLevels> vfxSpawnInLevels = new List<LevelManager.AllLevels>();
    }
}
