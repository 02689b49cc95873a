namespace ProtoBuf
{
    /// <summary>The monster and scene of one race round.</summary>
    [ProtoContract]
    public class RaceMonsterProto
    {
        [ProtoMember(1)] public uint MonsterId;
        [ProtoMember(2)] public uint SceneId;
    }
}
