using ProtoBuf;

/// <summary>
/// Unit state that action interrupts check.
/// </summary>
public interface IStateDetector
{
    /// <summary>True when the unit is dead.</summary>
    bool IsDead { get; }

    /// <summary>True when every bit of the state mask is set on the unit.</summary>
    bool CheckUnitState(int stateId);

    /// <summary>Checks the interrupt's variable condition.</summary>
    bool DetectVariable(ActionInterruptData interrupt);
}
