/// <summary>
/// Message carrying a stop mode, instance ID and resource name.
/// </summary>
public class FxDelaySetMsg
{
    public int StopMode
    {
        get;
        set;
    }

    public int InstanceID
    {
        get;
        set;
    }

    public string ResName
    {
        get;
        set;
    }
}
