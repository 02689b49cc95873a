using System.Collections.Generic;

namespace ProtoBuf
{
    /// <summary>A saved hero: id, attributes (indexed by EBaseAttributeType) and worn equipment.</summary>
    [ProtoContract]
    public class RoleProto
    {
        [ProtoMember(1)] public uint roleID;
        [ProtoMember(2)] public List<float> AttrArray = new List<float>();
        [ProtoMember(3)] public List<CurEquipProto> curEquipList = new List<CurEquipProto>();
    }
}
