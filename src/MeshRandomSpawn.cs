using System.Linq;
using UnityEngine;

public class MeshRandomSpawn : MonoBehaviour
{
    [SerializeField]
    [Header("If don't spawn all - we spawn random between all the children")]
    private bool spawnAll = false;

    private void Start()
    {
        // Collects the direct children only, so all of them start inactive.
        Transform[] allGO = GetComponentsInChildren<Transform>(true).Where(x => x.gameObject.transform.parent == this.transform).ToArray();
        DisableAll(allGO);

        int aliveObj = 0;
        if (!spawnAll)
        {
            // Random pick between children
            for (int i = 0; i < transform.childCount; i++)
            {
                // Each direct child gets a 50% chance; Range with ints excludes the max, so rnd is
                // 0 or 1.
                int rnd = UnityEngine.Random.Range(0, 2);
                transform.GetChild(i).gameObject.SetActive(rnd == 1);

                if (rnd == 1) aliveObj++;
            }

            // If all are disabled, force one to be active
            if (aliveObj < 1)
            {
                // The fallback picks from allGO, which holds only the direct children.
                allGO[UnityEngine.Random.Range(0, allGO.Length)].gameObject.SetActive(true);
            }
        }
        else
        {
            foreach (Transform go in allGO)
            {
                go.gameObject.SetActive(true);
            }
        }
    }

    private void DisableAll(Transform[] allGO)
    {
        // Disable all
        foreach (Transform go in allGO)
        {
            go.gameObject.SetActive(false);
        }
    }
}
