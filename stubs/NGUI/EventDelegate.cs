// Replacement for NGUI: a callback kept in the lists that buttons, toggles, sliders and tweens run.
using System.Collections.Generic;

/// <summary>A parameterless callback held in an NGUI event list.</summary>
public class EventDelegate
{
    /// <summary>The callback type.</summary>
    public delegate void Callback();

    private readonly Callback mCallback;

    /// <summary>Wraps a callback.</summary>
    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    /// <summary>Runs the callback.</summary>
    public void Execute()
    {
        if (mCallback != null)
        {
            mCallback();
        }
    }

    /// <summary>Runs every delegate of the list, as it stood when called (callbacks may change it).</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate del in list.ToArray())
        {
            if (del != null)
            {
                del.Execute();
            }
        }
    }
}
