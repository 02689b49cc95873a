namespace ProtoBuf
{
    /// <summary>An event fired at a time of an action.</summary>
    [ProtoContract]
    public class ActionEventData
    {
        [ProtoMember(1)] public int TriggerTime;
        [ProtoMember(2)] public EventData EventDetailData;
    }
}
