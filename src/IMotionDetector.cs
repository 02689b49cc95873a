/// <summary>
/// Motion state that action interrupts check.
/// </summary>
public interface IMotionDetector
{
    /// <summary>Tag of the area the unit stands in.</summary>
    int StayAreaTag { get; }

    /// <summary>True when the current action hit a target.</summary>
    bool OnHitedTarget { get; }

    /// <summary>True when the unit touches a wall.</summary>
    bool OnTouchWall { get; }

    /// <summary>True when the unit stands on the ground.</summary>
    bool OnGround { get; }

    /// <summary>True while the unit falls.</summary>
    bool OnFall { get; }

    /// <summary>True at the top of a jump.</summary>
    bool OnHighest { get; }

    /// <summary>Height of the unit above the ground.</summary>
    int DistanceFromGround();
}
