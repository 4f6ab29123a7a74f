/*
 * Editor-creatable asset that holds a list of acoustics entries. Each entry links a name, an area
 * location and a level to a text asset.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Acoustics", menuName = "ScriptableObjects/Acoustics")]
public class AcousticsSO : ScriptableObject
{
    [SerializeField]
    public List<AcousticsProperties> acousticsProperties = new List<AcousticsProperties>();

    [System.Serializable]
    public class AcousticsProperties
    {
        public string name;
        public AreaLocation.AreaLocationName areaLocationName;
        public LevelManager.AllLevels levelReferenceName;
        public TextAsset textAsset;
    }
}
