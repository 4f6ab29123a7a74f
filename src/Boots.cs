/*
 * Declares a protobuf-serializable Boots type with no members beyond ResourcesItem.
 */
using System;
using UnityEngine;
using ProtoBuf;

[Serializable, ProtoContract]
public class Boots : ResourcesItem
{

}
