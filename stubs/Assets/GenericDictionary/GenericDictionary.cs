// Stand-in for the GenericDictionary asset: a dictionary Unity can serialize. Here it is a plain
// Dictionary, which protobuf-net saves and loads as it does any dictionary.
using System;
using System.Collections.Generic;

[Serializable]
public class GenericDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
