namespace ProtoBuf
{
    /// <summary>A saved stack of props.</summary>
    [ProtoContract]
    public class ItemProto
    {
        [ProtoMember(1)] public uint ItemId;
        [ProtoMember(2)] public int Count;
        [ProtoMember(3)] public bool IsNew;
    }
}
