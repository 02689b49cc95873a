/*
 * Groups the awarded items under one group id for ChallengeData.AwardList.
 */
using System.Collections.Generic;

namespace ProtoBuf
{
    /// <summary>Awards of one group.</summary>
    [ProtoContract]
    public class Awards
    {
        [ProtoMember(1)] public uint groupId;
        /// <summary>
        /// The list starts empty, so a group read without tag 2 awards nothing.
        /// </summary>
        [ProtoMember(2)] public List<AwardItems> awardItems = new List<AwardItems>();
    }
}
