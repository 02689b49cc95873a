/*
 * Stores one awarded item: its id, its count, and bound and broadcast flags.
 */
namespace ProtoBuf
{
    /// <summary>One awarded item.</summary>
    [ProtoContract]
    public class AwardItems
    {
        [ProtoMember(1)] public uint ItemId;
        [ProtoMember(2)] public int Count;
        [ProtoMember(3)] public bool Binded;
        [ProtoMember(4)] public bool Broadcast;
    }
}
