// Stand-in for UnityEngine.AudioSource: keeps its clip and settings and whether it plays (no sound device).
namespace UnityEngine
{
    /// <summary>Plays a clip; here it records what plays. isPlaying holds from Play until Pause or Stop.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public bool loop { get; set; }

        /// <summary>Kept only: sources here start without a clip.</summary>
        public bool playOnAwake { get; set; } = true;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>Plays a clip once over the current one (no sound device: nothing to keep).</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }
}
