namespace ProtoBuf
{
    /// <summary>The part of an animation (percent range) an action plays.</summary>
    [ProtoContract]
    public class AnimSlotData
    {
        [ProtoMember(1)] public string Animation = "";
        [ProtoMember(2)] public int Start;
        [ProtoMember(3)] public int End;
    }
}
