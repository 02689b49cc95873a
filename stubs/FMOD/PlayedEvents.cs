// Stand-in for the FMOD sound device: records which events play instead of playing them.
using System.Collections.Generic;

namespace FMODUnity
{
    /// <summary>What the sound device was asked to play, for tests and the host to read.</summary>
    public static class PlayedEvents
    {
        /// <summary>Event path of every start and one-shot, in order.</summary>
        public static readonly List<string> Started = new List<string>();

        /// <summary>Instances started and not yet stopped or released.</summary>
        public static readonly List<FMOD.Studio.EventInstance> Playing = new List<FMOD.Studio.EventInstance>();

        public static void Clear()
        {
            Started.Clear();
            Playing.Clear();
        }
    }
}
