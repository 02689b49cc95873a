namespace ProtoBuf
{
    /// <summary>Owner of a story city; Self is the same value as StrongholdCamp_Self.</summary>
    public enum EStrongholdCamp
    {
        StrongholdCamp_NULL = 0,
        StrongholdCamp_Self = 1,
        StrongholdCamp_Enemy = 2,
        StrongholdCamp_Neutral = 3,
        Self = StrongholdCamp_Self
    }
}
