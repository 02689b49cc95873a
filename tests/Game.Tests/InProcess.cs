using System.IO;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// The game's files and managers in the test process, without scenes: the engine is reset, the
    /// resource folder is the repository's and the profile lives in dataDir.
    /// </summary>
    public static class InProcess
    {
        public static void LoadClientFiles(string dataDir)
        {
            EngineLoop.Reset();
            Application.streamingAssetsPath = Path.Combine(Repo.Root, "resource");
            Application.persistentDataPath = dataDir;
            GameObject root = new GameObject("root");
            root.AddComponent<Logger>();
            root.AddComponent<GD.ResouceSystem.ResourceCenter>();
            new Client().InitClientFiles();
        }
    }
}
