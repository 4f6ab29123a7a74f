/*
 * Holds NPC definitions from a list of NPCsSO assets and indexes them by npcName into
 * DictOfNPCsRef when the object wakes. ReturnNPCInstance searches the asset list and returns the
 * myItem of a fresh Instantiate clone of the matching asset, not of the asset itself. The manager
 * also supplies the mesh-name prefixes used for equipment and head-covering customization, and a
 * random stack size for customized equipped items. IsSerializationReady is false only while the
 * dictionary is being built.
 */
using System.Collections.Generic;
using UnityEngine;

public class NpcManager : MonoBehaviour
{
    private const string chestNames = "Chr_Torso_";
    private const string bootsNames = "Chr_Leg";
    private const string bracersNames = "Chr_Arm";
    private const string glovesNames = "Chr_Hand";
    private const string trousersNames = "Chr_Hips_";

    private const string helmetNames = "Chr_Head_No_Elements_";
    private const string headNoFacialNames = "Chr_HeadCoverings_No_FacialHair_";
    private const string headNoHairNames = "Chr_HeadCoverings_No_Hair_";
    private const string headHairNames = "Chr_HeadCoverings_Base_Hair_";

    public bool IsSerializationReady { get; set; }

    [SerializeField]
    public List<NPCsSO> myNPCsSO = new List<NPCsSO>();

    public Dictionary<string, Npc> DictOfNPCsRef { get; set; } = new Dictionary<string, Npc>();

    public List<int> randValueForCustomEquippedItemStackValue = new List<int>()
    {
        1,
        5,
    };

    public static NpcManager instance;

    /// <summary>
    /// A second manager destroys its whole GameObject. Awake runs before OnEnable, so a duplicate
    /// still builds its dictionary before it is destroyed.
    /// </summary>
    private void OnEnable()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    private void Awake()
    {
        IsSerializationReady = false;
        BuildDict();
        IsSerializationReady = true;
    }

    /// <summary>
    /// Needs exactly two entries, used as min and max, and otherwise returns 1. Unity's int
    /// Random.Range excludes the max, so {1, 5} yields 1 to 4.
    /// </summary>
    public int ReturnCustomizationStackableItemValue()
    {
        if (randValueForCustomEquippedItemStackValue.Count != 2)
        {
            return 1;
        }
        return Random.Range(randValueForCustomEquippedItemStackValue[0], randValueForCustomEquippedItemStackValue[1]);
    }

    /// <summary>
    /// The item class picks a body-part prefix and the head body type picks a head-covering prefix.
    /// Values not listed in either switch keep the cleared outputs.
    /// </summary>
    public void ReturnCustomizationPrefixName(ResourcesEnum.Class itemClass, PlayerManager.PlayerBodyType headBodyType, out string itemNameToUse, out string headNameToUse)
    {
        itemNameToUse = string.Empty;
        headNameToUse = string.Empty;

        // Handle item class types
        switch (itemClass)
        {
            case ResourcesEnum.Class.Boots:
                itemNameToUse = bootsNames;
                break;
            case ResourcesEnum.Class.Bracers:
                itemNameToUse = bracersNames;
                break;
            case ResourcesEnum.Class.Gloves:
                itemNameToUse = glovesNames; break;
            case ResourcesEnum.Class.Trousers:
                itemNameToUse = trousersNames;
                break;
            case ResourcesEnum.Class.Helmet:
                itemNameToUse = helmetNames;
                break;
            case ResourcesEnum.Class.Chest:
                itemNameToUse = chestNames;
                break;
            default:
                break;
        }

        switch (headBodyType)
        {
            case PlayerManager.PlayerBodyType.HeadCoverHair:
                headNameToUse = headHairNames; 
                break;
            case PlayerManager.PlayerBodyType.HeadCoverNoHair:
                headNameToUse = headNoHairNames;
                break;
            case PlayerManager.PlayerBodyType.HeadCoverNoFacialHair:
                headNameToUse = headNoFacialNames;
                break;
            default: 
                break;
        }
    }

    private void BuildDict()
    {
        DictOfNPCsRef = new Dictionary<string, Npc>();

        for (int i = 0; i < myNPCsSO.Count; i++)
        {
            // The first asset with a given npcName wins, and later duplicates are logged and
            // skipped.
            if (DictOfNPCsRef.ContainsKey(myNPCsSO[i].myItem.npcName))
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "Duplicated NPC Key name found! " + myNPCsSO[i].myItem.npcName + " SO Name: " + myNPCsSO[i].name, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                continue;
            }

            DictOfNPCsRef.Add(myNPCsSO[i].myItem.npcName, myNPCsSO[i].myItem);
        }
    }

    private Npc ReturnSelectedNPC(string npcName)
    {
        // Linear search in list order, so it finds the same asset that the dictionary kept for a
        // name. It returns null if no asset matches.
        for (int i = 0; i < myNPCsSO.Count; i++)
        {
            if (myNPCsSO[i].myItem.npcName == npcName)
            {
                return Instantiate(myNPCsSO[i]).myItem;
            }
        }

        return null;
    }

    public Npc ReturnNPCInstance(string npcName)
    {
        return ReturnSelectedNPC(npcName);
    }
}
