using UnityEngine;

/// <summary>
/// The game's log sink; writes through UnityEngine.Debug. A format string given no arguments is
/// printed as it is.
/// </summary>
public class Logger : SingletonMonoBehavior<Logger>
{
    /// <summary>Logs a message.</summary>
    public void Log(string msg)
    {
        Debug.Log(msg);
    }

    /// <summary>Logs a message in the given colour (hex RRGGBB, Unity rich text).</summary>
    public void Log(string colorHex, string msg)
    {
        Debug.Log(string.Format("<color=#{0}>{1}</color>", colorHex, msg));
    }

    /// <summary>Logs a formatted message.</summary>
    public void Log(string format, params object[] args)
    {
        Debug.Log(_Format(format, args));
    }

    /// <summary>Logs a formatted error.</summary>
    public void Error(string format, params object[] args)
    {
        Debug.LogError(_Format(format, args));
    }

    /// <summary>Logs a formatted warning.</summary>
    public void Warning(string format, params object[] args)
    {
        Debug.LogWarning(_Format(format, args));
    }

    private static string _Format(string format, object[] args)
    {
        return args == null || args.Length == 0 ? format : string.Format(format, args);
    }
}
