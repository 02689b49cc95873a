/*
 * Stores one challenge buff with its challenge, target, trigger kind and count.
 */
namespace ProtoBuf
{
    /// <summary>A challenge-mode buff.</summary>
    [ProtoContract]
    public class Buff
    {
        /// <summary>
        /// The id is unsigned, while challengeId and the other values are signed ints.
        /// </summary>
        [ProtoMember(1)] public uint BuffId;
        [ProtoMember(2)] public int challengeId;
        [ProtoMember(3)] public int AffectTarget;
        [ProtoMember(4)] public int TriggerType;
        [ProtoMember(5)] public int BuffCount;
    }
}
