/*
 * Stores one piece of saved equipment: its id, its Index string, quality, wake and source flags,
 * its attribute lines and its buff ids. EquipId and Index together identify a piece, so two pieces
 * can share an EquipId and differ only by Index.
 */
using System.Collections.Generic;

namespace ProtoBuf
{
    /// <summary>A saved piece of equipment, identified by EquipId and Index.</summary>
    [ProtoContract]
    public class EquipProto
    {
        [ProtoMember(1)] public uint EquipId;
        [ProtoMember(2)] public string Index = "";
        [ProtoMember(3)] public int quality;
        [ProtoMember(4)] public bool IsWake;
        [ProtoMember(5)] public uint WayType;
        [ProtoMember(6)] public bool IsNew;
        /// <summary>
        /// Both lists start empty, so equipment read without tags 7 or 8 has no attribute lines or
        /// buffs.
        /// </summary>
        [ProtoMember(7)] public List<EquipTypeAndValue> typeValues = new List<EquipTypeAndValue>();
        [ProtoMember(8)] public List<uint> BuffList = new List<uint>();
    }
}
