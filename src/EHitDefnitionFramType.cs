/// <summary>
/// Shape of an attack's hit frame (AttackDefData.FramType).
/// </summary>
public enum EHitDefnitionFramType
{
    CuboidType = 0,
    CylinderType = 1,
    RingType = 2,
    SomatoType = 3,
    FanType = 4,
}
