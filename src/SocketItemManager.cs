/*
 * Holds a singleton and a table of socket lock states keyed by id; the nested status class is
 * marked for protobuf with fields numbered 1 and 2.
 */
using ProtoBuf;
using System.Collections.Generic;
using UnityEngine;

public class SocketItemManager : MonoBehaviour
{
    [System.Serializable,ProtoContract]
    public class SocketItemStatus
    {
        [ProtoMember(1)]
        public string _Id;

        [ProtoMember(2)]
        //Is items socketed for door
        public bool islocked;
    }

    [SerializeField]
    public Dictionary<string,SocketItemStatus> DictOfLockedItems = new Dictionary<string, SocketItemStatus>();

    public static SocketItemManager instance;

    private void OnEnable()
    {
        // The first enabled instance keeps the slot; later ones leave it unchanged.
        if (instance == null)
            instance = this;
    }
}
