/*
 * Stores one exchange-shop entry: item id, exchange count and a refresh date kept as a string.
 */
namespace ProtoBuf
{
    /// <summary>One exchange-shop entry.</summary>
    [ProtoContract]
    public class RaceItemProto
    {
        [ProtoMember(1)] public uint itemId;
        [ProtoMember(2)] public int exchangeNumber;
        [ProtoMember(3)] public string RefreshDate = "";
    }
}
