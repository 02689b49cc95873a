/*
 * Stores a run's equipment list plus the current weapon and cloak as separate EquipProto messages.
 */
using System.Collections.Generic;

namespace ProtoBuf
{
    /// <summary>Gear snapshot of a challenge run.</summary>
    [ProtoContract]
    public class ChallengeEquipData
    {
        [ProtoMember(1)] public List<EquipProto> EquipInfos = new List<EquipProto>();
        /// <summary>
        /// Both current pieces stay null when their tags are absent.
        /// </summary>
        [ProtoMember(2)] public EquipProto CurWeaponEquip;
        [ProtoMember(3)] public EquipProto CurCloakEquip;
    }
}
