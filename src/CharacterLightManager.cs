/*
 * Holds one serializable record of the character light state (dark-area flag and count, light
 * intensity and range, plus an id) and exposes it through a singleton.
 */
using System;
using UnityEngine;
using ProtoBuf;

public class CharacterLightManager : MonoBehaviour
{
    public static CharacterLightManager Instance;
    [SerializeField]
    public CharacterLightChangesProperties characterLightChangesProperties = new CharacterLightChangesProperties();

    private void OnEnable() 
    {
        if (Instance == null) Instance = this;    
    }

    public CharacterLightChangesProperties ReturnCurrentPlayerLightProperties()
    {
        // Returns the field itself, so changes callers make to it change the manager's state.
        return characterLightChangesProperties;
    }

    [System.Serializable, ProtoContract]
    public class CharacterLightChangesProperties 
    {
        [ProtoMember(1)]
        public bool isTeamInDarkArea;
        [ProtoMember(2)]
        public int darkAreaCnt;
        [ProtoMember(3)]
        public float currentCharacterLightIntensity;
        [ProtoMember(4)]
        public float currentCharacterLightRange;
        [ProtoMember(5)]
        public string myGuid;
    }

}
