/*
 * Two UI messages. One pairs a GameObject with an active flag; the other, pooled, pairs a
 * GameObject with a finish callback.
 */
using UnityEngine;

public class ObjectSetActiveMsg
{
    public GameObject gameObj
    {
        get;
        set;
    }

    public bool active
    {
        get;
        set;
    }
}

public class UITweenerResetMsg : IPoolable
{
    public GameObject gameObj
    {
        get;
        set;
    }
    public EventDelegate.Callback OnFinished
    {
        get;
        set;
    }

    public void Create()
    {
    }

    public void New()
    {
    }

    public void Delete()
    {
        // Clearing both on return to the pool drops the object and callback references.
        gameObj = null;
        OnFinished = null;
    }
}
