namespace ProtoBuf
{
    /// <summary>An awakened piece of equipment (story).</summary>
    [ProtoContract]
    public class StoryEquipWakeDataProto
    {
        [ProtoMember(1)] public int Id;
        [ProtoMember(2)] public string Index = "";
    }
}
