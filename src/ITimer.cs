/// <summary>
/// Stopwatch that a unit ticks each frame for its behaviour tree.
/// </summary>
public interface ITimer
{
    /// <summary>Seconds counted so far.</summary>
    float GetCurTime();

    /// <summary>Counts again from zero.</summary>
    void Restart();

    /// <summary>Adds the frame time while running.</summary>
    void FrameUpdate(float deltaTime);
}
