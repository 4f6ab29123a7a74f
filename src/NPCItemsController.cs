/*
 * Shows the props an NPC holds for an animation type. SetItemInHands hides every configured prop,
 * then turns on the list whose animationType matches. ReturnCurrentItemAnimationType reports the
 * first entry, in list order, that has any active prop, or None if there is none.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NPCItemsController : MonoBehaviour
{
    [SerializeField]
    private List<ItemsAnimationProperty> items = new List<ItemsAnimationProperty>();

    public void SetItemInHands(AnimationManager.AnimationType animationType)
    {
        List<GameObject> tmpList = new List<GameObject>();
        //Set all animations false for all
        for (int i = 0; i < items.Count; i++)
        {
            items[i]
                .animationItems
                .Where(x => x != null)
                .ToList()
                .ForEach(x => {x.SetActive(false); });

            // If several entries share a type, the last one wins; if none matches, tmpList stays
            // empty and every prop stays hidden.
            if (animationType == items[i].animationType)
            {
                tmpList = items[i].animationItems;
            }   
        }

        tmpList.ForEach(x => { if (x != null) x.SetActive(true); });
    }

    public AnimationManager.AnimationType ReturnCurrentItemAnimationType()
    {
        for (int i = 0; i < items.Count; i++)
        {
            // Null slots are skipped, so an entry whose objects are all missing never counts as
            // active.
            if (items[i]
                .animationItems
                .Where(x => x != null && x.activeSelf)
                .ToList().Count > 0)
            {
                return items[i].animationType;
            }
        }

        return AnimationManager.AnimationType.None;
    }

    [System.Serializable]
    public class ItemsAnimationProperty
    {
        public AnimationManager.AnimationType animationType;
        public List<GameObject> animationItems;
    }
    
}
