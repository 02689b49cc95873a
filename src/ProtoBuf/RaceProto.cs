/*
 * Saves the race tournament as a protobuf-net contract. It holds points and rank, the list of
 * opponents, award and elimination flags, the monster and scene for each round, the role in use,
 * the race type and the join time kept as a string.
 */
using System.Collections.Generic;

namespace ProtoBuf
{
    /// <summary>Saved race tournament state.</summary>
    [ProtoContract]
    public class RaceProto
    {
        [ProtoMember(1)] public int Points;
        [ProtoMember(2)] public uint Rank;
        /// <summary>
        /// Both lists start empty. A saved race with no opponents or rounds still reads back with
        /// lists to iterate.
        /// </summary>
        [ProtoMember(3)] public List<FightProto> FightInfo = new List<FightProto>();
        [ProtoMember(4)] public bool IsAward;
        [ProtoMember(5)] public bool IsOut;
        [ProtoMember(6)] public bool IsAutoOut;
        [ProtoMember(7)] public List<RaceMonsterProto> RaceMonsterInfo = new List<RaceMonsterProto>();
        [ProtoMember(8)] public uint UseRoleId;
        [ProtoMember(9)] public int RaceType;
        [ProtoMember(10)] public string JoinTime = "";
    }
}
