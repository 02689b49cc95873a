// Stand-in for UnityEngine.Time: frame timing, advanced by EngineLoop.RunFrame.
namespace UnityEngine
{
    /// <summary>Frame timing. Every value comes from the frames run so far (realtimeSinceStartup too).</summary>
    public static class Time
    {
        /// <summary>Scaled time since start, kept in double for exact waits.</summary>
        internal static double now;
        static double unscaledNow;

        /// <summary>Seconds of the last frame, scaled by timeScale.</summary>
        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        /// <summary>Unscaled seconds of all frames run.</summary>
        public static float realtimeSinceStartup
        {
            get { return (float)unscaledNow; }
        }

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            unscaledNow += dt;
            now += deltaTime;
        }

        internal static void Reset()
        {
            now = unscaledNow = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
        }
    }
}
