/*
 * One story city's saved state. protobuf-net stores the SType and Camp enums as their integer
 * values, so reordering those enums' members changes what saved files mean.
 */
namespace ProtoBuf
{
    /// <summary>Saved state of one story city.</summary>
    [ProtoContract]
    public class StrongholdDataProto
    {
        [ProtoMember(1)] public int StrongholdId;
        [ProtoMember(2)] public EStrongholdType SType;
        [ProtoMember(3)] public EStrongholdCamp Camp;
        [ProtoMember(4)] public int CityScale;
        [ProtoMember(5)] public int FarmFlourish;
        [ProtoMember(6)] public int CommerceFlourish;
        [ProtoMember(7)] public int MilitaryFlourish;
    }
}
