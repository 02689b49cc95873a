// Replacement for DaikonForge.Tween.Tween<T>: interpolates a float or Vector3 over frames and reports each value.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DaikonForge.Tween
{
    /// <summary>Runs from a start value (default(T) unless the maker supplies one) to the end value over Duration seconds.</summary>
    public class Tween<T> : TweenBase
    {
        private static readonly Dictionary<Type, Delegate> sLerps = new Dictionary<Type, Delegate>
        {
            { typeof(float), (Func<float, float, float, float>)((a, b, t) => a + (b - a) * t) },
            { typeof(Vector3), (Func<Vector3, Vector3, float, Vector3>)((a, b, t) => a + (b - a) * t) },
        };

        private T mStart;
        private T mEnd;
        private float mDuration = 1f;
        private float mElapsed;
        private TweenCallback mCompleted;
        private TweenAssignmentCallback<T> mExecute;

        /// <summary>Reads the start value when Play is called, if set.</summary>
        internal Func<T> StartValueGetter;

        public Tween<T> SetEndValue(T value)
        {
            mEnd = value;
            return this;
        }

        public Tween<T> SetDuration(float seconds)
        {
            mDuration = seconds;
            return this;
        }

        public Tween<T> OnCompleted(TweenCallback callback)
        {
            mCompleted = callback;
            return this;
        }

        public Tween<T> OnExecute(TweenAssignmentCallback<T> callback)
        {
            mExecute = callback;
            return this;
        }

        /// <summary>Starts (or restarts) the tween; TweenManager ticks it from the next frame.</summary>
        public Tween<T> Play()
        {
            if (StartValueGetter != null)
            {
                mStart = StartValueGetter();
            }
            mElapsed = 0f;
            TweenManager.Instance.Add(this);
            return this;
        }

        internal override bool Tick(float dt)
        {
            mElapsed += dt;
            float t = mDuration > 0f ? Mathf.Clamp01(mElapsed / mDuration) : 1f;
            T value = ((Func<T, T, float, T>)sLerps[typeof(T)])(mStart, mEnd, StandardEasing.Linear.Ease(t));
            mExecute?.Invoke(value);
            if (t < 1f)
            {
                return false;
            }
            mCompleted?.Invoke(this);
            return true;
        }
    }
}
