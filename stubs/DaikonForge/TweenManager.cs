// Replacement for DaikonForge.Tween.TweenManager: a hidden object, made on first use, that ticks the playing tweens each frame.
using System.Collections.Generic;
using UnityEngine;

namespace DaikonForge.Tween
{
    /// <summary>Ticks playing tweens with Time.deltaTime.</summary>
    public class TweenManager : MonoBehaviour
    {
        private static TweenManager sInstance;
        private readonly List<TweenBase> mPlaying = new List<TweenBase>();

        /// <summary>The manager, created with its own GameObject that survives scene loads.</summary>
        public static TweenManager Instance
        {
            get
            {
                if (sInstance == null)
                {
                    GameObject go = new GameObject("TweenManager");
                    DontDestroyOnLoad(go);
                    sInstance = go.AddComponent<TweenManager>();
                }
                return sInstance;
            }
        }

        internal void Add(TweenBase tween)
        {
            if (!mPlaying.Contains(tween))
            {
                mPlaying.Add(tween);
            }
        }

        /// <summary>Stops every playing tween; none of them completes.</summary>
        public void Stop()
        {
            mPlaying.Clear();
        }

        private void Update()
        {
            foreach (TweenBase tween in mPlaying.ToArray())
            {
                if (mPlaying.Contains(tween) && tween.Tick(Time.deltaTime))
                {
                    mPlaying.Remove(tween);
                }
            }
        }
    }
}
