/*
 * Saves a challenge-mode run as a protobuf-net contract. It holds flags and HP, the chosen player
 * and card, counters and gold, the current and previous buff lists, a gear snapshot, gained card
 * ids and award groups. The ProtoMember numbers are the wire tags, so old saves stay readable only
 * while they are kept.
 */
using System.Collections.Generic;

namespace ProtoBuf
{
    /// <summary>Saved challenge-mode run.</summary>
    [ProtoContract]
    public class ChallengeData
    {
        [ProtoMember(1)] public bool IsException;
        [ProtoMember(2)] public bool IsShowRevive;
        [ProtoMember(3)] public float LessHp;
        [ProtoMember(4)] public float MaxHp;
        [ProtoMember(5)] public bool IsFightOver;
        [ProtoMember(6)] public uint SelectPlayerId;
        [ProtoMember(7)] public uint CurSelectCardId;
        [ProtoMember(8)] public int UseHunshiTimes;
        [ProtoMember(9)] public int WinTimes;
        [ProtoMember(10)] public int Gold;
        [ProtoMember(11)] public bool IsWinExit;
        /// <summary>
        /// Buffs and PreBuffs share the Buff type but are separate lists under tags 12 and 13.
        /// </summary>
        [ProtoMember(12)] public List<Buff> Buffs = new List<Buff>();
        [ProtoMember(13)] public List<Buff> PreBuffs = new List<Buff>();
        /// <summary>
        /// This gear snapshot is a reference that is null when tag 14 was not written.
        /// </summary>
        [ProtoMember(14)] public ChallengeEquipData PreEquipDatas;
        [ProtoMember(15)] public List<uint> GetCardIds = new List<uint>();
        [ProtoMember(16)] public List<Awards> AwardList = new List<Awards>();
    }
}
