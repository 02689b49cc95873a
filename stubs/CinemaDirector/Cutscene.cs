// Stand-in for CinemaDirector.Cutscene: plays nothing, runs for Duration seconds and then raises CutsceneFinished.
using UnityEngine;

namespace CinemaDirector
{
    /// <summary>A timed cutscene without tracks.</summary>
    public class Cutscene : MonoBehaviour
    {
        /// <summary>
        /// Length in seconds. A placeholder cutscene has no tracks and no known length, so it is 0:
        /// it finishes on its first update after Play.
        /// </summary>
        public float Duration;

        private float mRunningTime;
        private bool mPlaying;

        public event CutsceneHandler CutsceneFinished;

        /// <summary>Caches the track lists in the editor; there are no tracks here.</summary>
        public void EditorOptimize()
        {
        }

        /// <summary>Rewinds to the start, ready to play.</summary>
        public void initialize()
        {
            mRunningTime = 0f;
        }

        /// <summary>Plays from where it is (the start after Stop or a finish).</summary>
        public void Play()
        {
            mPlaying = true;
        }

        /// <summary>Stops and rewinds without raising CutsceneFinished.</summary>
        public void Stop()
        {
            mPlaying = false;
            mRunningTime = 0f;
        }

        private void Update()
        {
            if (!mPlaying)
            {
                return;
            }
            mRunningTime += Time.deltaTime;
            if (mRunningTime >= Duration)
            {
                Stop();
                CutsceneFinished?.Invoke(this, new CutsceneEventArgs());
            }
        }
    }
}
