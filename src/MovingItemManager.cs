/*
 * Keeps a save-ready snapshot per guid for movable items: pose, alive and active flags, and cart
 * track animation state. SetMovingItemProperties always stores a fresh MovingItemProperties built
 * by the private factory. ReturnMovingItemProperties hands back the stored snapshot, or null for
 * an unknown guid.
 */
using PixelCrushers;
using ProtoBuf;
using System.Collections.Generic;
using UnityEngine;

public class MovingItemManager : MonoBehaviour
{
    public static MovingItemManager Instance { get; set; }

    [SerializeField]
    public Dictionary<string, MovingItemProperties> dictOfMovingItems = new Dictionary<string, MovingItemProperties>();

    [System.Serializable]
    [ProtoContract]
    public class MovingItemProperties
    {
        /// <summary>
        /// The ProtoMember numbers identify the fields in serialized data, so changing them stops
        /// saved snapshots from mapping onto the right fields.
        /// </summary>
        [ProtoMember(1)]
        public Vector3 position;
        [ProtoMember(2)]
        public Vector3 eulerAngle;
        [ProtoMember(3)]
        public bool isAlive;
        [ProtoMember(4)]
        public bool isActivated;
        [ProtoMember(5)]
        public MovableCartTrack.TrackDirection nextPlayingTrackAnimation;
        [ProtoMember(6)]
        public Vector3 cartPositionEndAnimation;
    }

    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public MovingItemProperties ReturnMovingItemProperties(string guid)
    {
        // Unknown guids return null, which callers must handle before reading fields.
        if (dictOfMovingItems.TryGetValue(guid, out MovingItemManager.MovingItemProperties output))
        {
            return output;
        }
        return null;
    }


    public void SetMovingItemProperties(string guid, Vector3 position, Vector3 eulerAngle, bool isAlive, bool isActive, MovableCartTrack.TrackDirection nextPlaying, Vector3 cartPositionEndAnimation)
    {

        // A new object replaces any existing one, so references returned earlier keep the old
        // values and are not updated.
        MovingItemProperties newMovingItemProperties = ReturnMovingItemProperties(position, eulerAngle, isAlive, isActive, nextPlaying, cartPositionEndAnimation);
        if (dictOfMovingItems.ContainsKey(guid))
        {
            dictOfMovingItems[guid] = newMovingItemProperties;
        }
        else
        {
            dictOfMovingItems.Add(guid, newMovingItemProperties);
        }
    }

    private MovingItemProperties ReturnMovingItemProperties(Vector3 position, Vector3 eulerAngle, bool isAlive, bool isActive, MovableCartTrack.TrackDirection nextPlaying, Vector3 cartPositionEndAnimation)
    {
        return new MovingItemProperties() { position = position, eulerAngle = eulerAngle, isAlive = isAlive, isActivated = isActive, nextPlayingTrackAnimation = nextPlaying, cartPositionEndAnimation = cartPositionEndAnimation };
    }
}
