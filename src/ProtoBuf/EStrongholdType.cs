namespace ProtoBuf
{
    /// <summary>Type of a story city; the short names are the same values.</summary>
    public enum EStrongholdType
    {
        StrongholdType_NULL = 0,
        StrongholdType_Farm = 1,
        StrongholdType_Military = 2,
        StrongholdType_Trade = 3,
        StrongholdType_Wild = 4,
        farm = StrongholdType_Farm,
        army = StrongholdType_Military,
        market = StrongholdType_Trade
    }
}
