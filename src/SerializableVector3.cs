/*
 * Copies a Unity Vector3 into a plain class that both Unity and protobuf-net can serialize, and
 * rebuilds a Vector3 from it.
 */
using System;
using ProtoBuf;
using UnityEngine;

[Serializable]
[ProtoContract]
public class SerializableVector3
{
    /// <summary>
    /// Protobuf field numbers identify x, y and z in stored data, so renumbering them breaks
    /// reading data written earlier.
    /// </summary>
    [ProtoMember(1)]
    public float x;
    [ProtoMember(2)]
    public float y;
    [ProtoMember(3)]
    public float z;

    /// <summary>
    /// The empty constructor lets a serializer create an instance and then fill its fields.
    /// </summary>
    public SerializableVector3() { }

    public SerializableVector3(Vector3 vector3)
    {
        this.x = vector3.x;
        this.y = vector3.y;
        this.z = vector3.z;
    }

    /// <summary>
    /// Returns a new Vector3, so changing it later leaves this object untouched.
    /// </summary>
    public Vector3 ToVector3()
    {
        return new Vector3(x, y, z);
    }
}
