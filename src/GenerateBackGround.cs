/*
 * Fills a grid around a single background prefab by cloning it at fixed steps of 15 units in x and
 * 30 units in z. Each clone is parented under the scene object named BackGrounds. All placement
 * happens once in Awake, and nothing is spawned if that parent is missing. Offsets are taken from
 * the prefab's transform, and the centre cell itself is never cloned.
 */
using UnityEngine;

/// <summary>
/// Class to tile the background both vertically and horizontally. 
/// </summary>
public class GenerateBackGround : MonoBehaviour
{
    [SerializeField] private GameObject background;
    /// <summary>
    /// Counts cells on each side of the centre; the loops compare an int against this float, so a
    /// fractional value rounds up, e.g. 2.5 gives 3 cells.
    /// </summary>
    [SerializeField] private float tileInX = 10f;
    [SerializeField] private float tileInZ = 5f;
    private float incXValue = 15f;
    private float incZValue = 30f;

    void Awake()
    {
        /// Here is where we want to add a background
        GameObject backgroundsObject = GameObject.Find("BackGrounds");
        // Falls back to null so the check below ends Awake when no object named BackGrounds
        // exists.
        Transform backgroundsParent = backgroundsObject != null ? backgroundsObject.GetComponent<Transform>() : null;

        // If no such parent then return
        if (!backgroundsParent)
            return;

        // Generate the background plane in the z-axis
        for (int i = 0; i < tileInZ; i++)
        {
            // For i = 0 these two calls place copies at z + 30 and z - 30; x is fixed at 0 rather
            // than the prefab's x.
            Instantiate(background, new Vector3(0,
            background.transform.position.y, background.transform.position.z + (incZValue * (i + 1))),
            background.transform.rotation, backgroundsParent);
            Instantiate(background, new Vector3(0,
            background.transform.position.y, background.transform.position.z - (incZValue * (i + 1))),
            background.transform.rotation, backgroundsParent);
        }

        // Generate the background plane in the x-axis
        for (int j = 0; j < tileInX; j++)
        {
            // This row keeps z fixed at 0: j = 0 gives x ± 15, reaching ± 150 with the default ten
            // cells.
            Instantiate(background, new Vector3(background.transform.position.x + incXValue * (j + 1),
            background.transform.position.y, 0), background.transform.rotation, backgroundsParent);
            Instantiate(background, new Vector3(background.transform.position.x - incXValue * (j + 1),
            background.transform.position.y, 0), background.transform.rotation, backgroundsParent);

            // Fills the four quadrants off both axes: 4 × 10 × 5 = 200 clones with the defaults,
            // or 230 in all with the 10 column and 20 row copies.
            for (int k = 0; k < tileInZ; k++)
            {
                Instantiate(background, new Vector3(background.transform.position.x + incXValue * (j + 1),
                    background.transform.position.y, background.transform.position.z + incZValue * (k + 1)),
                    background.transform.rotation, backgroundsParent);

                Instantiate(background, new Vector3(background.transform.position.x + incXValue * (j + 1),
                    background.transform.position.y, background.transform.position.z - incZValue * (k + 1)),
                    background.transform.rotation, backgroundsParent);

                Instantiate(background, new Vector3(background.transform.position.x - incXValue * (j + 1),
                    background.transform.position.y, background.transform.position.z + incZValue * (k + 1)),
                    background.transform.rotation, backgroundsParent);

                Instantiate(background, new Vector3(background.transform.position.x - incXValue * (j + 1),
                    background.transform.position.y, background.transform.position.z - incZValue * (k + 1)),
                    background.transform.rotation, backgroundsParent);
            }
        }
    }
}
