// Replacement for NGUI: tweens the local scale of its object.
using UnityEngine;

/// <summary>Tweens its object's local scale.</summary>
public class TweenScale : UITweener
{
    /// <summary>Scale at the start.</summary>
    public Vector3 from = Vector3.one;

    /// <summary>Scale at the end.</summary>
    public Vector3 to = Vector3.one;

    /// <summary>The scale tweened.</summary>
    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    /// <summary>Plays a TweenScale on the object from its scale to the given one.</summary>
    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = comp.value;
        comp.to = scale;
        return comp;
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from * (1f - factor) + to * factor;
    }
}
