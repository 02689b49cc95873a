// Replacement for NGUI: tweens the local (or world) position of its object.
using UnityEngine;

/// <summary>Tweens its object's local position, or its world position when <see cref="worldSpace"/> is set.</summary>
public class TweenPosition : UITweener
{
    /// <summary>Position at the start.</summary>
    public Vector3 from;

    /// <summary>Position at the end.</summary>
    public Vector3 to;

    /// <summary>Whether from and to are world positions.</summary>
    public bool worldSpace;

    /// <summary>The position tweened.</summary>
    public Vector3 value
    {
        get { return worldSpace ? transform.position : transform.localPosition; }
        set
        {
            if (worldSpace)
            {
                transform.position = value;
            }
            else
            {
                transform.localPosition = value;
            }
        }
    }

    /// <summary>Plays a TweenPosition on the object from where it is to the given position.</summary>
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.value;
        comp.to = pos;
        return comp;
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from * (1f - factor) + to * factor;
    }
}
