/// <summary>
/// Base of the events that GameEventManager runs, at once or from its queue.
/// </summary>
public abstract class GameEvent
{
    /// <summary>The event may be dropped when the queue holds more than a frame's worth.</summary>
    public bool CanIgnore { get; set; }

    /// <summary>Does the event's work.</summary>
    public virtual void Execute()
    {
    }
}
