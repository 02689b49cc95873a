/*
 * A timed story event as saved by protobuf-net: event id, months and a count limit.
 */
namespace ProtoBuf
{
    /// <summary>A repeating timed story event.</summary>
    [ProtoContract]
    public class StoryTimeEventDataProto
    {
        [ProtoMember(1)] public int EventId;
        [ProtoMember(2)] public int Months;
        [ProtoMember(3)] public int MaxCount;
    }
}
