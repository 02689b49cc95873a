using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Does Unity's part: sets the paths, registers the scenes, loads "startup", then runs frames and
    /// the typed lines of standard input (see Shell). After the input ends it runs frames in real time
    /// until the game quits.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string repo = FindRepo();
            Application.streamingAssetsPath = Path.Combine(repo, "resource");
            Application.persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(repo, "persistent");
            Directory.CreateDirectory(Application.persistentDataPath);
            Scenes.Register();
            SceneManager.LoadScene("startup");
            // The first frame builds the startup scene; its Driver asks for "main" on the next.
            EngineLoop.RunFrame(Shell.FrameTime);

            string line;
            while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
            {
                Console.Write(Shell.Run(line));
            }
            while (!EngineLoop.QuitRequested)
            {
                EngineLoop.RunFrame(Shell.FrameTime);
                Thread.Sleep((int)(Shell.FrameTime * 1000));
            }
            Shell.Quit();
            return 0;
        }

        /// <summary>The folder above the program that holds resource/ (the repository).</summary>
        private static string FindRepo()
        {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "resource")))
            {
                dir = dir.Parent;
            }
            return dir != null ? dir.FullName : Directory.GetCurrentDirectory();
        }
    }
}
