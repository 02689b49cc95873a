/*
 * Pairs a strengthGroup id with its weapon and cloak levels, saved through protobuf-net.
 */
namespace ProtoBuf
{
    /// <summary>Strengthening levels of one group.</summary>
    [ProtoContract]
    public class StrengthProto
    {
        [ProtoMember(1)] public uint strengthGroup;
        [ProtoMember(2)] public int WeaponLevel;
        [ProtoMember(3)] public int CloakLevel;
    }
}
