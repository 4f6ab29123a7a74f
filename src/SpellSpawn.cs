/*
 * Positions a freshly spawned spell object once, in Awake, according to inspector flags. It may
 * first snap the spell onto a Ground-tagged collider below it. It then casts a ray forward from
 * the player on myLayerMask to see what occupies the next tile, optionally parents the spell to
 * the player, and centres or grounds it. Last, a front spell moves onto the next tile, or back
 * onto the player when an Environment-tagged collider blocks the way. PlayerMovement.Instance must
 * already be set when this Awake runs.
 */
using HighlightPlus;
using UnityEngine;

public class SpellSpawn : MonoBehaviour
{
   [Header("Projectile Only - We set the spell on the tile where it exploded.")]
   [Header("Raycast - Will spawn on the player's tile if in front of a wall")]
   [SerializeField] private bool replaceSpellInAir;
   [SerializeField] private bool replaceSpellOnGround;

   [Tooltip("Parent the spell to the player so it moves with the player")]
   [Space(6f)]
   [Header("Parent the spell to the player and / or set it on the ground.")]
   [SerializeField] private bool parentSpell;

   [Header("Set spell in the tile in front of the player on the ground.")]
   [Header("Will spawn on the player's tile if the tile in front is busy.")]
   [Space(6f)]
   [SerializeField] private bool frontSpell;
   [SerializeField] private LayerMask myLayerMask;

   [SerializeField]
   [Header("One or the Other")]
   [Tooltip("Will set the spell on the ground. -1.5f")]
   private bool groundSpell;
   [SerializeField]
   [ConditionalHide(nameof(groundSpell), true)]
   private float offsetSpellFromGroundY;
   [SerializeField]
   [Tooltip("Will set the spell'S position from the player (on the forward direction)")]
   [ConditionalHide(nameof(groundSpell), true)]
   private float offsetSpellFromCharacterZPos;
   [SerializeField]
   [Tooltip("Ground spell and center it on the Character")]
   [ConditionalHide(nameof(groundSpell), true, true)]
   private bool centerSpell;

   void Awake()
   {
       if (replaceSpellInAir || replaceSpellOnGround)
       {
           // Finds hits within 6 units along the object's own down axis; RaycastAll returns them
           // in no set order, so when several Ground-tagged colliders are hit, the last one in the
           // array decides the position.
           RaycastHit[] hitDown = Physics.RaycastAll(transform.position, -transform.TransformDirection(Vector3.up), 6f);
           foreach (var hit in hitDown)
           {
               if (hit.collider.tag == TagsList.ReturnSelectedTag(TagsList.TagsLists.Ground))
               {
                   if (replaceSpellOnGround)
                   {
                       // replaceSpellOnGround wins when both flags are set; the spell moves to the
                       // hit object's transform position (its pivot), not to the hit point.
                       transform.position = hit.transform.position;
                   }
                   else if (replaceSpellInAir)
                   {
                       // The in-air variant places the spell offsetSpellSpawnUp above the ground
                       // object's pivot.
                       transform.position = hit.transform.position + (Vector3.up * PlayerMovement.Instance.offsetSpellSpawnUp);
                   }
               }
           }
       }
       
       //Tiles
       //Raycast to see if there's a target in front of the Character
       Vector3 raycastFwdPos = PlayerMovement.Instance.playerTr.position + PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward) + ((PlayerMovement.Instance.offsetSpellSpawnUp) * Vector3.up);
       Vector3 raycastFwd = PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward);
       // The ray starts one unit ahead of the player, lifted by offsetSpellSpawnUp, and reaches
       // gridSize; the bool result is discarded and hitFwd.collider, null on a miss, is tested
       // further down.
       Physics.Raycast(raycastFwdPos, raycastFwd, out var hitFwd, PlayerMovement.Instance.gridSize, myLayerMask);
       
       if (parentSpell)
       {
           // SetParent keeps the current world position, and the later position writes are in
           // world space, so the spell does not jump here.
           transform.SetParent(PlayerMovement.Instance.playerTr);
       }
       
       // centerSpell is tested before groundSpell, so with both set the spell sits on the player
       // and the ground offsets are skipped.
       if (centerSpell)
       {
           transform.position = PlayerMovement.Instance.playerTr.position;
       }
       else if(groundSpell)
       {
           // Removes the offsetSpellSpawnUp lift and applies offsetSpellFromGroundY instead; with
           // a lift of 1.5 and an offset of 0.1 the spell drops by 1.4, then moves forward by
           // offsetSpellFromCharacterZPos along the player's facing.
           transform.position = (transform.position - ((PlayerMovement.Instance.offsetSpellSpawnUp) * Vector3.up)) + (offsetSpellFromGroundY * Vector3.up);
           transform.position += PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward) * offsetSpellFromCharacterZPos;
       }
       
       if (hitFwd.collider != null)
       {
           // Only an Environment-tagged hit changes anything, and only for front spells, which
           // fall back to the player's tile; other hits keep the placement from the earlier steps.
           if (hitFwd.collider.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Environment)) && frontSpell)
           {
               transform.position = PlayerMovement.Instance.playerTr.position;
               return;
           }
       }
       else
       {
           if (frontSpell)
           {
               // With nothing in front, a front spell goes exactly one grid step ahead of the
               // player, overriding any earlier ground or centre placement.
               transform.position = PlayerMovement.Instance.playerTr.position + PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward) * PlayerMovement.Instance.gridSize;
           }
       }
   }
}
