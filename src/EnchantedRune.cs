using System;
using ProtoBuf;

/// <summary>
/// Used for scriptable object: EnchantedRune
/// </summary>
[Serializable]
[ProtoContract]
public class EnchantedRune : ResourcesItem
{
}
