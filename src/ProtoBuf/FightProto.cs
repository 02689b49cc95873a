/*
 * Stores one race opponent: its slot index, name keys, an own-entry flag, monster id,
 * monster-fight flag and season.
 */
namespace ProtoBuf
{
    /// <summary>One race opponent.</summary>
    [ProtoContract]
    public class FightProto
    {
        [ProtoMember(1)] public int Index;
        [ProtoMember(2)] public int FristNameKey;
        [ProtoMember(3)] public int LastNameKey;
        [ProtoMember(4)] public bool IsMy;
        [ProtoMember(5)] public uint MonsterId;
        [ProtoMember(6)] public bool FightMonster;
        [ProtoMember(7)] public int Seasons;
    }
}
