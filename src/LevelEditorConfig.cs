/*
 * Saves and loads a level editor's tile layout, a map from key to a list of tile records, as XML.
 * Save flattens each tile into one Entry per public field, tagged with its key. Load walks those
 * entries in the same order, rebuilding tiles field by field and grouping them by key. Both rely
 * on the reflection field order being the same on save and load, and on keys running 0, 1, 2 and
 * so on. SaveGame and LoadGame resolve names under the project data folder, and LoadGame stores
 * its result in restoredDictTileProperties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using Newtonsoft.Json;

using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

[Serializable]
[XmlRoot("TileCollection")]
public class LevelEditorConfig
{
    /// <summary>
    /// Key/value pair, used because XmlSerializer cannot serialize a Dictionary directly.
    /// </summary>
    public class Entry
    {
        public object Key;
        public object Value;

        public Entry() { }

        public Entry(object key, object value) { Key = key; Value = value; }
    }

    [Serializable]
    public class TileProperties
    {
        public int position;
        public string iD;
        public bool hasChest;
        public bool hasMonsters;

        public bool hasCheckPoint;
        public bool hasEpicMonsters;
        public bool hasPressurePlate;

        public string tileShape;
        public int posTileX;
        public int posTileY;
        public int posTileZ;
        public int gridSize;
        public int currentLevelHeight;
        public int currentRotation;

        /// <summary>
        /// Multi-line text with the tile's flags and shape; coordinates, grid size and rotation are
        /// left out.
        /// </summary>
        public virtual string ToolTip()
        {
            string myTooltip = "Position : " + position.ToString() +
                "\niD : " + iD +
                "\nLevel Height : " + currentLevelHeight.ToString() +
                "\nhas Chest : " + hasChest.ToString() +
                "\nhas Monster : " + hasMonsters.ToString() +
                "\nhas Epic Monster : " + hasEpicMonsters.ToString() +
                "\nhas CheckPoint : " + hasCheckPoint.ToString() +
                "\nhas Pressure Plate: " + hasPressurePlate.ToString() +
                "\ntile Shape : " + tileShape;
            return myTooltip;
        }
    }

    [XmlArrayItem("TileProperties", ElementName="TileProperties" )]
    [XmlArrayAttribute("tileProperties")]
    public Dictionary<int, List<TileProperties>> dictTileProperties = new Dictionary<int, List<TileProperties>>();

    // Variables for load
    public Dictionary<int, List<TileProperties>> restoredDictTileProperties = new Dictionary<int, List<TileProperties>>();
    public List<TileProperties> tmpTileProperties = new List<TileProperties>();

    public string saveConfigPath = "/Resources/LevelEditor/Configs";

    //function for setting up path folder 
    public void CreateFolderConfigs()
    {
        string path = Application.dataPath + "/" + saveConfigPath;
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
            Debug.Log("Directory has been created! : " + path);
        }
    }

    //function for saving a configuration
    public void SaveGame(string path)
    {
        // The name is appended to the data path plus saveConfigPath.
        Save(Application.dataPath + saveConfigPath +  "/" + path);
    }

    //function for loading a configuration
    public void LoadGame(string path)
    {
        Dictionary<int, List<TileProperties>> dictionary = Load(Application.dataPath + saveConfigPath + "/" + path);
        restoredDictTileProperties = dictionary;
    }

    public void Save(string path)
    {
        List<Entry> entries = new List<Entry>(dictTileProperties.Count);
        // TileProperties has 14 public fields, so each tile becomes 14 entries.
        FieldInfo[] fields = typeof(TileProperties).GetFields(BindingFlags.Public | BindingFlags.Instance);

        // Indexes the dictionary by 0 to Count - 1, so the keys must be exactly that range; a
        // missing key throws KeyNotFoundException.
        for (int i = 0; i < dictTileProperties.Count; i++)
        {
            for (int j = 0; j < dictTileProperties[i].Count; j++)
            {
                foreach (FieldInfo field in fields)
                    entries.Add(new Entry(i, field.GetValue(dictTileProperties[i][j])));
            }
        }
      
        XmlSerializer serializer = new XmlSerializer(typeof(List<Entry>));
        // FileMode.Create overwrites an existing file.
        using (FileStream stream = new FileStream(path, FileMode.Create))
        {
            serializer.Serialize(stream, entries);
        }
    }

    public Dictionary<int, List<TileProperties>> Load(string path)
    {
        IDictionary dict = new Dictionary<int, List<TileProperties>>();
        List<TileProperties> list = new List<TileProperties>();
        TileProperties tileProperties = new TileProperties();
        dict.Clear();
        list.Clear();

        XmlSerializer serializer = new XmlSerializer(typeof(List<Entry>));
        List<Entry> entries = new List<Entry>();
        FieldInfo[] fields = typeof(TileProperties).GetFields(BindingFlags.Public | BindingFlags.Instance);
        int fieldCount = fields.Length;

        using (FileStream stream = new FileStream(path, FileMode.Open))
        using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
        {
            entries = (List<Entry>)serializer.Deserialize(reader);
        }

        // indexEntries counts every entry read, myTileIndex is the field being filled, and
        // myKeyIndex is the key being collected.
        int indexEntries = 0;
        int myTileIndex = 0;
        int myKeyIndex = 0;
        string typeName = string.Empty;
        object tmpTile = new object();

        foreach (Entry entry in entries)
        {
            // A change of Key closes the current group, so keys must rise by one and change only
            // at a tile boundary.
            if(myKeyIndex == (int)entry.Key)
            {
                // At a multiple of the field count this is the first field of a new tile, so the
                // field index is not advanced.
                if(indexEntries % fieldCount == 0)
                {
                    typeof(TileProperties).GetField(fields[myTileIndex].Name).SetValue(tileProperties, entry.Value);
                }
                else
                {
                    myTileIndex++;

                    typeof(TileProperties).GetField(fields[myTileIndex].Name).SetValue(tileProperties, entry.Value);

                    // This is the tile's last field: with 14 fields, that is entry 13, 27 and so
                    // on.
                    if ((indexEntries + 1) % fieldCount == 0)
                    {
                        // The JSON round trip adds a separate copy of the finished tile.
                        tmpTile = JsonConvert.DeserializeObject(JsonConvert.SerializeObject(tileProperties), tileProperties.GetType());
                        list.Add((TileProperties)tmpTile);
                        // Reinitialize for new tile
                        tileProperties = new TileProperties();
                        myTileIndex = 0;
                    }
                }
            }
            else
            {
                // setup dictionary for set of tile
                tmpTile = SerializeResource(list);
                // The list is cleared and reused, so the dictionary stores a JSON copy of it.
                dict[myKeyIndex] = tmpTile;

                myKeyIndex++;
                list.Clear();
                // This entry opens the next key: it is the first field of its first tile.
                typeof(TileProperties).GetField(fields[myTileIndex].Name).SetValue(tileProperties, entry.Value);
            }

            ++indexEntries;
        }
        
        // Setup last index of the dictionary (last tile)
        if (!dict.Contains(myKeyIndex))
        {
            // The last group never meets a key change, so it is stored here; an empty file yields
            // key 0 with an empty list.
            tmpTile = SerializeResource(list);
            dict[myKeyIndex] = tmpTile;
        }

        // dict was created as this type, so the cast returns it.
        return dict as Dictionary<int, List<TileProperties>>;
    }

    private List<TileProperties> SerializeResource(List<TileProperties> item)
    {
        // Deep copy through Json.NET serialization and back.
        return (List<TileProperties>)(JsonConvert.DeserializeObject(JsonConvert.SerializeObject(item), item.GetType()));
    }
}
