namespace ProtoBuf
{
    /// <summary>One shelf slot of the item shop.</summary>
    [ProtoContract]
    public class ShopItemProto
    {
        [ProtoMember(1)] public uint itemId;
        [ProtoMember(2)] public bool isSellOut;
    }
}
