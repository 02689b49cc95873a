/*
 * Stores a story counter's id with its count.
 */
namespace ProtoBuf
{
    /// <summary>A story counter.</summary>
    [ProtoContract]
    public class CounterDataProto
    {
        [ProtoMember(1)] public int Id;
        [ProtoMember(2)] public int Count;
    }
}
