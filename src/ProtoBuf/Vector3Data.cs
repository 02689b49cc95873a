namespace ProtoBuf
{
    /// <summary>Three integer components of an editor vector.</summary>
    [ProtoContract]
    public class Vector3Data
    {
        [ProtoMember(1)] public int Vector3Data_X;
        [ProtoMember(2)] public int Vector3Data_Y;
        [ProtoMember(3)] public int Vector3Data_Z;
    }
}
