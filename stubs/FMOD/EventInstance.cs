// Stand-in for FMOD.Studio.EventInstance (legacy Studio integration): one playable event, printed when started.
using FMODUnity;

namespace FMOD.Studio
{
    /// <summary>An instance of the event at path.</summary>
    public class EventInstance
    {
        public EventInstance(string path)
        {
            this.path = path;
        }

        /// <summary>The event path this instance plays.</summary>
        public string path { get; private set; }

        public void start()
        {
            PlayedEvents.Start(path);
        }

        public void stop(STOP_MODE mode)
        {
        }

        public void release()
        {
        }

        /// <summary>Where the event sounds from: nothing is mixed, so it is not kept.</summary>
        public void set3DAttributes(ATTRIBUTES_3D attributes)
        {
        }
    }
}
