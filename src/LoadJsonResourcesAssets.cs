/*
 * Builds in-memory catalogs of ResourcesItem objects by parsing one JSON text per category listed
 * in an AssetsManager's myTextAssets. UpdateJsonResourcesDict fills a dictionary keyed by concrete
 * item type, and LoadJSonResources fills a flat list. Both hand each category's text to
 * ReturnResourceItemInstance, which picks the item class by substring match on the category name,
 * deserializes the array and stamps resourceClass on every element. ReturnItemInstance reads only
 * the dictionary, so UpdateJsonResourcesDict has to have run before it. The two static collections
 * are shared by all callers and are replaced wholesale on each load.
 */
using Newtonsoft.Json;
using Steamworks;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Contains methods used to read a Json file, and also update the List and Dict of the ResourcesItem
/// </summary>
public class LoadJsonResourcesAssets : MonoBehaviour
{
    /// <summary>
    /// Get the list of ResourcesItem (from all jsons)
    /// </summary>
    public static Dictionary<Type, List<ResourcesItem>> DictOfResourcesItemRef
    {
        // Keyed by the concrete class reported by ReturnResourceItemInstance, such as typeof(Raw),
        // with one list per type; read by ReturnItemInstance.
        get;
        set;
    }

    /// <summary>
    /// The flat list of the items
    /// </summary>
    public static List<ResourcesItem> ListOfResourcesItemRef
    {
        // Holds items from every category in myTextAssets order, with no duplicate check; written
        // only by LoadJSonResources.
        get;
        set;
    }
    #region important methods
    public static void UpdateJsonResourcesDict()
    {
        // Looks the manager up in the scene rather than through AssetsManager.Instance as
        // LoadJSonResources does. When none is found, the method returns before the dictionary is
        // replaced, so any earlier contents stay in place.
        AssetsManager am = FindObjectOfType<AssetsManager>(); ;
        if (am == null)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "No Asset Manager found!");
            return;
        }
        // A new dictionary on every call, so types from an earlier load that no longer parse do
        // not linger.
        DictOfResourcesItemRef = new Dictionary<Type, List<ResourcesItem>>();
        for (int i = 0; i < am.myTextAssets.Count; i++)
        {
            // This overload receives the manager found above, while LoadJSonResources uses the
            // single-argument form.
            string jsonToParse = JsonHelper.ReadJsonCategoryFile(am.myTextAssets[i].category, am);
            ResourcesItem[] items = ReturnResourceItemInstance(am.myTextAssets[i].category, jsonToParse, out Type theType);
            // Null means the category name matched none of the known item classes, so that
            // category is skipped.
            if (items != null)
            {
                // Only the first category that maps to a given type is kept. A later category
                // resolving to the same class, for example a second name containing Raw, is
                // dropped without notice.
                if (!DictOfResourcesItemRef.ContainsKey(theType))
                {
                    DictOfResourcesItemRef.Add(theType, items.ToList());
                }
            }
        }
    }

    /// <summary>
    /// Return the ResourcesItem with the given name
    /// </summary>
    /// <param name="itemName"></param>
    /// <returns></returns>
    public static ResourcesItem ReturnItemInstance(string itemName)
    {
        // Linear scan over every list in the dictionary, comparing names exactly and
        // case-sensitively; the first match is returned, and the cost grows with the total number
        // of items.
        foreach (KeyValuePair<Type, List<ResourcesItem>> kv in DictOfResourcesItemRef)
        {
            foreach (ResourcesItem item in kv.Value)
            {
                if (item.itemName == itemName)
                {
                    return item;
                }
            }
        }
        // No item of that name exists in any type list.
        return null;
    }

    /// <summary>
    /// Load data from JSON
    /// </summary>
    /// <returns></returns>
    public static void LoadJSonResources()
    {
        //Get the flat category list
        string[] resourceArray = AssetsManager.Instance.myTextAssets.Select(x => x.category).ToArray();
        // Replaced on each call. Unlike the dictionary, it keeps every parsed category, so two
        // categories resolving to the same class both contribute their items.
        ListOfResourcesItemRef = new List<ResourcesItem>();
        for (int i = 0; i < resourceArray.Length; i++)
        {
            string jsonToParse = JsonHelper.ReadJsonCategoryFile(resourceArray[i]);
            ResourcesItem[] items = ReturnResourceItemInstance(resourceArray[i], jsonToParse, out Type theType);
            // Categories that match no known item class give null and add nothing.
            if (items != null)
            {
                ListOfResourcesItemRef.AddRange(items);
            }
        }
    }

    /// <summary>
    /// Is true if we are generating a weapon/armor
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public static bool ReturnIfWeaponOrArmor(ResourcesItem item)
    {
        // A null item counts as neither weapon nor armor.
        if (item == null)
        {
            return false;
        }
        // The decision rests on the string form of the item, compared with eight enum names. An
        // item whose ToString yields Shield returns true, while one yielding Ring or Helmet
        // returns false.
        if (item.ToString() == ResourcesEnum.Class.OneHandWeapon.ToString()
            || item.ToString() == ResourcesEnum.Class.Staff.ToString()
            || item.ToString() == ResourcesEnum.Class.TwoHandWeapon.ToString()
            || item.ToString() == ResourcesEnum.Class.Weapon.ToString()
            || item.ToString() == ResourcesEnum.Class.Shield.ToString()
            || item.ToString() == ResourcesEnum.Class.RangeWeapon.ToString()
            || item.ToString() == ResourcesEnum.Class.Projectile.ToString()
            || item.ToString() == ResourcesEnum.Class.ThrowingWeapon.ToString()
            )
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion
    /// <summary>
    /// Because we are generating a list that contains all categories at once, we have to deserialize the json from each category and add it to the final list
    /// </summary>
    /// <returns></returns>
    private static ResourcesItem[] ReturnResourceItemInstance(string category, string jsonToParse, out Type type)
    {
        // Both stay null when no branch matches, which callers read as an unknown category.
        ResourcesItem[] items = null;
        // Branches are tested top to bottom with Contains, so the first name found anywhere in the
        // category string wins. A category containing both Key and Potion, for instance, is parsed
        // as Key.
        type = null;
        //Now we have to cast it and populate
        if (category.Contains("Raw"))
        {

            // A Raw[] can be stored in the ResourcesItem[] variable through array covariance,
            // because each item class is a reference type deriving from ResourcesItem.
            Raw[] rawRes = JsonHelper.FromJson<Raw>(jsonToParse);
            items = rawRes;

            // ToList copies only references, so setting resourceClass through the list changes the
            // same objects held in items. The value always overrides whatever the JSON carried for
            // that field.
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.Raw);
            // This Type becomes the dictionary key in UpdateJsonResourcesDict.
            type = typeof(Raw);

        }
        else if (category.Contains("Refined"))
        {

            Refined[] refinedRes = JsonHelper.FromJson<Refined>(jsonToParse);
            items = refinedRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.Refined);
            type = typeof(Refined);

        }
        else if (category.Contains("Shield"))
        {

            Shield[] shieldRes = JsonHelper.FromJson<Shield>(jsonToParse);
            items = shieldRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.Shield);
            type = typeof(Shield);

        }
        else if (category.Contains("Ring"))
        {

            Ring[] ringRes = JsonHelper.FromJson<Ring>(jsonToParse);
            items = ringRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.Ring);
            type = typeof(Ring);

        }
        else if (category.Contains("Boots"))
        {

            Boots[] bootsRes = JsonHelper.FromJson<Boots>(jsonToParse);
            items = bootsRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.Boots);
            type = typeof(Boots);

        }
        else if (category.Contains("Helmet"))
        {

            Helmet[] helmetRes = JsonHelper.FromJson<Helmet>(jsonToParse);
            items = helmetRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.Helmet);
            type = typeof(Helmet);

        }
        else if (category.Contains("Gloves"))
        {

            Gloves[] glovesRes = JsonHelper.FromJson<Gloves>(jsonToParse);
            items = glovesRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.Gloves);
            type = typeof(Gloves);

        }
        else if (category.Contains("Staff"))
        {

            Staff[] staffRes = JsonHelper.FromJson<Staff>(jsonToParse);
            items = staffRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.Staff);
            type = typeof(Staff);

        }
        else if (category.Contains("Trousers"))
        {

            Trousers[] trouserRes = JsonHelper.FromJson<Trousers>(jsonToParse);
            items = trouserRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.Trousers);
            type = typeof(Trousers);

        }
        else if (category.Contains("Chest"))
        {

            Chest[] chestRes = JsonHelper.FromJson<Chest>(jsonToParse);
            items = chestRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.Chest);
            type = typeof(Chest);

        }
        else if (category.Contains("Necklace"))
        {

            Necklace[] necklaceRes = JsonHelper.FromJson<Necklace>(jsonToParse);
            items = necklaceRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.Necklace);
            type = typeof(Necklace);

        }
        else if (category.Contains("Key"))
        {

            Key[] keyRes = JsonHelper.FromJson<Key>(jsonToParse);
            items = keyRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.Key);
            type = typeof(Key);

        }
        else if (category.Contains("Potion"))
        {

            Potion[] potionRes = JsonHelper.FromJson<Potion>(jsonToParse);
            items = potionRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.Potion);
            type = typeof(Potion);


        }
        else if (category.Contains("Book"))
        {

            Book[] bookRes = JsonHelper.FromJson<Book>(jsonToParse);
            items = bookRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.Book);
            type = typeof(Book);


        }
        else if (category.Contains("SpellRune"))
        {

            SpellRune[] spellRes = JsonHelper.FromJson<SpellRune>(jsonToParse);
            items = spellRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.SpellRune);
            type = typeof(SpellRune);

        }
        else if (category.Contains("EnchantedRune"))
        {

            EnchantedRune[] enchantRes = JsonHelper.FromJson<EnchantedRune>(jsonToParse);
            items = enchantRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.EnchantedRune);
            type = typeof(EnchantedRune);

        }
        else if (category.Contains("OneHandWeapon"))
        {

            // OneHandWeapon, TwoHandWeapon, RangeWeapon and ThrowingWeapon each need their full
            // name in the category. A category named only Weapon matches none of the branches and
            // returns null.
            OneHandWeapon[] oneHandWeaponRes = JsonHelper.FromJson<OneHandWeapon>(jsonToParse);
            items = oneHandWeaponRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.OneHandWeapon);
            type = typeof(OneHandWeapon);

        }
        else if (category.Contains("TwoHandWeapon"))
        {

            TwoHandWeapon[] twoHandWeaponRes = JsonHelper.FromJson<TwoHandWeapon>(jsonToParse);
            items = twoHandWeaponRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.TwoHandWeapon);
            type = typeof(TwoHandWeapon);

        }
        else if (category.Contains("RangeWeapon"))
        {

            RangeWeapon[] rangeWeaponRes = JsonHelper.FromJson<RangeWeapon>(jsonToParse);
            items = rangeWeaponRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.RangeWeapon);
            type = typeof(RangeWeapon);

        }
        else if (category.Contains("ThrowingWeapon"))
        {

            ThrowingWeapon[] throwingWeaponRes = JsonHelper.FromJson<ThrowingWeapon>(jsonToParse);
            items = throwingWeaponRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.ThrowingWeapon);
            type = typeof(ThrowingWeapon);

        }
        else if (category.Contains("Projectile"))
        {

            Projectile[] projectileRes = JsonHelper.FromJson<Projectile>(jsonToParse);
            items = projectileRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.Projectile);
            type = typeof(Projectile);

        }
        else if (category.Contains("Bracers"))
        {

            Bracers[] bracersRes = JsonHelper.FromJson<Bracers>(jsonToParse);
            items = bracersRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.Bracers);
            type = typeof(Bracers);

        }
        else if (category.Contains("Building"))
        {

            Building[] buildingRes = JsonHelper.FromJson<Building>(jsonToParse);
            items = buildingRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.Building);
            type = typeof(Building);

        }
        else if (category.Contains("Scroll"))
        {

            Scroll[] scrollRes = JsonHelper.FromJson<Scroll>(jsonToParse);
            items = scrollRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.Scroll);
            type = typeof(Scroll);

        }
        else if (category.Contains("Spirits"))
        {

            Spirits[] spiritRes = JsonHelper.FromJson<Spirits>(jsonToParse);
            items = spiritRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.Spirits);
            type = typeof(Spirits);

        }
        else if (category.Contains("TreasureMap"))
        {

            TreasureMap[] treasureRes = JsonHelper.FromJson<TreasureMap>(jsonToParse);
            items = treasureRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.TreasureMap);
            type = typeof(TreasureMap);

        }
        else if (category.Contains("Quest"))
        {

            Quest[] questRes = JsonHelper.FromJson<Quest>(jsonToParse);
            items = questRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.Quest);
            type = typeof(Quest);

        }
        else if (category.Contains("Pistol"))
        {

            Pistol[] pistolRes = JsonHelper.FromJson<Pistol>(jsonToParse);
            items = pistolRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.Pistol);
            type = typeof(Pistol);

        }
        else if (category.Contains("Recipe"))
        {
            // This is the last check; a category containing none of the listed names falls through
            // with items and type still null.
            Recipe[] recipeRes = JsonHelper.FromJson<Recipe>(jsonToParse);
            items = recipeRes;
            items.ToList().ForEach(x => x.resourceClass = ResourcesEnum.Class.Recipe);
            type = typeof(Recipe);
        }
        // The returned array is the deserialized array itself, with resourceClass already set on
        // each element.
        return items;
    }
}
