/// <summary>
/// Target check asked of a unit's SenseTarget by an action interrupt.
/// </summary>
public enum ECheckTargetType
{
    TargetHeight = 0,
    TargetWorldAngle = 1,
    TargetDistance = 2,
    TargetAngle = 3,
    TargetInKnockOutEx = 4,
    OwnerAngle = 5,
    CheckQteInput = 6,
}
