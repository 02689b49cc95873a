using ProtoBuf;

/// <summary>
/// Target checks of action interrupts.
/// </summary>
public interface ISenseDetector
{
    /// <summary>Runs the check <paramref name="type"/> (an ECheckTargetType value) of the interrupt.</summary>
    bool SenseTarget(ActionInterruptData interrupt, int type);
}
