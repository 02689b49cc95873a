namespace ProtoBuf
{
    /// <summary>Show counter of one KTplay notice.</summary>
    [ProtoContract]
    public class KTplayProto
    {
        [ProtoMember(1)] public int FunKey;
        [ProtoMember(2)] public int Times;
        [ProtoMember(3)] public string DateTime = "";
    }
}
