/*
 * Shows a durability bar for the item held by the assigned DragHandler. The bar refreshes when the
 * object is enabled and whenever PlayerFormulas reports a damaged item, but a report only has an
 * effect when it is about that same dragged item. Items without durability hide the whole object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIDurability : MonoBehaviour
{
    [SerializeField] DragHandler draggedItem;
    [SerializeField] Image durabilityProgressBar;
    [SerializeField] RectTransform progressBarRectTr;

    private void OnEnable()
    {
        if (progressBarRectTr == null) { Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "No progressBarRectTr object assigned!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, ""); }

        PlayerFormulas.ItemIsDamaged -= ItemIsDamaged;
        PlayerFormulas.ItemIsDamaged += ItemIsDamaged;
        StartCoroutine(UpdateDurability(null, false));
    }

    private void OnDisable()
    {
        PlayerFormulas.ItemIsDamaged -= ItemIsDamaged;
    }

    void ItemIsDamaged(InventoryManager.Item item)
    {
        StartCoroutine(UpdateDurability(item, true));
    }

    IEnumerator UpdateDurability(InventoryManager.Item item, bool isFromDmg)
    {
        // Only the enable path waits a frame; damage reports update within the same frame.
        if(isFromDmg == false) { yield return new WaitForEndOfFrame(); } //when drop the item and spend a consumable, we want a bit delay

        // A null item means the enable path, so the dragged item is used. A damage report about
        // any other item stops here without changing the bar.
        if (item == null) { item = draggedItem.gameObject.GetComponent<DragHandler>().Item; }
        if (draggedItem.gameObject.GetComponent<DragHandler>().Item != item) { yield break; }

        if (item != null && !ResourceManager.Instance.ReturnIfItemHasDurability(item.resourcesItem)) 
        {
            // The object stays hidden until something enables it again, which reruns this check.
            gameObject.SetActive(false);
            yield break; 
        }

        if (item != null)
        {
            // progress drives both the colour and the bar's x scale: for example, 0.25 draws the
            // bar at a quarter of its full width.
            float progress = PlayerFormulas.ItemDurability.ReturnCurrentWarningPercent(item);
            durabilityProgressBar.color = UIColorTemplate.Instance.ReturnCurrentDurabilityColor(progress, out _);
            progressBarRectTr.localScale = new Vector3(progress, progressBarRectTr.localScale.y, progressBarRectTr.localScale.z);

            durabilityProgressBar.enabled = true;
        }

        yield return null;
    }
}
