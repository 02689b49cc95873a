namespace ProtoBuf
{
    /// <summary>Saved tutorial state.</summary>
    [ProtoContract]
    public class GuideInfoProto
    {
    }
}
