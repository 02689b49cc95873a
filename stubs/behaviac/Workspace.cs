// Stand-in for behaviac.Workspace: where trees are found and which are loaded (no tree interpreter).
using System.Collections.Generic;
using System.IO;

namespace behaviac
{
    /// <summary>The behaviac workspace.</summary>
    public class Workspace
    {
        private static Workspace sInstance;

        public static Workspace Instance => sInstance ?? (sInstance = new Workspace());

        /// <summary>Folder of the exported trees; when empty every tree loads.</summary>
        public string FilePath { get; set; }

        /// <summary>Names of the loaded trees.</summary>
        internal readonly HashSet<string> Loaded = new HashSet<string>();

        /// <summary>Writes the type meta file for the editor; a player build writes none.</summary>
        public void ExportMetas(string metaFile)
        {
        }

        /// <summary>Loads the tree name: found when "FilePath/name.xml" exists, or always with no FilePath.</summary>
        internal bool Load(string name, bool force)
        {
            if (Loaded.Contains(name) && !force)
            {
                return true;
            }
            if (!string.IsNullOrEmpty(FilePath))
            {
                string path = Path.Combine(FilePath, name);
                byte[] data = File.Exists(path + ".xml") ? FileManager.Instance.FileOpen(path, ".xml") : null;
                if (data == null)
                {
                    return false;
                }
                FileManager.Instance.FileClose(path, ".xml", data);
            }
            Loaded.Add(name);
            return true;
        }

        /// <summary>Unloads every tree and forgets the bound instances.</summary>
        public void Cleanup()
        {
            Loaded.Clear();
            Agent.Instances.Clear();
        }
    }
}
