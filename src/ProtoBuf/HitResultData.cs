namespace ProtoBuf
{
    /// <summary>Reaction override of an attack for a height state.</summary>
    [ProtoContract]
    public class HitResultData
    {
        [ProtoMember(1)] public bool Enabled;
        [ProtoMember(2)] public Vector3Data AttackeeLash;
        [ProtoMember(3)] public int AttackeeTime;
        [ProtoMember(4)] public int AttackeeStraightTime;
    }
}
