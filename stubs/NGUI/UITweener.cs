// Replacement for NGUI: the base of tweens, running a 0..1 factor over frames and reporting the end.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves a factor from 0 to 1 (or back) over <see cref="duration"/> seconds after <see cref="delay"/>
/// while enabled, and applies it through <see cref="OnUpdate"/>. A Once tween that reaches its end
/// disables itself and runs <see cref="FastFinishCallback"/> and <see cref="onFinished"/>.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    /// <summary>Easing of the factor.</summary>
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
    }

    /// <summary>What happens at the end: stop, restart, or turn back.</summary>
    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    /// <summary>The tween whose finish callbacks are running.</summary>
    public static UITweener current;

    /// <summary>Easing of the factor.</summary>
    public Method method = Method.Linear;

    /// <summary>What happens at the end.</summary>
    public Style style = Style.Once;

    /// <summary>Run on real time rather than scaled game time.</summary>
    public bool ignoreTimeScale = true;

    /// <summary>Seconds waited after a start before moving.</summary>
    public float delay;

    /// <summary>Seconds from one end to the other.</summary>
    public float duration = 1f;

    /// <summary>Delegates run when a Once tween finishes.</summary>
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    /// <summary>A plain callback run when a Once tween finishes, before <see cref="onFinished"/>.</summary>
    public EventDelegate.Callback FastFinishCallback;

    private float mFactor;
    private float mDirection = 1f;
    private bool mStarted;
    private float mDelayLeft;

    /// <summary>Adds (or reuses) a T on the object and plays it once forward from its start over the given time.</summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp.mStarted = false;
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.duration = duration;
        comp.style = Style.Once;
        comp.enabled = true;
        return comp;
    }

    /// <summary>Applies the eased factor to the target.</summary>
    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>Applies the given 0..1 factor at once, eased.</summary>
    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        switch (method)
        {
            case Method.EaseIn:
                val = 1f - System.MathF.Sin(0.5f * Mathf.PI * (1f - val));
                break;
            case Method.EaseOut:
                val = System.MathF.Sin(0.5f * Mathf.PI * val);
                break;
            case Method.EaseInOut:
                val = val * val * (3f - 2f * val);
                break;
        }
        OnUpdate(val, isFinished);
    }

    /// <summary>Plays forward (towards 1) or backward (towards 0) from the current factor.</summary>
    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    /// <summary>Plays forward from the current factor.</summary>
    public void PlayForward()
    {
        Play(true);
    }

    /// <summary>Puts the tween at the start of its current direction, applies it, and makes the delay count again.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    protected void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mDelayLeft = delay;
        }
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= delta;
            if (mDelayLeft > 0f)
            {
                return;
            }
            delta = -mDelayLeft;
            mDelayLeft = 0f;
        }
        mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;
        if (style == Style.Loop)
        {
            mFactor -= System.MathF.Floor(mFactor);
        }
        else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
            mDirection = -mDirection;
        }
        if (style != Style.Once || (mDirection > 0f ? mFactor < 1f : mFactor > 0f))
        {
            Sample(mFactor, false);
            return;
        }
        mFactor = Mathf.Clamp01(mFactor);
        Sample(mFactor, true);
        enabled = false;
        UITweener previous = current;
        current = this;
        if (FastFinishCallback != null)
        {
            FastFinishCallback();
        }
        EventDelegate.Execute(onFinished);
        current = previous;
    }
}
