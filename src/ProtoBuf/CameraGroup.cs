namespace ProtoBuf
{
    /// <summary>One camera effect group.</summary>
    [ProtoContract]
    public class CameraGroup
    {
        [ProtoMember(1)] public int ID;
    }
}
