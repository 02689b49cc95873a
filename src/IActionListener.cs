using ProtoBuf;

/// <summary>
/// AI hook told before each action switch.
/// </summary>
public interface IActionListener
{
    /// <summary>The unit is about to change from <paramref name="from"/> to <paramref name="to"/>.</summary>
    void OnActionChanging(ActionData from, ActionData to);
}
