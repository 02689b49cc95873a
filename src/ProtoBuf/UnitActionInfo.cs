using System.Collections.Generic;

namespace ProtoBuf
{
    /// <summary>Action data of one unit (table/<id>.tbl).</summary>
    [ProtoContract]
    public class UnitActionInfo
    {
        [ProtoMember(1)] public int ID;
        [ProtoMember(2)] public List<ActionGroupData> ActionGroupList = new List<ActionGroupData>();
    }
}
