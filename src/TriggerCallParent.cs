/*
 * A child trigger that forwards collisions to the ProjectilePush and ProjectileThrow found around
 * its parent, and forwards mouse clicks to LootGrab. Clicks count only after a short activation
 * delay and only when the player is within range.
 */
using Dravivan.Items;
using System.Collections;
using UnityEngine;
public class TriggerCallParent : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Distance Maximum between the player and the item to interact with")]
    private float maxInteractionDistanceClick = 3.5f;

    [SerializeField]
    [Tooltip("Delay before we can interact with the thrown weapon")]
    private float delayBeforeActivation = 00.2f;

    private ProjectilePush ProjectilePush
    {
        get;
        set;
    }

    private LootGrab LootGrab
    {
        get;
        set;
    }

    private ProjectileThrow ProjectileThrow
    {
        get;
        set;
    }

    private LootRandomInstantiate LootRandomInstantiate
    {
        get;
        set;
    }

    public bool ItemIsThrown
    {
        get;
        set;
    }

    void Start()
    {
        // Push, grab and loot components are looked up on ancestors. ProjectileThrow is searched
        // among the parent's children, including inactive ones.
        ProjectilePush = GetComponentInParent<ProjectilePush>();
        LootGrab = GetComponentInParent<LootGrab>();
        ProjectileThrow = transform.parent.GetComponentInChildren<ProjectileThrow>(true);
        LootRandomInstantiate = GetComponentInParent<LootRandomInstantiate>();
    }

    void OnEnable()
    {
        // Every enable restarts the delay. ItemIsThrown is only ever set to true here.
        StartCoroutine(Wait());
    }

    private IEnumerator Wait()
    {   
        yield return new WaitForSeconds(delayBeforeActivation);
        ItemIsThrown = true;
        yield return null;
    }


    void OnTriggerEnter(Collider other)
    {
        if (!enabled)
        {
            return;
        }

        if (ProjectileThrow == null || ProjectilePush == null)
        {
            return;
        }

        // A mouse-thrown item ignores contact with the player. Tags configured as ignored are
        // skipped next.
        if (LootRandomInstantiate.IsMouseThrow && TagsList.CompareColliderTagWithPlayer(other))
        {
            return;
        }

        if (TagsList.ReturnIfIgnoreConfigColliderTags(other))
        {
            return;
        }

        // Environment or enemy contact stops the item's movement before the contact is passed to
        // both handlers.
        if (other.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Environment)) || other.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Enemy)))
        {
            ProjectilePush.StopItemMovement();
        }

        ProjectilePush.CustomOnTriggerEnter(other);
        ProjectileThrow.CustomOnTriggerEnter(other);
    }

    private void OnMouseDown()
    {
        if (LootGrab == null)
        {
            return;
        }

        if (!ItemIsThrown)
        {
            return;
        }

        // While a chest is open, its override replaces the default distance, whether it is larger
        // or smaller.
        float maxDistance = maxInteractionDistanceClick;
        if (ChestBox.CurrentOpenedChest != null)
        {
            maxDistance = ChestBox.CurrentOpenedChest.GetComponent<ChestBox>().overrideLootInteractionDistance;
        }
        var isPlayerClose = transform.IsPlayerCloseToDistance(maxDistance);
        if (isPlayerClose)
        {
            LootGrab.CustomOnMouseDown();
        }
    }
}
