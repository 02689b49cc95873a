/// <summary>
/// Observer of a MoveController walk.
/// </summary>
public interface IMoveListener
{
    /// <summary>A walk started.</summary>
    void OnBeginMove();

    /// <summary>The walk was stopped.</summary>
    void OnStopMove();

    /// <summary>The walk was paused.</summary>
    void OnPauseMove();

    /// <summary>A paused walk resumed.</summary>
    void OnResumeMove();

    /// <summary>A waypoint was reached.</summary>
    void OnReachedNextNode();

    /// <summary>The last waypoint was reached.</summary>
    void OnTargetReached();
}
