namespace ProtoBuf
{
    /// <summary>A node of an attack path.</summary>
    [ProtoContract]
    public class PathNode
    {
        [ProtoMember(1)] public Vector3Data Pos;
        [ProtoMember(2)] public int Ratio;
    }
}
