/*
 * Groups one list per item category, so a whole set of items can be stored or passed around as a
 * single serializable object. Each list is created empty rather than left null, so callers can add
 * to it or iterate it right after construction. The class has no lookup, validation or
 * de-duplication, so the contents and their order are whatever callers put in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marking the class Serializable lets Unity's serializer include these public lists when an
/// instance is a field of another serialized object.
/// </summary>
[Serializable]
public class ItemDatabaseClass
{
    public List<Raw> raws = new List<Raw>();
    public List<Refined> refined = new List<Refined>();
    public List<Shield> shields = new List<Shield>();
    public List<Ring> rings = new List<Ring>();
    public List<Helmet> helmets = new List<Helmet>();
    public List<Gloves> gloves = new List<Gloves>();
    public List<Staff> staffs = new List<Staff>();
    public List<Trousers> trousers = new List<Trousers>();
    public List<Chest> chests = new List<Chest>();
    public List<Necklace> necklaces = new List<Necklace>();
    public List<Key> keys = new List<Key>();
    public List<Building> buildings = new List<Building>();
    public List<OneHandWeapon> oneHandWeapons = new List<OneHandWeapon>();
    public List<TwoHandWeapon> twoHandWeapons = new List<TwoHandWeapon>();
    public List<ThrowingWeapon> throwingWeapons = new List<ThrowingWeapon>();
    public List<RangeWeapon> rangeWeapons = new List<RangeWeapon>();
    public List<Potion> potions = new List<Potion>();
    public List<Boots> boots = new List<Boots>();
    public List<Book> books = new List<Book>();
    public List<Projectile> projectiles = new List<Projectile>();
    public List<SpellRune> spellrunes = new List<SpellRune>();
    public List<Bracers> bracers = new List<Bracers>();
    public List<Scroll> scrolls = new List<Scroll>();
    public List<Spirits> spirits = new List<Spirits>();
    public List<TreasureMap> treasureMaps = new List<TreasureMap>();
    public List<Quest> quests = new List<Quest>();
    public List<EnchantedRune> enchantedRunes = new List<EnchantedRune>();

}
