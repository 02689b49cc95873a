namespace ProtoBuf
{
    /// <summary>Cooldown of one event-group entry.</summary>
    [ProtoContract]
    public class RandomDataProto
    {
        [ProtoMember(1)] public string ValueID = "";
        [ProtoMember(2)] public int Count;
    }
}
