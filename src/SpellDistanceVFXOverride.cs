/*
 * On enable, takes the first Environment-tagged hit of a ray cast forward from one unit above this
 * object and turns the distance to it into a tile count. It then sets the main particle start
 * lifetime from the first list entry whose tileCnt matches. With no hit the count stays zero, so
 * an entry with tileCnt 0 applies.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpellDistanceVFXOverride : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Max distance raycast check below when the item touches a wall (we check if we have a ground below.")]
    private float maxRaycastDistance = 12.0f;
    [SerializeField]
    public List<VFXDistanceLifeTime> vFXDistancesLifeTime = new List<VFXDistanceLifeTime>();
    [SerializeField]
    private LayerMask hitDetectionLayerMask;
    [SerializeField]
    private ParticleSystem mainParticleSystem;

    [System.Serializable]
    public class VFXDistanceLifeTime
    {
        public int tileCnt;
        public float vfxlifeTime;
    }

    private void OnEnable()
    {
        float wallDistance = 0f;

        RaycastHit wallHit = System.Array.Find(Physics.RaycastAll(transform.position + transform.TransformDirection(Vector3.up),
                            transform.TransformDirection(Vector3.forward), maxRaycastDistance, hitDetectionLayerMask), x => x.collider.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Environment)));

        // Array.Find returns a default hit with a null collider when nothing matches.
        if (wallHit.collider != null)
        {
            // Measured to the wall's transform rather than the hit point, then rounded to tiles:
            // with gridSize 3 and 7.5 units, 2.5 rounds to 2.
            wallDistance = Mathf.RoundToInt(Vector3.Distance(transform.position, wallHit.transform.position) / PlayerMovement.Instance.gridSize);            
        }

        foreach(var item in vFXDistancesLifeTime)
        {
            if (item.tileCnt == wallDistance)
            {
                ParticleSystem.MainModule mainModule = mainParticleSystem.main;
                mainModule.startLifetime = item.vfxlifeTime;
                return;
            }
        }        
    }
}
