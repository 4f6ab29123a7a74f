using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using System.Linq;
using System;
using UnityEngine.Tilemaps;
using static Utils;


// This class is used to manage game assets and provide quick access any GO/Sprite/Objects we need 
/// <summary>
/// This class is used to manage game assets and provide quick access to any GameObject, Sprite, or Object we need.
/// It includes methods to retrieve specific assets by name and category, as well as manage lists of assets.
/// </summary>

public class AssetsManager : MonoBehaviour
{
    /// <summary>
    /// Serializable so the inspector can fill one named category with its own list of prefabs;
    /// lookups match the category string exactly.
    /// </summary>
    [System.Serializable]
    public class gameObjectsAssets
    {
        public string category;
        public List<GameObject> gameObjects = new List<GameObject>();
    }
    [System.Serializable]
    public class SpriteAssets
    {
        public string category;
        public List<Sprite> sprites = new List<Sprite>();
    }

    [System.Serializable]
    public class TextAssets
    {
        public string category;
        public TextAsset textAsset;
    }
    /// <summary>
    /// Set by the first instance to enable; later copies destroy their own GameObject, so this
    /// points at one manager for the life of the scene.
    /// </summary>
    public static AssetsManager Instance;



    public List<TextAssets> myTextAssets = new List<TextAssets>();
    public List<GameObject> myCreaturesAssets = new List<GameObject>();
    public List<GameObject> myCharactersAssets = new List<GameObject>();
    public List<GameObject> mySpellsAssets = new List<GameObject>(); // Animation Hit Spells / quest reward
    public List<gameObjectsAssets> myMeshItemsAssets = new List<gameObjectsAssets>(); // Items that can be placed but still no mesh Asset - Ex: in dungeon
    public List<SpriteAssets> mySkillsSpritesAssets = new List<SpriteAssets>();
    public List<Sprite> myMapSpritesAssets = new List<Sprite>();
    public List<Tile> myTilesAssets = new List<Tile>();
    public Sprite placeHolderIcon; // Items that have no sprites yet
    public List<SpriteAssets> mySpriteAssets = new List<SpriteAssets>(); // Background sprites

    public GameObject itemProjectileContainer;   //container for items
    public GameObject creatureProjectileContainer;          //container for obstacles used in dgamage spell
    public GameObject dummyCreature;

    private void OnEnable()
    {
        // The first enabled instance wins; any other instance is destroyed rather than replacing
        // it.
        if (Instance == null)
            Instance = this;
        else if (Instance != this)
            Destroy(gameObject);
    }

    /// <summary>
    /// Only waits for the splash screen to finish and then ends; nothing else happens here.
    /// </summary>
    IEnumerator Start()
    {
        while (!SplashScreen.isFinished)
            yield return null;
    }

    /// <summary>
    /// Returns the first prefab in the matching category whose name equals itemName, or null if
    /// none matches or the category is missing.
    /// </summary>
    public GameObject ReturnSelectedGameObject(string itemName, string itemCategory, List<gameObjectsAssets> gameObjects)
    {
        for (int j = 0; j < gameObjects.Count; j++)
        {
            if (gameObjects[j].category == itemCategory)
            {
                for (int i = 0; i < gameObjects[j].gameObjects.Count; i++)
                {
                    if (gameObjects[j] != null)
                    {
                        // For the Recipe category the name is ignored and the first prefab is
                        // always returned, as long as the category has at least one entry.
                        if (itemCategory == typeof(Recipe).Name)
                        {
                            return gameObjects[j].gameObjects[0];
                        }
                        else
                        {
                            if (gameObjects[j].gameObjects[i].name == itemName)
                            {
                                return gameObjects[j].gameObjects[i];
                            }
                        }
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the text asset of the first entry whose category matches, or null; duplicate
    /// categories after the first are never reached.
    /// </summary>
    public UnityEngine.TextAsset ReturnTextAssetFromCategory(string textCategory)
    {
        for (int i = 0; i < myTextAssets.Count; i++)
        {
            if (myTextAssets[i] != null && myTextAssets[i].category == textCategory)
            {
                return myTextAssets[i].textAsset;
            }
        }

        return null;
    }


    /// <summary>
    /// Returns the category's own list, not a copy, so callers that add or remove items change the
    /// manager's data.
    /// </summary>
    public List<GameObject> ReturnGameObjectsCategory(string goCategory, List<gameObjectsAssets> gameObjects)
    {
        for (int i = 0; i < gameObjects.Count; i++)
        {
            if (gameObjects[i] != null && gameObjects[i].category == goCategory)
            {
                return gameObjects[i].gameObjects;
            }
        }
        return null;
    }

    // Return list of sprites from selected category
    public List<Sprite> ReturnSpriteList(string spriteCategory, List<SpriteAssets> spriteAssets)
    {
        for (int i = 0; i < spriteAssets.Count; i++)
        {
            if (spriteAssets[i] != null && spriteAssets[i].category == spriteCategory)
            {
                return spriteAssets[i].sprites;
            }
        }
        return null;
    }

    // Return specific sprite from a given list
    public Sprite ReturnSelectedSprite(string spriteName, string spriteCategory, List<SpriteAssets> spriteAssets)
    {
        for (int i = 0; i < spriteAssets.Count; i++)
        {
            // Unlike the overload below, there is no null check on the category entry, so a null
            // slot in the list throws here.
            if (spriteAssets[i].category == spriteCategory)
            {
                for (int j = 0; j < spriteAssets[i].sprites.Count; j++)
                {
                    if (spriteAssets[i].sprites[j] != null && spriteAssets[i].sprites[j].name == spriteName)
                    {
                        return spriteAssets[i].sprites[j];
                    }
                }
            }
        }
        return null;
    }

    // Return specific sprite from the list of sprites in mySpriteAssets list
    public Sprite ReturnSelectedSprite(string spriteName, string spriteCategory)
    {
        for (int i = 0; i < mySpriteAssets.Count; i++)
        {
            if (mySpriteAssets[i].category == spriteCategory)
            {
                for (int j = 0; j < mySpriteAssets[i].sprites.Count; j++)
                {
                    if (mySpriteAssets[i].sprites[j] != null)
                    {
                        // Reached only when sprites[j] is not null, but it returns sprites[0],
                        // which may be a different entry.
                        if (spriteCategory == typeof(Recipe).Name)
                        {
                            return mySpriteAssets[i].sprites[0];
                        }
                        else
                        {
                            if (mySpriteAssets[i].sprites[j].name == spriteName)
                            {
                                return mySpriteAssets[i].sprites[j];
                            }
                        }
                    }
                }
            }
        }
        return null;
    }

    // Return specific object from a given list
    public GameObject ReturnSelectedGameObject(string itemName, List<GameObject> assetsList)
    {
        for (int j = 0; j < assetsList.Count; j++)
        {
            if (assetsList[j] != null && assetsList[j].name == itemName)
            {
                return assetsList[j];
            }
        }
        return null;
    }

}
