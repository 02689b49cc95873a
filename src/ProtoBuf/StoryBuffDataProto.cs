namespace ProtoBuf
{
    /// <summary>A story buff with its remaining count.</summary>
    [ProtoContract]
    public class StoryBuffDataProto
    {
        [ProtoMember(1)] public int BuffId;
        [ProtoMember(2)] public int Count;
    }
}
