namespace ProtoBuf
{
    /// <summary>AI setting of an action group; a group that has one is AI-driven.</summary>
    [ProtoContract]
    public class AISettingData
    {
    }
}
