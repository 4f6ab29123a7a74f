/*
 * Maps names to TextureType values and per-level texture replacements. One path turns a material
 * name into a TextureType name and then into a TagsList.TagsLists tag. Another checks a tag
 * against dictOfTextureTypeIndex and reads its index. ReturnBlockProperty finds the first
 * TexturePropertyBlock configured for a GameObject's scene and writes its replacement texture into
 * a MaterialPropertyBlock.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;


/// <summary>
/// This class is to modify the texture and property dynamically.
/// </summary>
public class MaterialPropertySetterManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake only while still null, so the first instance stays the shared one.
    /// </summary>
    public static MaterialPropertySetterManager Instance { get; set; }
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    [SerializeField]
    public List<TexturePropertyBlock> texturePropertyBlocks = new List<TexturePropertyBlock>();



    /// <summary>
    /// Several types share a value: Adventure, Viking and Knight all give 2, and Swamp and Tropical
    /// give 11. NaturePlant has no entry, so tag lookups for it return -1 or false.
    /// </summary>
    [SerializeField]
    public Dictionary<TextureType, int> dictOfTextureTypeIndex = new Dictionary<TextureType, int>
    {
        { TextureType.Adventure, 2 },
        { TextureType.Dungeon, 4 },
        { TextureType.DungeonFloor, 6 },
        { TextureType.DungeonWall, 7 },
        { TextureType.Nature, 0 },
        { TextureType.Pirates, 12 },
        { TextureType.DungeonRealms, 8 },
        { TextureType.Viking, 2 },
        { TextureType.Knight, 2 },
        { TextureType.Western, 14 },
        { TextureType.Samurai, 10 },
        { TextureType.Swamp, 11 },
        { TextureType.Tropical, 11 },
    };

    public bool shouldRefreshMaterialBlocks;

    [System.Serializable]
    public class TexturePropertyBlock
    {
        [Tooltip("What are the levels that will update their Block Properties.")]
        public List<LevelManager.AllLevels> levelsConfiguration;

        [Tooltip("What texture we want to use to replace the default one.")]
        public Texture MyNewColorTexture;

        [Tooltip("We will only update these Material.")]
        public Material MaterialToUpdate;


        public string MyColorTextureName = "_MainTex";
        [Tooltip("We make sure we only replace the following texture by comparing the name")]
        public Texture MyCurrentColorTextureToReplace;
    }

    public enum MaterialPropertyType
    {
        None,
        Color,
        Emissive,
        Texture
    }

    public enum TextureType
    {
        Swamp,
        Tropical,
        Adventure,
        DungeonFloor,
        DungeonWall,
        DungeonRealms,
        Dungeon,
        Knight,
        NaturePlant,
        Nature,
        Pirates,
        Samurai,
        Viking,
        Western
    }
    public string ReturnTagBasedOnMaterialName(string matName)
    {
        // Empty string comes back either when no TextureType name occurs in matName or when
        // TagsList.TagsLists has no member of the same name.
        bool value = Enum.TryParse(ReturnTextureType(matName), out TagsList.TagsLists output);
        if (value)
        {

            return output.ToString();
        }
        return string.Empty;
    }
    private string ReturnTextureType(string matName)
    {
        // Names are checked in enum declaration order and the first substring match wins, so
        // "NaturePlant_Mat" yields NaturePlant because it is declared before Nature, and
        // "DungeonFloor" wins over Dungeon. The check is case-sensitive.
        List<string> list = Enum.GetValues(typeof(TextureType))
            .Cast<TextureType>()
            .Select(x => x.ToString())
            .ToList();

        for (int i = 0; i < list.Count; i++)
        {
            if (matName.Contains(list[i]))
            {
                return list[i];
            }
        }
        return string.Empty;
    }

    public int ReturnIndexFromCurrentMaterial(string tagName)
    {

        // Linear scan comparing enum names exactly; -1 signals a tag with no index.
        foreach (KeyValuePair<TextureType, int> textureTypeIndex in dictOfTextureTypeIndex)
        {
            if (tagName == textureTypeIndex.Key.ToString())
            {
                return textureTypeIndex.Value;
            }
        }
        return -1;
    }
    public bool ReturnIfTagIsValid(string tagName)
    {
        foreach (KeyValuePair<TextureType, int> textureTypeIndex in dictOfTextureTypeIndex)
        {
            if (tagName == textureTypeIndex.Key.ToString())
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// A null block is replaced by a new one. When no configuration matches the scene, the block
    /// comes back unchanged and both out values are null. Only the Texture type writes anything,
    /// but materialToApplyChanges is set for any type once a configuration matches.
    /// </summary>
    public MaterialPropertyBlock ReturnBlockProperty(MaterialPropertyBlock materialPropertyBlock, MaterialPropertyType propertyType, GameObject goToUpdate, out Texture textureToCompare, out Material materialToApplyChanges)
    {
        if (materialPropertyBlock == null)
        {
            materialPropertyBlock = new MaterialPropertyBlock();
        }

        TexturePropertyBlock texturePropertyBlock = ReturnTexturePropertyBlock(goToUpdate, out textureToCompare);
        materialToApplyChanges = null;
        if (texturePropertyBlock == null)
        {
            return materialPropertyBlock;
        }
        materialToApplyChanges = texturePropertyBlock.MaterialToUpdate;
        switch (propertyType)
        {
            case MaterialPropertyType.Texture:
                materialPropertyBlock.SetTexture(texturePropertyBlock.MyColorTextureName, texturePropertyBlock.MyNewColorTexture);
                break;
            default:
                break;
        }
        return materialPropertyBlock;
    }

    private TexturePropertyBlock ReturnTexturePropertyBlock(GameObject goToUpdate, out Texture textureToCompare)
    {
        // The scene name must parse exactly as a LevelManager.AllLevels member, otherwise no
        // configuration is used.
        bool b = Enum.TryParse(goToUpdate.scene.name, out LevelManager.AllLevels currentScene);
        textureToCompare = null;
        if (b)
        {

            for (int i = 0; i < texturePropertyBlocks.Count; i++)
            {
                // The first configuration listing the scene wins, so the list order decides
                // between overlapping entries.
                if (texturePropertyBlocks[i].levelsConfiguration.Contains(currentScene))
                {
                    textureToCompare = texturePropertyBlocks[i].MyCurrentColorTextureToReplace;
                    return texturePropertyBlocks[i];
                }

            }
        }


        return null;
    }
}
