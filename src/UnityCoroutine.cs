using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// An operation a coroutine can yield on. The first step runs the queued routines; the coroutine
/// then waits until a subclass sets isDone.
/// </summary>
public abstract class UnityCoroutine : IEnumerator
{
    protected Queue<Action> routines = new Queue<Action>();
    protected bool isDone;

    public object Current
    {
        get { return null; }
    }

    public bool MoveNext()
    {
        while (routines.Count > 0)
        {
            routines.Dequeue()();
        }
        return !isDone;
    }

    public void Reset()
    {
    }
}
