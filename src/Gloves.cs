/*
 * Declares Gloves as a memberless ResourcesItem, marked for Unity and protobuf-net serialization.
 */
using ProtoBuf;

[System.Serializable]
[ProtoContract]
public class Gloves : ResourcesItem
{
}
