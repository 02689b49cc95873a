/// <summary>
/// Stores the most recently constructed window of type T in a static field, returns it from Get and
/// clears it to null on Destroy.
/// </summary>
public abstract class SingletonWindow<T> : WindowBase where T : WindowBase
{

    private static T ms_instance;
    protected SingletonWindow()
    {
        ms_instance = this as T;
    }

    public static T Get()
    {
        return ms_instance;
    }

    public override void Destroy()
    {
        base.Destroy();
        ms_instance = (T)null;
    }
}
