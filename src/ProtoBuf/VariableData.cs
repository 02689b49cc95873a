namespace ProtoBuf
{
    /// <summary>Variable checked by an interrupt.</summary>
    [ProtoContract]
    public class VariableData
    {
        [ProtoMember(1)] public int Variable;
    }
}
