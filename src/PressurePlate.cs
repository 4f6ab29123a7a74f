/*
 * Treats a trigger volume as a plate that players, and projectiles when allowed, can press. The
 * first accepted arrival pushes the plate mesh down, and the exit that brings the count back below
 * one raises it. Each move runs AnimatePlate, which shifts the mesh when visible, calls
 * UpdateBehaviour and picks a step-in, success or step-out clip. Enter and exit share ItemsOnPlate
 * and NbOfItemsOnPlate. Projectiles that land are parented to the plate and can no longer be
 * pushed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;
using UnityEngine.Events;

[System.Serializable]
[ProtoContract]
public class PressurePlate : GameplayTrigger
{
    [Tooltip("If the projectile is ignored, then the pressure plate is invisible (has it is mostly a trap!")]
    [Header("NOTE - If the projectile is ignored, the pressure plate has to be invisible!")]
    public bool shouldAffectProjectile = true;
    [Tooltip("This is to hide the pressure plate and force the player into a trap")]
    [ConditionalHide("shouldAffectProjectile", true)]
    public bool isVisible = true;

    [Header("Audio Source")]
    [SerializeField] private AudioClip stepIn;
    [SerializeField] private AudioClip stepInSuccess;
    [SerializeField] private AudioClip stepOut;

    [Header("Custom Variables")]
    public GameObject pressurePlate;

    [Tooltip("Used only when a callback is required after a lever is used")]
    [Header("This is used specially for puzzle sequences")]
    public UnityEvent OnPressurePlateUsed;

    // Rep local vars
    [SerializeField] float offsetPressurePlateMesh = 0.075f;
    [SerializeField] float offsetItemOnPressurePlate = 0.1f;

    private AudioSource AudioSource { get; set; }
    /// <summary>
    /// This is scratch state, recomputed at the top of each trigger callback from the tag check and
    /// the inspector flag.
    /// </summary>
    private bool ShouldAffectProjectile { get; set; }
    private Transform PPlate { get; set; }
    private bool IsPlateDown { get; set; }
    /// <summary>
    /// The count goes up on every accepted enter. On exit it goes down only when the object was
    /// found in ItemsOnPlate.
    /// </summary>
    private int NbOfItemsOnPlate { get; set; }
    private List<GameObject> ItemsOnPlate { get; set; }

    /// <summary>
    /// This function called on start after the assignment of base.start() function
    /// </summary>
    public override void GameplayTriggerAfterStart()
    {
        // ItemsOnPlate is created only at the end of this method, so trigger callbacks depend on
        // it having run first.
        base.GameplayTriggerAfterStart();
        // Ref that are not empty
        AudioSource = GetComponentInChildren<AudioSource>();

        // Assignment
        if (pressurePlate == null)
        {
            Debug.LogError("No Pressure Plate assigned!", gameObject);
        }
        else
        {
            PPlate = pressurePlate.transform;
        }

        // "Is Visible Bool Check when ignoring the projectile"
        if (!shouldAffectProjectile)
        {
            // A hidden plate never moves in AnimatePlate, so no clip plays; only UpdateBehaviour
            // runs.
            isVisible = false;
        }

        // Items List
        ItemsOnPlate = new List<GameObject>();
    }

#region PlateMovement   
    public void OnTriggerEnter(Collider other)
    {
        // Projectile check
        ShouldAffectProjectile = false;
        bool isPlayer = TagsList.CompareColliderTagWithPlayer(other);
        // Players are always accepted. A projectile counts only when its tag matches and
        // shouldAffectProjectile is set.
        if (TagsList.CompareColliderTagWithOtherTag(other, TagsList.TagsLists.Projectiles) && shouldAffectProjectile)
        {
            ShouldAffectProjectile = true;
        }

        if (isPlayer || ShouldAffectProjectile)
        {
            // If the same GameObject raises enter twice, it is added twice; each exit removes one
            // copy.
            ItemsOnPlate.Add(other.gameObject);

            if (!isPlayer)
            {
                ParentItem(other.gameObject, true);
            }

            // Only the first arrival fires the event and lowers the plate. At that point the count
            // is 0, and it becomes 1 just below; a second item finds 1 and does nothing more.
            if (NbOfItemsOnPlate < 1)
            {
                OnPressurePlateUsed?.Invoke();
                StartCoroutine(AnimatePlate());
            }

            NbOfItemsOnPlate++;
        }
    }

    public void OnTriggerExit(Collider other)
    {
        // Projectile check
        ShouldAffectProjectile = false;
        if (TagsList.CompareColliderTagWithOtherTag(other, TagsList.TagsLists.Projectiles) && shouldAffectProjectile)
        {
            ShouldAffectProjectile = true;
        }

        // Projectile check
        if (TagsList.CompareColliderTagWithPlayer(other) || ShouldAffectProjectile)
        {
            if (ItemsOnPlate.Contains(other.gameObject))
            {
                ItemsOnPlate.Remove(other.gameObject);
                // With two items on the plate, the first exit leaves 1 and nothing moves; the
                // second leaves 0 and the plate rises.
                NbOfItemsOnPlate--;
            }

            // Anim
            if (NbOfItemsOnPlate < 1)
            {
                // This check runs even when nothing was removed, so an exit from an untracked
                // player or projectile while the count is 0 also starts AnimatePlate.
                StartCoroutine(AnimatePlate());
            }
        }
    }

    IEnumerator AnimatePlate()
    {
        if (pressurePlate)
        {
            // This becomes true only when the mesh actually moves, which gates every clip below.
            bool isValidToPlay = false;

            // Movement only if the plate is visible
            if (isVisible)
            {
                // Whenever we enter, trigger the event
                if (!IsPlateDown)
                {
                    // With the default offset of 0.075, a plate at y 1.0 drops to 0.925; the next
                    // toggle lifts it back by the same amount.
                    Vector3 finalPos = new Vector3(PPlate.position.x, PPlate.position.y - offsetPressurePlateMesh, PPlate.position.z);
                    PPlate.position = finalPos;
                    IsPlateDown = true;

                    isValidToPlay = true;
                }
                else
                {
                    PPlate.position = new Vector3(PPlate.position.x, PPlate.position.y + offsetPressurePlateMesh, PPlate.position.z);
                    IsPlateDown = false;

                    isValidToPlay = true;
                }
            }

            UpdateBehaviour();

            // Sound
            if (GamePlayController.Instance.ConfirmTriggerGameplayRequirement(objectToTrigger) 
                && IsPlateDown && isValidToPlay
                && GamePlayController.Instance.ReturnIfMultipleControllers(objectToTrigger))
            {
                // The success clip needs the requirement confirmed for objectToTrigger, the plate
                // just lowered and ReturnIfMultipleControllers true. Otherwise, a lowering plays
                // stepIn and a raising plays stepOut.
                PlayAudio(stepInSuccess);
            }
            else if (IsPlateDown && isValidToPlay)
            {
                PlayAudio(stepIn);
            }
            else if (isValidToPlay)
            {
                PlayAudio(stepOut);
            }
        }
        yield return null;
    }
#endregion

    void ParentItem(GameObject goItem, bool shouldParent)
    {
        if (shouldParent)
        {
            // With true passed, GetComponentInParent also finds these components on inactive
            // objects, searching the object and its ancestors.
            LootRandomInstantiate lootR = goItem.GetComponentInParent<LootRandomInstantiate>(true);
            ProjectilePush projPush = goItem.GetComponentInParent<ProjectilePush>(true);

            if (projPush)
            {
                projPush.CanMoveProjectile = false;
            }

            if (lootR)
            {
                lootR.IsPushableOnSpawn = false;
                // The loot root, not the collider object, is moved under the plate, so it follows
                // the plate's position changes. OnTriggerExit never calls this, and a false
                // argument changes nothing.
                lootR.transform.SetParent(PPlate);
            }
        }
    }

    void PlayAudio(AudioClip clip)
    {
        // Assigning the clip replaces whatever the child source was playing before it restarts.
        AudioSource.clip = clip;
        AudioSource.Play();
    }

    void UpdateItemsOnPlate(Vector3 pos)
    {
        for (int i = 0; i < ItemsOnPlate.Count; i++)
        {
            float offsetYFloatingItem;
            ThrowManager.Instance.ReturnVerticalOffsetForFloatingItemOnPlate(out offsetYFloatingItem);

            LootRandomInstantiate lootR = ItemsOnPlate[i].GetComponentInParent<LootRandomInstantiate>(true);
            ProjectilePush projPush = ItemsOnPlate[i].GetComponentInParent<ProjectilePush>(true);

            if (projPush)
            {
                projPush.CanMoveProjectile = false;
            }

            if (lootR)
            {
                lootR.IsPushableOnSpawn = false;
                offsetItemOnPressurePlate = lootR.ResourceItemAssigned.ReturnIfFloatingItem() ? offsetYFloatingItem : offsetItemOnPressurePlate;
                ItemsOnPlate[i].transform.position = new Vector3(ItemsOnPlate[i].transform.position.x, PPlate.transform.position.y + offsetItemOnPressurePlate,
                   ItemsOnPlate[i].transform.position.z);
            }
        }
    }
}
