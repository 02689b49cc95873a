namespace ProtoBuf
{
    /// <summary>A material effect played on the target of an attack.</summary>
    [ProtoContract]
    public class MaterialFxData
    {
        [ProtoMember(1)] public int MaterialID;
        [ProtoMember(2)] public string MaterialFxName = "";
    }
}
