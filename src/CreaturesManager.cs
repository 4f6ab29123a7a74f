/*
 * Maps each creature type to its creature data, taken from a list of ScriptableObject assets, and
 * hands out independent copies of that data on request. Awake fills the string-to-enum table
 * first, then builds the lookup by converting each asset's creatureName to a type.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreaturesManager : MonoBehaviour
{
    public Dictionary<Creatures.CreatureType, Creatures> DictOfCreaturesRef { get; set; } = new Dictionary<Creatures.CreatureType, Creatures>();
    [SerializeField]
    public List<CreaturesSO> myCreaturesSO = new List<CreaturesSO>();

    public static CreaturesManager instance;

    private void OnEnable()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // A second manager destroys its whole GameObject and leaves the first one as instance.
            Destroy(this.gameObject);
        }
    }

    void Awake()
    {
        EnumToString.SetCreatureTypeEnumString();
        BuildDict();
    }

    /// <summary>
    /// Instantiates a copy of the matching asset so the returned Creatures can be changed without
    /// altering the shared asset. Returns null when no asset names this type.
    /// </summary>
    private Creatures ReturnSelectedCreature(Creatures.CreatureType creatureType)
    {
        for (int i = 0; i < myCreaturesSO.Count; i++)
        {
            if (EnumToString.ReturnCreatureTypeEnumsFromString(myCreaturesSO[i].myItem.creatureName) == creatureType)
            {
                // We change the reference here to get a duplicate and avoid conflict when SAVING
                return Instantiate(myCreaturesSO[i]).myItem;
            }
        }

        return null;
    }

    public Creatures ReturnCreatureInstance(Creatures.CreatureType creatureType)
    {
        return ReturnSelectedCreature(creatureType);
    }

    private void BuildDict()
    {
        DictOfCreaturesRef = new Dictionary<Creatures.CreatureType, Creatures>();

        for (int i = 0; i < myCreaturesSO.Count; i++)
        {
            // Stores the asset's own item, not a copy. Add throws if two assets map to the same
            // type.
            DictOfCreaturesRef.Add(EnumToString.ReturnCreatureTypeEnumsFromString(myCreaturesSO[i].myItem.creatureName), myCreaturesSO[i].myItem);
        }
    }
}
