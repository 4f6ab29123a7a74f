/*
 * Scales the emission colour of a set of mesh renderers by an intensity chosen from the player's
 * distance. OnEnable sorts the distance bands in ascending order and appends each renderer's
 * current emission colour to EmissivesColor. Every intervalUpdate frames, Update picks the
 * farthest band the player has reached and multiplies each stored colour by that band's intensity.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


/// <summary>
/// Script handling the emissive intensity based on the distance with the player
/// </summary>
public class EmissiveDistance : MonoBehaviour
{
    [Tooltip("Runs the script on update every [x] frames")]
    [SerializeField] private int intervalUpdate = 3;

    [Tooltip("Set the emissive intensity based on the distance with the player in tiles.")]
    [SerializeField] public List<EmissiveValues> distanceTileEffects = new List<EmissiveValues>();

    [System.Serializable]
    public class EmissiveValues
    {
        public float distance;
        public float intensityEmissive;
    }

    [SerializeField] public List<Color> EmissivesColor = new List<Color>();
    [SerializeField] private MeshRenderer[] meshesEmissive;

    private Transform EmissiveTr { get; set; }

    private float CurrentIntensity { get; set; }

    private void OnEnable()
    {
        EmissiveTr = transform;

        // Sorting ascending means the later loop overwrites CurrentIntensity up to the last band
        // reached. With bands at 2 and 5 tiles, a grid size of 1 and the player 3 units away, the
        // squared distance is 9: 4 <= 9 matches and 25 <= 9 fails, so the 2-tile intensity is
        // used.
        distanceTileEffects = distanceTileEffects.OrderBy(x => x.distance).ToList();

        foreach (MeshRenderer meshRenderer in meshesEmissive)
        {
            EmissivesColor.Add(meshRenderer.material.GetColor("_EmissionColor"));
        }
    }

    void Update()
    {
        // intervalUpdate must be above zero, because a zero makes the modulo throw.
        if (Time.frameCount % intervalUpdate == 0)
        {
            float squaredDistance = (PlayerMovement.Instance.playerTr.position - EmissiveTr.position).sqrMagnitude;

            for (int i = 0; i < distanceTileEffects.Count; i++)
            {
                // Squaring the band distance lets it be compared with sqrMagnitude without taking
                // a square root.
                if (Mathf.Pow(distanceTileEffects[i].distance * PlayerMovement.Instance.gridSize, 2) <= squaredDistance)
                {
                    // If no band matches, CurrentIntensity keeps its previous value, which starts
                    // at 0.
                    CurrentIntensity = distanceTileEffects[i].intensityEmissive;
                }
            }


            for (int m = 0; m < meshesEmissive.Length; m++)
            {
                meshesEmissive[m].material.SetColor("_EmissionColor", CurrentIntensity * EmissivesColor[m]);
            }
        }
    }
}
