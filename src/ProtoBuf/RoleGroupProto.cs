/*
 * Stores the story team as a main role id plus a list of role ids.
 */
using System.Collections.Generic;

namespace ProtoBuf
{
    /// <summary>The story team.</summary>
    [ProtoContract]
    public class RoleGroupProto
    {
        [ProtoMember(1)] public uint MainRoleID;
        /// <summary>
        /// The list starts empty when tag 2 is absent. Whether MainRoleID also appears in it
        /// depends on the writer.
        /// </summary>
        [ProtoMember(2)] public List<uint> RoleList = new List<uint>();
    }
}
