/*
 * Stores one scene group's unlocked group and difficulty, the passed difficulty ids and the
 * collected box ids.
 */
using System.Collections.Generic;

namespace ProtoBuf
{
    /// <summary>Unlock state of one scene group.</summary>
    [ProtoContract]
    public class SceneInfo
    {
        [ProtoMember(1)] public int unlockGroupId;
        [ProtoMember(2)] public int unlockDifficulId;
        /// <summary>
        /// Both id lists start empty, so a new group has passed no difficulty and collected no box.
        /// </summary>
        [ProtoMember(3)] public List<int> passDifficulIds = new List<int>();
        [ProtoMember(4)] public List<int> getBoxIds = new List<int>();
    }
}
