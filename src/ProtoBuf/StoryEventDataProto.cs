/*
 * One saved story event, written and read by protobuf-net. Each field is known in saved data by
 * its ProtoMember tag, so tags must never change.
 */
namespace ProtoBuf
{
    /// <summary>One saved story event.</summary>
    [ProtoContract]
    public class StoryEventDataProto
    {
        [ProtoMember(1)] public int EventId;
        [ProtoMember(2)] public int Months;
        [ProtoMember(3)] public bool Processed;
        [ProtoMember(4)] public int CityId;
        [ProtoMember(5)] public bool SetSuccess;
        [ProtoMember(6)] public bool WinOrLoseEvent;
        [ProtoMember(7)] public bool Win;
    }
}
