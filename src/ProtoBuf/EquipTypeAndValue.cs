namespace ProtoBuf
{
    /// <summary>One attribute line of a piece of equipment.</summary>
    [ProtoContract]
    public class EquipTypeAndValue
    {
        [ProtoMember(1)] public int type;
        [ProtoMember(2)] public int value;
        [ProtoMember(3)] public bool IsBase;
    }
}
