using System.Collections.Generic;

namespace ProtoBuf
{
    /// <summary>Action data of all units (action_setup.tbl).</summary>
    [ProtoContract]
    public class ActionSetupInfo
    {
        [ProtoMember(1)] public List<UnitActionInfo> Units = new List<UnitActionInfo>();
    }
}
