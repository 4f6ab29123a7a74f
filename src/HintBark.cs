using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HintBark : MonoBehaviour
{
    [SerializeField]
    [Tooltip("if TRUE, the hint will be picked from the water script.")]
    bool useWaterRefillScript;

    [ConditionalHide("useWaterRefillScript", true)]
    [SerializeField]
    Water waterRefillScript;

    [SerializeField]
    BrokenItem brokenItemRef;

    [SerializeField]
    float maxInteractionDistance = 2.5f;

    [SerializeField]
    float minDelayBetweenBark = 10;

    [Tooltip("if TRUE, the hint will be picked from here and played.")]
    [SerializeField] private bool disableHintLinkToBrokenItem;
    [ConditionalHide("disableHintLinkToBrokenItem", true)]
    [SerializeField] private HintManager.HintType hintType;

    /// <summary>
    /// Time of the last accepted bark, used for the cooldown. It starts at 0, so no bark is
    /// accepted before minDelayBetweenBark seconds of play.
    /// </summary>
    float myTime;

    void OnMouseDown()
    {
        // Clicks that land on the UI are ignored so they don't also trigger a bark in the world.
        if (UIUtils.IsCursorOverUserInterface())
            return;

        // Can't have hint bark on a fixed thing
        if (brokenItemRef != null && !brokenItemRef.isBroken)
            return;

        // Let's wait for the cool down
        if (Time.time <= myTime + minDelayBetweenBark)
            return;

        // Clicks from farther than maxInteractionDistance are ignored without a bark and without
        // starting the cooldown.
        if (Utils.IsPlayerCloseToDistance(transform, maxInteractionDistance))
        {
            if (!useWaterRefillScript)
            {
                StartBark();
            }
            else
            {
                StartWaterRefillBark();
            }
        }
    }

    void StartWaterRefillBark()
    {
        StartCoroutine(WaitAFrame());
    }


    public void StartBark()
    {
        StartCoroutine(WaitAFrame());
    }

    /// <summary>
    /// The cooldown starts here, before the frame wait. With a 10 second delay and a bark at 30,
    /// clicks up to 40 are ignored.
    /// </summary>
    IEnumerator WaitAFrame()
    {
        // Let's not play this hint if we are dragging an item
        if (!useWaterRefillScript && DragHandler.ItemBeingDragged != null)
            yield break;

        // We have interacted with this bark, now let's cool it down for a very long time!
        myTime = Time.time;
        // Waits until the end of the frame before picking the hint.
        yield return new WaitForEndOfFrame();

        if (!useWaterRefillScript)
        {
            if (disableHintLinkToBrokenItem)
            {
                HintManager.Instance.PlayHintBark(hintType);
            }
            else
            {
                // The tip will be randomized in one of the available tips the player has available
                List<HintManager.HintType> availablehints = brokenItemRef.ReturnAllAvailableHint();
                // The list needs at least one hint. With integer arguments, Random.Range excludes
                // the max, so every index is valid.
                HintManager.Instance.PlayHintBark(availablehints[Random.Range(0, availablehints.Count)]);
            }

        }
        else
        {
            if (waterRefillScript == null)
            {
                // Returns after the cooldown has already started, so further clicks are ignored
                // for the delay anyway.
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "No script waterRefillScript found on the hintbark script!");
                yield break;
            }

            // The water script decides the hint from the dragged item's name. The name is empty
            // when nothing is held.
            string itemInHand = DragHandler.ItemBeingDragged != null ? DragHandler.ItemBeingDragged.name : string.Empty;

            if ((waterRefillScript.CanDisplayBarkMsg(out HintManager.HintType hintTypeLocal, itemInHand)))
            {
                HintManager.Instance.PlayHintBark(hintTypeLocal);
            }
        }
    }
}
