/*
 * Lists the networks that hideouts can belong to. EnumPassthru makes protobuf-net write these as
 * their integer values, so the numbers must not change once saves exist. Value 5's member name
 * differs from its proto name.
 */
using ProtoBuf;
using UnityEngine;

public class HideoutNetworkGroup : MonoBehaviour
{
    [ProtoContract(EnumPassthru = true)]
    public enum HideoutNetwork
    {
        [ProtoEnum(Name = "None", Value = 0)]
        None = 0,
        [ProtoEnum(Name = "TheForgottenLandsNetwork", Value = 1)]
        TheForgottenLandsNetwork = 1,
        [ProtoEnum(Name = "TheCastleNetwork", Value = 2)]
        TheCastleNetwork = 2,
        [ProtoEnum(Name = "LostCoveNetwork", Value = 3)]
        LostCoveNetwork = 3,
        [ProtoEnum(Name = "LostCoveForgottenNetwork", Value = 4)]
        LostCoveForgottenNetwork = 4,
        [ProtoEnum(Name = "OceanWaveNetwork", Value = 5)]
        NoOceanWaveNetwork = 5,
        [ProtoEnum(Name = "CatacombsNetwork", Value = 6)]
        CatacombsNetwork = 6,
    }
}
