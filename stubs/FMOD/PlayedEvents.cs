// Stand-in for the FMOD sound device: prints which events start instead of playing them.
namespace FMODUnity
{
    /// <summary>The sound device's output: a line "sound &lt;event path&gt;" for each event that starts.</summary>
    public static class PlayedEvents
    {
        public static void Start(string path)
        {
            System.Console.WriteLine("sound " + path);
        }
    }
}
