namespace ProtoBuf
{
    /// <summary>A game-centre record.</summary>
    [ProtoContract]
    public class GameCenterProto
    {
    }
}
