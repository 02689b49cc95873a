/// <summary>
/// Message carrying one level index as a settable property.
/// </summary>
public class OnLevelWasLoadedMessage
{
    public int LevelIndex
    {
        get;
        set;
    }
}
