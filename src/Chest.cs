/*
 * Declares a protobuf-serializable Chest type that adds nothing to ResourcesItem.
 */
using System;
using UnityEngine;
using ProtoBuf;

[System.Serializable, ProtoContract]
public class Chest : ResourcesItem
{

}
