// Replacement for NGUI: tweens the alpha of the widget or panel on its object.
using UnityEngine;

/// <summary>Tweens the alpha of the first widget or panel found on its object or below.</summary>
public class TweenAlpha : UITweener
{
    /// <summary>Alpha at the start.</summary>
    public float from = 1f;

    /// <summary>Alpha at the end.</summary>
    public float to = 1f;

    private UIRect mRect;

    /// <summary>The target's alpha (1 without a target).</summary>
    public float value
    {
        get
        {
            UIRect rect = Target();
            return rect != null ? rect.alpha : 1f;
        }
        set
        {
            UIRect rect = Target();
            if (rect != null)
            {
                rect.alpha = value;
            }
        }
    }

    /// <summary>Plays a TweenAlpha on the object from its current alpha to the given one.</summary>
    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        return comp;
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from + (to - from) * factor;
    }

    private UIRect Target()
    {
        if (mRect == null)
        {
            mRect = GetComponentInChildren<UIRect>(true);
        }
        return mRect;
    }
}
