// Stand-in for UnityEngine.Application: platform, paths, language, quit and URL requests.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>Application facts. Platform, paths and language are settable (extra) so the host and
    /// tests can choose them.</summary>
    public static class Application
    {
        /// <summary>Defaults to the desktop player of the machine's OS.</summary>
        public static RuntimePlatform platform { get; set; } =
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;

        public static string dataPath { get; set; } = AppContext.BaseDirectory;

        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity3d");

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        /// <summary>Kept only; the host decides the frame pace.</summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Asks the host to end: sets EngineLoop.QuitRequested.</summary>
        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
        }

        /// <summary>Prints "open url &lt;url&gt;" (no browser here).</summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("open url " + url);
        }

        /// <summary>Old name of SceneManager.LoadScene.</summary>
        public static void LoadLevel(string name)
        {
            SceneManagement.SceneManager.LoadScene(name);
        }
    }
}
